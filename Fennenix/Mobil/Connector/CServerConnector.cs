/*
 * Sends authenticated JSON POST requests to a server whose base address and credentials sit in
 * static fields set by SetServerData. Each public call builds a parameter object and hands it to
 * CallServer with a server function name. CallServer appends that name to the base address, adds
 * user, password and device id to the body, and returns the reply member named after the function
 * plus "Result". SetServerData must run first, or the fields are still null.
 */
using System;
using System.IO;
using System.Json;
using System.Net;

using Fennenix.Mobil.BaseLib;

namespace Fennenix.Mobil.Connector
{
    public class CServerConnector
    {
        private static string m_sUser;
        private static string m_sAddress;
        private static string m_sPassword;
        private static string m_sDeviceId;

        public static string psPassword
        {
            get { return m_sPassword; }
        }

        /// <summary>
        /// Stores the values for every later call without checking them, and a second call
        /// overwrites them.
        /// </summary>
        public static void SetServerData(string sAddress, string sUser, string sPassword, string sDeviceId)
        {
            m_sUser = sUser;
            m_sPassword = sPassword;
            m_sAddress = sAddress;
            m_sDeviceId = sDeviceId;
        }

        public static JsonValue GetAvailableDataChunk()
        {
            return CallServer(new JsonObject(), "GetAvailableDataChunk");
        }

        public static JsonValue ConfirmImportDataChunk(string guid,
                                                        int status)
        {
            JsonObject param = new JsonObject();
            param.Add("guid", guid);
            param.Add("status", status);

            // The server name differs from this method's name, so the reply key read is
            // "ConfirmClientImportsDataChunkResult".
            return CallServer(param, "ConfirmClientImportsDataChunk");
        }

        public static JsonValue UploadDataChunk(string guid,
                                                 string data
                                                 )
        {
            JsonObject param = new JsonObject();
            param.Add("guid", guid);
            param.Add("data", data);

            return CallServer(param, "UploadDataChunk");
        }

        private static JsonValue CallServer(JsonObject parameters,
                                            string sFunctionName
                                            )
        {
            XLog.Log(XLog.ELogLevel.Info1, "Calling server function {0}", sFunctionName);

            // Plain concatenation adds no separator, so the stored address must already end where
            // the function name belongs.
            WebRequest request = WebRequest.Create(m_sAddress + sFunctionName);
            request.ContentType = "application/json";
            request.Method = "POST";
            // Each public caller passes a fresh object, so these keys are added once per request.
            parameters.Add("user", m_sUser);
            parameters.Add("password", m_sPassword);
            parameters.Add("deviceId", m_sDeviceId);

            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(parameters.ToString());
            }

            request.Timeout = 5000;

            XLog.Log(XLog.ELogLevel.Call1, "Call URL : {0}", m_sAddress + sFunctionName);

            using (var response = request.GetResponse() as HttpWebResponse)
            {
                // Codes such as 204 reach this check, while HttpWebRequest usually throws a
                // WebException for error statuses first.
                if (response.StatusCode != HttpStatusCode.OK)
                    throw new Exception(String.Format("Error fetching data. Server returned status code: {0}",
                        response.StatusCode));

                JsonValue data = JsonValue.Load(response.GetResponseStream());
                XLog.Log(XLog.ELogLevel.Call2, "Server function {0} returns {1}", sFunctionName, data.ToString());

                // For "UploadDataChunk", the value under "UploadDataChunkResult" in the reply
                // object is returned.
                return data[sFunctionName + "Result"];
            }
        }
    }
}

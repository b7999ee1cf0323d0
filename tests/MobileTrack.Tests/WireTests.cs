/*
 * Checks the encryption used on the wire and one SOAP round trip of the generated service client.
 * ELCryptograph turns strings into Base64 ciphertext and byte arrays into padded ciphertext, and
 * back again. The proxy test serves a single request on a free local port, captures its SOAPAction
 * header and body, and answers with an encrypted result that the client returns still encrypted.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using GUILayer;
using GUILayer.LANTEBEXComServiceX;
using Xunit;

namespace MobileTrack.Tests
{
    public class WireTests
    {
        private readonly ELCryptograph m_Crypt = new ELCryptograph();

        [Fact]
        public void StringsTravelAsBase64CipherTextAndComeBack()
        {
            string cipher = m_Crypt.EncryptString("Müller <1234-99>");
            byte[] raw = Convert.FromBase64String(cipher);
            // The decoded ciphertext is a whole number of 16-byte blocks.
            Assert.Equal(0, raw.Length % 16);
            // The plain digits must not show through in the Base64 text.
            Assert.DoesNotContain("1234", cipher);
            Assert.Equal("Müller <1234-99>", m_Crypt.DecryptString(cipher));
            // CAppDB finds stored references by their encrypted form, so equal texts must encrypt equally.
            Assert.Equal(cipher, new ELCryptograph().EncryptString("Müller <1234-99>"));
            // A one-character change in the input changes the ciphertext.
            Assert.NotEqual(cipher, m_Crypt.EncryptString("Müller <1234-98>"));
            // Empty text survives a round trip, decrypting an empty string gives empty text, and
            // null is passed through as null.
            Assert.Equal("", m_Crypt.DecryptString(m_Crypt.EncryptString("")));
            Assert.Equal("", m_Crypt.DecryptString(""));
            Assert.Null(m_Crypt.EncryptString(null));
        }

        [Fact]
        public void FilesAreEncryptedAndDecrypted()
        {
            byte[] jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 0xFF, 0xD9 };
            byte[] cipher = m_Crypt.EncryptFile(jpeg);
            // 19 input bytes come out as 32, two full 16-byte blocks.
            Assert.Equal(32, cipher.Length);
            // The ciphertext does not begin with the input's first two bytes.
            Assert.False(cipher[0] == 0xFF && cipher[1] == 0xD8);
            // DecrypFile restores the original bytes exactly.
            Assert.Equal(jpeg, m_Crypt.DecrypFile(cipher));
        }

        [Fact]
        public void ProxySendsTheOperationAndReadsItsResult()
        {
            int port;
            // Port 0 lets the operating system choose a free port, which the listener then takes.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string action = null, body = null;
            // The server task handles exactly one request, so the client's single call must be the
            // only one.
            Task server = Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                action = ctx.Request.Headers["SOAPAction"];
                body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                // The reply wraps the encrypted answer in GetTransportOrderWithNumberResponse and
                // GetTransportOrderWithNumberResult in the service namespace.
                byte[] answer = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetTransportOrderWithNumberResponse xmlns=\"http://tempuri.org/\"><GetTransportOrderWithNumberResult>"
                    + m_Crypt.EncryptString("<result>36</result>") + "</GetTransportOrderWithNumberResult></GetTransportOrderWithNumberResponse></s:Body></s:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            });

            // An empty WebProxy sends straight to the URL, so a default proxy set elsewhere does
            // not redirect this call.
            CMTCComServiceCrX service = new CMTCComServiceCrX { Url = "http://127.0.0.1:" + port + "/ELWCFService/LANTEBEXComServiceCrX", Proxy = new WebProxy() };
            // The client sends parameter members as given, so the test encrypts them the way the
            // app does.
            CMTCSLDriver driver = new CMTCSLDriver { psIMEI = m_Crypt.EncryptString("android-1") };
            CMTCSLTransportOrder order = new CMTCSLTransportOrder { psOrderTokens = m_Crypt.EncryptString("TO-7001") };
            string result = service.GetTransportOrderWithNumber(0, false, driver, order, "en");
            // Waiting for the server task ensures the captured action and body are set before they
            // are checked.
            server.Wait(5000);
            listener.Stop();

            // The SOAPAction header is the quoted action of the service contract.
            Assert.Equal("\"http://tempuri.org/IMTCComServiceCrX/GetTransportOrderWithNumber\"", action);
            XNamespace t = "http://tempuri.org/", dc = "http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX";
            // Parameters are children of the operation element in the service namespace, and their
            // members are in the data contract namespace dc.
            XElement op = XDocument.Parse(body).Root.Element(XNamespace.Get("http://schemas.xmlsoap.org/soap/envelope/") + "Body").Element(t + "GetTransportOrderWithNumber");
            Assert.Equal("android-1", m_Crypt.DecryptString(op.Element(t + "SLDriver").Element(dc + "psIMEI").Value));
            Assert.Equal("TO-7001", m_Crypt.DecryptString(op.Element(t + "SLTransportOrder").Element(dc + "psOrderTokens").Value));
            Assert.Equal("en", op.Element(t + "xsCultureInfoName").Value);
            // The client hands back the result still encrypted; once decrypted,
            // <result>36</result> maps to TransportOrderNotFound.
            Assert.Equal(PIDevice.EResultCodes.TransportOrderNotFound, PIDevice.GetReturnCode(m_Crypt.DecryptString(result)));
        }
    }
}

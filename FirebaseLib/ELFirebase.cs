/*
 * Holds a set of static callback slots that other code can fill, and checks the Firebase setup
 * when an instance is created from an Android intent. The constructor logs every intent extra and
 * then refuses to build the object unless the google_app_id resource has been set.
 * GetInstanceRegistrationToken fetches the device's Firebase instance token on a background task
 * and passes it, with the caller's own arguments, to the caller's completion callback. GetRes
 * reads string resources through PIResourceStrings.
 */
using System;
using Android.Content;

using Android.Gms.Extensions;
using Android.Runtime;
using Android.Util;

using DatabaseLib;
using Firebase.Iid;
using GUILayer;
using System.Threading.Tasks;

namespace FirebaseLib
{
    public class ELFirebase
    {
        /// <summary>
        /// These are static, so one assignment is shared by every instance and is kept when new
        /// instances are created; this class only stores them and never invokes them.
        /// </summary>
        static Action pGetCurrentPositionAction;
        static Action<String> pGetDatabaseUpdateAction;
        static Action<String> pGetSQLUpdateAction;
        static Action pGetUpdateAction;
        static Action pGetBackupAction;
        static Action pGetOrderAction;
        static Action pGetUpdateOrderAction;
        static Action<Int32> pGetTourStartAction;
        static Action<Int32> pGetDeviceStateInfoAction;
        static Action pGetMasterDataAction;
        static Action pGetMessageAction;

        /// <summary>
        /// Setting a property replaces the previous delegate rather than combining with it.
        /// </summary>
        public static Action GetCurrentPositionAction { get => pGetCurrentPositionAction; set => pGetCurrentPositionAction = value; }

        public static Action<String> GetDatabaseUpdateAction { get => pGetDatabaseUpdateAction; set => pGetDatabaseUpdateAction = value; }

        public static Action<String> GetSQLUpdateAction { get => pGetSQLUpdateAction; set => pGetSQLUpdateAction = value; }
        public static Action GetUpdateAction { get => pGetUpdateAction; set => pGetUpdateAction = value; }
        public static Action GetBackupAction { get => pGetBackupAction; set => pGetBackupAction = value; }
        public static Action GetOrderAction { get => pGetOrderAction; set => pGetOrderAction = value; }
        public static Action GetUpdateOrderAction { get => pGetUpdateOrderAction; set => pGetUpdateOrderAction = value; }
        public static Action<Int32> GetTourStartAction { get => pGetTourStartAction; set => pGetTourStartAction = value; }
        public static Action<Int32> GetDeviceStateInfoAction { get => pGetDeviceStateInfoAction; set => pGetDeviceStateInfoAction = value; }
        public static Action GetMasterDataAction { get => pGetMasterDataAction; set => pGetMasterDataAction = value; }
        public static Action GetMessageAction { get => pGetMessageAction; set => pGetMessageAction = value; }

        public ELFirebase(Intent intent)
        {
            if (intent.Extras != null)
            {
                foreach (string key in intent.Extras.KeySet())
                {
                    // Bundle.GetString yields null for extras that are not strings, so such values
                    // are logged as empty.
                    string value = intent.Extras.GetString(key);
                    Log.Debug("ELFirebaseLib", "Key: {0} Value: {1}", key, value);
                }
            }

            // While the google_app_id resource still holds the placeholder text, Firebase is not
            // configured and the constructor throws, so the object cannot be created.
            if (GetRes("google_app_id").Equals("YOUR_GOOGLE_APP_ID"))
            {
                throw new Exception("Invalid Json file");
            }
        }
     
        /// <summary>
        /// Returns at once, and FinishRegistration runs later on a thread-pool thread rather than
        /// the caller's thread.
        /// </summary>
        public void GetInstanceRegistrationToken(String sLoginHashKey, Action<String, String, bool, String, bool, String, bool> FinishRegistration, bool oldLogin, String releaseNumber, bool withPhonenumber, String phoneNumber, bool isHiddenDriver)
        {
            Task.Run(() =>
            {
                //Für die Cloud Message schicken wir die FirebaseRegistrationID für das Gerät mit
                IInstanceIdResult result = FirebaseInstanceId.Instance.GetInstanceId().AsAsync<global::Firebase.Iid.IInstanceIdResult>().Result;
                String sFirebaseInstanceId = result.Token;

                // The token goes in second place, and every other argument is passed through
                // unchanged.
                FinishRegistration.Invoke(sLoginHashKey, sFirebaseInstanceId, oldLogin, releaseNumber, withPhonenumber, phoneNumber, isHiddenDriver);
            });
        }

        //Function to get a resource from the string.xml, independent from the plattform
        public String GetRes(String res)
        {
            // A new PIResourceStrings is created on every call, including the one the constructor
            // makes.
            var text = new PIResourceStrings();
            return text.GetStringResource(res);
        }
    }
}

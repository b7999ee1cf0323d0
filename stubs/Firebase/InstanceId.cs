// Stand-in for Firebase Instance ID (Firebase.Iid): the app instance's id and its messaging token, kept in the
// device's data folder. A new token (the first one, or one the device host asks for with RefreshToken) is handed to
// the app's messaging service (OnNewToken).
using System;
using System.IO;
using Android.Runtime;
using Firebase.Messaging;

namespace Firebase.Iid
{
    public partial interface IInstanceIdResult : IJavaObject
    {
        string Id { get; }
        string Token { get; }
    }

    public sealed partial class FirebaseInstanceId : Java.Lang.Object
    {
        sealed class InstanceIdResult : Java.Lang.Object, IInstanceIdResult
        {
            public InstanceIdResult(string id, string token) { Id = id; Token = token; }
            public string Id { get; }
            public string Token { get; }
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        static string StoreFile => Path.Combine(StandIn.DataDir, "firebase-iid.txt");
        readonly object m_lock = new object();

        public Android.Gms.Tasks.Task GetInstanceId() => new Android.Gms.Tasks.Task(() =>
        {
            string[] stored = Load();
            return new InstanceIdResult(stored[0], stored[1]);
        });

        // The server side withdrew the token: a new one is made and reported to the app.
        public string RefreshToken()
        {
            string[] stored;
            lock (m_lock) { stored = Load(); stored[1] = NewToken(stored[0]); File.WriteAllLines(StoreFile, stored); }
            Announce(stored[1]);
            return stored[1];
        }

        string[] Load()
        {
            string[] stored;
            lock (m_lock)
            {
                if (File.Exists(StoreFile) && (stored = File.ReadAllLines(StoreFile)).Length == 2) return stored;
                string id = Random(11);
                stored = new[] { id, NewToken(id) };
                File.WriteAllLines(StoreFile, stored);
            }
            Announce(stored[1]);
            return stored;
        }

        static void Announce(string token)
        {
            var b = new Android.OS.Bundle();
            b.PutString("token", token);
            FirebaseMessaging.Send(FirebaseMessagingService.ActionNewToken, b);
        }

        static string NewToken(string id) => id + ":" + Random(140);

        static string Random(int length)
        {
            var bytes = new byte[length];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').Substring(0, length);
        }
    }
}

// Stand-in for AndroidX.LocalBroadcastManager: in-process broadcasts to the receivers registered with it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace AndroidX.LocalBroadcastManager.Content
{
    public partial class LocalBroadcastManager : Java.Lang.Object
    {
        /// <summary>
        /// One shared manager keeps receiver and filter pairs under a lock. SendBroadcast posts
        /// OnReceive for each match and returns whether any receiver matched.
        /// </summary>
        static readonly LocalBroadcastManager s_instance = new LocalBroadcastManager();
        readonly List<Tuple<BroadcastReceiver, IntentFilter>> m_receivers = new List<Tuple<BroadcastReceiver, IntentFilter>>();
        public static LocalBroadcastManager GetInstance(Context context) => s_instance;
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (m_receivers) m_receivers.Add(Tuple.Create(receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (m_receivers) m_receivers.RemoveAll(r => r.Item1 == receiver); }
        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> hit;
            lock (m_receivers) hit = m_receivers.Where(r => r.Item2.Matches(intent)).Select(r => r.Item1).ToList();
            foreach (var r in hit) StandIn.Post(() => r.OnReceive(StandIn.Application, intent));
            return hit.Count > 0;
        }
    }
}

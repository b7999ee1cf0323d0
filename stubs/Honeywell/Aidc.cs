// Stand-in for the Honeywell AIDC SDK binding (Com.Honeywell.Aidc): the scan engine of a Honeywell device.
// A scan comes from the device host through BarcodeReader.Scan(data); it reaches the listeners of the reader
// that claimed the scanner last, unless that reader set the trigger to client control.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Com.Honeywell.Aidc
{
    public partial class AidcManager : Java.Lang.Object
    {
        public partial interface ICreatedCallback : IJavaObject { void OnCreated(AidcManager p0); }

        readonly Context m_context;
        AidcManager(Context context) { m_context = context; }

        // The SDK binds its service and answers later on the main thread.
        public static void Create(Context context, ICreatedCallback callback) => StandIn.Post(() => callback.OnCreated(new AidcManager(context)));

        public BarcodeReader CreateBarcodeReader() => new BarcodeReader();
        public void Close() { }
    }

    public partial class BarcodeReader : Java.Lang.Object
    {
        public partial interface IBarcodeListener : IJavaObject
        {
            void OnBarcodeEvent(BarcodeReadEvent p0);
            void OnFailureEvent(BarcodeFailureEvent p0);
        }

        public const string PropertyTrigControlMode = "TRIG_CONTROL_MODE";
        public const string TrigControlModeClientControl = "clientControl";
        const string TrigControlModeAutoControl = "autoControl";

        static readonly object s_lock = new object();
        static BarcodeReader s_claimed;
        readonly List<IBarcodeListener> m_listeners = new List<IBarcodeListener>();
        readonly Dictionary<string, string> m_properties = new Dictionary<string, string> { { PropertyTrigControlMode, TrigControlModeAutoControl } };

        internal BarcodeReader() { }

        public void SetProperty(string name, string value)
        {
            lock (s_lock)
            {
                if (!m_properties.ContainsKey(name)) throw new UnsupportedPropertyException(name);
                m_properties[name] = value;
            }
        }

        public void AddBarcodeListener(IBarcodeListener listener) { lock (s_lock) m_listeners.Add(listener); }
        public void RemoveBarcodeListener(IBarcodeListener listener) { lock (s_lock) m_listeners.Remove(listener); }

        // The scanner serves one reader at a time: a claim takes it over from the reader that held it.
        public void Claim() { lock (s_lock) s_claimed = this; }
        // Release gives the scanner up; Close ends the reader.
        public void Release() { lock (s_lock) if (s_claimed == this) s_claimed = null; }
        public void Close() { Release(); lock (s_lock) m_listeners.Clear(); }

        // A trigger pull on the device (host command): data is what the engine decoded, null or empty when it
        // decoded nothing. Answers false when no reader takes the trigger.
        public static bool Scan(string data)
        {
            BarcodeReader reader;
            IBarcodeListener[] listeners;
            lock (s_lock)
            {
                reader = s_claimed;
                if (reader == null || reader.m_properties[PropertyTrigControlMode] != TrigControlModeAutoControl) return false;
                listeners = reader.m_listeners.ToArray();
            }
            foreach (var l in listeners)
            {
                if (string.IsNullOrEmpty(data)) l.OnFailureEvent(new BarcodeFailureEvent(reader));
                else l.OnBarcodeEvent(new BarcodeReadEvent(reader, data));
            }
            return true;
        }
    }

    public partial class BarcodeReadEvent : Java.Lang.Object
    {
        public BarcodeReadEvent(Java.Lang.Object source, string barcodeData) { Source = source; BarcodeData = barcodeData; }
        public Java.Lang.Object Source { get; }
        public string BarcodeData { get; }
    }

    public partial class BarcodeFailureEvent : Java.Lang.Object
    {
        public BarcodeFailureEvent(Java.Lang.Object source) { Source = source; }
        public Java.Lang.Object Source { get; }
    }

    public partial class UnsupportedPropertyException : Java.Lang.Exception
    {
        public UnsupportedPropertyException(string property) : base("unsupported property: " + property) { }
    }
}

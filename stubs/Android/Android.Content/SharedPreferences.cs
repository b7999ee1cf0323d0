// Stand-in for Android.Content.ISharedPreferences: one XML file per name under <data>/shared_prefs, as Android keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    public partial interface ISharedPreferences : IJavaObject
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public partial interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        bool Commit();
    }

    public partial interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    internal sealed partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> s_all = new Dictionary<string, SharedPreferences>();
        readonly string m_file;
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> m_listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        internal static SharedPreferences Get(string name) { lock (s_all) return s_all.TryGetValue(name, out var p) ? p : (s_all[name] = new SharedPreferences(name)); }

        SharedPreferences(string name)
        {
            m_file = Path.Combine(StandIn.DataDir, "shared_prefs", name + ".xml");
            if (!File.Exists(m_file)) return;
            foreach (var e in XDocument.Load(m_file).Root.Elements())
            {
                string k = (string)e.Attribute("name");
                switch (e.Name.LocalName)
                {
                    case "string": m_values[k] = e.Value; break;
                    case "boolean": m_values[k] = (bool)e.Attribute("value"); break;
                    case "int": m_values[k] = (int)e.Attribute("value"); break;
                }
            }
        }
        /// <summary>
        /// A key that holds a value of another type gives defValue here, whereas Android throws a
        /// ClassCastException.
        /// </summary>
        T Get<T>(string key, T def) { lock (m_values) return m_values.TryGetValue(key, out object v) && v is T t ? t : def; }
        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);
        /// <summary>
        /// Listeners are held by strong references here, while Android holds them weakly, so there
        /// a listener with no other reference can be collected.
        /// </summary>
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener l) { lock (m_listeners) m_listeners.Add(l); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener l) { lock (m_listeners) m_listeners.Remove(l); }

        void Apply(Dictionary<string, object> changes)
        {
            lock (m_values)
            {
                foreach (var kv in changes) m_values[kv.Key] = kv.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(m_file));
                new XDocument(new XElement("map", m_values.Select(kv =>
                    kv.Value is string s ? new XElement("string", new XAttribute("name", kv.Key), s)
                    : new XElement(kv.Value is bool ? "boolean" : "int", new XAttribute("name", kv.Key), new XAttribute("value", kv.Value is bool b ? (b ? "true" : "false") : kv.Value.ToString()))))).Save(m_file);
            }
            List<ISharedPreferencesOnSharedPreferenceChangeListener> ls;
            lock (m_listeners) ls = m_listeners.ToList();
            // Every key that was put is reported, even when its value did not change, whereas
            // Android notifies only for keys whose value changed.
            foreach (var k in changes.Keys) foreach (var l in ls) StandIn.Post(() => l.OnSharedPreferenceChanged(this, k));
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences m_p;
            readonly Dictionary<string, object> m_changes = new Dictionary<string, object>();
            public Editor(SharedPreferences p) { m_p = p; }
            public ISharedPreferencesEditor PutString(string key, string value) { m_changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { m_changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { m_changes[key] = value; return this; }
            /// <summary>
            /// Commit returns true here whenever Apply returns, while Android returns false when
            /// writing to storage fails.
            /// </summary>
            public bool Commit() { m_p.Apply(m_changes); return true; }
        }
    }
}

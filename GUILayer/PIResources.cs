using System;
using System.Linq;
using System.Reflection;
using Android.Content.Res;
using Android.Util;
using Java.Util;

namespace GUILayer
{
    /// <summary>
    /// Resource ids of the GUI library by name, through Resources.GetIdentifier in the app's
    /// package; an unknown name gives 0. ELActivity.OnCreate sets m_Resources.
    /// </summary>
    public static class PIResources
    {
        public static Resources m_Resources;

        public static DisplayMetrics DisplayMetrics => m_Resources.DisplayMetrics;

        internal static int GetIdentifier(Resources res, string sName, string sType)
        {
            return res.GetIdentifier(sName, sType, Android.App.Application.Context?.PackageName);
        }

        public static int GetIdResource(string sName) => GetIdentifier(m_Resources, sName, "id");
        public static int GetLayoutResource(string sName) => GetIdentifier(m_Resources, sName, "layout");
        public static int GetDrawableResource(string sName) => GetIdentifier(m_Resources, sName, "drawable");
        public static int GetExtDrawableResource(string sName) => GetIdentifier(m_Resources, sName, "drawable");
        public static int GetAnimationResource(string sName) => GetIdentifier(m_Resources, sName, "anim");
        public static int GetStyleResource(string sName) => GetIdentifier(m_Resources, sName, "style");

        public static string GetStringResource(string sName)
        {
            return m_Resources.GetString(GetIdentifier(m_Resources, sName, "string"));
        }

        /// <summary>
        /// Styleables are no resources of their own, only fields of the generated Resource.Styleable
        /// class: an attribute index (int) or, for the styleable itself (int[]), its first attribute.
        /// </summary>
        public static int GetStyleableResource(string sName)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types.Where(t => t.Name == "Styleable" && t.DeclaringType != null && t.DeclaringType.Name == "Resource"))
                {
                    object value = t.GetField(sName, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
                    if (value is int i4Value)
                        return i4Value;
                    if (value is int[] ai4Value && ai4Value.Length > 0)
                        return ai4Value[0];
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The same lookup for the resources of the app module.
    /// </summary>
    public static class PIResourceExternal
    {
        public static Resources m_Resources;

        public static int GetId(string sName) => PIResources.GetIdentifier(m_Resources, sName, "id");
        public static int GetIdForResource(string sName) => PIResources.GetIdentifier(m_Resources, sName, "drawable");
        public static int GetLayoutResource(string sName) => PIResources.GetIdentifier(m_Resources, sName, "layout");
        public static int GetAnimationResource(string sName) => PIResources.GetIdentifier(m_Resources, sName, "anim");
        public static int GetIdForStringArray(string sName) => PIResources.GetIdentifier(m_Resources, sName, "array");
        public static int GetXmlResource(string sName) => PIResources.GetIdentifier(m_Resources, sName, "xml");
    }

    /// <summary>
    /// Ids of raw resources (sounds).
    /// </summary>
    public static class PIResourceRaw
    {
        public static Resources m_Resources;

        public static int GetIdForResource(string sName) => PIResources.GetIdentifier(m_Resources, sName, "raw");
    }

    /// <summary>
    /// Texts in the app language (the locale of the resources' configuration, which
    /// ELActivity.SetAppLanguage changes) or in a given language.
    /// </summary>
    public class PIResourceStrings
    {
        public static Resources m_Resources;

        public string GetStringResource(string sName)
        {
            return m_Resources.GetString(PIResources.GetIdentifier(m_Resources, sName, "string"));
        }

        public static Locale GetLocale() => m_Resources.Configuration.Locale;

        /// <summary>
        /// Two-letter code of the app language, e.g. "de"; the tables keep their texts per code.
        /// </summary>
        public static string GetActiveLanguage() => GetLocale().Language;

        /// <summary>
        /// Switches the resources to the language for this one lookup and back again.
        /// </summary>
        public static string GetStringResForLanguage(string sName, string sLanguage)
        {
            lock (m_Resources)
            {
                Configuration confActive = m_Resources.Configuration;
                Configuration conf = new Configuration(confActive);
                conf.Locale = new Locale(sLanguage);
                m_Resources.UpdateConfiguration(conf, m_Resources.DisplayMetrics);
                try
                {
                    return m_Resources.GetString(PIResources.GetIdentifier(m_Resources, sName, "string"));
                }
                finally
                {
                    m_Resources.UpdateConfiguration(confActive, m_Resources.DisplayMetrics);
                }
            }
        }
    }
}

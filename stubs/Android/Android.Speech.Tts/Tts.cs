// Stand-in for Android.Speech.Tts: the engine is ready at once; spoken text is recorded.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Speech.Tts
{
    public enum OperationResult { Success = 0, Error = -1 }
    public enum QueueMode { Flush = 0, Add = 1 }
    public enum LanguageAvailableResult { CountryVarAvailable = 2, CountryAvailable = 1, Available = 0, MissingData = -1, NotSupported = -2 }

    public partial class TextToSpeech : Java.Lang.Object
    {
        Java.Util.Locale m_language = Java.Util.Locale.Default;
        public TextToSpeech(Context context, IOnInitListener listener) { StandIn.Post(() => listener?.OnInit(OperationResult.Success)); }
        public string DefaultEngine => "com.google.android.tts";
        // Voices exist for German and English.
        public LanguageAvailableResult IsLanguageAvailable(Java.Util.Locale loc) =>
            loc.Language == "de" || loc.Language == "en" ? (string.IsNullOrEmpty(loc.Country) ? LanguageAvailableResult.Available : LanguageAvailableResult.CountryAvailable) : LanguageAvailableResult.NotSupported;
        public LanguageAvailableResult SetLanguage(Java.Util.Locale loc)
        {
            var r = IsLanguageAvailable(loc);
            if (r >= LanguageAvailableResult.Available) m_language = loc;
            return r;
        }
        /// <summary>
        /// The queue mode and params are ignored, and nothing is played; on Android, Flush drops
        /// queued speech, Add queues it, and speaking runs asynchronously.
        /// </summary>
        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
        {
            StandIn.Record("speech", "(" + m_language.Language + ") " + text);
            return OperationResult.Success;
        }
        public partial interface IOnInitListener : IJavaObject { void OnInit(OperationResult status); }
    }
}

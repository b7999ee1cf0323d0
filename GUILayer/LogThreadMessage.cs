/*
 * Carries one log entry as a plain holder: message text, a PIDevice.LogLevelThread level, an
 * optional class name and a time field.
 */
using System;

namespace GUILayer
{
    public class LogThreadMessage
    {
        public string psLogMessage { get; set; }
        public PIDevice.LogLevelThread eLogLevel { get; set; }
        public DateTime dtLogTime { get; set; }
        public string psLogClass { get; set; }

        /// <summary>
        /// Leaves psLogClass null. Neither constructor sets dtLogTime, so it stays
        /// DateTime.MinValue until a caller assigns it.
        /// </summary>
        public LogThreadMessage(PIDevice.LogLevelThread logLevel, string message)
        {
            psLogMessage = message;
            eLogLevel = logLevel;
        }

        public LogThreadMessage(PIDevice.LogLevelThread logLevel, string message, string logClass)
        {
            psLogMessage = message;
            eLogLevel = logLevel;
            psLogClass = logClass;
        }


    }
}

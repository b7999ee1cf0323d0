/*
 * Forwards formatted lines, prefixed with the current thread's name, to GUILayer.PIDevice through
 * a replaceable shared instance. Log filters by a bit mask set with InitLog, while DebugLog
 * compares against a single level set with InitDebugLog. Both static entry points do nothing until
 * an instance exists. Because the entry methods are virtual, a subclass passed to SetInstance can
 * change how entries are written.
 */
using System;

namespace Fennenix.Mobil.BaseLib
{
    public class XLog
    {
        /// <summary>
        /// Flag values meant to be OR-ed into the InitLog mask; a call is logged when its flag
        /// shares any bit with the mask.
        /// </summary>
        [FlagsAttribute]
        public enum ELogLevel
        {
            //Partitionen, frei definierbar
            Info1 = 0x00000100,
            Info2 = 0x00000200,
            Info3 = 0x00000400,
            Info4 = 0x00000800,
            Info5 = 0x00001000,
            Info6 = 0x00002000,
            Info7 = 0x00004000,
            Info8 = 0x00008000,
            //System-Member
            SendMgmt = 0x00010000,
            UserFlag1 = 0x00100000,
            UserFlag2 = 0x00200000,
            UserFlag3 = 0x00400000,
            UserFlag4 = 0x00800000,
            Performance1 = 0x01000000,
            Performance2 = 0x02000000,
            Performance3 = 0x04000000,
            Performance4 = 0x08000000,
            Exception = 0x00000001,
            Error = 0x00000002,
            Warning = 0x00000004,
            Call1 = 0x00000010,
            Call2 = 0x00000020,
            Call3 = 0x00000040,
            Call4 = 0x00000080

        }

        static XLog m_cInstance;
        static int m_i4LogLevel;
        static int m_i4DebugLogLevel;


        public XLog()
        {
            m_cInstance = this;
        }

        public static XLog TryToCreate()
        {
            if (m_cInstance == null)
            {
                m_cInstance = new XLog();
            }
            return m_cInstance;
        }

        public static void SetInstance(XLog instance)
        {
            m_cInstance = instance;
        }

        public static void InitLog(int i4LogLevel)
        {
            m_i4LogLevel = i4LogLevel;
        }

        public static void InitDebugLog(int i4LogLevel)
        {
            m_i4DebugLogLevel = i4LogLevel;
        }

        public static void Log(ELogLevel eLogLevel, String sFormatString, params object[] pars)
        {
            if (m_cInstance != null)
                m_cInstance.createLogEntry(eLogLevel, sFormatString, pars);
        }

        public virtual void createLogEntry(ELogLevel eLogLevel, String sFormatString, params object[] pars)
        {
            // For example, after InitLog(0x3), Exception (0x1) and Error (0x2) pass, but Warning
            // (0x4) gives 0x4 & 0x3 = 0 and is dropped.
            if (((int)eLogLevel & m_i4LogLevel) != 0)
            {
                GUILayer.PIDevice.LogLine(System.Threading.Thread.CurrentThread.Name + "  " + sFormatString, pars);
            }
        }

        public enum EDebugLogLevel
        {
            Info = 1,
            Debug = 2,
            Error = 3,
            Exception = 4,
            Warning = 5,
            All = 6
        }

        public static void DebugLog(EDebugLogLevel eLogLevel, String sFormatString, params object[] pars)
        {
            if (m_cInstance != null)
                m_cInstance.createDebugLogEntry(eLogLevel, sFormatString, pars);
        }

        public virtual void createDebugLogEntry(EDebugLogLevel eLogLevel, String sFormatString, params object[] pars)
        {
            // Zero or less disables debug output, and All (6) passes every level. Any other
            // setting passes only that exact level, so InitDebugLog(3) shows Error but not
            // Exception (4).
            if (m_i4DebugLogLevel > 0)
            {
                if (m_i4DebugLogLevel == (int)EDebugLogLevel.All)
                {
                    // The level is handed on by its numeric value through a cast to the device's
                    // enum.
                    GUILayer.PIDevice.LogMessage((GUILayer.PIDevice.EDebugLogLevel)eLogLevel, System.Threading.Thread.CurrentThread.Name + "  " + sFormatString, pars);
                }
                else
                {
                    if ((int)eLogLevel == m_i4DebugLogLevel)
                    {
                        GUILayer.PIDevice.LogMessage((GUILayer.PIDevice.EDebugLogLevel)eLogLevel, System.Threading.Thread.CurrentThread.Name + "  " + sFormatString, pars);
                    }
                }
            }
        }

        /// <summary>
        /// Walks to the innermost exception and logs its type, message and stack trace as three
        /// Exception entries, shown only when the Exception bit is in the InitLog mask.
        /// </summary>
        public static void LogException(System.Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;

            XLog.Log(ELogLevel.Exception, "!!! Exception : {0}", ex.GetType().ToString());
            XLog.Log(ELogLevel.Exception, "!!! Message   : {0}", ex.Message);
            XLog.Log(ELogLevel.Exception, "!!! Stack     : {0}", ex.StackTrace);
        }

        public void Breakpoint()
        {
        }
    }
}

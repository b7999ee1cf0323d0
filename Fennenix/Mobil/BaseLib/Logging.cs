/*
 * Writes log lines to a text file on external storage through one shared Logging instance that the
 * static methods use. An instance must exist, through the constructor, TryToCreate or SetInstance,
 * before InitLogging, AddMessage or StopLogging are called, since they dereference m_cInstance
 * directly. InitLogging stores the level list and creates the day's file. AddMessage stamps the
 * message with the current time and hands it to AppendLog, which appends one formatted line.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Android.Util;
using Android.OS;
using Environment = Android.OS.Environment;

namespace Fennenix.Mobil.BaseLib
{
    public class LogMessage
    {
        public string psLogMessage { get; set; }
        public Logging.LogLevel eLogLevel { get; set; }
        public DateTime dtLogTime { get; set; }
        public string psLogClass { get; set; }

        /// <summary>
        /// This form leaves psLogClass null, and dtLogTime keeps its default value until AddMessage
        /// sets it.
        /// </summary>
        public LogMessage(Logging.LogLevel logLevel, string message)
        {
            this.psLogMessage = message;
            this.eLogLevel = logLevel;
        }

        public LogMessage(Logging.LogLevel logLevel, string message, string logClass)
        {
            this.psLogMessage = message;
            this.eLogLevel = logLevel;
            this.psLogClass = logClass;
        }

    }

    public class Logging
    {

        private const string APP_SD_LOG_PATH = "MTLog";
        /// <summary>
        /// Set by StopLogging and never cleared; while true, each AppendLog re-runs CreateLogFile
        /// before writing.
        /// </summary>
        private bool isStopping;
        public string LogFileName { get; set; }
        static Logging m_cInstance;

        public static string pLogFile()
        {
            return m_cInstance.LogFileName;
        }


        public List<LogLevel> LogLevels { get; set; }

        public enum LogLevel
        {
            INFO = 0,
            DEBUG = 1,
            ERROR = 2,
            EXCEPTION = 3,
            WARNING = 4,
            ALL = 5
        }

        public static void StopLogging()
        {
            m_cInstance.isStopping = true;
        }

        public static void AddMessage(LogMessage message)
        {
            message.dtLogTime = DateTime.Now;
            m_cInstance.AppendLog(message);
        }

        public static void InitLogging(List<LogLevel> logLevels)
        {
            m_cInstance.LogLevels = logLevels;
            m_cInstance.CreateLogFile();

        }

        
        /// <summary>
        /// Each construction replaces the shared instance, so the newest Logging receives all
        /// static calls.
        /// </summary>
        public Logging()
        {
            m_cInstance = this;
        }

        /// <summary>
        /// Reuses an existing shared instance; a new one is made only when none is set.
        /// </summary>
        public static Logging TryToCreate()
        {
            if (m_cInstance == null)
            {
                m_cInstance = new Logging();
            }
            return m_cInstance;
        }

        public static void SetInstance(Logging instance)
        {
            m_cInstance = instance;
        }

        /// <summary>
        /// The file name ends in the date, with month and day written without leading zeros.
        /// Opening with OpenOrCreate and closing at once makes the file exist without truncating
        /// earlier lines. Any failure is swallowed and LogFileName stays as it was, so if no file
        /// was ever created AppendLog returns without writing.
        /// </summary>
        public void CreateLogFile()
        {
            try
            {
                var rootSDPath = Environment.ExternalStorageDirectory;
                var logDir = new Java.IO.File(rootSDPath, APP_SD_LOG_PATH);

                if (!logDir.Exists())
                {
                    logDir.Mkdirs();
                }

                DateTime today = DateTime.Today;


                string path = Android.OS.Environment.ExternalStorageDirectory
                              + Java.IO.File.Separator + APP_SD_LOG_PATH
                              + Java.IO.File.Separator + "MTLog_"
                              + String.Format("{0:yyyy-M-d}", today)
                              + ".txt";
                System.IO.FileStream fs =
                    new System.IO.FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                fs.Close();
                m_cInstance.LogFileName = path;

            }
            catch (Exception)
            {

            }

        }

        private bool fileExistsInSD(String sFileName)
        {

            Java.IO.File rootSDPath = Android.OS.Environment.ExternalStorageDirectory;
            Java.IO.File file = new Java.IO.File(
                                    rootSDPath + Java.IO.File.Separator + APP_SD_LOG_PATH
                                    + Java.IO.File.Separator + sFileName);
            return file.Exists();

        }
        /// <summary>
        /// Appends one line per message in the form date_time|LEVEL|message||, using the current
        /// culture's short date and time; the writer opens in append mode and is disposed after
        /// each call. Write errors only print a console note, and the message is lost.
        /// </summary>
        public void AppendLog(LogMessage message)
        {

            if (m_cInstance.isStopping)
                CreateLogFile();

            if (string.IsNullOrEmpty(LogFileName))
                return;

            try
            {
                StringBuilder temp = new StringBuilder();

                temp.AppendFormat("{0}|{1}|{2}||",
                    message.dtLogTime.ToShortDateString() + "_" + message.dtLogTime.ToShortTimeString(),
                    GetLogLevelString(message.eLogLevel),
                    message.psLogMessage);


                var rootSDPath = Android.OS.Environment.ExternalStorageDirectory;

                using (StreamWriter outputStream = new StreamWriter(m_cInstance.LogFileName,true))
                {
                    outputStream.WriteLine(temp.ToString());
                    outputStream.Flush();
                }

            }
            catch (Exception) 
            {
                Console.WriteLine("Exception write log");
            }
        }



        /// <summary>
        /// Maps each LogLevel member to its name; a value outside the enum yields an empty string.
        /// </summary>
        string GetLogLevelString(LogLevel level)
        {
            string slevel = "";
            switch (level)
            {
                case LogLevel.DEBUG:
                    slevel = "DEBUG";
                    break;
                case LogLevel.INFO:
                    slevel = "INFO";
                    break;
                case LogLevel.ERROR:
                    slevel = "ERROR";
                    break;
                case LogLevel.EXCEPTION:
                    slevel = "EXCEPTION";
                    break;
                case LogLevel.WARNING:
                    slevel = "WARNING";
                    break;
                case LogLevel.ALL:
                    slevel = "ALL";
                    break;
            }

            return slevel;
        }
    }
}

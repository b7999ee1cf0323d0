/*
 * Applies numbered SQL upgrade scripts from the app's "sql" asset folder to a SQLite database, and
 * copies the database file between the app's private files directory and a folder on external
 * storage. InitUpdater must run first, because it creates the shared instance and stores the
 * context whose assets are read; both live in static fields. ExecuteUpdateScripts sorts the script
 * assets by the number in their names and runs each script that falls in the requested version
 * range, statement by statement, on a fresh connection per script. BackupDatabase and
 * CopyDatabaseToAppDirectory copy in opposite directions through the same buffered stream copy.
 * All three log failures and return false instead of throwing.
 */
using Android.Content;
using Java.IO;
using Android.OS;
using System.Data;
using Android.Database;
using System;
using Android.Content.Res;
using Fennenix.Mobil.BaseLib;
using Mono.Data.Sqlite;
using Console = System.Console;

namespace BaseLib
{
    public class SQLUpdateHelper
    {
        private static string SQL_DIR = "sql";
        private static string CREATEFILE = "create.sql";
        /// <summary>
        /// Upgrade scripts are named prefix, number, suffix; for example, "upgrade-7.sql" carries
        /// version 7.
        /// </summary>
        private static string UPGRADEFILE_PREFIX = "upgrade-";
        private static string UPGRADEFILE_SUFFIX = ".sql";


        /// <summary>
        /// Stays null until InitUpdater runs, and BackupDatabase and the script runner both
        /// dereference it.
        /// </summary>
        private static SQLUpdateHelper m_cInstance = null;
        private static Context m_context;

        /// <summary>
        /// Each call replaces both the instance and the context, so the most recent context
        /// supplies the assets.
        /// </summary>
        public static void InitUpdater(Context context)
        {
            m_cInstance = new SQLUpdateHelper();
            m_context = context;
        }

        /// <summary>
        /// Returns true only if every applicable script ran without an exception. Statements run
        /// one by one, so any that ran before a failure are not undone here.
        /// </summary>
        public static bool ExecuteUpdateScripts(int oldVersion, int newVersion, string databasePath)
        {
            bool res = false;

            try
            {
                UpgradeDatabase(oldVersion, newVersion, databasePath);
                res = true;

               
            }
            catch (Exception e)
            {
                // Only the stack trace is logged; the exception message is not.
                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception ExecuteUpdateScripts:" + e.StackTrace));
                res = false;
            }
            // The app's connection is opened anew on its next use, whether the scripts ran or failed.
            CSQL.CreateConnection("mobiletrack.db");

            return res;
        }
        

        /// <summary>
        /// Traces "upgrade-12.sql" this way: the prefix has length 8 and the name has length 14, so
        /// the substring starts at 8 with length 14-8-4=2, giving "12". Names without the prefix
        /// map to -1. A non-numeric middle, or a name too short to hold the prefix and suffix,
        /// throws.
        /// </summary>
        private static int UpgradeFileVersion(string fileName)
        {
            if (!fileName.StartsWith(UPGRADEFILE_PREFIX))
                return -1;
            return int.Parse(fileName.Substring(UPGRADEFILE_PREFIX.Length, fileName.Length - UPGRADEFILE_PREFIX.Length - UPGRADEFILE_SUFFIX.Length));
        }

        private static  void UpgradeDatabase(int oldVersion, int newVersion, string databasePath)
        {
            try
            {
                string[] files = AssetUtils.list(SQL_DIR, m_context.Assets);
                // Sorting by number matters because ordinal string order would put
                // "upgrade-10.sql" before "upgrade-2.sql" and apply changes out of sequence.
                Array.Sort(files, (a, b) => UpgradeFileVersion(a).CompareTo(UpgradeFileVersion(b)));
                foreach (string sqliteFiles in files)
                {
                    if (sqliteFiles.StartsWith(UPGRADEFILE_PREFIX))
                    {
                        int fileVersion = int.Parse(sqliteFiles.Substring(UPGRADEFILE_PREFIX.Length, sqliteFiles.Length - UPGRADEFILE_PREFIX.Length - UPGRADEFILE_SUFFIX.Length));
                        // With oldVersion 3 and newVersion 5, scripts 4 and 5 run, but 3 does not,
                        // since it is already applied.
                        if (fileVersion > oldVersion && fileVersion <= newVersion)
                        {
                            m_cInstance.execSqlFile(sqliteFiles, databasePath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A bare rethrow keeps the original stack trace for the caller's log entry.
                throw;
            }

        }

        /// <summary>
        /// Each script gets its own connection to the file at databasePath, and its statements run
        /// in the order SQLParser.parseSqlFile yields them.
        /// </summary>
        protected void execSqlFile(string sqlFile, string databasePath)
        {
            try
            {
                string conn = "Data Source=" + databasePath;
                SqliteConnection connection = new SqliteConnection(conn);
                connection.Open();

                foreach (string sqlInstruction in SQLParser.parseSqlFile(SQL_DIR + "/" + sqlFile, m_context.Assets))
                {
                    // Wraps each statement in a one-element array, so the body runs exactly once
                    // per statement.
                    foreach (string sql in new string[] { sqlInstruction })
                    {
                        Console.WriteLine("sql:" + sql);
                        ExecuteSQL(sql, databasePath, connection);
                    }
                }
                connection.Close();
                
            }
            catch (Exception e)
            {
                throw;
            }

        }

        /// <summary>
        /// Any kind of statement runs through ExecuteNonQuery, and the affected-row count is
        /// discarded.
        /// </summary>
        private void ExecuteSQL(string command, string databasePath, SqliteConnection conn)
        {
            SqliteCommand comm = conn.CreateCommand();
            comm.CommandText = command;
            comm.CommandType = CommandType.Text;
            try
            {

                int rows = comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Overwrites files/mobiletrack.db under the package's data directory with
        /// LANTEBEX_Update/mobiletrack.db_backup from external storage. It proceeds only when the
        /// external storage root reports as writable.
        /// </summary>
        public static bool CopyDatabaseToAppDirectory(String packageName)
        {
            bool result = false;
            System.IO.Stream src = null;
            try
            {
                File externalStorage = Android.OS.Environment.ExternalStorageDirectory;
                File data = Android.OS.Environment.DataDirectory;
                if (externalStorage.CanWrite())
                {
                    

                    String destinationFilePath = "//data//data//" + packageName +"//files//mobiletrack.db";

                    src = System.IO.File.OpenRead(externalStorage.AbsolutePath + "//LANTEBEX_Update//mobiletrack.db_backup");
                  
                    using (System.IO.Stream dst = System.IO.File.Create(destinationFilePath))
                    {
                        CopyStream(src, dst);
                    }

                   
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "CopyDatabaseToAppDirectory is succsessfully finished"));
                    result = true;
                }
                else
                {

                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "CopyDatabaseToAppDirectory cannot save to external storage directory"));
                   
                }
            }
            catch (Exception e)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception CopyDatabaseToAppDirectory:" + e.StackTrace));
                result = false;
            }


            // The source is closed here, so it is released on both the success path and the
            // exception path; the using block has already closed the destination.
            if (src != null)
                src.Close();
           
            return result;
        }

        /// <summary>
        /// This call depends on InitUpdater having created the shared instance.
        /// </summary>
        public static bool BackupDatabase(String packageName)
        {
            return m_cInstance.CopyDBToExternalDirectory(packageName);
        }

        private bool CopyDBToExternalDirectory(String packageName)
        {
            System.IO.Stream src=null;
            bool result = false;
            try
            {
                File externalStorage = Android.OS.Environment.ExternalStorageDirectory;
                File data = Android.OS.Environment.DataDirectory;

                // The folder is created before the copy so that the backup file's parent directory
                // exists.
                File updateDbDir = new File(externalStorage, "LANTEBEX_Update");
                if (!updateDbDir.Exists())
                {
                    updateDbDir.Mkdirs();
                }

                if (externalStorage.CanWrite())
                {
                    string pathExternal = "LANTEBEX_Update//mobiletrack.db_backup";
                    String destinationFilePath = "//data//data//" + packageName +"//files//mobiletrack.db";

                    src = System.IO.File.OpenRead(destinationFilePath);

                    // File.Create truncates any earlier backup, so only the latest copy is kept.
                    using (System.IO.Stream dst = System.IO.File.Create(externalStorage.AbsolutePath + "//" + pathExternal))
                    {
                        CopyStream(src, dst);
                    }
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "CopyDBToExternalDirectory is succsessfully finished"));
                    result = true;
                }
                else
                {

                    Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "CopyDBToExternalDirectory cannot save to external storage directory"));

                    
                }
            }
            catch (Exception e)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception CopyDBToExternalDirectory:"+e.StackTrace));
                result = false;
            }

            if (src != null)
                src.Close();

            return result;

        }

        /// <summary>
        /// Copies in 8192-byte chunks until Read returns 0, and writes only bytesRead bytes so a
        /// short final chunk is not padded. Neither stream is flushed or closed here; callers own
        /// both.
        /// </summary>
        private static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            byte[] buffer = new byte[8192]; 
            int bytesRead;

            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using SQLite;
using System.IO;
using System.Linq;

namespace Fennenix.Mobil.BaseLib
{
    /// <summary>
    /// Static wrapper around one shared SQLite connection; every member goes through pDBLocked,
    /// which opens it on first use.
    /// </summary>
    public class CSQL
    {
        protected internal static object m_oLock = new object();

        public static string m_DBName;
        protected internal static SQLiteConnection m_LockedConnection;
        protected static int m_i4AccessCount;

        /// <summary>
        /// Only the first construction after CreateConnection opens the connection; m_DBName must
        /// already be set by CreateConnection, or Path.Combine throws on null.
        /// </summary>
        public CSQL()
        {
            if (m_LockedConnection == null)
            {
                string personalfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string sDBPath = System.IO.Path.Combine(personalfolder, m_DBName);

                m_LockedConnection = new SQLiteConnectionWithLock(
                    new SQLiteConnectionString(sDBPath, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache, true,
                        null, //object key, 
                    null, //Action<SQLiteConnection> preKeyAction,
                    null, //Action<SQLiteConnection> postKeyAction,
                    null, //string vfsName
                    "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff", //storeDateTimeFormat, ISO8601 date format with ms resolution: necessary for DateTimeKind (ms resolution by default)
                    true)); //storeTimeSpanAsTicks)); // true = required for sorting by timespans (db order by)       
                m_LockedConnection.Trace = false;
                // With FullMutex a waiting call gives up after 200 ms on a locked database instead
                // of blocking.
                m_LockedConnection.BusyTimeout = TimeSpan.FromSeconds(0.2);
            }
        }

        public static void CreateTable<T>() { pDBLocked.CreateTable<T>(); }
        public static void UpdateAll(System.Collections.IEnumerable objects) { pDBLocked.UpdateAll(objects, true); }
        public static void DeleteAll<T>() { pDBLocked.DeleteAll<T>(); }
        public static void Insert(object obj) { pDBLocked.Insert(obj); }
        public static void Update(object obj) { pDBLocked.Update(obj); }
        public static void Reread(object obj)
        {
            if (obj != null)
                Reread(obj, obj.GetType());
        }
        /// <summary>
        /// Reloads every non-key column from the row matching obj's primary key; returns false when
        /// no single row matches, leaving obj unchanged.
        /// </summary>
        private static bool Reread(object obj, Type objType)
        {
            if (obj == null || objType == null)
                return false;

            TableMapping map = pDBLocked.GetMapping(objType);
            var pk = map.PK;
            if (pk == null)
                throw new NotSupportedException("Cannot update " + map.TableName + ": it has no PK");

            var cols = from p in map.Columns
                       where p != pk
                       select p;
            // {0} is the table, {1} the quoted non-key columns, {2} the key column; the key value
            // is bound to the ? parameter.
            string query = string.Format("select {1} from \"{0}\"  where {2} = ? ", map.TableName, // um nicht zuviele Spalten zu lesen
                string.Join(",", (from c in cols select "\"" + c.Name + "\"").ToArray()),
                pk.Name);
            List<object> list = pDBLocked.Query(map, query, pk.GetValue(obj));
            if (list.Count == 1)
            {
                object o2 = list[0];
                foreach (var col in from c in map.Columns
                                    where c != pk
                                    select c)
                {
                    col.SetValue(obj, col.GetValue(o2));
                }
                return true;
            }
            return false;
        }
        public static void Delete(object obj) { pDBLocked.Delete(obj); }
        public static void Close() { pDBLocked.Close(); }
        public static int GetTableInfoCount(String tableName) { return pDBLocked.GetTableInfo(tableName).Count; }
        public static List<T> Table<T>() where T : new() { return pDBLocked.Table<T>().ToList(); }
        public static void DropTable<T>() { pDBLocked.DropTable<T>(); }
        public static void InsertAll(System.Collections.IEnumerable objects) { pDBLocked.InsertAll(objects); }
        public static Boolean TableExists<T>() where T : new()
        {
            // True when the table exists in the database, whether or not it has rows.
            return (pDBLocked.GetTableInfo(pDBLocked.GetMapping(typeof(T)).TableName).Count > 0);
        }
        public static void CreateConnection(String sDbName)
        {
            // This query is never enumerated, so it has no effect.
            AppDomain.CurrentDomain.GetAssemblies()
               .Where(asm => asm.FullName.StartsWith("SQLitePCLRaw.provider."));

            m_DBName = sDbName;
            m_LockedConnection = null;
        }

        /// <summary>
        /// The returned object holds m_oLock until it is disposed.
        /// </summary>
        public static IDisposable LockDb() { return new CSQLAccessor(); }
        class CSQLAccessor : IDisposable
        {
            public CSQLAccessor()
            {
                System.Threading.Monitor.Enter(m_oLock);
            }
            public void Dispose()
            {
                System.Threading.Monitor.Exit(m_oLock);
            }
        }

        public static SQLiteConnection pDBLocked // eigene Property, um direkten Zugriff auf die Db auch ohne DbAccessor verfügbar zu machen, da WaitAndAcquire() nicht richtig funktioniert!
        {
            get
            {
                if (m_LockedConnection == null)
                    new CSQL();
                return m_LockedConnection;
            }
        }

        public static void EmptyDB()
        {
            // Closes the shared connection and deletes the file from the Personal folder it opens
            // from; the next access opens a new one.
            if (m_LockedConnection != null)
            {
                m_LockedConnection.Close();
                m_LockedConnection = null;
            }
            System.IO.File.Delete(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), m_DBName));
        }

        /// <summary>
        /// Convert unix timestemp to DateTime 
        /// </summary>
        /// <param name="unixTimeStamp"></param>
        /// <returns></returns>
        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp);
            return dtDateTime.ToLocalTime();
        }

        /// <summary>
        /// DateTime to UnixTimestamp -> how long date is from 1.1.1970
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int DateTimeToUnixTimeStamp(DateTime value)
        {
            // Converts value to UTC before measuring from the epoch, and
            // truncates to whole seconds; dates past 2038 overflow int.
            return (int)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
        }
    }

}

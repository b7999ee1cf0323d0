/*
 * Maps GPS to-do rows in the SQLite table for CGPSToDo and offers two static readers that each
 * take the CSQL database lock, query CSQL.pDBLocked and return a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    public class CGPSToDo
    {
        [PrimaryKey, AutoIncrement]
        public Int32 pi4OId { get; set; }

        public Double pdLongitude { get; set; }

        public Double pdLatitude { get; set; }

        public Int32 pi4GeoAccuracy { get; set; }

        public Int32 pi4GeoType { get; set; }

        public Int32 pi4type { get; set; }

        public Int32 pi4Status { get; set; }

        public DateTime dtCreationDate { get; set; }

        public static List<CGPSToDo> GetActiveGPSToDos()
        {
            List<CGPSToDo> pGPSToDos = null;
            using (CSQL.LockDb())
            {
                // Only rows whose pi4Status equals 1 count as active; ToList runs the query before
                // the using block ends, so the result is fully read while the lock object is held.
                pGPSToDos = CSQL.pDBLocked.Table<CGPSToDo>().Where(ToDo => ToDo.pi4Status == 1).ToList();
            }
            return pGPSToDos;
        }

        public static List<CGPSToDo> GetAllGPSToDos()
        {
            List<CGPSToDo> pGPSToDos = null;
            using (CSQL.LockDb())
            {
                pGPSToDos = CSQL.pDBLocked.Table<CGPSToDo>().ToList();
            }
            return pGPSToDos;
        }
    }
}

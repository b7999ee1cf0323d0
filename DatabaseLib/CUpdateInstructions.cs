/*
 * A SQLite row for one update instruction: the kind of change, the element it targets, its
 * execution status and any error reason. Its child instructions are read from the
 * CChildUpdateInstructions table on first access, matched on this parent OId while the database
 * lock is held, and then kept in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable()]
    public class CUpdateInstructions
    {
        public enum EUpdateInstructionType
        {
            None    = 0,
            Update  = 1,
            New     = 2,
            Delete  = 3
        }


        public enum EUpdateInstructionElement
        {
            None        = 0,
            TourStop    = 1,
            Shipment    = 2,
            Adress      = 3,
            Pu          = 4
        }

        public enum EUpdateInstructionExecute
        {
            None    = 0,
            New     = 1,
            Finish  = 2,
            Error   = 3
        }
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }
        public EUpdateInstructionType peType { get; set; }
        public EUpdateInstructionElement peElement { get; set; }
        public EUpdateInstructionExecute peExecuteStatus { get; set; }
        public bool pbStopOnly { get; set; }
        public string psErrorReason { get; set; }
        public DateTime pdCreationDate { get; set; }
        public string psName { get; set; }

        /// <summary>
        /// Cached child list. The getter queries only while this is null, so children stored after
        /// the first read are not seen by this instance.
        /// </summary>
        private List<CChildUpdateInstructions> m_xlChildUpdateInstructions = null;
        public List<CChildUpdateInstructions> pxlChildUpdateInstructions
        {
            get
            {
                if (m_xlChildUpdateInstructions == null)
                {
                    using (CSQL.LockDb())
                    {
                        // Before this row is inserted, pi4OId is 0, so the query would match
                        // children whose parent field is 0.
                        m_xlChildUpdateInstructions = CSQL.pDBLocked.Table<CChildUpdateInstructions>().Where(s => s.pi4UpdateInstractionParent == this.pi4OId).ToList();
                    }
                }
                return m_xlChildUpdateInstructions;
            }
        }


    }
}

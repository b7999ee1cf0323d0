/*
 * A SQLite row holding one transport status with position, signature and signer data.
 * pxlChangedPositions turns the stored comma-separated id text into CPosition rows on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fennenix.Mobil.BaseLib;
using SQLite;

namespace DatabaseLib
{
    public class CSLTransStatus
    {

        /// <summary>
        /// Replaced on every read of pxlChangedPositions, so it holds only the last result.
        /// </summary>
        List<CPosition> m_xlPositions;

        [PrimaryKey, AutoIncrement()]
        public int pi4OId { get; set; }
        public bool pbCustomerMessageStatus { get; set; }
        public string psLANTEBEXIds { get; set; }
        public string psmessage { get; set; }
        public string pslatitude { get; set; }
        public string pslongitude { get; set; }
        public string pssStatusCode { get; set; }
        public int pi4shipmentId { get; set; }
        public int pi4i4GeoType { get; set; }
        public int pi4i4GeoAccuracy { get; set; }
        public int pi4extraValue { get; set; }
        public int pi4extraValue2 { get; set; }
        public string psFinishOrderDate { get; set; }
        public string psCreationDate { get; set; }
        public int pi4ToDoOId { get; set; }
        public string psSignatureVector { get; set; }
        public string pslPuStatus { get; set; }
        public string psSigner { get; set; }
        public string psSignerReceipient { get; set; }
        public string psSignatureReceipient { get; set; }
        public string psSignerDriver { get; set; }
        public string psSignatureDriver { get; set; }
        public string psReason { get; set; }
        public CStatus.EInternStatusType peStatusType { get; set; }
        /// <summary>
        /// Comma-separated server ids of the changed positions, matched against
        /// CPosition.pi4Server4OId rather than the local key.
        /// </summary>
        public string psChangedPositionOIds { get; set; }
        public int pi4TourStopOId { get; set; }


        /// <summary>
        /// UNLOAD, a list with positions that were changed is converted to DB list and stored
        /// </summary>
        [Ignore()]
        public List<CPosition> pxlChangedPositions
        {
            get
            {
                // A null or empty id string returns an empty list without a database query.
                m_xlPositions = new List<CPosition>();
                if (!string.IsNullOrEmpty(psChangedPositionOIds))
                {
                    var iPostionList = new List<int>();
                    //Database lib cannot handle List Parameter with string value, the old list is converted to a int list

                    foreach (string poslist in new List<string>(psChangedPositionOIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList()))
                    {
                        // Empty entries are dropped by the split, so "12,,7" yields ids 12 and 7.
                        // int.Parse accepts surrounding spaces, as in "12, 7", but throws
                        // FormatException on any other non-numeric entry.
                        iPostionList.Add(int.Parse(poslist));
                    }

                    // The ids are collected into an int list first, so the query compares
                    // integers; positions whose id matches none are simply absent.
                    using (CSQL.LockDb())
                        m_xlPositions = CSQL.pDBLocked.Table<CPosition>().Where(d => iPostionList.Contains(d.pi4Server4OId)).ToList();

                }

                return m_xlPositions;
            }
        }

    }
}

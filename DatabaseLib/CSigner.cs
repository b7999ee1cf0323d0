/*
 * A SQLite row holding a signer's name and address name, keyed by an auto-assigned id.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace DatabaseLib
{
    [Serializable()]
    public class CSigner
    {
        static List<CSigner> m_xlSigners;

        [PrimaryKey, AutoIncrement()]
        public int pi4OId { get; set; }
        public string psAdrName { get; set; }
        public string SignerName { get; set; }
    }
}

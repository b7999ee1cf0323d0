using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Linq;

namespace DatabaseLib
{
    /// <summary>
    /// A trailer row. It points to its change through piTrailerChangeOId, while
    /// CTrailerChange.pTrailer searches the same field in the other direction.
    /// </summary>
    [Serializable]
    public class CTrailer
    {
        #region Liste aller Objektvariablen, die in SQL gespeichert sind

        /// <summary>
        /// OID der Tabelle Trailer (Anhänger)
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4ServerOId { get; set; }

        /// <summary>
        /// OID der Tabelle TrailerChange
        /// </summary>
        public int piTrailerChangeOId { get; set; }

        /// <summary>
        /// Anhängerkennzeichung
        /// </summary>
        public string psTrailerID { get; set; }

        /// <summary>
        /// Gibt an, ob der Anhänger gesperrt ist.
        /// </summary>
        public Boolean pbLocked { get; set; }

        /// <summary>
        /// Interne Bemerkung Disposition
        /// </summary>
        public string psRemarkDispo { get; set; }

        #endregion
        #region LINKS

        /// <summary>
        /// Queried on each read. Returns null when no change row has the OID held in
        /// piTrailerChangeOId, including when that field is still 0.
        /// </summary>
        [Ignore]
        public CTrailerChange pTrailerChange
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_trailerChange = CSQL.pDBLocked.Table<CTrailerChange>().Where(t => t.pi4OId == this.piTrailerChangeOId).FirstOrDefault();
                }

                return m_trailerChange;
            }
        }
        #endregion
        #region members
        CTrailerChange m_trailerChange;
        #endregion
    }
}

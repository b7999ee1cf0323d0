using Fennenix.Mobil.BaseLib;
using SQLite;
using System;
using System.Linq;

namespace DatabaseLib
{
    /// <summary>
    /// A trailer or swap-body change at a tour stop. It is linked to the stop by pi4TourStopOId and
    /// to the trailer through the trailer's piTrailerChangeOId.
    /// </summary>
    [Serializable]
    public class CTrailerChange
    {
        #region Liste aller Objektvariablen, die in SQL gespeichert sind

        /// <summary>
        /// OID der Tabelle TrailerChange
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        /// <summary>
        /// OID der Tabelle TourStop
        /// </summary>
        public int pi4TourStopOId { get; set; }

        /// <summary>
        /// A new object starts with peType and peChangeType 0, which match none of the enum values
        /// until set.
        /// </summary>
        public EType peType { get; set; }

        /// <summary>
        /// Wechsel muss an einem bestimmten Ort durchgeführt werden.
        /// (Fahrzeugbezeichnung sowie Adresse sind vorgegeben.)
        /// </summary>
        public Boolean pbHasToChangeAtFixedLocation { get; set; }

        /// <summary>
        /// Breitengrad des vorgegebenen Anhängerwechselorts.
        /// </summary>
        public double pdFixLatitude { get; set; }

        /// <summary>
        /// Längengrad des vorgegebenen Anhängerwechselorts.
        /// </summary>
        public double pdFixLongitude { get; set; }

        /// <summary>
        /// Beschreibung des vorgegebenen Anhängerwechselorts.
        /// </summary>
        public string psFixLocationText { get; set; }

        /// <summary>
        /// gibt an, ob der Anhängerwechsel kostenlos ist.
        /// </summary>
        public Boolean pbIsFreeTrailerChange { get; set; }

        /// <summary>
        /// Bemerkung (Anhängerwechsel) die der Fahrer beim Erstellen des
        /// Anhängerwechsel eingegeben hat.
        /// </summary>
        public string psRemarkDriver { get; set; }

        public EChangeType peChangeType { get; set; }

        #endregion
        #region LINKS
        /// <summary>
        /// Returns the first trailer whose piTrailerChangeOId equals this OID. If several trailers
        /// point here, only one is returned. It is queried on each read.
        /// </summary>
        [Ignore]
        public CTrailer pTrailer
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_trailer = CSQL.pDBLocked.Table<CTrailer>().Where(t => t.piTrailerChangeOId == this.pi4OId).FirstOrDefault();
                }

                return m_trailer;
            }
        }

        /// <summary>
        /// Queried on each read. Returns null when no tour stop row has pi4TourStopOId.
        /// </summary>
        [Ignore]
        public CTourStop pTourStop
        {
            get
            {
                using (CSQL.LockDb())
                {
                    m_tourStop = CSQL.pDBLocked.Table<CTourStop>().Where(t => t.pi4OId == this.pi4TourStopOId).FirstOrDefault();
                }

                return m_tourStop;
            }
        }
        #endregion
        #region members
        private CTourStop m_tourStop;
        private CTrailer m_trailer;
        #endregion
        #region KONSTANTEN
        /// <summary>
        /// SQLite-net stores these values as numbers, so existing rows depend on 1 and 2 keeping
        /// their meaning.
        /// </summary>
        public enum EType
        {
            PICK = 1,
            DROP = 2
        }
        /// <summary>
        /// Art des Anhängerwechsels
        /// </summary>
        public enum EChangeType
        {
            /// <summary>
            /// normaler Anhaengerwechsel
            /// </summary>
            Normal = 1,

            /// <summary>
            /// Wechselbrücke wird gewechselt
            /// </summary>
            SwapBody = 2
        }
        #endregion
    }
}

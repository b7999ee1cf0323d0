/*
 * Maps a row of main data with a logo string, flags for showing signature and order status, and a
 * main data type whose default member Normal is 0.
 */
using SQLite;

namespace DatabaseLib
{
    public class CMainData
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public enum EMainDataType
        {
            Normal = 0,

            FTLWithoutDeveliveryNote = 1
        }

        public string psLogo { get; set; }

        public bool showSignature { get; set; }

        public bool showOrderStatus { get; set; }

        public EMainDataType peMainDataType { get; set; }
    }
}

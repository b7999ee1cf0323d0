/*
 * Stores one package row of an order: pi4OrderId links it to the order, pi4ServerOId keeps a
 * second id next to the local auto-incremented key, and pbIsManuellAdded flags rows added by hand.
 */
using System;

using SQLite;

using Fennenix.Mobil.BaseLib;

namespace DatabaseLib
{
    [Serializable]
    public class CPackageItem
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4ServerOId { get; set; }

        public int pi4OrderId { get; set; }

        public string pTyp { get; set; }

        public string pTauschStatus { get; set; }

        public int pAnzahl { get; set; }

        public int pZurueck { get; set; }

        public int pNichtTausch { get; set; }

        public string psComment { get; set; }

        public bool pbIsManuellAdded { get; set; }

        public string psRegType { get; set; }
    }
}

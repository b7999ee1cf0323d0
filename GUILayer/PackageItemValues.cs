/*
 * Holds per-type count values for one package item. The constructor sets the type and three
 * counts, but not pTauschStatus, which stays 0 until assigned.
 */
namespace GUILayer
{
    public class PackageItemValues
    {
        public string pTyp { get; set; }
        public int pTauschStatus { get; set; }
        public int pAnzahl { get; set; }
        public int pZurueck { get; set; }
        public int pNichtTausch { get; set; }

        public PackageItemValues(string Typ, int Anzahl, int Zurueck, int NichtTausch)
        {
            pTyp = Typ;
            pAnzahl = Anzahl;
            pZurueck = Zurueck;
            pNichtTausch = NichtTausch;
        }
    }
}

/*
 * Maps a handling instruction row with code, text, language and icon name, and loads its image on
 * demand.
 */
using System;
using System.Linq;
using SQLite;
using Fennenix.Mobil.BaseLib;
using GUILayer;

namespace DatabaseLib
{
    [Serializable]
    public class CHandlingInstruction
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4HIOId { get; set; }

        public bool pbHasPicture { get; set; }

        public string psCode { get; set; }

        public string psCodeText { get; set; }

        public string psLanguage { get; set; }

        public string psIconName { get; set; }

        public CHIImage pHIImage
        {
            get
            {
                using (CSQL.LockDb())
                {
                    // Queried on every read with no caching; it matches the image's
                    // pi4HandlingInstructionsOId against pi4HIOId, not pi4OId, and yields the
                    // first match or null.
                    return CSQL.pDBLocked.Table<CHIImage>().Where(s => s.pi4HandlingInstructionsOId == pi4HIOId).FirstOrDefault();
                }
            }
        }
    }
}

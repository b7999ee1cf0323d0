/*
 * Holds an image as raw bytes with its name and MIME type, linked to handling instructions through
 * pi4HandlingInstructionsOId.
 */
using System;
using SQLite;

namespace DatabaseLib
{
    [Serializable]
    public class CHIImage
    {
        [PrimaryKey, AutoIncrement]
        public int pi4OId { get; set; }

        public int pi4HandlingInstructionsOId { get; set; }

        public byte[] paIcon { get; set; }

        public string psIconName { get; set; }
        
        public string MimeType { get; set; }

    }
}

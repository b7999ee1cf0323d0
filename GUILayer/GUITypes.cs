/*
 * Small data types used across the GUI layer: a dropdown entry that pairs shown text with an
 * integer value, and two event-argument classes for message-box results.
 */
using System;
using System.Collections.Generic;

namespace GUILayer
{
    /// <summary>
    /// Derives from Java.Lang.Object so its instances can be handed to Android widgets; ToString
    /// supplies the text those widgets show.
    /// </summary>
    public class DropDownItem : Java.Lang.Object
    {
        public int poInternalValue { get; set; }
        public String psVisibleValue { get; set; }

        public override string ToString()
        {
            return psVisibleValue;
        }

        public DropDownItem(String sVisibleValue, int oInternalValue)
        {
            poInternalValue = oInternalValue;
            psVisibleValue = sVisibleValue;
        }
    }

	public class MessageEventArgs : EventArgs
    {
        public EMessageBoxButtons peButton { get; set; }
        public string psText { get; set; }
        public string psStatusCode { get; set; }

        /// <summary>
        /// When no status code is passed, psStatusCode is the string "-1".
        /// </summary>
        internal MessageEventArgs(EMessageBoxButtons eButton, string sText = null, string statusCode = "-1")
        {
            peButton = eButton;
            psText = sText;
            psStatusCode = statusCode;
        }
    }

    public class MessageSpecialEventArgs : EventArgs
    {
        public EMessageBoxButtons peButton { get; set; }
        public string psText { get; set; }
        public List<string> psOIDs { get; set; }

        /// <summary>
        /// The constructor does not set psText, so it stays null until assigned.
        /// </summary>
        internal MessageSpecialEventArgs(EMessageBoxButtons eButton, List<string> oids = null)
        {
            peButton = eButton;
            psOIDs = oids;
        }
    }
}

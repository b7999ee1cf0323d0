/*
 * Holds one status code with its display text, root flag, position and visibility flag, plus an
 * optional list of child codes of the same type, so codes can form a tree that the spinner dialog
 * walks level by level.
 */
using System.Collections.Generic;

namespace GUILayer
{
    public class CPIStatusCodeWithInput
    {
        public string psStatusCode { get; set; }
        public string psText { get; set; }
        public List<CPIStatusCodeWithInput> pxlStatusCodes { get; set; }
        public bool pbShowAsRoot { get; set; }
        public int pi4Position { get; set; }
        public bool isVisible { get; set; }
        public CPIStatusCodeWithInput(string statuscode, string text, bool showAsRoot, int position, List<CPIStatusCodeWithInput> statusCodes = null, bool visible = false)
        {
            pi4Position = position;
            pbShowAsRoot = showAsRoot;
            psStatusCode = statuscode;
            psText = text;
            isVisible = visible;
            // A null list leaves pxlStatusCodes null rather than empty; hasStatusCodes treats null
            // and empty alike and returns false for both.
            if (statusCodes != null)
            {
                pxlStatusCodes = statusCodes;

            }
        }

        public bool ShowAsRoot()
        {
            return pbShowAsRoot;
        }

        public bool hasStatusCodes()
        {
            if (pxlStatusCodes != null && pxlStatusCodes.Count > 0)
            {
                return true;
            }
            return false;
        }


    }
}

/*
 * Pairs a signer's name, set when constructed, with the captured signature points, which start
 * unset.
 */
using static GUILayer.PISignature;

namespace CoreForms
{
    public class ELSignature
    {
        public ELSignature(string signerName)
        {
            this.psSignerName = signerName;
        }

        public string psSignerName { get; set; }

        public CSignaturePoints pSignature { get; set; }
    }
}

/*
 * Three signature view variants: signature only, with a document, or with a document and a photo.
 */
namespace CoreForms
{
    public enum ESignatureView
    {
        SIGNATURE,
        SIGNATUREWITHDOC,
        SIGNATUREWITHDOCANDPHOTO
    }
}

/*
 * Declares handler delegates for preview frames; the two driver handlers and the general one share
 * PreviewFrameEventArgs, while barcode and login frames have their own argument types.
 */
namespace CoreForms
{
    public delegate void DriverPreviewCamFrameHandler(object sender, PreviewFrameEventArgs e);
    public delegate void DriverPreviewCamMessageFrameHandler(object sender, PreviewFrameEventArgs e);
    public delegate void PreviewBarcodeFrameHandler(object sender, PreviewBarcodeFrameEventArgs e);
    public delegate void PreviewFrameHandler(object sender, PreviewFrameEventArgs e);
    public delegate void PreviewLoginFrameHandler(object sender, PreviewLoginFrameEventArgs e);
}

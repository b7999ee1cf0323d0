namespace RalleVo {
    /// <summary>Interface to listen for new barcode events.</summary>
    public interface IBarcodeScanListener {
        
        /// <summary>Callback function to be called when new barcode event occurs</summary>
        /// <param name="e">New BarcodeReadEvent that describes new barcode event</param>
        void barcodeRead(BarcodeReadEvent e, string barcode);
    }
}

using System;

namespace RalleVo
{
    /// <summary> Event object for new barcode events.</summary>
    public class BarcodeReadEvent : EventArgs{

    }
}

namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CMTCSLTransportStatus.CPuStatusData", Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXBase")]
    public class CMTCSLTransportStatusCPuStatusData {
        
        private int pi4CreatedDuringScanField;
        
        private bool pi4CreatedDuringScanFieldSpecified;
        
        private string psBarcodeField;
        
        private string psCodeField;
        
        private string psStatusDateField;
        
        public int pi4CreatedDuringScan {
            get {
                return this.pi4CreatedDuringScanField;
            }
            set {
                this.pi4CreatedDuringScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4CreatedDuringScanSpecified {
            get {
                return this.pi4CreatedDuringScanFieldSpecified;
            }
            set {
                this.pi4CreatedDuringScanFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psBarcode {
            get {
                return this.psBarcodeField;
            }
            set {
                this.psBarcodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psCode {
            get {
                return this.psCodeField;
            }
            set {
                this.psCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psStatusDate {
            get {
                return this.psStatusDateField;
            }
            set {
                this.psStatusDateField = value;
            }
        }
    }
}

namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLPu {
        
        private short pi2ManuallyScanField;
        
        private bool pi2ManuallyScanFieldSpecified;
        
        private int pi4PckgOIdField;
        
        private bool pi4PckgOIdFieldSpecified;
        
        private int pi4PuOIdField;
        
        private bool pi4PuOIdFieldSpecified;
        
        private string psBarcodeField;
        
        private string psScanTimeField;

        private string psStatusCodePuField;

        /// <remarks/>
        public short pi2ManuallyScan {
            get {
                return this.pi2ManuallyScanField;
            }
            set {
                this.pi2ManuallyScanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi2ManuallyScanSpecified {
            get {
                return this.pi2ManuallyScanFieldSpecified;
            }
            set {
                this.pi2ManuallyScanFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int pi4PckgOId {
            get {
                return this.pi4PckgOIdField;
            }
            set {
                this.pi4PckgOIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4PckgOIdSpecified {
            get {
                return this.pi4PckgOIdFieldSpecified;
            }
            set {
                this.pi4PckgOIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int pi4PuOId {
            get {
                return this.pi4PuOIdField;
            }
            set {
                this.pi4PuOIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4PuOIdSpecified {
            get {
                return this.pi4PuOIdFieldSpecified;
            }
            set {
                this.pi4PuOIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psBarcode {
            get {
                return this.psBarcodeField;
            }
            set {
                this.psBarcodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psScanTime {
            get {
                return this.psScanTimeField;
            }
            set {
                this.psScanTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psStatusCodePu {
            get {
                return this.psStatusCodePuField;
            }
            set {
                this.psStatusCodePuField = value;
            }
        }
    }
}

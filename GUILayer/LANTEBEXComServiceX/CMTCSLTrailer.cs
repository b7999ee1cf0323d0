namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLTrailer {
        
        private bool pbDropField;
        
        private bool pbDropFieldSpecified;
        
        private bool pbIsFreeTrailerChangeField;
        
        private bool pbIsFreeTrailerChangeFieldSpecified;
        
        private bool pbPickField;
        
        private bool pbPickFieldSpecified;
        
        private System.DateTime pdtChangeTimeField;
        
        private bool pdtChangeTimeFieldSpecified;
        
        private string psLatitudeField;
        
        private string psLongitudeField;
        
        private string psRemarkDriverField;
        
        private string psTOrderOIdsField;
        
        private string psTStopOIdDropField;
        
        private string psTStopOIdPickField;

        private string psTrailerIDField;

        /// <remarks/>
        public bool pbDrop {
            get {
                return this.pbDropField;
            }
            set {
                this.pbDropField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbDropSpecified {
            get {
                return this.pbDropFieldSpecified;
            }
            set {
                this.pbDropFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool pbIsFreeTrailerChange {
            get {
                return this.pbIsFreeTrailerChangeField;
            }
            set {
                this.pbIsFreeTrailerChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbIsFreeTrailerChangeSpecified {
            get {
                return this.pbIsFreeTrailerChangeFieldSpecified;
            }
            set {
                this.pbIsFreeTrailerChangeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool pbPick {
            get {
                return this.pbPickField;
            }
            set {
                this.pbPickField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbPickSpecified {
            get {
                return this.pbPickFieldSpecified;
            }
            set {
                this.pbPickFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime pdtChangeTime {
            get {
                return this.pdtChangeTimeField;
            }
            set {
                this.pdtChangeTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pdtChangeTimeSpecified {
            get {
                return this.pdtChangeTimeFieldSpecified;
            }
            set {
                this.pdtChangeTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLatitude {
            get {
                return this.psLatitudeField;
            }
            set {
                this.psLatitudeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLongitude {
            get {
                return this.psLongitudeField;
            }
            set {
                this.psLongitudeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psRemarkDriver {
            get {
                return this.psRemarkDriverField;
            }
            set {
                this.psRemarkDriverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psTOrderOIds {
            get {
                return this.psTOrderOIdsField;
            }
            set {
                this.psTOrderOIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psTStopOIdDrop {
            get {
                return this.psTStopOIdDropField;
            }
            set {
                this.psTStopOIdDropField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psTStopOIdPick {
            get {
                return this.psTStopOIdPickField;
            }
            set {
                this.psTStopOIdPickField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psTrailerID {
            get {
                return this.psTrailerIDField;
            }
            set {
                this.psTrailerIDField = value;
            }
        }
    }
}

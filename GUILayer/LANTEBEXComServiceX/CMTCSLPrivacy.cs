namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLPrivacy {
        
        private bool pbAcceptedField;
        
        private bool pbAcceptedFieldSpecified;
        
        private string psLanguageField;
        
        private System.DateTime ptAcceptDateField;

        private bool ptAcceptDateFieldSpecified;

        /// <remarks/>
        public bool pbAccepted {
            get {
                return this.pbAcceptedField;
            }
            set {
                this.pbAcceptedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbAcceptedSpecified {
            get {
                return this.pbAcceptedFieldSpecified;
            }
            set {
                this.pbAcceptedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLanguage {
            get {
                return this.psLanguageField;
            }
            set {
                this.psLanguageField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ptAcceptDate {
            get {
                return this.ptAcceptDateField;
            }
            set {
                this.ptAcceptDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ptAcceptDateSpecified {
            get {
                return this.ptAcceptDateFieldSpecified;
            }
            set {
                this.ptAcceptDateFieldSpecified = value;
            }
        }
    }
}

namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLTransportOrder {
        
        private bool pbAcceptTourField;
        
        private bool pbAcceptTourFieldSpecified;
        
        private string psOrderTokensField;
        
        private string psReasonField;
        
        public bool pbAcceptTour {
            get {
                return this.pbAcceptTourField;
            }
            set {
                this.pbAcceptTourField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbAcceptTourSpecified {
            get {
                return this.pbAcceptTourFieldSpecified;
            }
            set {
                this.pbAcceptTourFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psOrderTokens {
            get {
                return this.psOrderTokensField;
            }
            set {
                this.psOrderTokensField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psReason {
            get {
                return this.psReasonField;
            }
            set {
                this.psReasonField = value;
            }
        }
    }
}

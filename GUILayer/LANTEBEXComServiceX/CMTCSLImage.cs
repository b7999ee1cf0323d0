namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLImage {
        
        private int pi4ShipmentOIdField;
        
        private bool pi4ShipmentOIdFieldSpecified;
        
        private string psDescriptionField;
        
        private string psImageBase64Field;
        
        private string psImageTypeField;
        
        private string psOrderTokensField;
        
        public int pi4ShipmentOId {
            get {
                return this.pi4ShipmentOIdField;
            }
            set {
                this.pi4ShipmentOIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4ShipmentOIdSpecified {
            get {
                return this.pi4ShipmentOIdFieldSpecified;
            }
            set {
                this.pi4ShipmentOIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psDescription {
            get {
                return this.psDescriptionField;
            }
            set {
                this.psDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psImageBase64 {
            get {
                return this.psImageBase64Field;
            }
            set {
                this.psImageBase64Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psImageType {
            get {
                return this.psImageTypeField;
            }
            set {
                this.psImageTypeField = value;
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
    }
}

namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CMTCSLTransportStatus.CConsPuChangeData", Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXBase")]
    public class CMTCSLTransportStatusCConsPuChangeData {
        
        private int pi4ConsPuNumPuChangeField;
        
        private bool pi4ConsPuNumPuChangeFieldSpecified;
        
        private int pi4ConsPuOIdField;
        
        private bool pi4ConsPuOIdFieldSpecified;
        
        public int pi4ConsPuNumPuChange {
            get {
                return this.pi4ConsPuNumPuChangeField;
            }
            set {
                this.pi4ConsPuNumPuChangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4ConsPuNumPuChangeSpecified {
            get {
                return this.pi4ConsPuNumPuChangeFieldSpecified;
            }
            set {
                this.pi4ConsPuNumPuChangeFieldSpecified = value;
            }
        }
        
        public int pi4ConsPuOId {
            get {
                return this.pi4ConsPuOIdField;
            }
            set {
                this.pi4ConsPuOIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4ConsPuOIdSpecified {
            get {
                return this.pi4ConsPuOIdFieldSpecified;
            }
            set {
                this.pi4ConsPuOIdFieldSpecified = value;
            }
        }
    }
}

namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLPVTMOU {
        
        private CMTCSLPVTMOUePVTMMode pePVTMModeField;
        
        private bool pePVTMModeFieldSpecified;
        
        private string psLocationOUOIdsToDeleteField;

        private string psLocationOUOIdsToUpdateField;

        /// <remarks/>
        public CMTCSLPVTMOUePVTMMode pePVTMMode {
            get {
                return this.pePVTMModeField;
            }
            set {
                this.pePVTMModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pePVTMModeSpecified {
            get {
                return this.pePVTMModeFieldSpecified;
            }
            set {
                this.pePVTMModeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLocationOUOIdsToDelete {
            get {
                return this.psLocationOUOIdsToDeleteField;
            }
            set {
                this.psLocationOUOIdsToDeleteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLocationOUOIdsToUpdate {
            get {
                return this.psLocationOUOIdsToUpdateField;
            }
            set {
                this.psLocationOUOIdsToUpdateField = value;
            }
        }
    }
}

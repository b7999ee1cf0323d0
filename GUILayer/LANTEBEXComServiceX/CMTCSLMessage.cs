namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLMessage {
        
        private int i4DelayField;
        
        private bool i4DelayFieldSpecified;
        
        private int i4FetchIntervalField;
        
        private bool i4FetchIntervalFieldSpecified;
        
        private int i4RestField;
        
        private bool i4RestFieldSpecified;
        
        private bool pbDontSendImageBlobByDefaultField;
        
        private bool pbDontSendImageBlobByDefaultFieldSpecified;
        
        private string psMessageField;
        
        private string psMessageOIdsToSendWithImageBlobsField;
        
        public int i4Delay {
            get {
                return this.i4DelayField;
            }
            set {
                this.i4DelayField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool i4DelaySpecified {
            get {
                return this.i4DelayFieldSpecified;
            }
            set {
                this.i4DelayFieldSpecified = value;
            }
        }
        
        public int i4FetchInterval {
            get {
                return this.i4FetchIntervalField;
            }
            set {
                this.i4FetchIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool i4FetchIntervalSpecified {
            get {
                return this.i4FetchIntervalFieldSpecified;
            }
            set {
                this.i4FetchIntervalFieldSpecified = value;
            }
        }
        
        public int i4Rest {
            get {
                return this.i4RestField;
            }
            set {
                this.i4RestField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool i4RestSpecified {
            get {
                return this.i4RestFieldSpecified;
            }
            set {
                this.i4RestFieldSpecified = value;
            }
        }
        
        public bool pbDontSendImageBlobByDefault {
            get {
                return this.pbDontSendImageBlobByDefaultField;
            }
            set {
                this.pbDontSendImageBlobByDefaultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbDontSendImageBlobByDefaultSpecified {
            get {
                return this.pbDontSendImageBlobByDefaultFieldSpecified;
            }
            set {
                this.pbDontSendImageBlobByDefaultFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psMessage {
            get {
                return this.psMessageField;
            }
            set {
                this.psMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psMessageOIdsToSendWithImageBlobs {
            get {
                return this.psMessageOIdsToSendWithImageBlobsField;
            }
            set {
                this.psMessageOIdsToSendWithImageBlobsField = value;
            }
        }
    }
}

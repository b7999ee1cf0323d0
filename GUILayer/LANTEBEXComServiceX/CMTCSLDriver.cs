namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLDriver {
        
        private bool pbDontUseFireBaseField;
        
        private bool pbDontUseFireBaseFieldSpecified;
        
        private bool pbLoginByPhoneNumberField;
        
        private bool pbLoginByPhoneNumberFieldSpecified;
        
        private int pi4StatusField;
        
        private bool pi4StatusFieldSpecified;
        
        private string psAndroidVersionField;
        
        private string psBackupZipField;
        
        private string psDeviceInfoDocField;
        
        private string psIMEIField;
        
        private string psLoginHashKeyField;
        
        private string psMasterdataHashKeyField;
        
        private string psPackageNameField;
        
        private string psPhoneNumberField;
        
        private string psPushDeviceNumberField;
        
        private string psReleaseNumberField;
        
        private string psRemarkField;
        
        private string psScanXMLField;

        private string psVersionField;

        /// <remarks/>
        public bool pbDontUseFireBase {
            get {
                return this.pbDontUseFireBaseField;
            }
            set {
                this.pbDontUseFireBaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbDontUseFireBaseSpecified {
            get {
                return this.pbDontUseFireBaseFieldSpecified;
            }
            set {
                this.pbDontUseFireBaseFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool pbLoginByPhoneNumber {
            get {
                return this.pbLoginByPhoneNumberField;
            }
            set {
                this.pbLoginByPhoneNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbLoginByPhoneNumberSpecified {
            get {
                return this.pbLoginByPhoneNumberFieldSpecified;
            }
            set {
                this.pbLoginByPhoneNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int pi4Status {
            get {
                return this.pi4StatusField;
            }
            set {
                this.pi4StatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4StatusSpecified {
            get {
                return this.pi4StatusFieldSpecified;
            }
            set {
                this.pi4StatusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psAndroidVersion {
            get {
                return this.psAndroidVersionField;
            }
            set {
                this.psAndroidVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psBackupZip {
            get {
                return this.psBackupZipField;
            }
            set {
                this.psBackupZipField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psDeviceInfoDoc {
            get {
                return this.psDeviceInfoDocField;
            }
            set {
                this.psDeviceInfoDocField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psIMEI {
            get {
                return this.psIMEIField;
            }
            set {
                this.psIMEIField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLoginHashKey {
            get {
                return this.psLoginHashKeyField;
            }
            set {
                this.psLoginHashKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psMasterdataHashKey {
            get {
                return this.psMasterdataHashKeyField;
            }
            set {
                this.psMasterdataHashKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psPackageName {
            get {
                return this.psPackageNameField;
            }
            set {
                this.psPackageNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psPhoneNumber {
            get {
                return this.psPhoneNumberField;
            }
            set {
                this.psPhoneNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psPushDeviceNumber {
            get {
                return this.psPushDeviceNumberField;
            }
            set {
                this.psPushDeviceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psReleaseNumber {
            get {
                return this.psReleaseNumberField;
            }
            set {
                this.psReleaseNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psRemark {
            get {
                return this.psRemarkField;
            }
            set {
                this.psRemarkField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psScanXML {
            get {
                return this.psScanXMLField;
            }
            set {
                this.psScanXMLField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psVersion {
            get {
                return this.psVersionField;
            }
            set {
                this.psVersionField = value;
            }
        }
    }
}

namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLPVTMUser {
        
        private CMTCSLPVTMUsereErrCodes peErrCodesField;
        
        private bool peErrCodesFieldSpecified;
        
        private CMTCSLPVTMUserePVTMMode pePVTMModeField;
        
        private bool pePVTMModeFieldSpecified;
        
        private CMTCSLPVTMUsereUserRole peUserRoleField;
        
        private bool peUserRoleFieldSpecified;
        
        private int pi4ServiceProviderOIdField;
        
        private bool pi4ServiceProviderOIdFieldSpecified;
        
        private int pi4UserOIdField;
        
        private bool pi4UserOIdFieldSpecified;
        
        private string psEMailField;
        
        private string psErrorMsgField;
        
        private string psFixLocationOIdsField;
        
        private string psLicensePlateField;
        
        private string psMobilePhoneNumberField;
        
        private string psReleaseNumberField;

        private string psUserNameField;

        /// <remarks/>
        public CMTCSLPVTMUsereErrCodes peErrCodes {
            get {
                return this.peErrCodesField;
            }
            set {
                this.peErrCodesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool peErrCodesSpecified {
            get {
                return this.peErrCodesFieldSpecified;
            }
            set {
                this.peErrCodesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public CMTCSLPVTMUserePVTMMode pePVTMMode {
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
        public CMTCSLPVTMUsereUserRole peUserRole {
            get {
                return this.peUserRoleField;
            }
            set {
                this.peUserRoleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool peUserRoleSpecified {
            get {
                return this.peUserRoleFieldSpecified;
            }
            set {
                this.peUserRoleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int pi4ServiceProviderOId {
            get {
                return this.pi4ServiceProviderOIdField;
            }
            set {
                this.pi4ServiceProviderOIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4ServiceProviderOIdSpecified {
            get {
                return this.pi4ServiceProviderOIdFieldSpecified;
            }
            set {
                this.pi4ServiceProviderOIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int pi4UserOId {
            get {
                return this.pi4UserOIdField;
            }
            set {
                this.pi4UserOIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4UserOIdSpecified {
            get {
                return this.pi4UserOIdFieldSpecified;
            }
            set {
                this.pi4UserOIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psEMail {
            get {
                return this.psEMailField;
            }
            set {
                this.psEMailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psErrorMsg {
            get {
                return this.psErrorMsgField;
            }
            set {
                this.psErrorMsgField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psFixLocationOIds {
            get {
                return this.psFixLocationOIdsField;
            }
            set {
                this.psFixLocationOIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLicensePlate {
            get {
                return this.psLicensePlateField;
            }
            set {
                this.psLicensePlateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psMobilePhoneNumber {
            get {
                return this.psMobilePhoneNumberField;
            }
            set {
                this.psMobilePhoneNumberField = value;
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
        public string psUserName {
            get {
                return this.psUserNameField;
            }
            set {
                this.psUserNameField = value;
            }
        }
    }
}

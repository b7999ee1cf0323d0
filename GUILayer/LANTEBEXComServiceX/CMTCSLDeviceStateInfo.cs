namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXBase")]
    public class CMTCSLDeviceStateInfo {
        
        private bool pbIsGSMField;
        
        private bool pbIsGSMFieldSpecified;
        
        private bool pbIsRoamingActiveField;
        
        private bool pbIsRoamingActiveFieldSpecified;
        
        private int pi4SignalLevelField;
        
        private bool pi4SignalLevelFieldSpecified;
        
        private int pi4SignalStrengthField;
        
        private bool pi4SignalStrengthFieldSpecified;
        
        private int pi4SignalStrengthLevelField;
        
        private bool pi4SignalStrengthLevelFieldSpecified;
        
        private string psCellLocationField;
        
        private string psMeasureTimeField;
        
        private string psNetworkCountryIsoField;
        
        private string psNetworkOperatorMCCMNCField;
        
        private string psNetworkOperatorNameField;
        
        private string psOperatorNameField;
        
        private string psPhoneNumberField;
        
        private string psSignalStrengthFullStringField;
        
        private string psSimNumberField;
        
        public bool pbIsGSM {
            get {
                return this.pbIsGSMField;
            }
            set {
                this.pbIsGSMField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbIsGSMSpecified {
            get {
                return this.pbIsGSMFieldSpecified;
            }
            set {
                this.pbIsGSMFieldSpecified = value;
            }
        }
        
        public bool pbIsRoamingActive {
            get {
                return this.pbIsRoamingActiveField;
            }
            set {
                this.pbIsRoamingActiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbIsRoamingActiveSpecified {
            get {
                return this.pbIsRoamingActiveFieldSpecified;
            }
            set {
                this.pbIsRoamingActiveFieldSpecified = value;
            }
        }
        
        public int pi4SignalLevel {
            get {
                return this.pi4SignalLevelField;
            }
            set {
                this.pi4SignalLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4SignalLevelSpecified {
            get {
                return this.pi4SignalLevelFieldSpecified;
            }
            set {
                this.pi4SignalLevelFieldSpecified = value;
            }
        }
        
        public int pi4SignalStrength {
            get {
                return this.pi4SignalStrengthField;
            }
            set {
                this.pi4SignalStrengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4SignalStrengthSpecified {
            get {
                return this.pi4SignalStrengthFieldSpecified;
            }
            set {
                this.pi4SignalStrengthFieldSpecified = value;
            }
        }
        
        public int pi4SignalStrengthLevel {
            get {
                return this.pi4SignalStrengthLevelField;
            }
            set {
                this.pi4SignalStrengthLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4SignalStrengthLevelSpecified {
            get {
                return this.pi4SignalStrengthLevelFieldSpecified;
            }
            set {
                this.pi4SignalStrengthLevelFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psCellLocation {
            get {
                return this.psCellLocationField;
            }
            set {
                this.psCellLocationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psMeasureTime {
            get {
                return this.psMeasureTimeField;
            }
            set {
                this.psMeasureTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psNetworkCountryIso {
            get {
                return this.psNetworkCountryIsoField;
            }
            set {
                this.psNetworkCountryIsoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psNetworkOperatorMCCMNC {
            get {
                return this.psNetworkOperatorMCCMNCField;
            }
            set {
                this.psNetworkOperatorMCCMNCField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psNetworkOperatorName {
            get {
                return this.psNetworkOperatorNameField;
            }
            set {
                this.psNetworkOperatorNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psOperatorName {
            get {
                return this.psOperatorNameField;
            }
            set {
                this.psOperatorNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psPhoneNumber {
            get {
                return this.psPhoneNumberField;
            }
            set {
                this.psPhoneNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psSignalStrengthFullString {
            get {
                return this.psSignalStrengthFullStringField;
            }
            set {
                this.psSignalStrengthFullStringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psSimNumber {
            get {
                return this.psSimNumberField;
            }
            set {
                this.psSimNumberField = value;
            }
        }
    }
}

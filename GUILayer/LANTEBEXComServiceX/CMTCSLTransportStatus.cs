namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXBase")]
    public class CMTCSLTransportStatus {
        
        private CMTCSLTransportStatusCConsPuChangeData[] m_lConsPuChangeField;
        
        private CMTCSLTransportStatusCPuStatusData[] m_lPuStatusField;
        
        private bool pbCustomerMessageStatusField;
        
        private bool pbCustomerMessageStatusFieldSpecified;
        
        private int pi4StatusParentTypeField;
        
        private bool pi4StatusParentTypeFieldSpecified;
        
        private int pi4TourStopOIdField;
        
        private bool pi4TourStopOIdFieldSpecified;
        
        private int pi4extraValueField;
        
        private bool pi4extraValueFieldSpecified;
        
        private int pi4extraValue2Field;
        
        private bool pi4extraValue2FieldSpecified;
        
        private int pi4i4GeoAccuracyField;
        
        private bool pi4i4GeoAccuracyFieldSpecified;
        
        private int pi4i4GeoTypeField;
        
        private bool pi4i4GeoTypeFieldSpecified;
        
        private int pi4shipmentIdField;
        
        private bool pi4shipmentIdFieldSpecified;
        
        private string psCreationDateField;
        
        private string psFinishOrderDateField;
        
        private string psLANTEBEXIdsField;
        
        private string psReasonField;
        
        private string psSignatureDriverNameField;
        
        private string psSignatureDriverVectorField;
        
        private string psSignatureVectorField;
        
        private string psSignerField;
        
        private string psStatusCodeField;
        
        private string pslConsPuChangeField;
        
        private string pslPuStatusField;
        
        private string pslatitudeField;
        
        private string pslongitudeField;
        
        private string psmessageField;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public CMTCSLTransportStatusCConsPuChangeData[] m_lConsPuChange {
            get {
                return this.m_lConsPuChangeField;
            }
            set {
                this.m_lConsPuChangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public CMTCSLTransportStatusCPuStatusData[] m_lPuStatus {
            get {
                return this.m_lPuStatusField;
            }
            set {
                this.m_lPuStatusField = value;
            }
        }
        
        public bool pbCustomerMessageStatus {
            get {
                return this.pbCustomerMessageStatusField;
            }
            set {
                this.pbCustomerMessageStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbCustomerMessageStatusSpecified {
            get {
                return this.pbCustomerMessageStatusFieldSpecified;
            }
            set {
                this.pbCustomerMessageStatusFieldSpecified = value;
            }
        }
        
        public int pi4StatusParentType {
            get {
                return this.pi4StatusParentTypeField;
            }
            set {
                this.pi4StatusParentTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4StatusParentTypeSpecified {
            get {
                return this.pi4StatusParentTypeFieldSpecified;
            }
            set {
                this.pi4StatusParentTypeFieldSpecified = value;
            }
        }
        
        public int pi4TourStopOId {
            get {
                return this.pi4TourStopOIdField;
            }
            set {
                this.pi4TourStopOIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4TourStopOIdSpecified {
            get {
                return this.pi4TourStopOIdFieldSpecified;
            }
            set {
                this.pi4TourStopOIdFieldSpecified = value;
            }
        }
        
        public int pi4extraValue {
            get {
                return this.pi4extraValueField;
            }
            set {
                this.pi4extraValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4extraValueSpecified {
            get {
                return this.pi4extraValueFieldSpecified;
            }
            set {
                this.pi4extraValueFieldSpecified = value;
            }
        }
        
        public int pi4extraValue2 {
            get {
                return this.pi4extraValue2Field;
            }
            set {
                this.pi4extraValue2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4extraValue2Specified {
            get {
                return this.pi4extraValue2FieldSpecified;
            }
            set {
                this.pi4extraValue2FieldSpecified = value;
            }
        }
        
        public int pi4i4GeoAccuracy {
            get {
                return this.pi4i4GeoAccuracyField;
            }
            set {
                this.pi4i4GeoAccuracyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4i4GeoAccuracySpecified {
            get {
                return this.pi4i4GeoAccuracyFieldSpecified;
            }
            set {
                this.pi4i4GeoAccuracyFieldSpecified = value;
            }
        }
        
        public int pi4i4GeoType {
            get {
                return this.pi4i4GeoTypeField;
            }
            set {
                this.pi4i4GeoTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4i4GeoTypeSpecified {
            get {
                return this.pi4i4GeoTypeFieldSpecified;
            }
            set {
                this.pi4i4GeoTypeFieldSpecified = value;
            }
        }
        
        public int pi4shipmentId {
            get {
                return this.pi4shipmentIdField;
            }
            set {
                this.pi4shipmentIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4shipmentIdSpecified {
            get {
                return this.pi4shipmentIdFieldSpecified;
            }
            set {
                this.pi4shipmentIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psCreationDate {
            get {
                return this.psCreationDateField;
            }
            set {
                this.psCreationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psFinishOrderDate {
            get {
                return this.psFinishOrderDateField;
            }
            set {
                this.psFinishOrderDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLANTEBEXIds {
            get {
                return this.psLANTEBEXIdsField;
            }
            set {
                this.psLANTEBEXIdsField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psSignatureDriverName {
            get {
                return this.psSignatureDriverNameField;
            }
            set {
                this.psSignatureDriverNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psSignatureDriverVector {
            get {
                return this.psSignatureDriverVectorField;
            }
            set {
                this.psSignatureDriverVectorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psSignatureVector {
            get {
                return this.psSignatureVectorField;
            }
            set {
                this.psSignatureVectorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psSigner {
            get {
                return this.psSignerField;
            }
            set {
                this.psSignerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psStatusCode {
            get {
                return this.psStatusCodeField;
            }
            set {
                this.psStatusCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pslConsPuChange {
            get {
                return this.pslConsPuChangeField;
            }
            set {
                this.pslConsPuChangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pslPuStatus {
            get {
                return this.pslPuStatusField;
            }
            set {
                this.pslPuStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pslatitude {
            get {
                return this.pslatitudeField;
            }
            set {
                this.pslatitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pslongitude {
            get {
                return this.pslongitudeField;
            }
            set {
                this.pslongitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psmessage {
            get {
                return this.psmessageField;
            }
            set {
                this.psmessageField = value;
            }
        }
    }
}

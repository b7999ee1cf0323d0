namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLScanProc {
        
        private bool pbCloseWithoutCreatingStatusField;
        
        private bool pbCloseWithoutCreatingStatusFieldSpecified;
        
        private bool pbOnlySendReturnXMLField;
        
        private bool pbOnlySendReturnXMLFieldSpecified;
        
        private int pi4ScanProcOIdField;
        
        private bool pi4ScanProcOIdFieldSpecified;
        
        private string psGateField;
        
        private string psHUBField;
        
        private string psMeasurePointField;
        
        private string psScanProcIdField;
        
        private string psVehicleField;
        
        public bool pbCloseWithoutCreatingStatus {
            get {
                return this.pbCloseWithoutCreatingStatusField;
            }
            set {
                this.pbCloseWithoutCreatingStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbCloseWithoutCreatingStatusSpecified {
            get {
                return this.pbCloseWithoutCreatingStatusFieldSpecified;
            }
            set {
                this.pbCloseWithoutCreatingStatusFieldSpecified = value;
            }
        }
        
        public bool pbOnlySendReturnXML {
            get {
                return this.pbOnlySendReturnXMLField;
            }
            set {
                this.pbOnlySendReturnXMLField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pbOnlySendReturnXMLSpecified {
            get {
                return this.pbOnlySendReturnXMLFieldSpecified;
            }
            set {
                this.pbOnlySendReturnXMLFieldSpecified = value;
            }
        }
        
        public int pi4ScanProcOId {
            get {
                return this.pi4ScanProcOIdField;
            }
            set {
                this.pi4ScanProcOIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4ScanProcOIdSpecified {
            get {
                return this.pi4ScanProcOIdFieldSpecified;
            }
            set {
                this.pi4ScanProcOIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psGate {
            get {
                return this.psGateField;
            }
            set {
                this.psGateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psHUB {
            get {
                return this.psHUBField;
            }
            set {
                this.psHUBField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psMeasurePoint {
            get {
                return this.psMeasurePointField;
            }
            set {
                this.psMeasurePointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psScanProcId {
            get {
                return this.psScanProcIdField;
            }
            set {
                this.psScanProcIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psVehicle {
            get {
                return this.psVehicleField;
            }
            set {
                this.psVehicleField = value;
            }
        }
    }
}

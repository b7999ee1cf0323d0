namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLGeoTrack {
        
        private System.DateTime pdtCreationField;
        
        private bool pdtCreationFieldSpecified;
        
        private int pi4AddToObjectField;
        
        private bool pi4AddToObjectFieldSpecified;
        
        private int pi4GeoAccuracyField;
        
        private bool pi4GeoAccuracyFieldSpecified;
        
        private int pi4GeoTypeField;
        
        private bool pi4GeoTypeFieldSpecified;
        
        private string psGeotrackingOfflineXMLField;
        
        private string psLatitudeField;
        
        private string psLongitudeField;
        
        public System.DateTime pdtCreation {
            get {
                return this.pdtCreationField;
            }
            set {
                this.pdtCreationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pdtCreationSpecified {
            get {
                return this.pdtCreationFieldSpecified;
            }
            set {
                this.pdtCreationFieldSpecified = value;
            }
        }
        
        public int pi4AddToObject {
            get {
                return this.pi4AddToObjectField;
            }
            set {
                this.pi4AddToObjectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4AddToObjectSpecified {
            get {
                return this.pi4AddToObjectFieldSpecified;
            }
            set {
                this.pi4AddToObjectFieldSpecified = value;
            }
        }
        
        public int pi4GeoAccuracy {
            get {
                return this.pi4GeoAccuracyField;
            }
            set {
                this.pi4GeoAccuracyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4GeoAccuracySpecified {
            get {
                return this.pi4GeoAccuracyFieldSpecified;
            }
            set {
                this.pi4GeoAccuracyFieldSpecified = value;
            }
        }
        
        public int pi4GeoType {
            get {
                return this.pi4GeoTypeField;
            }
            set {
                this.pi4GeoTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pi4GeoTypeSpecified {
            get {
                return this.pi4GeoTypeFieldSpecified;
            }
            set {
                this.pi4GeoTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psGeotrackingOfflineXML {
            get {
                return this.psGeotrackingOfflineXMLField;
            }
            set {
                this.psGeotrackingOfflineXMLField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLatitude {
            get {
                return this.psLatitudeField;
            }
            set {
                this.psLatitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psLongitude {
            get {
                return this.psLongitudeField;
            }
            set {
                this.psLongitudeField = value;
            }
        }
    }
}

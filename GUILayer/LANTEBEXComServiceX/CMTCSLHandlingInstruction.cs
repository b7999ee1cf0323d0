namespace GUILayer.LANTEBEXComServiceX {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public class CMTCSLHandlingInstruction {
        
        private string psHITokensField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string psHITokens {
            get {
                return this.psHITokensField;
            }
            set {
                this.psHITokensField = value;
            }
        }
    }
}

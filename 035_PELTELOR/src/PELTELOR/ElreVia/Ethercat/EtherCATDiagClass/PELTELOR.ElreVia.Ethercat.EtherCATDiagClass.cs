namespace PELTELOR.ElreVia.Ethercat.EtherCATDiagClass {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NameType {
        private string lcIdField;

        private string valueField;

        public NameType() {
            this.lcIdField = "1033";
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        [System.ComponentModel.DefaultValueAttribute("1033")]
        public string LcId {
            get {
                return this.lcIdField;
            }
            set {
                this.lcIdField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DiagnosticsTypeDiagMessage {

        private string textIdField;

        private NameType[] messageTextField;

        private NameType[] descriptionField;

        private DiagnosticsTypeDiagMessageFlags flagsField;

        private DiagnosticsTypeDiagMessageCauseRemedy[] causeRemedyField;

        private NameType[] infoField;

        private NameType[] hintField;

        private NameType[] uRLField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TextId {
            get {
                return this.textIdField;
            }
            set {
                this.textIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("MessageText", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Description", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsTypeDiagMessageFlags Flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CauseRemedy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsTypeDiagMessageCauseRemedy[] CauseRemedy {
            get {
                return this.causeRemedyField;
            }
            set {
                this.causeRemedyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Info", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] Info {
            get {
                return this.infoField;
            }
            set {
                this.infoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Hint", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] Hint {
            get {
                return this.hintField;
            }
            set {
                this.hintField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("URL", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] URL {
            get {
                return this.uRLField;
            }
            set {
                this.uRLField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DiagnosticsTypeDiagMessageFlags {

        private DiagnosticsTypeDiagMessageFlagsDiagClass diagClassField;

        private bool diagClassFieldSpecified;

        private int diagResetField;

        private bool diagResetFieldSpecified;

        private int diagReactionField;

        private bool diagReactionFieldSpecified;

        private int diagTypeField;

        private bool diagTypeFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsTypeDiagMessageFlagsDiagClass DiagClass {
            get {
                return this.diagClassField;
            }
            set {
                this.diagClassField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiagClassSpecified {
            get {
                return this.diagClassFieldSpecified;
            }
            set {
                this.diagClassFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int DiagReset {
            get {
                return this.diagResetField;
            }
            set {
                this.diagResetField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiagResetSpecified {
            get {
                return this.diagResetFieldSpecified;
            }
            set {
                this.diagResetFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int DiagReaction {
            get {
                return this.diagReactionField;
            }
            set {
                this.diagReactionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiagReactionSpecified {
            get {
                return this.diagReactionFieldSpecified;
            }
            set {
                this.diagReactionFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int DiagType {
            get {
                return this.diagTypeField;
            }
            set {
                this.diagTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiagTypeSpecified {
            get {
                return this.diagTypeFieldSpecified;
            }
            set {
                this.diagTypeFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DiagnosticsTypeDiagMessageCauseRemedy {

        private DiagnosticsTypeDiagMessageCauseRemedyCause[] causeField;

        private DiagnosticsTypeDiagMessageCauseRemedyRemedy[] remedyField;

        private string idxField;

        [System.Xml.Serialization.XmlElementAttribute("Cause", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsTypeDiagMessageCauseRemedyCause[] Cause {
            get {
                return this.causeField;
            }
            set {
                this.causeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Remedy", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsTypeDiagMessageCauseRemedyRemedy[] Remedy {
            get {
                return this.remedyField;
            }
            set {
                this.remedyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Idx {
            get {
                return this.idxField;
            }
            set {
                this.idxField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DiagnosticsTypeDiagMessageCauseRemedyCause : NameType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DiagnosticsTypeDiagMessageCauseRemedyRemedy : NameType {
    }
}

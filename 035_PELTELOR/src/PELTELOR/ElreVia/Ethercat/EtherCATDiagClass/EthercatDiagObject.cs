namespace PELTELOR.ElreVia.Ethercat.EtherCATDiagClass
{
    using System;
    using System.Xml.Serialization;

    /// <remarks />
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class EtherCATDiag
    {

        private DiagnosticsType diagMessagesField;

        private string versionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsType DiagMessages
        {
            get
            {
                return this.diagMessagesField;
            }
            set
            {
                this.diagMessagesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <remarks />
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DiagnosticsType
    {

        private EnumInfoType[] diagResetField;

        private EnumInfoType[] diagReactionField;

        private EnumInfoType[] diagTypeField;

        private DiagnosticsTypeDiagMessage[] diagMessageField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DiagReset", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnumInfoType[] DiagReset
        {
            get
            {
                return this.diagResetField;
            }
            set
            {
                this.diagResetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DiagReaction", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnumInfoType[] DiagReaction
        {
            get
            {
                return this.diagReactionField;
            }
            set
            {
                this.diagReactionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DiagType", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnumInfoType[] DiagType
        {
            get
            {
                return this.diagTypeField;
            }
            set
            {
                this.diagTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DiagMessage", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DiagnosticsTypeDiagMessage[] DiagMessage
        {
            get
            {
                return this.diagMessageField;
            }
            set
            {
                this.diagMessageField = value;
            }
        }
    }

    /// <remarks />
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EnumInfoType
    {

        private NameType[] textField;

        private string enumField;

        private NameType[] commentField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Text", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Enum
        {
            get
            {
                return this.enumField;
            }
            set
            {
                this.enumField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Comment", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NameType[] Comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }
    }
}

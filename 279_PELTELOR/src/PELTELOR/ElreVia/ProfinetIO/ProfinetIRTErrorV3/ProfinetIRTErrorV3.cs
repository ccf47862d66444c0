using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ProfinetIRTErrorV3
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class IRT_PlanningErrors
    {

        private IRT_PlanningErrorsNotice[] noticeField;

        private string inputField;

        [XmlElementAttribute("Notice")]
        public IRT_PlanningErrorsNotice[] Notice
        {
            get
            {
                return this.noticeField;
            }
            set
            {
                this.noticeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Input
        {
            get
            {
                return this.inputField;
            }
            set
            {
                this.inputField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningErrorsNotice
    {

        private string typeField;

        private uint nrField;

        private string txtField;

        private string expField;

        private string foundField;

        private uint lineField;

        private bool lineFieldSpecified;

        private string tokenField;

        private ushort msgField;

        private bool msgFieldSpecified;

        private string switchField;

        private ushort portField;

        private bool portFieldSpecified;

        private ushort rxPortField;

        private bool rxPortFieldSpecified;

        private ushort txPortField;

        private bool txPortFieldSpecified;

        private string tagField;

        private string tag1Field;

        private string tag2Field;

        private string valField;

        private string varField;

        [XmlAttributeAttribute()]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public uint Nr
        {
            get
            {
                return this.nrField;
            }
            set
            {
                this.nrField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Txt
        {
            get
            {
                return this.txtField;
            }
            set
            {
                this.txtField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Exp
        {
            get
            {
                return this.expField;
            }
            set
            {
                this.expField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Found
        {
            get
            {
                return this.foundField;
            }
            set
            {
                this.foundField = value;
            }
        }

        [XmlAttributeAttribute()]
        public uint Line
        {
            get
            {
                return this.lineField;
            }
            set
            {
                this.lineField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool LineSpecified
        {
            get
            {
                return this.lineFieldSpecified;
            }
            set
            {
                this.lineFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Token
        {
            get
            {
                return this.tokenField;
            }
            set
            {
                this.tokenField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort Msg
        {
            get
            {
                return this.msgField;
            }
            set
            {
                this.msgField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool MsgSpecified
        {
            get
            {
                return this.msgFieldSpecified;
            }
            set
            {
                this.msgFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Switch
        {
            get
            {
                return this.switchField;
            }
            set
            {
                this.switchField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort Port
        {
            get
            {
                return this.portField;
            }
            set
            {
                this.portField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool PortSpecified
        {
            get
            {
                return this.portFieldSpecified;
            }
            set
            {
                this.portFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort RxPort
        {
            get
            {
                return this.rxPortField;
            }
            set
            {
                this.rxPortField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool RxPortSpecified
        {
            get
            {
                return this.rxPortFieldSpecified;
            }
            set
            {
                this.rxPortFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort TxPort
        {
            get
            {
                return this.txPortField;
            }
            set
            {
                this.txPortField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool TxPortSpecified
        {
            get
            {
                return this.txPortFieldSpecified;
            }
            set
            {
                this.txPortFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Tag
        {
            get
            {
                return this.tagField;
            }
            set
            {
                this.tagField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Tag1
        {
            get
            {
                return this.tag1Field;
            }
            set
            {
                this.tag1Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Tag2
        {
            get
            {
                return this.tag2Field;
            }
            set
            {
                this.tag2Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Val
        {
            get
            {
                return this.valField;
            }
            set
            {
                this.valField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Var
        {
            get
            {
                return this.varField;
            }
            set
            {
                this.varField = value;
            }
        }
    }
}

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace Lanrovel.Engineering.Parameter.Contracts.Model.PrivalixSchema
{
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class EtherCATMailbox
    {
        private EtherCATMailboxCoE coEField;

        /// <remarks/>
        public EtherCATMailboxCoE CoE
        {
            get
            {
                return this.coEField;
            }
            set
            {
                this.coEField = value;
            }
        }
    }
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public partial class EtherCATMailboxCoE
    {
        private EtherCATMailboxCoEInitCmd[] _initCommandsField;

        /// <remarks/>
        [XmlArrayItemAttribute("InitCmd", IsNullable = false)]
        [XmlArrayAttribute("InitCmds", IsNullable = false)]
        public EtherCATMailboxCoEInitCmd[] InitCommands
        {
            get
            {
                return this._initCommandsField;
            }
            set
            {
                this._initCommandsField = value;
            }
        }
    }
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public partial class EtherCATMailboxCoEInitCmd
    {
        private string transitionField;

        private string commentField;

        private byte timeoutField;

        private byte ccsField;

        private int indexField;

        private int subIndexField;

        private string dataField;

        /// <remarks/>
        public string Transition
        {
            get
            {
                return this.transitionField;
            }
            set
            {
                this.transitionField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public string Comment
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

        [XmlElement("Comment")]
        public XmlCDataSection CDataElement
        {
            get
            {
                return new XmlDocument().CreateCDataSection(Comment);
            }
            set
            {
                Comment = value.Value;
            }
        }

        /// <remarks/>
        public byte Timeout
        {
            get
            {
                return this.timeoutField;
            }
            set
            {
                this.timeoutField = value;
            }
        }

        /// <remarks/>
        public byte Ccs
        {
            get
            {
                return this.ccsField;
            }
            set
            {
                this.ccsField = value;
            }
        }

        /// <remarks/>
        public int Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        /// <remarks/>
        public int SubIndex
        {
            get
            {
                return this.subIndexField;
            }
            set
            {
                this.subIndexField = value;
            }
        }

        /// <remarks/>
        public string Data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }
    }
}

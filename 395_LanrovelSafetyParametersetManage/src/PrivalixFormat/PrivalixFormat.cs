namespace Lanrovel.Safety.ParametersetManager.PrivalixFormat
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true)]
    [XmlRootAttribute(Namespace="", IsNullable=false)]
    public class EtherCATMailbox {
        
        private EtherCATMailboxCoE coEField;
        
        public EtherCATMailboxCoE CoE {
            get {
                return this.coEField;
            }
            set {
                this.coEField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATMailboxCoE {
        
        private EtherCATMailboxCoEInitCmd[] initCmdsField;
        
        [XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public EtherCATMailboxCoEInitCmd[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATMailboxCoEInitCmd {
        
        private string transitionField;

        private string commentField;

        private byte timeoutField;
        
        private byte ccsField;
        
        private System.Nullable<int> indexField;
        
        private System.Nullable<int> subIndexField;
        
        private string dataField;
        
        public string Transition {
            get {
                return this.transitionField;
            }
            set {
                this.transitionField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }

        [XmlElement("Comment")]
        public System.Xml.XmlCDataSection CDataElement
        {
            get
            {
                return new System.Xml.XmlDocument().CreateCDataSection(Comment);
            }
            set
            {
               Comment = value.Value;
            }
        }

        public byte Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
        
        public byte Ccs {
            get {
                return this.ccsField;
            }
            set {
                this.ccsField = value;
            }
        }
        
        public System.Nullable<int> Index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        public System.Nullable<int> SubIndex {
            get {
                return this.subIndexField;
            }
            set {
                this.subIndexField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
}

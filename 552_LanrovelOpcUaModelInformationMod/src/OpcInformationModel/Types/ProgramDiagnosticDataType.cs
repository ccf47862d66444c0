namespace OpcInformationModel.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class ProgramDiagnosticDataType {
        
        private NodeId createSessionIdField;
        
        private string createClientNameField;
        
        private System.DateTime invocationCreationTimeField;
        
        private bool invocationCreationTimeFieldSpecified;
        
        private System.DateTime lastTransitionTimeField;
        
        private bool lastTransitionTimeFieldSpecified;
        
        private string lastMethodCallField;
        
        private NodeId lastMethodSessionIdField;
        
        private Argument[] lastMethodInputArgumentsField;
        
        private Argument[] lastMethodOutputArgumentsField;
        
        private System.DateTime lastMethodCallTimeField;
        
        private bool lastMethodCallTimeFieldSpecified;
        
        private StatusResult lastMethodReturnStatusField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId CreateSessionId {
            get {
                return this.createSessionIdField;
            }
            set {
                this.createSessionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CreateClientName {
            get {
                return this.createClientNameField;
            }
            set {
                this.createClientNameField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime InvocationCreationTime {
            get {
                return this.invocationCreationTimeField;
            }
            set {
                this.invocationCreationTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InvocationCreationTimeSpecified {
            get {
                return this.invocationCreationTimeFieldSpecified;
            }
            set {
                this.invocationCreationTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime LastTransitionTime {
            get {
                return this.lastTransitionTimeField;
            }
            set {
                this.lastTransitionTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastTransitionTimeSpecified {
            get {
                return this.lastTransitionTimeFieldSpecified;
            }
            set {
                this.lastTransitionTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LastMethodCall {
            get {
                return this.lastMethodCallField;
            }
            set {
                this.lastMethodCallField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId LastMethodSessionId {
            get {
                return this.lastMethodSessionIdField;
            }
            set {
                this.lastMethodSessionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public Argument[] LastMethodInputArguments {
            get {
                return this.lastMethodInputArgumentsField;
            }
            set {
                this.lastMethodInputArgumentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public Argument[] LastMethodOutputArguments {
            get {
                return this.lastMethodOutputArgumentsField;
            }
            set {
                this.lastMethodOutputArgumentsField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime LastMethodCallTime {
            get {
                return this.lastMethodCallTimeField;
            }
            set {
                this.lastMethodCallTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastMethodCallTimeSpecified {
            get {
                return this.lastMethodCallTimeFieldSpecified;
            }
            set {
                this.lastMethodCallTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public StatusResult LastMethodReturnStatus {
            get {
                return this.lastMethodReturnStatusField;
            }
            set {
                this.lastMethodReturnStatusField = value;
            }
        }
    }
}

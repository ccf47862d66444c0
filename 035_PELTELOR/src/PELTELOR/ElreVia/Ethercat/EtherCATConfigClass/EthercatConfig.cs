namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass {
    using System.Xml.Serialization;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveProcessDataSend {
        
        private int bitStartField;
        
        private object bitLengthField;
        
        private bool sm0Field;
        
        private bool sm1Field;
        
        private bool sm2Field;
        
        private bool sm3Field;
        
        private bool sm4Field;
        
        private bool sm5Field;
        
        private bool sm6Field;
        
        private bool sm7Field;
        
        private bool sm8Field;
        
        private bool sm9Field;
        
        private bool sm10Field;
        
        private bool sm11Field;
        
        private bool sm12Field;
        
        private bool sm13Field;
        
        private bool sm14Field;
        
        private bool sm15Field;
        
        public EtherCATConfigConfigSlaveProcessDataSend() {
            this.sm0Field = false;
            this.sm1Field = false;
            this.sm2Field = false;
            this.sm3Field = false;
            this.sm4Field = false;
            this.sm5Field = false;
            this.sm6Field = false;
            this.sm7Field = false;
            this.sm8Field = false;
            this.sm9Field = false;
            this.sm10Field = false;
            this.sm11Field = false;
            this.sm12Field = false;
            this.sm13Field = false;
            this.sm14Field = false;
            this.sm15Field = false;
        }
        
        public int BitStart {
            get {
                return this.bitStartField;
            }
            set {
                this.bitStartField = value;
            }
        }
        
        public object BitLength {
            get {
                return this.bitLengthField;
            }
            set {
                this.bitLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm0 {
            get {
                return this.sm0Field;
            }
            set {
                this.sm0Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm1 {
            get {
                return this.sm1Field;
            }
            set {
                this.sm1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm2 {
            get {
                return this.sm2Field;
            }
            set {
                this.sm2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm3 {
            get {
                return this.sm3Field;
            }
            set {
                this.sm3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm4 {
            get {
                return this.sm4Field;
            }
            set {
                this.sm4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm5 {
            get {
                return this.sm5Field;
            }
            set {
                this.sm5Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm6 {
            get {
                return this.sm6Field;
            }
            set {
                this.sm6Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm7 {
            get {
                return this.sm7Field;
            }
            set {
                this.sm7Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm8 {
            get {
                return this.sm8Field;
            }
            set {
                this.sm8Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm9 {
            get {
                return this.sm9Field;
            }
            set {
                this.sm9Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm10 {
            get {
                return this.sm10Field;
            }
            set {
                this.sm10Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm11 {
            get {
                return this.sm11Field;
            }
            set {
                this.sm11Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm12 {
            get {
                return this.sm12Field;
            }
            set {
                this.sm12Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm13 {
            get {
                return this.sm13Field;
            }
            set {
                this.sm13Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm14 {
            get {
                return this.sm14Field;
            }
            set {
                this.sm14Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm15 {
            get {
                return this.sm15Field;
            }
            set {
                this.sm15Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveProcessDataRecv {
        
        private int bitStartField;
        
        private object bitLengthField;
        
        private bool sm1Field;
        
        private bool sm2Field;
        
        private bool sm3Field;
        
        private bool sm4Field;
        
        private bool sm5Field;
        
        private bool sm6Field;
        
        private bool sm7Field;
        
        private bool sm8Field;
        
        private bool sm9Field;
        
        private bool sm10Field;
        
        private bool sm11Field;
        
        private bool sm12Field;
        
        private bool sm13Field;
        
        private bool sm14Field;
        
        private bool sm15Field;
        
        private bool sm0Field;
        
        public EtherCATConfigConfigSlaveProcessDataRecv() {
            this.sm1Field = false;
            this.sm2Field = false;
            this.sm3Field = false;
            this.sm4Field = false;
            this.sm5Field = false;
            this.sm6Field = false;
            this.sm7Field = false;
            this.sm8Field = false;
            this.sm9Field = false;
            this.sm10Field = false;
            this.sm11Field = false;
            this.sm12Field = false;
            this.sm13Field = false;
            this.sm14Field = false;
            this.sm15Field = false;
            this.sm0Field = false;
        }
        
        public int BitStart {
            get {
                return this.bitStartField;
            }
            set {
                this.bitStartField = value;
            }
        }
        
        public object BitLength {
            get {
                return this.bitLengthField;
            }
            set {
                this.bitLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm1 {
            get {
                return this.sm1Field;
            }
            set {
                this.sm1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm2 {
            get {
                return this.sm2Field;
            }
            set {
                this.sm2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm3 {
            get {
                return this.sm3Field;
            }
            set {
                this.sm3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm4 {
            get {
                return this.sm4Field;
            }
            set {
                this.sm4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm5 {
            get {
                return this.sm5Field;
            }
            set {
                this.sm5Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm6 {
            get {
                return this.sm6Field;
            }
            set {
                this.sm6Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm7 {
            get {
                return this.sm7Field;
            }
            set {
                this.sm7Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm8 {
            get {
                return this.sm8Field;
            }
            set {
                this.sm8Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm9 {
            get {
                return this.sm9Field;
            }
            set {
                this.sm9Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm10 {
            get {
                return this.sm10Field;
            }
            set {
                this.sm10Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm11 {
            get {
                return this.sm11Field;
            }
            set {
                this.sm11Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm12 {
            get {
                return this.sm12Field;
            }
            set {
                this.sm12Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm13 {
            get {
                return this.sm13Field;
            }
            set {
                this.sm13Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm14 {
            get {
                return this.sm14Field;
            }
            set {
                this.sm14Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm15 {
            get {
                return this.sm15Field;
            }
            set {
                this.sm15Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sm0 {
            get {
                return this.sm0Field;
            }
            set {
                this.sm0Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailbox {
        
        private MailboxSendInfoType sendField;
        
        private MailboxRecvInfoType recvField;
        
        private EtherCATConfigConfigSlaveMailboxBootStrap bootStrapField;
        
        private EtherCATConfigConfigSlaveMailboxProtocol[] protocolField;
        
        private EtherCATConfigConfigSlaveMailboxCoE coEField;
        
        private EtherCATConfigConfigSlaveMailboxSoE soEField;
        
        private EtherCATConfigConfigSlaveMailboxAoE aoEField;
        
        private EtherCATConfigConfigSlaveMailboxEoE eoEField;
        
        private EtherCATConfigConfigSlaveMailboxFoE foEField;
        
        private EtherCATConfigConfigSlaveMailboxVoE voEField;
        
        private bool dataLinkLayerField;
        
        private bool dataLinkLayerFieldSpecified;
        
        public MailboxSendInfoType Send {
            get {
                return this.sendField;
            }
            set {
                this.sendField = value;
            }
        }
        
        public MailboxRecvInfoType Recv {
            get {
                return this.recvField;
            }
            set {
                this.recvField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxBootStrap BootStrap {
            get {
                return this.bootStrapField;
            }
            set {
                this.bootStrapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Protocol")]
        public EtherCATConfigConfigSlaveMailboxProtocol[] Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxCoE CoE {
            get {
                return this.coEField;
            }
            set {
                this.coEField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxSoE SoE {
            get {
                return this.soEField;
            }
            set {
                this.soEField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxAoE AoE {
            get {
                return this.aoEField;
            }
            set {
                this.aoEField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxEoE EoE {
            get {
                return this.eoEField;
            }
            set {
                this.eoEField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxFoE FoE {
            get {
                return this.foEField;
            }
            set {
                this.foEField = value;
            }
        }
        
        public EtherCATConfigConfigSlaveMailboxVoE VoE {
            get {
                return this.voEField;
            }
            set {
                this.voEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DataLinkLayer {
            get {
                return this.dataLinkLayerField;
            }
            set {
                this.dataLinkLayerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DataLinkLayerSpecified {
            get {
                return this.dataLinkLayerFieldSpecified;
            }
            set {
                this.dataLinkLayerFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxBootStrap {
        
        private MailboxSendInfoType sendField;
        
        private MailboxRecvInfoType recvField;
        
        public MailboxSendInfoType Send {
            get {
                return this.sendField;
            }
            set {
                this.sendField = value;
            }
        }
        
        public MailboxRecvInfoType Recv {
            get {
                return this.recvField;
            }
            set {
                this.recvField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxCoE {
        
        private EtherCATConfigConfigSlaveMailboxCoEInitCmd[] initCmdsField;
        
        private ProfileType profileField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public EtherCATConfigConfigSlaveMailboxCoEInitCmd[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
        
        public ProfileType Profile {
            get {
                return this.profileField;
            }
            set {
                this.profileField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxCoEInitCmd {
        
        private TransitionType[] transitionField;
        
        private string commentField;
        
        private int timeoutField;
        
        private int ccsField;
        
        private int indexField;
        
        private int subIndexField;
        
        private byte[] dataField;
        
        private bool disabledField;
        
        private bool disabledFieldSpecified;
        
        private bool fixedField;
        
        private bool fixedFieldSpecified;
        
        private bool completeAccessField;
        
        private bool completeAccessFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("Transition")]
        public TransitionType[] Transition {
            get {
                return this.transitionField;
            }
            set {
                this.transitionField = value;
            }
        }
        
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        public int Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
        
        public int Ccs {
            get {
                return this.ccsField;
            }
            set {
                this.ccsField = value;
            }
        }
        
        public int Index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        public int SubIndex {
            get {
                return this.subIndexField;
            }
            set {
                this.subIndexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public bool Disabled {
            get {
                return this.disabledField;
            }
            set {
                this.disabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisabledSpecified {
            get {
                return this.disabledFieldSpecified;
            }
            set {
                this.disabledFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fixed {
            get {
                return this.fixedField;
            }
            set {
                this.fixedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedSpecified {
            get {
                return this.fixedFieldSpecified;
            }
            set {
                this.fixedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CompleteAccess {
            get {
                return this.completeAccessField;
            }
            set {
                this.completeAccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompleteAccessSpecified {
            get {
                return this.completeAccessFieldSpecified;
            }
            set {
                this.completeAccessFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxSoE {
        
        private EtherCATConfigConfigSlaveMailboxSoEInitCmd[] initCmdsField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public EtherCATConfigConfigSlaveMailboxSoEInitCmd[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxSoEInitCmd {
        
        private EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition[] transitionField;
        
        private string commentField;
        
        private int timeoutField;
        
        private int opCodeField;
        
        private int driveNoField;
        
        private int iDNField;
        
        private int elementsField;
        
        private int attributeField;
        
        private byte[] dataField;
        
        private bool disabledField;
        
        private bool disabledFieldSpecified;
        
        private bool fixedField;
        
        public EtherCATConfigConfigSlaveMailboxSoEInitCmd() {
            this.fixedField = false;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Transition")]
        public EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition[] Transition {
            get {
                return this.transitionField;
            }
            set {
                this.transitionField = value;
            }
        }
        
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        public int Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
        
        public int OpCode {
            get {
                return this.opCodeField;
            }
            set {
                this.opCodeField = value;
            }
        }
        
        public int DriveNo {
            get {
                return this.driveNoField;
            }
            set {
                this.driveNoField = value;
            }
        }
        
        public int IDN {
            get {
                return this.iDNField;
            }
            set {
                this.iDNField = value;
            }
        }
        
        public int Elements {
            get {
                return this.elementsField;
            }
            set {
                this.elementsField = value;
            }
        }
        
        public int Attribute {
            get {
                return this.attributeField;
            }
            set {
                this.attributeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="hexBinary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public bool Disabled {
            get {
                return this.disabledField;
            }
            set {
                this.disabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisabledSpecified {
            get {
                return this.disabledFieldSpecified;
            }
            set {
                this.disabledFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Fixed {
            get {
                return this.fixedField;
            }
            set {
                this.fixedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxAoE {
        
        private MailboxCmdType[] initCmdsField;
        
        private string netIdField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public MailboxCmdType[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
        
        public string NetId {
            get {
                return this.netIdField;
            }
            set {
                this.netIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxEoE {
        
        private MailboxCmdType[] initCmdsField;
        
        private string disabledField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public MailboxCmdType[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Disabled {
            get {
                return this.disabledField;
            }
            set {
                this.disabledField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxFoE {
        
        private MailboxCmdType[] initCmdsField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public MailboxCmdType[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveMailboxVoE {
        
        private MailboxCmdType[] initCmdsField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("InitCmd", IsNullable=false)]
        public MailboxCmdType[] InitCmds {
            get {
                return this.initCmdsField;
            }
            set {
                this.initCmdsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlavePreviousPort {
        
        private int deviceIdField;
        
        private bool deviceIdFieldSpecified;
        
        private EtherCATConfigConfigSlavePreviousPortPort portField;
        
        private int physAddrField;
        
        private bool physAddrFieldSpecified;
        
        private string selectedField;
        
        public EtherCATConfigConfigSlavePreviousPort() {
            this.selectedField = "0";
        }
        
        public int DeviceId {
            get {
                return this.deviceIdField;
            }
            set {
                this.deviceIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeviceIdSpecified {
            get {
                return this.deviceIdFieldSpecified;
            }
            set {
                this.deviceIdFieldSpecified = value;
            }
        }
        
        public EtherCATConfigConfigSlavePreviousPortPort Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        public int PhysAddr {
            get {
                return this.physAddrField;
            }
            set {
                this.physAddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PhysAddrSpecified {
            get {
                return this.physAddrFieldSpecified;
            }
            set {
                this.physAddrFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("0")]
        public string Selected {
            get {
                return this.selectedField;
            }
            set {
                this.selectedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveHotConnect {
        
        private NameType groupNameField;
        
        private int groupMemberCntField;
        
        private ECatCmdType[] identifyCmdField;
        
        public NameType GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
        
        public int GroupMemberCnt {
            get {
                return this.groupMemberCntField;
            }
            set {
                this.groupMemberCntField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IdentifyCmd")]
        public ECatCmdType[] IdentifyCmd {
            get {
                return this.identifyCmdField;
            }
            set {
                this.identifyCmdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigSlaveDC {
        
        private bool potentialReferenceClockField;
        
        private bool potentialReferenceClockFieldSpecified;
        
        private bool referenceClockField;
        
        private bool referenceClockFieldSpecified;
        
        private int cycleTime0Field;
        
        private bool cycleTime0FieldSpecified;
        
        private int cycleTime1Field;
        
        private bool cycleTime1FieldSpecified;
        
        private int shiftTimeField;
        
        private bool shiftTimeFieldSpecified;
        
        public bool PotentialReferenceClock {
            get {
                return this.potentialReferenceClockField;
            }
            set {
                this.potentialReferenceClockField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PotentialReferenceClockSpecified {
            get {
                return this.potentialReferenceClockFieldSpecified;
            }
            set {
                this.potentialReferenceClockFieldSpecified = value;
            }
        }
        
        public bool ReferenceClock {
            get {
                return this.referenceClockField;
            }
            set {
                this.referenceClockField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReferenceClockSpecified {
            get {
                return this.referenceClockFieldSpecified;
            }
            set {
                this.referenceClockFieldSpecified = value;
            }
        }
        
        public int CycleTime0 {
            get {
                return this.cycleTime0Field;
            }
            set {
                this.cycleTime0Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CycleTime0Specified {
            get {
                return this.cycleTime0FieldSpecified;
            }
            set {
                this.cycleTime0FieldSpecified = value;
            }
        }
        
        public int CycleTime1 {
            get {
                return this.cycleTime1Field;
            }
            set {
                this.cycleTime1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CycleTime1Specified {
            get {
                return this.cycleTime1FieldSpecified;
            }
            set {
                this.cycleTime1FieldSpecified = value;
            }
        }
        
        public int ShiftTime {
            get {
                return this.shiftTimeField;
            }
            set {
                this.shiftTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShiftTimeSpecified {
            get {
                return this.shiftTimeFieldSpecified;
            }
            set {
                this.shiftTimeFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATConfigConfigCyclic {
        
        private string commentField;
        
        private int cycleTimeField;
        
        private bool cycleTimeFieldSpecified;
        
        private int priorityField;
        
        private bool priorityFieldSpecified;
        
        private string taskIdField;
        
        private EtherCATConfigConfigCyclicFrame[] frameField;
        
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        public int CycleTime {
            get {
                return this.cycleTimeField;
            }
            set {
                this.cycleTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CycleTimeSpecified {
            get {
                return this.cycleTimeFieldSpecified;
            }
            set {
                this.cycleTimeFieldSpecified = value;
            }
        }
        
        public int Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified {
            get {
                return this.priorityFieldSpecified;
            }
            set {
                this.priorityFieldSpecified = value;
            }
        }
        
        public string TaskId {
            get {
                return this.taskIdField;
            }
            set {
                this.taskIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Frame")]
        public EtherCATConfigConfigCyclicFrame[] Frame {
            get {
                return this.frameField;
            }
            set {
                this.frameField = value;
            }
        }
    }
}

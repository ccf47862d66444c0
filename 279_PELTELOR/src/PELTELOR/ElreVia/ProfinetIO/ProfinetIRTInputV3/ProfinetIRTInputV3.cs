using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ProfinetIRTInputV3
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputSwitchType
    {

        private string forwardingModeField;

        private ushort maxBufferTimeField;

        private ushort additionalLsduGapField;

        private ushort additionalReductionGapField;

        private bool proxyField;

        private bool eRTEC400SyncField;

        private bool eRTEC400SyncFieldSpecified;

        private ushort maxDfpFeedField;

        private ushort peerToPeerJitterField;

        private bool sFCRC16Field;

        private IRT_PlanningInputSwitchTypePort[] portsField;

        private string nameField;

        public string ForwardingMode
        {
            get
            {
                return this.forwardingModeField;
            }
            set
            {
                this.forwardingModeField = value;
            }
        }

        public ushort MaxBufferTime
        {
            get
            {
                return this.maxBufferTimeField;
            }
            set
            {
                this.maxBufferTimeField = value;
            }
        }

        public ushort AdditionalLsduGap
        {
            get
            {
                return this.additionalLsduGapField;
            }
            set
            {
                this.additionalLsduGapField = value;
            }
        }

        public ushort AdditionalReductionGap
        {
            get
            {
                return this.additionalReductionGapField;
            }
            set
            {
                this.additionalReductionGapField = value;
            }
        }

        public bool Proxy
        {
            get
            {
                return this.proxyField;
            }
            set
            {
                this.proxyField = value;
            }
        }

        public bool ERTEC400Sync
        {
            get
            {
                return this.eRTEC400SyncField;
            }
            set
            {
                this.eRTEC400SyncField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool ERTEC400SyncSpecified
        {
            get
            {
                return this.eRTEC400SyncFieldSpecified;
            }
            set
            {
                this.eRTEC400SyncFieldSpecified = value;
            }
        }

        public ushort MaxDfpFeed
        {
            get
            {
                return this.maxDfpFeedField;
            }
            set
            {
                this.maxDfpFeedField = value;
            }
        }

        public ushort PeerToPeerJitter
        {
            get
            {
                return this.peerToPeerJitterField;
            }
            set
            {
                this.peerToPeerJitterField = value;
            }
        }

        public bool SFCRC16
        {
            get
            {
                return this.sFCRC16Field;
            }
            set
            {
                this.sFCRC16Field = value;
            }
        }

        [XmlArrayItemAttribute("Port", IsNullable = false)]
        public IRT_PlanningInputSwitchTypePort[] Ports
        {
            get
            {
                return this.portsField;
            }
            set
            {
                this.portsField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputSwitchTypePort
    {

        private byte nrField;

        private ushort rxDelayField;

        private ushort txDelayField;

        [XmlAttributeAttribute()]
        public byte Nr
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
        public ushort RxDelay
        {
            get
            {
                return this.rxDelayField;
            }
            set
            {
                this.rxDelayField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort TxDelay
        {
            get
            {
                return this.txDelayField;
            }
            set
            {
                this.txDelayField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputTopology
    {
        private IRT_PlanningInputTopologySwitch[] switchesField;
        private IRT_PlanningInputTopologyLink[] linksField;

        [XmlArrayItemAttribute("Switch", IsNullable = false)]
        public IRT_PlanningInputTopologySwitch[] Switches
        {
            get { return this.switchesField; }
            set { this.switchesField = value; }
        }

        [XmlArrayItemAttribute("Link", IsNullable = false)]
        public IRT_PlanningInputTopologyLink[] Links
        {
            get { return this.linksField; }
            set { this.linksField = value; }
        }
    }
    
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputTopologySwitch
    {

        private string nameField;

        private string typeField;

        private int xField;

        private int yField;

        private ushort bridgeDelayField;

        [XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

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
        public int X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort BridgeDelay
        {
            get
            {
                return this.bridgeDelayField;
            }
            set
            {
                this.bridgeDelayField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputTopologyLink
    {

        private uint linkDelayField;

        private string fromField;

        private string toField;

        [XmlAttributeAttribute()]
        public uint LinkDelay
        {
            get
            {
                return this.linkDelayField;
            }
            set
            {
                this.linkDelayField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string From
        {
            get
            {
                return this.fromField;
            }
            set
            {
                this.fromField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string To
        {
            get
            {
                return this.toField;
            }
            set
            {
                this.toField = value;
            }
        }
    }
    
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputMessage
    {

        private bool shareEdgesField;

        private ushort reductionField;

        private ushort phaseField;

        private IRT_PlanningInputMessageSender senderField;

        private IRT_PlanningInputMessageReceiver receiverField;

        private int msgIdField;

        private int redundantMsgIdField;

        private ushort msgDetailField;

        private ushort lengthField;

        public bool ShareEdges
        {
            get
            {
                return this.shareEdgesField;
            }
            set
            {
                this.shareEdgesField = value;
            }
        }

        public ushort Reduction
        {
            get
            {
                return this.reductionField;
            }
            set
            {
                this.reductionField = value;
            }
        }

        public ushort Phase
        {
            get
            {
                return this.phaseField;
            }
            set
            {
                this.phaseField = value;
            }
        }

        public IRT_PlanningInputMessageSender Sender
        {
            get
            {
                return this.senderField;
            }
            set
            {
                this.senderField = value;
            }
        }

        public IRT_PlanningInputMessageReceiver Receiver
        {
            get
            {
                return this.receiverField;
            }
            set
            {
                this.receiverField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int MsgId
        {
            get
            {
                return this.msgIdField;
            }
            set
            {
                this.msgIdField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int RedundantMsgId
        {
            get
            {
                return this.redundantMsgIdField;
            }
            set
            {
                this.redundantMsgIdField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort MsgDetail
        {
            get
            {
                return this.msgDetailField;
            }
            set
            {
                this.msgDetailField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort Length
        {
            get
            {
                return this.lengthField;
            }
            set
            {
                this.lengthField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputMessageSender
    {

        private string switchField;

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
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IRT_PlanningInputMessageReceiver
    {

        private string switchField;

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
    }
}

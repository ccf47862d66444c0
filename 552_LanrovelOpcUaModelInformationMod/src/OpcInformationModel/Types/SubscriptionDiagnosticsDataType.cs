namespace OpcInformationModel.Types {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("SubscriptionDiagnosticsDataType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class SubscriptionDiagnosticsDataType
    {
        private NodeId sessionIdField;
        private uint subscriptionIdField;
        private bool subscriptionIdFieldSpecified;
        private byte priorityField;
        private bool priorityFieldSpecified;
        private double publishingIntervalField;
        private bool publishingIntervalFieldSpecified;
        private uint maxKeepAliveCountField;
        private bool maxKeepAliveCountFieldSpecified;
        private uint maxLifetimeCountField;
        private bool maxLifetimeCountFieldSpecified;
        private uint maxNotificationsPerPublishField;
        private bool maxNotificationsPerPublishFieldSpecified;
        private bool publishingEnabledField;
        private bool publishingEnabledFieldSpecified;
        private uint modifyCountField;
        private bool modifyCountFieldSpecified;
        private uint enableCountField;
        private bool enableCountFieldSpecified;
        private uint disableCountField;
        private bool disableCountFieldSpecified;
        private uint republishRequestCountField;
        private bool republishRequestCountFieldSpecified;
        private uint republishMessageRequestCountField;
        private bool republishMessageRequestCountFieldSpecified;
        private uint republishMessageCountField;
        private bool republishMessageCountFieldSpecified;
        private uint transferRequestCountField;
        private bool transferRequestCountFieldSpecified;
        private uint transferredToAltClientCountField;
        private bool transferredToAltClientCountFieldSpecified;
        private uint transferredToSameClientCountField;
        private bool transferredToSameClientCountFieldSpecified;
        private uint publishRequestCountField;
        private bool publishRequestCountFieldSpecified;
        private uint dataChangeNotificationsCountField;
        private bool dataChangeNotificationsCountFieldSpecified;
        private uint eventNotificationsCountField;
        private bool eventNotificationsCountFieldSpecified;
        private uint notificationsCountField;
        private bool notificationsCountFieldSpecified;
        private uint latePublishRequestCountField;
        private bool latePublishRequestCountFieldSpecified;
        private uint currentKeepAliveCountField;
        private bool currentKeepAliveCountFieldSpecified;
        private uint currentLifetimeCountField;
        private bool currentLifetimeCountFieldSpecified;
        private uint unacknowledgedMessageCountField;
        private bool unacknowledgedMessageCountFieldSpecified;
        private uint discardedMessageCountField;
        private bool discardedMessageCountFieldSpecified;
        private uint monitoredItemCountField;
        private bool monitoredItemCountFieldSpecified;
        private uint disabledMonitoredItemCountField;
        private bool disabledMonitoredItemCountFieldSpecified;
        private uint monitoringQueueOverflowCountField;
        private bool monitoringQueueOverflowCountFieldSpecified;
        private uint nextSequenceNumberField;
        private bool nextSequenceNumberFieldSpecified;
        private uint eventQueueOverFlowCountField;
        private bool eventQueueOverFlowCountFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId SessionId
        {
            get { return this.sessionIdField; }
            set { this.sessionIdField = value; }
        }
        public uint SubscriptionId
        {
            get { return this.subscriptionIdField; }
            set { this.subscriptionIdField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified
        {
            get { return this.subscriptionIdFieldSpecified; }
            set { this.subscriptionIdFieldSpecified = value; }
        }
        public byte Priority
        {
            get { return this.priorityField; }
            set { this.priorityField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified
        {
            get { return this.priorityFieldSpecified; }
            set { this.priorityFieldSpecified = value; }
        }
        public double PublishingInterval
        {
            get { return this.publishingIntervalField; }
            set { this.publishingIntervalField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PublishingIntervalSpecified
        {
            get { return this.publishingIntervalFieldSpecified; }
            set { this.publishingIntervalFieldSpecified = value; }
        }
        public uint MaxKeepAliveCount
        {
            get { return this.maxKeepAliveCountField; }
            set { this.maxKeepAliveCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxKeepAliveCountSpecified
        {
            get { return this.maxKeepAliveCountFieldSpecified; }
            set { this.maxKeepAliveCountFieldSpecified = value; }
        }
        public uint MaxLifetimeCount
        {
            get { return this.maxLifetimeCountField; }
            set { this.maxLifetimeCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLifetimeCountSpecified
        {
            get { return this.maxLifetimeCountFieldSpecified; }
            set { this.maxLifetimeCountFieldSpecified = value; }
        }
        public uint MaxNotificationsPerPublish
        {
            get { return this.maxNotificationsPerPublishField; }
            set { this.maxNotificationsPerPublishField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxNotificationsPerPublishSpecified
        {
            get { return this.maxNotificationsPerPublishFieldSpecified; }
            set { this.maxNotificationsPerPublishFieldSpecified = value; }
        }
        public bool PublishingEnabled
        {
            get { return this.publishingEnabledField; }
            set { this.publishingEnabledField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PublishingEnabledSpecified
        {
            get { return this.publishingEnabledFieldSpecified; }
            set { this.publishingEnabledFieldSpecified = value; }
        }
        public uint ModifyCount
        {
            get { return this.modifyCountField; }
            set { this.modifyCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModifyCountSpecified
        {
            get { return this.modifyCountFieldSpecified; }
            set { this.modifyCountFieldSpecified = value; }
        }
        public uint EnableCount
        {
            get { return this.enableCountField; }
            set { this.enableCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableCountSpecified
        {
            get { return this.enableCountFieldSpecified; }
            set { this.enableCountFieldSpecified = value; }
        }
        public uint DisableCount
        {
            get { return this.disableCountField; }
            set { this.disableCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisableCountSpecified
        {
            get { return this.disableCountFieldSpecified; }
            set { this.disableCountFieldSpecified = value; }
        }
        public uint RepublishRequestCount
        {
            get { return this.republishRequestCountField; }
            set { this.republishRequestCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RepublishRequestCountSpecified
        {
            get { return this.republishRequestCountFieldSpecified; }
            set { this.republishRequestCountFieldSpecified = value; }
        }
        public uint RepublishMessageRequestCount
        {
            get { return this.republishMessageRequestCountField; }
            set { this.republishMessageRequestCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RepublishMessageRequestCountSpecified
        {
            get { return this.republishMessageRequestCountFieldSpecified; }
            set { this.republishMessageRequestCountFieldSpecified = value; }
        }
        public uint RepublishMessageCount
        {
            get { return this.republishMessageCountField; }
            set { this.republishMessageCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RepublishMessageCountSpecified
        {
            get { return this.republishMessageCountFieldSpecified; }
            set { this.republishMessageCountFieldSpecified = value; }
        }
        public uint TransferRequestCount
        {
            get { return this.transferRequestCountField; }
            set { this.transferRequestCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransferRequestCountSpecified
        {
            get { return this.transferRequestCountFieldSpecified; }
            set { this.transferRequestCountFieldSpecified = value; }
        }
        public uint TransferredToAltClientCount
        {
            get { return this.transferredToAltClientCountField; }
            set { this.transferredToAltClientCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransferredToAltClientCountSpecified
        {
            get { return this.transferredToAltClientCountFieldSpecified; }
            set { this.transferredToAltClientCountFieldSpecified = value; }
        }
        public uint TransferredToSameClientCount
        {
            get { return this.transferredToSameClientCountField; }
            set { this.transferredToSameClientCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransferredToSameClientCountSpecified
        {
            get { return this.transferredToSameClientCountFieldSpecified; }
            set { this.transferredToSameClientCountFieldSpecified = value; }
        }
        public uint PublishRequestCount
        {
            get { return this.publishRequestCountField; }
            set { this.publishRequestCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PublishRequestCountSpecified
        {
            get { return this.publishRequestCountFieldSpecified; }
            set { this.publishRequestCountFieldSpecified = value; }
        }
        public uint DataChangeNotificationsCount
        {
            get { return this.dataChangeNotificationsCountField; }
            set { this.dataChangeNotificationsCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DataChangeNotificationsCountSpecified
        {
            get { return this.dataChangeNotificationsCountFieldSpecified; }
            set { this.dataChangeNotificationsCountFieldSpecified = value; }
        }
        public uint EventNotificationsCount
        {
            get { return this.eventNotificationsCountField; }
            set { this.eventNotificationsCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EventNotificationsCountSpecified
        {
            get { return this.eventNotificationsCountFieldSpecified; }
            set { this.eventNotificationsCountFieldSpecified = value; }
        }
        public uint NotificationsCount
        {
            get { return this.notificationsCountField; }
            set { this.notificationsCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NotificationsCountSpecified
        {
            get { return this.notificationsCountFieldSpecified; }
            set { this.notificationsCountFieldSpecified = value; }
        }
        public uint LatePublishRequestCount
        {
            get { return this.latePublishRequestCountField; }
            set { this.latePublishRequestCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatePublishRequestCountSpecified
        {
            get { return this.latePublishRequestCountFieldSpecified; }
            set { this.latePublishRequestCountFieldSpecified = value; }
        }
        public uint CurrentKeepAliveCount
        {
            get { return this.currentKeepAliveCountField; }
            set { this.currentKeepAliveCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentKeepAliveCountSpecified
        {
            get { return this.currentKeepAliveCountFieldSpecified; }
            set { this.currentKeepAliveCountFieldSpecified = value; }
        }
        public uint CurrentLifetimeCount
        {
            get { return this.currentLifetimeCountField; }
            set { this.currentLifetimeCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentLifetimeCountSpecified
        {
            get { return this.currentLifetimeCountFieldSpecified; }
            set { this.currentLifetimeCountFieldSpecified = value; }
        }
        public uint UnacknowledgedMessageCount
        {
            get { return this.unacknowledgedMessageCountField; }
            set { this.unacknowledgedMessageCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnacknowledgedMessageCountSpecified
        {
            get { return this.unacknowledgedMessageCountFieldSpecified; }
            set { this.unacknowledgedMessageCountFieldSpecified = value; }
        }
        public uint DiscardedMessageCount
        {
            get { return this.discardedMessageCountField; }
            set { this.discardedMessageCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscardedMessageCountSpecified
        {
            get { return this.discardedMessageCountFieldSpecified; }
            set { this.discardedMessageCountFieldSpecified = value; }
        }
        public uint MonitoredItemCount
        {
            get { return this.monitoredItemCountField; }
            set { this.monitoredItemCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MonitoredItemCountSpecified
        {
            get { return this.monitoredItemCountFieldSpecified; }
            set { this.monitoredItemCountFieldSpecified = value; }
        }
        public uint DisabledMonitoredItemCount
        {
            get { return this.disabledMonitoredItemCountField; }
            set { this.disabledMonitoredItemCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisabledMonitoredItemCountSpecified
        {
            get { return this.disabledMonitoredItemCountFieldSpecified; }
            set { this.disabledMonitoredItemCountFieldSpecified = value; }
        }
        public uint MonitoringQueueOverflowCount
        {
            get { return this.monitoringQueueOverflowCountField; }
            set { this.monitoringQueueOverflowCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MonitoringQueueOverflowCountSpecified
        {
            get { return this.monitoringQueueOverflowCountFieldSpecified; }
            set { this.monitoringQueueOverflowCountFieldSpecified = value; }
        }
        public uint NextSequenceNumber
        {
            get { return this.nextSequenceNumberField; }
            set { this.nextSequenceNumberField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NextSequenceNumberSpecified
        {
            get { return this.nextSequenceNumberFieldSpecified; }
            set { this.nextSequenceNumberFieldSpecified = value; }
        }
        public uint EventQueueOverFlowCount
        {
            get { return this.eventQueueOverFlowCountField; }
            set { this.eventQueueOverFlowCountField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EventQueueOverFlowCountSpecified
        {
            get { return this.eventQueueOverFlowCountFieldSpecified; }
            set { this.eventQueueOverFlowCountFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ListOfSubscriptionDiagnosticsDataType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public class ListOfSubscriptionDiagnosticsDataType
    {
        private SubscriptionDiagnosticsDataType[] subscriptionDiagnosticsDataTypeField;

        [System.Xml.Serialization.XmlElementAttribute("SubscriptionDiagnosticsDataType", IsNullable=true)]
        public SubscriptionDiagnosticsDataType[] SubscriptionDiagnosticsDataType
        {
            get { return this.subscriptionDiagnosticsDataTypeField; }
            set { this.subscriptionDiagnosticsDataTypeField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ModelChangeStructureDataType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class ModelChangeStructureDataType
    {
        private NodeId affectedField;
        private NodeId affectedTypeField;
        private byte verbField;
        private bool verbFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId Affected
        {
            get { return this.affectedField; }
            set { this.affectedField = value; }
        }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId AffectedType
        {
            get { return this.affectedTypeField; }
            set { this.affectedTypeField = value; }
        }
        public byte Verb
        {
            get { return this.verbField; }
            set { this.verbField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VerbSpecified
        {
            get { return this.verbFieldSpecified; }
            set { this.verbFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ListOfModelChangeStructureDataType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public class ListOfModelChangeStructureDataType
    {
        private ModelChangeStructureDataType[] modelChangeStructureDataTypeField;

        [System.Xml.Serialization.XmlElementAttribute("ModelChangeStructureDataType", IsNullable=true)]
        public ModelChangeStructureDataType[] ModelChangeStructureDataType
        {
            get { return this.modelChangeStructureDataTypeField; }
            set { this.modelChangeStructureDataTypeField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("SemanticChangeStructureDataType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class SemanticChangeStructureDataType
    {
        private NodeId affectedField;
        private NodeId affectedTypeField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId Affected
        {
            get { return this.affectedField; }
            set { this.affectedField = value; }
        }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId AffectedType
        {
            get { return this.affectedTypeField; }
            set { this.affectedTypeField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ListOfSemanticChangeStructureDataType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public class ListOfSemanticChangeStructureDataType
    {
        private SemanticChangeStructureDataType[] semanticChangeStructureDataTypeField;

        [System.Xml.Serialization.XmlElementAttribute("SemanticChangeStructureDataType", IsNullable=true)]
        public SemanticChangeStructureDataType[] SemanticChangeStructureDataType
        {
            get { return this.semanticChangeStructureDataTypeField; }
            set { this.semanticChangeStructureDataTypeField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("Range", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class Range
    {
        private double lowField;
        private bool lowFieldSpecified;
        private double highField;
        private bool highFieldSpecified;

        public double Low
        {
            get { return this.lowField; }
            set { this.lowField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LowSpecified
        {
            get { return this.lowFieldSpecified; }
            set { this.lowFieldSpecified = value; }
        }
        public double High
        {
            get { return this.highField; }
            set { this.highField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HighSpecified
        {
            get { return this.highFieldSpecified; }
            set { this.highFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("EUInformation", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class EUInformation
    {
        private string namespaceUriField;
        private int unitIdField;
        private bool unitIdFieldSpecified;
        private LocalizedText displayNameField;
        private LocalizedText descriptionField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string NamespaceUri
        {
            get { return this.namespaceUriField; }
            set { this.namespaceUriField = value; }
        }
        public int UnitId
        {
            get { return this.unitIdField; }
            set { this.unitIdField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnitIdSpecified
        {
            get { return this.unitIdFieldSpecified; }
            set { this.unitIdFieldSpecified = value; }
        }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LocalizedText DisplayName
        {
            get { return this.displayNameField; }
            set { this.displayNameField = value; }
        }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LocalizedText Description
        {
            get { return this.descriptionField; }
            set { this.descriptionField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ComplexNumberType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class ComplexNumberType
    {
        private float realField;
        private bool realFieldSpecified;
        private float imaginaryField;
        private bool imaginaryFieldSpecified;

        public float Real
        {
            get { return this.realField; }
            set { this.realField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RealSpecified
        {
            get { return this.realFieldSpecified; }
            set { this.realFieldSpecified = value; }
        }
        public float Imaginary
        {
            get { return this.imaginaryField; }
            set { this.imaginaryField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImaginarySpecified
        {
            get { return this.imaginaryFieldSpecified; }
            set { this.imaginaryFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("DoubleComplexNumberType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class DoubleComplexNumberType
    {
        private double realField;
        private bool realFieldSpecified;
        private double imaginaryField;
        private bool imaginaryFieldSpecified;

        public double Real
        {
            get { return this.realField; }
            set { this.realField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RealSpecified
        {
            get { return this.realFieldSpecified; }
            set { this.realFieldSpecified = value; }
        }
        public double Imaginary
        {
            get { return this.imaginaryField; }
            set { this.imaginaryField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImaginarySpecified
        {
            get { return this.imaginaryFieldSpecified; }
            set { this.imaginaryFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("AxisInformation", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class AxisInformation
    {
        private EUInformation engineeringUnitsField;
        private Range eURangeField;
        private LocalizedText titleField;
        private AxisScaleEnumeration axisScaleTypeField;
        private bool axisScaleTypeFieldSpecified;
        private double[] axisStepsField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public EUInformation EngineeringUnits
        {
            get { return this.engineeringUnitsField; }
            set { this.engineeringUnitsField = value; }
        }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Range EURange
        {
            get { return this.eURangeField; }
            set { this.eURangeField = value; }
        }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LocalizedText Title
        {
            get { return this.titleField; }
            set { this.titleField = value; }
        }
        public AxisScaleEnumeration AxisScaleType
        {
            get { return this.axisScaleTypeField; }
            set { this.axisScaleTypeField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AxisScaleTypeSpecified
        {
            get { return this.axisScaleTypeFieldSpecified; }
            set { this.axisScaleTypeFieldSpecified = value; }
        }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Double", IsNullable=false)]
        public double[] AxisSteps
        {
            get { return this.axisStepsField; }
            set { this.axisStepsField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("XVType", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public class XVType
    {
        private double xField;
        private bool xFieldSpecified;
        private float valueField;
        private bool valueFieldSpecified;

        public double X
        {
            get { return this.xField; }
            set { this.xField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool XSpecified
        {
            get { return this.xFieldSpecified; }
            set { this.xFieldSpecified = value; }
        }
        public float Value
        {
            get { return this.valueField; }
            set { this.valueField = value; }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueSpecified
        {
            get { return this.valueFieldSpecified; }
            set { this.valueFieldSpecified = value; }
        }
    }
}

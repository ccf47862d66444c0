namespace OpcInformationModel.Types
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class SessionDiagnosticsDataType {
        
        private NodeId sessionIdField;
        
        private string sessionNameField;
        
        private ApplicationDescription clientDescriptionField;
        
        private string serverUriField;
        
        private string endpointUrlField;
        
        private string[] localeIdsField;
        
        private double actualSessionTimeoutField;
        
        private bool actualSessionTimeoutFieldSpecified;
        
        private uint maxResponseMessageSizeField;
        
        private bool maxResponseMessageSizeFieldSpecified;
        
        private System.DateTime clientConnectionTimeField;
        
        private bool clientConnectionTimeFieldSpecified;
        
        private System.DateTime clientLastContactTimeField;
        
        private bool clientLastContactTimeFieldSpecified;
        
        private uint currentSubscriptionsCountField;
        
        private bool currentSubscriptionsCountFieldSpecified;
        
        private uint currentMonitoredItemsCountField;
        
        private bool currentMonitoredItemsCountFieldSpecified;
        
        private uint currentPublishRequestsInQueueField;
        
        private bool currentPublishRequestsInQueueFieldSpecified;
        
        private ServiceCounterDataType totalRequestCountField;
        
        private uint unauthorizedRequestCountField;
        
        private bool unauthorizedRequestCountFieldSpecified;
        
        private ServiceCounterDataType readCountField;
        
        private ServiceCounterDataType historyReadCountField;
        
        private ServiceCounterDataType writeCountField;
        
        private ServiceCounterDataType historyUpdateCountField;
        
        private ServiceCounterDataType callCountField;
        
        private ServiceCounterDataType createMonitoredItemsCountField;
        
        private ServiceCounterDataType modifyMonitoredItemsCountField;
        
        private ServiceCounterDataType setMonitoringModeCountField;
        
        private ServiceCounterDataType setTriggeringCountField;
        
        private ServiceCounterDataType deleteMonitoredItemsCountField;
        
        private ServiceCounterDataType createSubscriptionCountField;
        
        private ServiceCounterDataType modifySubscriptionCountField;
        
        private ServiceCounterDataType setPublishingModeCountField;
        
        private ServiceCounterDataType publishCountField;
        
        private ServiceCounterDataType republishCountField;
        
        private ServiceCounterDataType transferSubscriptionsCountField;
        
        private ServiceCounterDataType deleteSubscriptionsCountField;
        
        private ServiceCounterDataType addNodesCountField;
        
        private ServiceCounterDataType addReferencesCountField;
        
        private ServiceCounterDataType deleteNodesCountField;
        
        private ServiceCounterDataType deleteReferencesCountField;
        
        private ServiceCounterDataType browseCountField;
        
        private ServiceCounterDataType browseNextCountField;
        
        private ServiceCounterDataType translateBrowsePathsToNodeIdsCountField;
        
        private ServiceCounterDataType queryFirstCountField;
        
        private ServiceCounterDataType queryNextCountField;
        
        private ServiceCounterDataType registerNodesCountField;
        
        private ServiceCounterDataType unregisterNodesCountField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId SessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SessionName {
            get {
                return this.sessionNameField;
            }
            set {
                this.sessionNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ApplicationDescription ClientDescription {
            get {
                return this.clientDescriptionField;
            }
            set {
                this.clientDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ServerUri {
            get {
                return this.serverUriField;
            }
            set {
                this.serverUriField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string EndpointUrl {
            get {
                return this.endpointUrlField;
            }
            set {
                this.endpointUrlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("String", IsNullable=false)]
        public string[] LocaleIds {
            get {
                return this.localeIdsField;
            }
            set {
                this.localeIdsField = value;
            }
        }
        
        /// <remarks/>
        public double ActualSessionTimeout {
            get {
                return this.actualSessionTimeoutField;
            }
            set {
                this.actualSessionTimeoutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActualSessionTimeoutSpecified {
            get {
                return this.actualSessionTimeoutFieldSpecified;
            }
            set {
                this.actualSessionTimeoutFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint MaxResponseMessageSize {
            get {
                return this.maxResponseMessageSizeField;
            }
            set {
                this.maxResponseMessageSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxResponseMessageSizeSpecified {
            get {
                return this.maxResponseMessageSizeFieldSpecified;
            }
            set {
                this.maxResponseMessageSizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ClientConnectionTime {
            get {
                return this.clientConnectionTimeField;
            }
            set {
                this.clientConnectionTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClientConnectionTimeSpecified {
            get {
                return this.clientConnectionTimeFieldSpecified;
            }
            set {
                this.clientConnectionTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ClientLastContactTime {
            get {
                return this.clientLastContactTimeField;
            }
            set {
                this.clientLastContactTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClientLastContactTimeSpecified {
            get {
                return this.clientLastContactTimeFieldSpecified;
            }
            set {
                this.clientLastContactTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint CurrentSubscriptionsCount {
            get {
                return this.currentSubscriptionsCountField;
            }
            set {
                this.currentSubscriptionsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentSubscriptionsCountSpecified {
            get {
                return this.currentSubscriptionsCountFieldSpecified;
            }
            set {
                this.currentSubscriptionsCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint CurrentMonitoredItemsCount {
            get {
                return this.currentMonitoredItemsCountField;
            }
            set {
                this.currentMonitoredItemsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentMonitoredItemsCountSpecified {
            get {
                return this.currentMonitoredItemsCountFieldSpecified;
            }
            set {
                this.currentMonitoredItemsCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint CurrentPublishRequestsInQueue {
            get {
                return this.currentPublishRequestsInQueueField;
            }
            set {
                this.currentPublishRequestsInQueueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentPublishRequestsInQueueSpecified {
            get {
                return this.currentPublishRequestsInQueueFieldSpecified;
            }
            set {
                this.currentPublishRequestsInQueueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType TotalRequestCount {
            get {
                return this.totalRequestCountField;
            }
            set {
                this.totalRequestCountField = value;
            }
        }
        
        /// <remarks/>
        public uint UnauthorizedRequestCount {
            get {
                return this.unauthorizedRequestCountField;
            }
            set {
                this.unauthorizedRequestCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnauthorizedRequestCountSpecified {
            get {
                return this.unauthorizedRequestCountFieldSpecified;
            }
            set {
                this.unauthorizedRequestCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType ReadCount {
            get {
                return this.readCountField;
            }
            set {
                this.readCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType HistoryReadCount {
            get {
                return this.historyReadCountField;
            }
            set {
                this.historyReadCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType WriteCount {
            get {
                return this.writeCountField;
            }
            set {
                this.writeCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType HistoryUpdateCount {
            get {
                return this.historyUpdateCountField;
            }
            set {
                this.historyUpdateCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType CallCount {
            get {
                return this.callCountField;
            }
            set {
                this.callCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType CreateMonitoredItemsCount {
            get {
                return this.createMonitoredItemsCountField;
            }
            set {
                this.createMonitoredItemsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType ModifyMonitoredItemsCount {
            get {
                return this.modifyMonitoredItemsCountField;
            }
            set {
                this.modifyMonitoredItemsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType SetMonitoringModeCount {
            get {
                return this.setMonitoringModeCountField;
            }
            set {
                this.setMonitoringModeCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType SetTriggeringCount {
            get {
                return this.setTriggeringCountField;
            }
            set {
                this.setTriggeringCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType DeleteMonitoredItemsCount {
            get {
                return this.deleteMonitoredItemsCountField;
            }
            set {
                this.deleteMonitoredItemsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType CreateSubscriptionCount {
            get {
                return this.createSubscriptionCountField;
            }
            set {
                this.createSubscriptionCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType ModifySubscriptionCount {
            get {
                return this.modifySubscriptionCountField;
            }
            set {
                this.modifySubscriptionCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType SetPublishingModeCount {
            get {
                return this.setPublishingModeCountField;
            }
            set {
                this.setPublishingModeCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType PublishCount {
            get {
                return this.publishCountField;
            }
            set {
                this.publishCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType RepublishCount {
            get {
                return this.republishCountField;
            }
            set {
                this.republishCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType TransferSubscriptionsCount {
            get {
                return this.transferSubscriptionsCountField;
            }
            set {
                this.transferSubscriptionsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType DeleteSubscriptionsCount {
            get {
                return this.deleteSubscriptionsCountField;
            }
            set {
                this.deleteSubscriptionsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType AddNodesCount {
            get {
                return this.addNodesCountField;
            }
            set {
                this.addNodesCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType AddReferencesCount {
            get {
                return this.addReferencesCountField;
            }
            set {
                this.addReferencesCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType DeleteNodesCount {
            get {
                return this.deleteNodesCountField;
            }
            set {
                this.deleteNodesCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType DeleteReferencesCount {
            get {
                return this.deleteReferencesCountField;
            }
            set {
                this.deleteReferencesCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType BrowseCount {
            get {
                return this.browseCountField;
            }
            set {
                this.browseCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType BrowseNextCount {
            get {
                return this.browseNextCountField;
            }
            set {
                this.browseNextCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType TranslateBrowsePathsToNodeIdsCount {
            get {
                return this.translateBrowsePathsToNodeIdsCountField;
            }
            set {
                this.translateBrowsePathsToNodeIdsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType QueryFirstCount {
            get {
                return this.queryFirstCountField;
            }
            set {
                this.queryFirstCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType QueryNextCount {
            get {
                return this.queryNextCountField;
            }
            set {
                this.queryNextCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType RegisterNodesCount {
            get {
                return this.registerNodesCountField;
            }
            set {
                this.registerNodesCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceCounterDataType UnregisterNodesCount {
            get {
                return this.unregisterNodesCountField;
            }
            set {
                this.unregisterNodesCountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class ServiceCounterDataType {
        
        private uint totalCountField;
        
        private bool totalCountFieldSpecified;
        
        private uint errorCountField;
        
        private bool errorCountFieldSpecified;
        
        /// <remarks/>
        public uint TotalCount {
            get {
                return this.totalCountField;
            }
            set {
                this.totalCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalCountSpecified {
            get {
                return this.totalCountFieldSpecified;
            }
            set {
                this.totalCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint ErrorCount {
            get {
                return this.errorCountField;
            }
            set {
                this.errorCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ErrorCountSpecified {
            get {
                return this.errorCountFieldSpecified;
            }
            set {
                this.errorCountFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public partial class ListOfSessionDiagnosticsDataType {
        
        private SessionDiagnosticsDataType[] sessionDiagnosticsDataTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SessionDiagnosticsDataType", IsNullable=true)]
        public SessionDiagnosticsDataType[] SessionDiagnosticsDataType {
            get {
                return this.sessionDiagnosticsDataTypeField;
            }
            set {
                this.sessionDiagnosticsDataTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class SessionSecurityDiagnosticsDataType {
        
        private NodeId sessionIdField;
        
        private string clientUserIdOfSessionField;
        
        private string[] clientUserIdHistoryField;
        
        private string authenticationMechanismField;
        
        private string encodingField;
        
        private string transportProtocolField;
        
        private MessageSecurityMode securityModeField;
        
        private bool securityModeFieldSpecified;
        
        private string securityPolicyUriField;
        
        private byte[] clientCertificateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public NodeId SessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ClientUserIdOfSession {
            get {
                return this.clientUserIdOfSessionField;
            }
            set {
                this.clientUserIdOfSessionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("String", IsNullable=false)]
        public string[] ClientUserIdHistory {
            get {
                return this.clientUserIdHistoryField;
            }
            set {
                this.clientUserIdHistoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AuthenticationMechanism {
            get {
                return this.authenticationMechanismField;
            }
            set {
                this.authenticationMechanismField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Encoding {
            get {
                return this.encodingField;
            }
            set {
                this.encodingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string TransportProtocol {
            get {
                return this.transportProtocolField;
            }
            set {
                this.transportProtocolField = value;
            }
        }
        
        /// <remarks/>
        public MessageSecurityMode SecurityMode {
            get {
                return this.securityModeField;
            }
            set {
                this.securityModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecurityModeSpecified {
            get {
                return this.securityModeFieldSpecified;
            }
            set {
                this.securityModeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecurityPolicyUri {
            get {
                return this.securityPolicyUriField;
            }
            set {
                this.securityPolicyUriField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] ClientCertificate {
            get {
                return this.clientCertificateField;
            }
            set {
                this.clientCertificateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public partial class ListOfSessionSecurityDiagnosticsDataType {
        
        private SessionSecurityDiagnosticsDataType[] sessionSecurityDiagnosticsDataTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SessionSecurityDiagnosticsDataType", IsNullable=true)]
        public SessionSecurityDiagnosticsDataType[] SessionSecurityDiagnosticsDataType {
            get {
                return this.sessionSecurityDiagnosticsDataTypeField;
            }
            set {
                this.sessionSecurityDiagnosticsDataTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class StatusResult {
        
        private StatusCode statusCodeField;
        
        private DiagnosticInfo diagnosticInfoField;
        
        /// <remarks/>
        public StatusCode StatusCode {
            get {
                return this.statusCodeField;
            }
            set {
                this.statusCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DiagnosticInfo DiagnosticInfo {
            get {
                return this.diagnosticInfoField;
            }
            set {
                this.diagnosticInfoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public partial class ListOfStatusResult {
        
        private StatusResult[] statusResultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StatusResult", IsNullable=true)]
        public StatusResult[] StatusResult {
            get {
                return this.statusResultField;
            }
            set {
                this.statusResultField = value;
            }
        }
    }
}

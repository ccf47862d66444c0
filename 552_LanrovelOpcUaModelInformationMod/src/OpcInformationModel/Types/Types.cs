namespace OpcInformationModel.Types {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("CreateMonitoredItemsRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class CreateMonitoredItemsRequest {
        
        private RequestHeader requestHeaderField;
        
        private uint subscriptionIdField;
        
        private bool subscriptionIdFieldSpecified;
        
        private TimestampsToReturn timestampsToReturnField;
        
        private bool timestampsToReturnFieldSpecified;
        
        private MonitoredItemCreateRequest[] itemsToCreateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestHeader RequestHeader {
            get {
                return this.requestHeaderField;
            }
            set {
                this.requestHeaderField = value;
            }
        }
        
        /// <remarks/>
        public uint SubscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified {
            get {
                return this.subscriptionIdFieldSpecified;
            }
            set {
                this.subscriptionIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TimestampsToReturn TimestampsToReturn {
            get {
                return this.timestampsToReturnField;
            }
            set {
                this.timestampsToReturnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampsToReturnSpecified {
            get {
                return this.timestampsToReturnFieldSpecified;
            }
            set {
                this.timestampsToReturnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public MonitoredItemCreateRequest[] ItemsToCreate {
            get {
                return this.itemsToCreateField;
            }
            set {
                this.itemsToCreateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("CreateMonitoredItemsResponse", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class CreateMonitoredItemsResponse {
        
        private ResponseHeader responseHeaderField;
        
        private MonitoredItemCreateResult[] resultsField;
        
        private DiagnosticInfo[] diagnosticInfosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseHeader ResponseHeader {
            get {
                return this.responseHeaderField;
            }
            set {
                this.responseHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public MonitoredItemCreateResult[] Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DiagnosticInfo[] DiagnosticInfos {
            get {
                return this.diagnosticInfosField;
            }
            set {
                this.diagnosticInfosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("MonitoredItemModifyRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class MonitoredItemModifyRequest {
        
        private uint monitoredItemIdField;
        
        private bool monitoredItemIdFieldSpecified;
        
        private MonitoringParameters requestedParametersField;
        
        /// <remarks/>
        public uint MonitoredItemId {
            get {
                return this.monitoredItemIdField;
            }
            set {
                this.monitoredItemIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MonitoredItemIdSpecified {
            get {
                return this.monitoredItemIdFieldSpecified;
            }
            set {
                this.monitoredItemIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public MonitoringParameters RequestedParameters {
            get {
                return this.requestedParametersField;
            }
            set {
                this.requestedParametersField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ListOfMonitoredItemModifyRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public partial class ListOfMonitoredItemModifyRequest {
        
        private MonitoredItemModifyRequest[] monitoredItemModifyRequestField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MonitoredItemModifyRequest", IsNullable=true)]
        public MonitoredItemModifyRequest[] MonitoredItemModifyRequest {
            get {
                return this.monitoredItemModifyRequestField;
            }
            set {
                this.monitoredItemModifyRequestField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("MonitoredItemModifyResult", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class MonitoredItemModifyResult {
        
        private StatusCode statusCodeField;
        
        private double revisedSamplingIntervalField;
        
        private bool revisedSamplingIntervalFieldSpecified;
        
        private uint revisedQueueSizeField;
        
        private bool revisedQueueSizeFieldSpecified;
        
        private ExtensionObject filterResultField;
        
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
        public double RevisedSamplingInterval {
            get {
                return this.revisedSamplingIntervalField;
            }
            set {
                this.revisedSamplingIntervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisedSamplingIntervalSpecified {
            get {
                return this.revisedSamplingIntervalFieldSpecified;
            }
            set {
                this.revisedSamplingIntervalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint RevisedQueueSize {
            get {
                return this.revisedQueueSizeField;
            }
            set {
                this.revisedQueueSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisedQueueSizeSpecified {
            get {
                return this.revisedQueueSizeFieldSpecified;
            }
            set {
                this.revisedQueueSizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ExtensionObject FilterResult {
            get {
                return this.filterResultField;
            }
            set {
                this.filterResultField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ListOfMonitoredItemModifyResult", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=true)]
    public partial class ListOfMonitoredItemModifyResult {
        
        private MonitoredItemModifyResult[] monitoredItemModifyResultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MonitoredItemModifyResult", IsNullable=true)]
        public MonitoredItemModifyResult[] MonitoredItemModifyResult {
            get {
                return this.monitoredItemModifyResultField;
            }
            set {
                this.monitoredItemModifyResultField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ModifyMonitoredItemsRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class ModifyMonitoredItemsRequest {
        
        private RequestHeader requestHeaderField;
        
        private uint subscriptionIdField;
        
        private bool subscriptionIdFieldSpecified;
        
        private TimestampsToReturn timestampsToReturnField;
        
        private bool timestampsToReturnFieldSpecified;
        
        private MonitoredItemModifyRequest[] itemsToModifyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestHeader RequestHeader {
            get {
                return this.requestHeaderField;
            }
            set {
                this.requestHeaderField = value;
            }
        }
        
        /// <remarks/>
        public uint SubscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified {
            get {
                return this.subscriptionIdFieldSpecified;
            }
            set {
                this.subscriptionIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TimestampsToReturn TimestampsToReturn {
            get {
                return this.timestampsToReturnField;
            }
            set {
                this.timestampsToReturnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampsToReturnSpecified {
            get {
                return this.timestampsToReturnFieldSpecified;
            }
            set {
                this.timestampsToReturnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public MonitoredItemModifyRequest[] ItemsToModify {
            get {
                return this.itemsToModifyField;
            }
            set {
                this.itemsToModifyField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ModifyMonitoredItemsResponse", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class ModifyMonitoredItemsResponse {
        
        private ResponseHeader responseHeaderField;
        
        private MonitoredItemModifyResult[] resultsField;
        
        private DiagnosticInfo[] diagnosticInfosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseHeader ResponseHeader {
            get {
                return this.responseHeaderField;
            }
            set {
                this.responseHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public MonitoredItemModifyResult[] Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DiagnosticInfo[] DiagnosticInfos {
            get {
                return this.diagnosticInfosField;
            }
            set {
                this.diagnosticInfosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("SetMonitoringModeRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class SetMonitoringModeRequest {
        
        private RequestHeader requestHeaderField;
        
        private uint subscriptionIdField;
        
        private bool subscriptionIdFieldSpecified;
        
        private MonitoringMode monitoringModeField;
        
        private bool monitoringModeFieldSpecified;
        
        private uint[] monitoredItemIdsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestHeader RequestHeader {
            get {
                return this.requestHeaderField;
            }
            set {
                this.requestHeaderField = value;
            }
        }
        
        /// <remarks/>
        public uint SubscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified {
            get {
                return this.subscriptionIdFieldSpecified;
            }
            set {
                this.subscriptionIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public MonitoringMode MonitoringMode {
            get {
                return this.monitoringModeField;
            }
            set {
                this.monitoringModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MonitoringModeSpecified {
            get {
                return this.monitoringModeFieldSpecified;
            }
            set {
                this.monitoringModeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("UInt32", IsNullable=false)]
        public uint[] MonitoredItemIds {
            get {
                return this.monitoredItemIdsField;
            }
            set {
                this.monitoredItemIdsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("SetMonitoringModeResponse", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class SetMonitoringModeResponse {
        
        private ResponseHeader responseHeaderField;
        
        private StatusCode[] resultsField;
        
        private DiagnosticInfo[] diagnosticInfosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseHeader ResponseHeader {
            get {
                return this.responseHeaderField;
            }
            set {
                this.responseHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public StatusCode[] Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DiagnosticInfo[] DiagnosticInfos {
            get {
                return this.diagnosticInfosField;
            }
            set {
                this.diagnosticInfosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("SetTriggeringRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class SetTriggeringRequest {
        
        private RequestHeader requestHeaderField;
        
        private uint subscriptionIdField;
        
        private bool subscriptionIdFieldSpecified;
        
        private uint triggeringItemIdField;
        
        private bool triggeringItemIdFieldSpecified;
        
        private uint[] linksToAddField;
        
        private uint[] linksToRemoveField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestHeader RequestHeader {
            get {
                return this.requestHeaderField;
            }
            set {
                this.requestHeaderField = value;
            }
        }
        
        /// <remarks/>
        public uint SubscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified {
            get {
                return this.subscriptionIdFieldSpecified;
            }
            set {
                this.subscriptionIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint TriggeringItemId {
            get {
                return this.triggeringItemIdField;
            }
            set {
                this.triggeringItemIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TriggeringItemIdSpecified {
            get {
                return this.triggeringItemIdFieldSpecified;
            }
            set {
                this.triggeringItemIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("UInt32", IsNullable=false)]
        public uint[] LinksToAdd {
            get {
                return this.linksToAddField;
            }
            set {
                this.linksToAddField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("UInt32", IsNullable=false)]
        public uint[] LinksToRemove {
            get {
                return this.linksToRemoveField;
            }
            set {
                this.linksToRemoveField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("SetTriggeringResponse", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class SetTriggeringResponse {
        
        private ResponseHeader responseHeaderField;
        
        private StatusCode[] addResultsField;
        
        private DiagnosticInfo[] addDiagnosticInfosField;
        
        private StatusCode[] removeResultsField;
        
        private DiagnosticInfo[] removeDiagnosticInfosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseHeader ResponseHeader {
            get {
                return this.responseHeaderField;
            }
            set {
                this.responseHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public StatusCode[] AddResults {
            get {
                return this.addResultsField;
            }
            set {
                this.addResultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DiagnosticInfo[] AddDiagnosticInfos {
            get {
                return this.addDiagnosticInfosField;
            }
            set {
                this.addDiagnosticInfosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public StatusCode[] RemoveResults {
            get {
                return this.removeResultsField;
            }
            set {
                this.removeResultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DiagnosticInfo[] RemoveDiagnosticInfos {
            get {
                return this.removeDiagnosticInfosField;
            }
            set {
                this.removeDiagnosticInfosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("DeleteMonitoredItemsRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class DeleteMonitoredItemsRequest {
        
        private RequestHeader requestHeaderField;
        
        private uint subscriptionIdField;
        
        private bool subscriptionIdFieldSpecified;
        
        private uint[] monitoredItemIdsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestHeader RequestHeader {
            get {
                return this.requestHeaderField;
            }
            set {
                this.requestHeaderField = value;
            }
        }
        
        /// <remarks/>
        public uint SubscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified {
            get {
                return this.subscriptionIdFieldSpecified;
            }
            set {
                this.subscriptionIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("UInt32", IsNullable=false)]
        public uint[] MonitoredItemIds {
            get {
                return this.monitoredItemIdsField;
            }
            set {
                this.monitoredItemIdsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("DeleteMonitoredItemsResponse", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class DeleteMonitoredItemsResponse {
        
        private ResponseHeader responseHeaderField;
        
        private StatusCode[] resultsField;
        
        private DiagnosticInfo[] diagnosticInfosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseHeader ResponseHeader {
            get {
                return this.responseHeaderField;
            }
            set {
                this.responseHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public StatusCode[] Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DiagnosticInfo[] DiagnosticInfos {
            get {
                return this.diagnosticInfosField;
            }
            set {
                this.diagnosticInfosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("CreateSubscriptionRequest", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class CreateSubscriptionRequest {
        
        private RequestHeader requestHeaderField;
        
        private double requestedPublishingIntervalField;
        
        private bool requestedPublishingIntervalFieldSpecified;
        
        private uint requestedLifetimeCountField;
        
        private bool requestedLifetimeCountFieldSpecified;
        
        private uint requestedMaxKeepAliveCountField;
        
        private bool requestedMaxKeepAliveCountFieldSpecified;
        
        private uint maxNotificationsPerPublishField;
        
        private bool maxNotificationsPerPublishFieldSpecified;
        
        private bool publishingEnabledField;
        
        private bool publishingEnabledFieldSpecified;
        
        private byte priorityField;
        
        private bool priorityFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestHeader RequestHeader {
            get {
                return this.requestHeaderField;
            }
            set {
                this.requestHeaderField = value;
            }
        }
        
        /// <remarks/>
        public double RequestedPublishingInterval {
            get {
                return this.requestedPublishingIntervalField;
            }
            set {
                this.requestedPublishingIntervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestedPublishingIntervalSpecified {
            get {
                return this.requestedPublishingIntervalFieldSpecified;
            }
            set {
                this.requestedPublishingIntervalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint RequestedLifetimeCount {
            get {
                return this.requestedLifetimeCountField;
            }
            set {
                this.requestedLifetimeCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestedLifetimeCountSpecified {
            get {
                return this.requestedLifetimeCountFieldSpecified;
            }
            set {
                this.requestedLifetimeCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint RequestedMaxKeepAliveCount {
            get {
                return this.requestedMaxKeepAliveCountField;
            }
            set {
                this.requestedMaxKeepAliveCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestedMaxKeepAliveCountSpecified {
            get {
                return this.requestedMaxKeepAliveCountFieldSpecified;
            }
            set {
                this.requestedMaxKeepAliveCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint MaxNotificationsPerPublish {
            get {
                return this.maxNotificationsPerPublishField;
            }
            set {
                this.maxNotificationsPerPublishField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxNotificationsPerPublishSpecified {
            get {
                return this.maxNotificationsPerPublishFieldSpecified;
            }
            set {
                this.maxNotificationsPerPublishFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool PublishingEnabled {
            get {
                return this.publishingEnabledField;
            }
            set {
                this.publishingEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PublishingEnabledSpecified {
            get {
                return this.publishingEnabledFieldSpecified;
            }
            set {
                this.publishingEnabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified {
            get {
                return this.priorityFieldSpecified;
            }
            set {
                this.priorityFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("CreateSubscriptionResponse", Namespace="http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable=false)]
    public partial class CreateSubscriptionResponse {
        
        private ResponseHeader responseHeaderField;
        
        private uint subscriptionIdField;
        
        private bool subscriptionIdFieldSpecified;
        
        private double revisedPublishingIntervalField;
        
        private bool revisedPublishingIntervalFieldSpecified;
        
        private uint revisedLifetimeCountField;
        
        private bool revisedLifetimeCountFieldSpecified;
        
        private uint revisedMaxKeepAliveCountField;
        
        private bool revisedMaxKeepAliveCountFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseHeader ResponseHeader {
            get {
                return this.responseHeaderField;
            }
            set {
                this.responseHeaderField = value;
            }
        }
        
        /// <remarks/>
        public uint SubscriptionId {
            get {
                return this.subscriptionIdField;
            }
            set {
                this.subscriptionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubscriptionIdSpecified {
            get {
                return this.subscriptionIdFieldSpecified;
            }
            set {
                this.subscriptionIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double RevisedPublishingInterval {
            get {
                return this.revisedPublishingIntervalField;
            }
            set {
                this.revisedPublishingIntervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisedPublishingIntervalSpecified {
            get {
                return this.revisedPublishingIntervalFieldSpecified;
            }
            set {
                this.revisedPublishingIntervalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint RevisedLifetimeCount {
            get {
                return this.revisedLifetimeCountField;
            }
            set {
                this.revisedLifetimeCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisedLifetimeCountSpecified {
            get {
                return this.revisedLifetimeCountFieldSpecified;
            }
            set {
                this.revisedLifetimeCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint RevisedMaxKeepAliveCount {
            get {
                return this.revisedMaxKeepAliveCountField;
            }
            set {
                this.revisedMaxKeepAliveCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisedMaxKeepAliveCountSpecified {
            get {
                return this.revisedMaxKeepAliveCountFieldSpecified;
            }
            set {
                this.revisedMaxKeepAliveCountFieldSpecified = value;
            }
        }
    }
}

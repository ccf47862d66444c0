namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice {
    using System.Xml.Serialization;
    using PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorGroupType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="ConnectorGroupType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ConnectorGroupType {
        
        private ConnectorType[] itemsField;
        
        public ConnectorGroupType() {
        }
        
        public ConnectorGroupType(ConnectorType[] Items) {
            this.itemsField = Items;
        }

        [System.Xml.Serialization.XmlElementAttribute("Connector", Order=0)]
        public ConnectorType[] Items {
            get {
                return this.itemsField;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("Items");
                }
                if (this.itemsField != value) {
                    this.itemsField = value;
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="StringRefType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="StringRefType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class StringRefType {
        
        private string nameField;
        
        private string valueField;
        
        public StringRefType() {
        }
        
        public StringRefType(string Name, string Value) {
            this.nameField = Name;
            this.valueField = Value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN", AttributeName="name")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                if (this.nameField != value) {
                    this.nameField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                if ((this.valueField != value)) {
                    this.valueField = value;
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeFixed")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ConnectorTypeFixed {
        
        private System.Collections.Generic.List<ConnectorTypeFixedModule> moduleField;
        
        public ConnectorTypeFixed() {
        }
        
        public ConnectorTypeFixed(System.Collections.Generic.List<ConnectorTypeFixedModule> Module) {
            this.moduleField = Module;
        }

        [System.Xml.Serialization.XmlElementAttribute("Module", Order=0)]
        public System.Collections.Generic.List<ConnectorTypeFixedModule> Module {
            get {
                return this.moduleField;
            }
            set {
                if (((object)(this.moduleField) != (object)(value))) {
                    this.moduleField = value;
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeFixedModule")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ConnectorTypeFixedModule : DeviceRefType {
        
        private string basenameField;

		public ConnectorTypeFixedModule() {
			this.Basename = "$(DeviceName)";
		}

		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="basename"), System.ComponentModel.DefaultValueAttribute("$(DeviceName)")]
		public string Basename {
			get {
				return this.basenameField;
			}
			set {
				if (this.basenameField != value) {
					this.basenameField = value;
				}
			}
		}
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="DeviceRefType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="DeviceRefType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class DeviceRefType {
        
        private object itemField;
        
        public DeviceRefType() {
        }
        
        public DeviceRefType(object Item) {
            this.itemField = Item;
        }

		[System.Xml.Serialization.XmlElementAttribute("DeviceIdentification", typeof(DeviceRefTypeDeviceIdentification), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("LocalModuleId", typeof(string), Order=0)]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                if (this.itemField != value) {
                    this.itemField = value;
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="DeviceRefTypeDeviceIdentification")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class DeviceRefTypeDeviceIdentification {
        
        private int deviceTypeField;
        
        private string deviceIdField;
        
        private string versionField;

		public DeviceRefTypeDeviceIdentification() {
		}

        public DeviceRefTypeDeviceIdentification(int DeviceType, string DeviceId, string Version) {
            this.deviceTypeField = DeviceType;
            this.deviceIdField = DeviceId;
            this.versionField = Version;
        }

		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="deviceType")]
        public int DeviceType {
            get {
                return this.deviceTypeField;
            }
            set {
                if (this.deviceTypeField != value) {
                    this.deviceTypeField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="deviceId")]
        public string DeviceId {
            get {
                return this.deviceIdField;
            }
            set {
                if (this.deviceIdField != value) {
                    this.deviceIdField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="version")]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                if (this.versionField != value) {
                    this.versionField = value;
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeSlot")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ConnectorTypeSlot {
        
        private System.Collections.Generic.List<ConnectorTypeSlotDefaultModule> defaultModuleField;
        
        private int countField;
        
        private bool allowEmptyField;

      public ConnectorTypeSlot() {
         this.Count = 1;
         this.AllowEmpty = true;
		}

		[System.Xml.Serialization.XmlElementAttribute("DefaultModule", Order=0)]
        public System.Collections.Generic.List<ConnectorTypeSlotDefaultModule> DefaultModule {
            get {
                return this.defaultModuleField;
            }
            set {
                if (((object)(this.defaultModuleField) != (object)(value))) {
                    this.defaultModuleField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="count"), System.ComponentModel.DefaultValueAttribute(1)]
        public int Count {
            get {
                return this.countField;
            }
            set {
                if (this.countField != value) {
                    this.countField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="allowEmpty"), System.ComponentModel.DefaultValueAttribute(true)]
        public bool AllowEmpty {
            get {
                return this.allowEmptyField;
            }
            set {
                if (this.allowEmptyField != value) {
                    this.allowEmptyField = value;
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeSlotDefaultModule")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ConnectorTypeSlotDefaultModule : DeviceRefType {
        
        private string basenameField;

		public ConnectorTypeSlotDefaultModule() {
            this.Basename = "$(DeviceName)";
		}

		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="basename"), System.ComponentModel.DefaultValueAttribute("$(DeviceName)")]
		public string Basename {
			get {
				return this.basenameField;
			}
			set {
				if (this.basenameField != value) {
					this.basenameField = value;
				}
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeVar")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ConnectorTypeVar {
        
        private string maxField;

      public ConnectorTypeVar() {
         this.Max = "unbounded";
		}

		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="max"), System.ComponentModel.DefaultValueAttribute("unbounded")]
		public string Max {
			get {
				return this.maxField;
			}
			set {
				if (this.maxField != value) {
					this.maxField = value;
				}
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ParameterType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="ParameterType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ParameterType {
        
        private ParameterTypeAttributes attributesField;
        
        private System.Collections.Generic.List<ValueType> defaultField;
        
        private StringRefType nameField;
        
        private StringRefType unitField;
        
        private StringRefType descriptionField;
        
        private string filterFlagsField;
        
        private CustomType customField;
        
        private System.Collections.Generic.List<ValueType> defaultMappingField;
        
        private System.Collections.Generic.List<System.Xml.XmlElement> anyField;
        
        private uint parameterIdField;
        private string typeField;
        
        public ParameterType() {
        }
        
        public ParameterType(ParameterTypeAttributes Attributes, System.Collections.Generic.List<ValueType> Default, StringRefType Name, StringRefType Unit, StringRefType Description, string FilterFlags, CustomType Custom, System.Collections.Generic.List<ValueType> DefaultMapping, System.Collections.Generic.List<System.Xml.XmlElement> Any, uint ParameterId, string type) {
            this.attributesField = Attributes;
            this.defaultField = Default;
            this.nameField = Name;
            this.unitField = Unit;
            this.descriptionField = Description;
            this.filterFlagsField = FilterFlags;
            this.customField = Custom;
            this.defaultMappingField = DefaultMapping;
            this.anyField = Any;
            this.parameterIdField = ParameterId;
            this.typeField = type;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0, ElementName="Attributes")]
        public ParameterTypeAttributes Attributes {
            get {
                return this.attributesField;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("Attributes");
                }
                if (((object)(this.attributesField) != (object)(value))) {
                    this.attributesField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Default", Order=1)]
        public System.Collections.Generic.List<ValueType> Default {
            get {
                return this.defaultField;
            }
            set {
                if (((object)(this.defaultField) != (object)(value))) {
                    this.defaultField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2, ElementName="Name")]
        public StringRefType Name {
            get {
                return this.nameField;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("Name");
                }
                if (((object)(this.nameField) != (object)(value))) {
                    this.nameField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3, ElementName="Unit")]
        public StringRefType Unit {
            get {
                return this.unitField;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("Unit");
                }
                if (((object)(this.unitField) != (object)(value))) {
                    this.unitField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4, ElementName="Description")]
        public StringRefType Description {
            get {
                return this.descriptionField;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("Description");
                }
                if (((object)(this.descriptionField) != (object)(value))) {
                    this.descriptionField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="NMTOKENS", Order=5, ElementName="FilterFlags")]
        public string FilterFlags {
            get {
                return this.filterFlagsField;
            }
            set {
                if ((this.filterFlagsField != value)) {
                    this.filterFlagsField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6, ElementName="Custom")]
        public CustomType Custom {
            get {
                return this.customField;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("Custom");
                }
                if (((object)(this.customField) != (object)(value))) {
                    this.customField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DefaultMapping", Order=7)]
        public System.Collections.Generic.List<ValueType> DefaultMapping {
            get {
                return this.defaultMappingField;
            }
            set {
                if (((object)(this.defaultMappingField) != (object)(value))) {
                    this.defaultMappingField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute(Order=8)]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any {
            get {
                return this.anyField;
            }
            set {
                if (((object)(this.anyField) != (object)(value))) {
                    this.anyField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="ParameterId")]
        public uint ParameterId {
            get {
                return this.parameterIdField;
            }
            set {
                if (this.parameterIdField != value) {
                    this.parameterIdField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="type")]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                if ((this.typeField != value)) {
                    this.typeField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ParameterTypeAttributes")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ParameterTypeAttributes {
        
        private System.Collections.Generic.List<System.Xml.XmlElement> anyField;
        
        private bool alwaysmappingField;
        
        private ParameterTypeAttributesOnlineaccess onlineaccessField;
        
        private ParameterTypeAttributesOfflineaccess offlineaccessField;
        
        private bool downloadField;
        
        private bool functionalField;
        
        private ParameterTypeAttributesChannel channelField;

		private bool channelFieldSpecified;
		private bool createDownloadStructureField;
		private bool createInHostConnectorField;
		private bool createInChildConnectorField;
		private bool onlineparameterField;
		private bool noManualAddressField;

		public ParameterTypeAttributes() {
			this.alwaysmappingField = false;
			this.onlineaccessField = ParameterTypeAttributesOnlineaccess.Readwrite;
			this.offlineaccessField = ParameterTypeAttributesOfflineaccess.Readwrite;
			this.downloadField = true;
			this.functionalField = false;
			this.createDownloadStructureField = true;
			this.createInHostConnectorField = false;
			this.createInChildConnectorField = false;
			this.onlineparameterField = false;
			this.noManualAddressField = false;
		}

		[System.Xml.Serialization.XmlAnyElementAttribute(Order=0)]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any {
            get {
                return this.anyField;
            }
            set {
                if (((object)(this.anyField) != (object)(value))) {
                    this.anyField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="alwaysmapping"), System.ComponentModel.DefaultValueAttribute(false)]
        public bool Alwaysmapping {
            get {
                return this.alwaysmappingField;
            }
            set {
                if (this.alwaysmappingField != value) {
                    this.alwaysmappingField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="onlineaccess"), System.ComponentModel.DefaultValueAttribute(ParameterTypeAttributesOnlineaccess.Readwrite)]
        public ParameterTypeAttributesOnlineaccess Onlineaccess {
            get {
                return this.onlineaccessField;
            }
            set {
                if (this.onlineaccessField != value) {
                    this.onlineaccessField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="offlineaccess"), System.ComponentModel.DefaultValueAttribute(ParameterTypeAttributesOfflineaccess.Readwrite)]
        public ParameterTypeAttributesOfflineaccess Offlineaccess {
            get {
                return this.offlineaccessField;
            }
            set {
                if (this.offlineaccessField != value) {
                    this.offlineaccessField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="download"), System.ComponentModel.DefaultValueAttribute(true)]
        public bool Download {
            get {
                return this.downloadField;
            }
            set {
                if (this.downloadField != value) {
                    this.downloadField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="functional"), System.ComponentModel.DefaultValueAttribute(false)]
        public bool Functional {
            get {
                return this.functionalField;
            }
            set {
                if (this.functionalField != value) {
                    this.functionalField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="channel")]
        public ParameterTypeAttributesChannel Channel {
            get {
                return this.channelField;
            }
            set {
                if ((this.channelField != value)) {
                    this.channelField = value;
                    this.channelFieldSpecified = true;
                }
            }
        }
        
		[System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChannelSpecified {
            get {
                return this.channelFieldSpecified;
            }
            set {
                if ((this.channelFieldSpecified != value)) {
                    this.channelFieldSpecified = value;
                }
            }
        }
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "createDownloadStructure"), System.ComponentModel.DefaultValueAttribute(true)]
		public bool CreateDownloadStructure {
			get {
				return this.createDownloadStructureField;
			}
			set {
				if (this.createDownloadStructureField != value) {
					this.createDownloadStructureField = value;
				}
			}
		}
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "createInHostConnector"), System.ComponentModel.DefaultValueAttribute(false)]
		public bool CreateInHostConnector {
			get {
				return this.createInHostConnectorField;
			}
			set {
				if (this.createInHostConnectorField != value) {
					this.createInHostConnectorField = value;
				}
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="createInChildConnector"), System.ComponentModel.DefaultValueAttribute(false)]
		public bool CreateInChildConnector {
			get {
				return this.createInChildConnectorField;
			}
			set {
				if (this.createInChildConnectorField != value) {
					this.createInChildConnectorField = value;
				}
			}
		}
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="onlineparameter"), System.ComponentModel.DefaultValueAttribute(false)]
		public bool Onlineparameter {
			get {
				return this.onlineparameterField;
			}
			set {
				if (this.onlineparameterField != value) {
					this.onlineparameterField = value;
				}
			}
		}
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="noManualAddress"), System.ComponentModel.DefaultValueAttribute(false)]
		public bool NoManualAddress {
			get {
				return this.noManualAddressField;
			}
			set {
				if (this.noManualAddressField != value) {
					this.noManualAddressField = value;
				}
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ValueType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ValueType {
        
        private System.Collections.Generic.List<ValueTypeElement> elementField;

		private System.Collections.Generic.List<string> textField;

		public ValueType() {
		}

		public ValueType(System.Collections.Generic.List<ValueTypeElement> Element, System.Collections.Generic.List<System.String> Text) {
			this.elementField = Element;
			this.textField = Text;
		}

		[System.Xml.Serialization.XmlElementAttribute("Element", Order=0)]
        public System.Collections.Generic.List<ValueTypeElement> Element {
            get {
                return this.elementField;
            }
            set {
                if (((object)(this.elementField) != (object)(value))) {
                    this.elementField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public System.Collections.Generic.List<string> Text {
            get {
                return this.textField;
            }
            set {
                if (((object)(this.textField) != (object)(value))) {
                    this.textField = value;
                }
            }
        }
    }
}

namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.ComponentModel;
	using System.Xml.Serialization;
	using PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="StructdefTypeComponent")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class StructdefTypeComponent {
		
		private ValueType defaultField;
		
		private StringRefType visibleNameField;
		
		private StringRefType unitField;
		
		private StringRefType descriptionField;
		
		private string filterFlagsField;
		
		private CustomType customField;
		
		private string identifierField;
		
		private string typeField;
		
		private StructdefTypeComponentOnlineaccess onlineaccessField;
		
		private StructdefTypeComponentOfflineaccess offlineaccessField;
		
		public StructdefTypeComponent() {
			this.onlineaccessField = StructdefTypeComponentOnlineaccess.Readwrite;
			this.offlineaccessField = StructdefTypeComponentOfflineaccess.Readwrite;
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=0, ElementName="Default")]
		public ValueType Default {
			get {
				return this.defaultField;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Default");
				}
				if ((this.defaultField != value)) {
					this.defaultField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1, ElementName="VisibleName")]
		public StringRefType VisibleName {
			get {
				return this.visibleNameField;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("VisibleName");
				}
				if ((this.visibleNameField != value)) {
					this.visibleNameField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2, ElementName="Unit")]
		public StringRefType Unit {
			get {
				return this.unitField;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Unit");
				}
				if ((this.unitField != value)) {
					this.unitField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=3, ElementName="Description")]
		public StringRefType Description {
			get {
				return this.descriptionField;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Description");
				}
				if ((this.descriptionField != value)) {
					this.descriptionField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(DataType="NMTOKENS", Order=4, ElementName="FilterFlags")]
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
		
		[System.Xml.Serialization.XmlElementAttribute(Order=5, ElementName="Custom")]
		public CustomType Custom {
			get {
				return this.customField;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Custom");
				}
				if ((this.customField != value)) {
					this.customField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="NCName", AttributeName="identifier")]
		public string Identifier {
			get {
				return this.identifierField;
			}
			set {
				if ((this.identifierField != value)) {
					this.identifierField = value;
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
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="onlineaccess")]
		[System.ComponentModel.DefaultValueAttribute(StructdefTypeComponentOnlineaccess.Readwrite)]
		public StructdefTypeComponentOnlineaccess Onlineaccess {
			get {
				return this.onlineaccessField;
			}
			set {
				if ((this.onlineaccessField != value)) {
					this.onlineaccessField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="offlineaccess")]
		[System.ComponentModel.DefaultValueAttribute(StructdefTypeComponentOfflineaccess.Readwrite)]
		public StructdefTypeComponentOfflineaccess Offlineaccess {
			get {
				return this.offlineaccessField;
			}
			set {
				if ((this.offlineaccessField != value)) {
					this.offlineaccessField = value;
				}
			}
		}
	}
}

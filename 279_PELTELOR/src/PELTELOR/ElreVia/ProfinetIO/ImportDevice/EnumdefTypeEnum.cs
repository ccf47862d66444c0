namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="EnumdefTypeEnum")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class EnumdefTypeEnum {
		
		private ValueType valueField;
		
		private StringRefType visibleNameField;
		
		private StringRefType descriptionField;
		
		private System.Collections.Generic.List<System.Xml.XmlElement> anyField;
		
		private string identifierField;
		
		public EnumdefTypeEnum() {
		}
		
		public EnumdefTypeEnum(ValueType value, StringRefType visibleName, StringRefType description, System.Collections.Generic.List<System.Xml.XmlElement> any, string identifier) {
			this.valueField = value;
			this.visibleNameField = visibleName;
			this.descriptionField = description;
			this.anyField = any;
			this.identifierField = identifier;
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=0, ElementName="Value")]
		public ValueType Value {
			get {
				return this.valueField;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("Value");
				}
				if ((this.valueField != value)) {
					this.valueField = value;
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
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2, ElementName="Description")]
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
		
		[System.Xml.Serialization.XmlAnyElementAttribute(Order=3)]
		public System.Collections.Generic.List<System.Xml.XmlElement> Any {
			get {
				return this.anyField;
			}
			set {
				if ((this.anyField != value)) {
					this.anyField = value;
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
	}
}

namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ParameterFilterFlagType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="ParameterFilterFlagType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class ParameterFilterFlagType {
		
		private System.Collections.Generic.List<StringRefType> displayNameField;
		
		private string nameField;
		
		public ParameterFilterFlagType() {
		}
		
		public ParameterFilterFlagType(System.Collections.Generic.List<StringRefType> displayName, string name) {
			this.displayNameField = displayName;
			this.nameField = name;
		}
		
		[System.Xml.Serialization.XmlElementAttribute("DisplayName", Order=0)]
		public System.Collections.Generic.List<StringRefType> DisplayName {
			get {
				return this.displayNameField;
			}
			set {
				if ((this.displayNameField != value)) {
					this.displayNameField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN", AttributeName="name")]
		public string Name {
			get {
				return this.nameField;
			}
			set {
				if ((this.nameField != value)) {
					this.nameField = value;
				}
			}
		}
	}
}

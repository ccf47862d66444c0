namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="StructdefType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="StructdefType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class StructdefType : TypedefType {
		
		private System.Collections.Generic.List<StructdefTypeComponent> componentField;
		
		private string iecTypeField;
		
		private string iecTypeLibField;
		
		public StructdefType() {
		}
		
		public StructdefType(System.Collections.Generic.List<StructdefTypeComponent> component, string iecType, string iecTypeLib) {
			this.componentField = component;
			this.iecTypeField = iecType;
			this.iecTypeLibField = iecTypeLib;
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Component", Order=0)]
		public System.Collections.Generic.List<StructdefTypeComponent> Component {
			get {
				return this.componentField;
			}
			set {
				if ((this.componentField != value)) {
					this.componentField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="iecType")]
		public string IecType {
			get {
				return this.iecTypeField;
			}
			set {
				if ((this.iecTypeField != value)) {
					this.iecTypeField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="iecTypeLib")]
		public string IecTypeLib {
			get {
				return this.iecTypeLibField;
			}
			set {
				if ((this.iecTypeLibField != value)) {
					this.iecTypeLibField = value;
				}
			}
		}
	}
}

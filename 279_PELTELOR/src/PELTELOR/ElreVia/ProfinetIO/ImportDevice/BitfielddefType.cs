namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="BitfielddefType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="BitfielddefType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class BitfielddefType : TypedefType {
		
		private System.Collections.Generic.List<BitfielddefTypeComponent> componentField;
		
		private string basetypeField;
		
		public BitfielddefType() {
		}
		
		public BitfielddefType(System.Collections.Generic.List<BitfielddefTypeComponent> component, string basetype) {
			this.componentField = component;
			this.basetypeField = basetype;
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Component", Order=0)]
		public System.Collections.Generic.List<BitfielddefTypeComponent> Component {
			get {
				return this.componentField;
			}
			set {
				if ((this.componentField != value)) {
					this.componentField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN", AttributeName="basetype")]
		public string Basetype {
			get {
				return this.basetypeField;
			}
			set {
				if ((this.basetypeField != value)) {
					this.basetypeField = value;
				}
			}
		}
	}
}

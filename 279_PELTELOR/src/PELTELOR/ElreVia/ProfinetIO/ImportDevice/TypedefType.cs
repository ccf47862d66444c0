namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(StructdefType))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(RangedefType))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(EnumdefType))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(BitfielddefType))]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="TypedefType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="TypedefType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class TypedefType {
		
		private string nameField;
		
		public TypedefType() {
		}
		
		public TypedefType(string name) {
			this.nameField = name;
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="NCName", AttributeName="name")]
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

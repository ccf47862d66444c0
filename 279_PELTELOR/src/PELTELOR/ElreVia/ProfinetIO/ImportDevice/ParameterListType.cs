namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ParameterListType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="ParameterListType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class ParameterListType {
		
		private object[] itemsField;
		
		public ParameterListType() {
		}
		
		public ParameterListType(object[] items) {
			this.itemsField = items;
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Parameter", typeof(ParameterType), Order=0)]
		[System.Xml.Serialization.XmlElementAttribute("ParameterSection", typeof(ParameterSectionType), Order=0)]
		public object[] Items {
			get {
				return this.itemsField;
			}
			set {
				if ((this.itemsField != value)) {
					this.itemsField = value;
				}
			}
		}
	}
}

namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeAdditionalInterface")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class ConnectorTypeAdditionalInterface {
		
		private string interfaceField;
		
		public ConnectorTypeAdditionalInterface() {
		}
		
		public ConnectorTypeAdditionalInterface(string @interface) {
			this.interfaceField = @interface;
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="interface")]
		public string Interface {
			get {
				return this.interfaceField;
			}
			set {
				if ((this.interfaceField != value)) {
					this.interfaceField = value;
				}
			}
		}
	}
}

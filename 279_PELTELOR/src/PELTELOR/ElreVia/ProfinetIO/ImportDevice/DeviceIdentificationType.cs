namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="DeviceIdentificationType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="DeviceIdentificationType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class DeviceIdentificationType {
		
		private int typeField;
		
		private string idField;
		
		private string versionField;
		
		public DeviceIdentificationType() {
		}
		
		public DeviceIdentificationType(int type, string id, string version) {
			this.typeField = type;
			this.idField = id;
			this.versionField = version;
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=0, ElementName="Type")]
		public int Type {
			get {
				return this.typeField;
			}
			set {
				if ((this.typeField != value)) {
					this.typeField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1, ElementName="Id")]
		public string Id {
			get {
				return this.idField;
			}
			set {
				if ((this.idField != value)) {
					this.idField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2, ElementName="Version")]
		public string Version {
			get {
				return this.versionField;
			}
			set {
				if ((this.versionField != value)) {
					this.versionField = value;
				}
			}
		}
	}
}

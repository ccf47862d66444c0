namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	using PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="FileType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="FileType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class FileType {
		
		private string itemField;
		
		private FileTypeFileref filerefField;
		
		private string identifierField;
		
		public FileType() {
		}
		
		public FileType(string item, FileTypeFileref fileref, string identifier) {
			this.itemField = item;
			this.filerefField = fileref;
			this.identifierField = identifier;
		}
		
		[System.Xml.Serialization.XmlElementAttribute("LocalFile", Order=0)]
		public string Item {
			get {
				return this.itemField;
			}
			set {
				if ((this.itemField != value)) {
					this.itemField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="fileref")]
		public FileTypeFileref Fileref {
			get {
				return this.filerefField;
			}
			set {
				if ((this.filerefField != value)) {
					this.filerefField = value;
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

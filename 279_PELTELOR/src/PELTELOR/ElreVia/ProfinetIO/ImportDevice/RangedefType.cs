namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="RangedefType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="RangedefType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class RangedefType : TypedefType {
		
		private string minField;
		
		private string maxField;
		
		private string defaultField;
		
		private string basetypeField;
		
		public RangedefType() {
		}
		
		public RangedefType(string min, string max, string @default, string basetype) {
			this.minField = min;
			this.maxField = max;
			this.defaultField = @default;
			this.basetypeField = basetype;
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=0, ElementName="Min")]
		public string Min {
			get {
				return this.minField;
			}
			set {
				if ((this.minField != value)) {
					this.minField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=1, ElementName="Max")]
		public string Max {
			get {
				return this.maxField;
			}
			set {
				if ((this.maxField != value)) {
					this.maxField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Order=2, ElementName="Default")]
		public string Default {
			get {
				return this.defaultField;
			}
			set {
				if ((this.defaultField != value)) {
					this.defaultField = value;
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

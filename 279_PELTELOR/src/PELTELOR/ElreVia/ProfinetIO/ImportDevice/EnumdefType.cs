namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="EnumdefType")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="EnumdefType")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class EnumdefType : TypedefType {
		
		private System.Collections.Generic.List<EnumdefTypeEnum> enumField;
		
		private string basetypeField;
		
		public EnumdefType() {
			this.basetypeField = "std.INT";
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Enum", Order=0)]
		public System.Collections.Generic.List<EnumdefTypeEnum> Enum {
			get {
				return this.enumField;
			}
			set {
				if ((this.enumField != value)) {
					this.enumField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN", AttributeName="basetype")]
		[System.ComponentModel.DefaultValueAttribute("std.INT")]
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

namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", TypeName="ConnectorTypeConstraint")]
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class ConnectorTypeConstraint : DeviceRefType {
		
		private uint maxNumberField;
		
		private bool checkRecursiveField;
		
		public ConnectorTypeConstraint() {
			this.CheckRecursive = false;
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="MaxNumber")]
		public uint MaxNumber {
			get {
				return this.maxNumberField;
			}
			set {
				if ((this.maxNumberField != value)) {
					this.maxNumberField = value;
				}
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="CheckRecursive")]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool CheckRecursive {
			get {
				return this.checkRecursiveField;
			}
			set {
				if ((this.checkRecursiveField != value)) {
					this.checkRecursiveField = value;
				}
			}
		}
	}
}

/*
 * Defines the shared primitive types of the TCI Primitives namespace that the PID and TPF document
 * classes build on. The T-suffixed classes carry XmlType mappings and keep their data in public
 * double-underscore fields behind XmlIgnore pass-through properties. DocumentT supplies a
 * DocumentInfo element with a Version attribute to the document roots derived from it. ParameterT
 * models a named element whose value is its text. The unsuffixed classes at the end add nothing
 * but an XmlRoot, so each matching type can also be read or written as a document of its own.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Tci.Prim {
	using System.Xml.Serialization;
	
	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="ObjectT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class ObjectT {
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="StringParameterT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class StringParameterT : ParameterT {
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __ValuePrimi;

		/// <summary>
		/// Reads the Value attribute. The inherited Value property is a different member that holds
		/// the element text, so the two must not be confused.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public string ValuePrim {
			get {
				return this.__ValuePrimi;
			}
			set {
				this.__ValuePrimi = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="ParameterT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class ParameterT {
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __Name;
		
		/// <summary>
		/// XmlText puts this string in the element content rather than in an attribute. A null
		/// value gives an element with no text.
		/// </summary>
		[System.Xml.Serialization.XmlTextAttribute(DataType="string")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __Value;

		[System.Xml.Serialization.XmlIgnore()]
		public string Name {
			get {
				return this.__Name;
			}
			set {
				this.__Name = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnore()]
		public string Value {
			get {
				return this.__Value;
			}
			set {
				this.__Value = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="DocumentT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class DocumentT {
		
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(DocumentInfoT), ElementName="DocumentInfo", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public DocumentInfoT __DocumentInfo;

		/// <summary>
		/// Create-on-read: any read of DocumentInfo leaves a non-null instance behind, so the
		/// DocumentInfo element is then always written, even if Version was never set.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public DocumentInfoT DocumentInfo {
			get {
				if ((this.__DocumentInfo == null)) {
					this.__DocumentInfo = new DocumentInfoT();
				}
				return this.__DocumentInfo;
			}
			set {
				this.__DocumentInfo = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="DocumentInfoT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class DocumentInfoT {
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Version", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __Version;

		[System.Xml.Serialization.XmlIgnore()]
		public string Version {
			get {
				return this.__Version;
			}
			set {
				this.__Version = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="FeatureT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class FeatureT {
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __Name;

		[System.Xml.Serialization.XmlIgnore()]
		public string Name {
			get {
				return this.__Name;
			}
			set {
				this.__Name = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(ElementName="Document", Namespace="http://www.profibus.com/TCI/2006/03/Primitives", IsNullable=false)]
	public class Document : DocumentT {
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(ElementName="Object", Namespace="http://www.profibus.com/TCI/2006/03/Primitives", IsNullable=false)]
	public class Object : ObjectT {
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(ElementName="Parameter", Namespace="http://www.profibus.com/TCI/2006/03/Primitives", IsNullable=false)]
	public class Parameter : ParameterT {
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(ElementName="Feature", Namespace="http://www.profibus.com/TCI/2006/03/Primitives", IsNullable=false)]
	public class Feature : FeatureT {
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(ElementName="StringParameter", Namespace="http://www.profibus.com/TCI/2006/03/Primitives", IsNullable=false)]
	public class StringParameter : StringParameterT {
	}
}

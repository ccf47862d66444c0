/*
 * Maps the ProgramInterface XML document of the PID namespace onto plain classes that
 * XmlSerializer reads and writes. Each XML item lives in a public double-underscore field that
 * carries the serialization attributes. A same-named property marked XmlIgnore gives code access
 * to that field, and for child objects and lists it creates an empty instance on first read.
 * ProgramInterface is the root: it inherits the DocumentInfo element from DocumentT and adds
 * General, ConformanceClass and EntryPoints. General holds a vendor name, a list of
 * ToolDescription items and an InvocationPrefix parameter. The four collection classes are
 * ArrayList subclasses that cast to one element type when read.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Tci.Pid {
	using System.Xml.Serialization;

	[System.Serializable]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class ToolDescriptionCollection : System.Collections.ArrayList {
		/// <summary>
		/// Returns the same instance it stored, so a caller can add an item and keep a reference to
		/// it in one step.
		/// </summary>
		public ToolDescription Add(ToolDescription obj) {
			base.Add(obj);
			return obj;
		}
		/// <summary>
		/// Builds a new empty ToolDescription, adds it and returns it for the caller to fill in,
		/// e.g. Add().ToolName = name.
		/// </summary>
		public ToolDescription Add() {
			return Add(new ToolDescription());
		}
		/// <summary>
		/// ArrayList.Insert accepts an index equal to Count, which appends, and throws
		/// ArgumentOutOfRangeException for anything below 0 or above Count.
		/// </summary>
		public void Insert(int index, ToolDescription obj) {
			base.Insert(index, obj);
		}
		/// <summary>
		/// ArrayList.Remove drops only the first element equal to obj and does nothing if none
		/// matches. ToolDescription does not override Equals here, so the match is by reference.
		/// </summary>
		public void Remove(ToolDescription obj) {
			base.Remove(obj);
		}
		/// <summary>
		/// Hides the object-typed indexer with a casting one. Reading an element that was stored
		/// through the untyped inherited members throws InvalidCastException.
		/// </summary>
		public new ToolDescription this[int index] {
			get {return (ToolDescription)base[index];}
			set {base[index] = value;}
		}
	}

	[System.Serializable]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class EntryPointCollection : System.Collections.ArrayList {
		public EntryPoint Add(EntryPoint obj) {
			base.Add(obj);
			return obj;
		}
		public EntryPoint Add() {
			return Add(new EntryPoint());
		}
		public void Insert(int index, EntryPoint obj) {
			base.Insert(index, obj);
		}
		public void Remove(EntryPoint obj) {
			base.Remove(obj);
		}
		public new EntryPoint this[int index] {
			get {return (EntryPoint)base[index];}
			set {base[index] = value;}
		}
	}

	[System.Serializable]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class InfoTextCollection : System.Collections.ArrayList {
		public InfoText Add(InfoText obj) {
			base.Add(obj);
			return obj;
		}
		public InfoText Add() {
			return Add(new InfoText());
		}
		public void Insert(int index, InfoText obj) {
			base.Insert(index, obj);
		}
		public void Remove(InfoText obj) {
			base.Remove(obj);
		}
		public new InfoText this[int index] {
			get {return (InfoText)base[index];}
			set {base[index] = value;}
		}
	}

	[System.Serializable]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class ParameterTCollection : System.Collections.ArrayList {
		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT Add(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT obj) {
			base.Add(obj);
			return obj;
		}
		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT Add() {
			return Add(new PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT());
		}
		public void Insert(int index, PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT obj) {
			base.Insert(index, obj);
		}
		public void Remove(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT obj) {
			base.Remove(obj);
		}
		public new PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT this[int index] {
			get {return (PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT)base[index];}
			set {base[index] = value;}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(ElementName="ProgramInterface", Namespace="http://www.profibus.com/TCI/2006/03/PID", IsNullable=false)]
	public class ProgramInterface : PELTELOR.ElreVia.ProfinetIO.Tci.Prim.DocumentT {
		/// <summary>
		/// IsNullable=false makes a null field be left out of the output rather than written as an
		/// element with xsi:nil.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(General), ElementName="General", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public General __General;
		
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(ConformanceClass), ElementName="ConformanceClass", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public ConformanceClass __ConformanceClass;
		
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(EntryPoints), ElementName="EntryPoints", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public EntryPoints __EntryPoints;

		/// <summary>
		/// The getter creates and stores an empty General when the field is null, so merely reading
		/// this property makes a General element appear on the next write. Setting null removes it
		/// again.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public General General {
			get {
				if ((this.__General == null)) {
					this.__General = new General();
				}
				return this.__General;
			}
			set {
				this.__General = value;
			}
		}
		
		/// <summary>
		/// Same create-on-read rule as General: after any read, the ConformanceClass element is no
		/// longer null and gets written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public ConformanceClass ConformanceClass {
			get {
				if ((this.__ConformanceClass == null)) {
					this.__ConformanceClass = new ConformanceClass();
				}
				return this.__ConformanceClass;
			}
			set {
				this.__ConformanceClass = value;
			}
		}
		
		/// <summary>
		/// Create-on-read as above, so code can reach EntryPoints members without a null check.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public EntryPoints EntryPoints {
			get {
				if ((this.__EntryPoints == null)) {
					this.__EntryPoints = new EntryPoints();
				}
				return this.__EntryPoints;
			}
			set {
				this.__EntryPoints = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="General", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	public class General {
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="VendorName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __VendorName;
		
		/// <summary>
		/// XmlElement on a collection field writes each item as its own ToolDescription element
		/// directly under General, with no wrapping list element. An empty or null collection
		/// writes none.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(ToolDescription), ElementName="ToolDescription", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public ToolDescriptionCollection __ToolDescriptionCollection;
		
		/// <summary>
		/// Because InvocationPrefix is a ParameterT, its element carries a Name attribute and uses
		/// Value as its text content.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT), ElementName="InvocationPrefix", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT __InvocationPrefix;

		[System.Xml.Serialization.XmlIgnore()]
		public string VendorName {
			get {
				return this.__VendorName;
			}
			set {
				this.__VendorName = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnore()]
		public ToolDescriptionCollection ToolDescriptionCollection {
			get {
				if ((this.__ToolDescriptionCollection == null)) {
					this.__ToolDescriptionCollection = new ToolDescriptionCollection();
				}
				return this.__ToolDescriptionCollection;
			}
			set {
				this.__ToolDescriptionCollection = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnore()]
		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT InvocationPrefix {
			get {
				if ((this.__InvocationPrefix == null)) {
					this.__InvocationPrefix = new PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT();
				}
				return this.__InvocationPrefix;
			}
			set {
				this.__InvocationPrefix = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="ToolDescription", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	public class ToolDescription {
		
		/// <summary>
		/// The W3C XML namespace makes this attribute serialize as xml:lang. DataType language maps
		/// it to the XML Schema language type.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="lang", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="language", Namespace="http://www.w3.org/XML/1998/namespace")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __lang;
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="ToolName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __ToolName;
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="ToolDescription", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public string __ToolDescription;

		[System.Xml.Serialization.XmlIgnore()]
		public string lang {
			get {
				return this.__lang;
			}
			set {
				this.__lang = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnore()]
		public string ToolName {
			get {
				return this.__ToolName;
			}
			set {
				this.__ToolName = value;
			}
		}
		
		/// <summary>
		/// Named ToolDescriptionPid because C# forbids a member with the same name as its enclosing
		/// type ToolDescription. It still maps to the XML attribute ToolDescription through the
		/// field.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public string ToolDescriptionPid {
			get {
				return this.__ToolDescription;
			}
			set {
				this.__ToolDescription = value;
			}
		}
	}
}

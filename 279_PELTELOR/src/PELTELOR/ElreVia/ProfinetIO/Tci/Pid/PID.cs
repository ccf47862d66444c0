/*
 * Defines XML-serializable classes for the PID namespace: a conformance class that holds optional
 * feature parameters, and a list of entry points, each with an ID and language-tagged info texts.
 * Each class keeps its data in public double-underscore fields, and XmlSerializer reads and writes
 * those fields. Callers use the XmlIgnore wrapper properties, which give the same values. Classes
 * that own a collection also forward enumeration, Add, indexing, Count, Clear and Remove to it
 * through a property that creates the collection on first use.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace PELTELOR.ElreVia.ProfinetIO.Tci.Pid {
	[XmlTypeAttribute(TypeName = "ConformanceClass", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable()]
	public class ConformanceClass {
		[XmlAttributeAttribute(AttributeName = "Name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public _3S.ElreVia.ProfinetIO.Tci.Prim.ConformanceClassEnumT __Name;
		/// <summary>
		/// Starts false, so a new object writes no Name attribute until the Name property is set.
		/// </summary>
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __NameSpecified = false;

		/// <summary>
		/// Because this is XmlElement rather than XmlArray, each ParameterT is written as its own
		/// OptionalFeature element directly inside ConformanceClass, with no wrapper element around
		/// the list.
		/// </summary>
		[XmlElementAttribute(typeof(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT), ElementName = "OptionalFeature", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ParameterTCollection __OptionalFeatureCollection;

		#region Object model

		/// <summary>
		/// DispId -4 marks this as the COM enumerator, so COM clients can iterate the features. It
		/// goes through the wrapper property, so enumerating a new object yields an empty sequence
		/// rather than failing on a null field.
		/// </summary>
		[System.Runtime.InteropServices.DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator() {
			return this.OptionalFeatureCollection.GetEnumerator();
		}

		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT Add(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT obj) {
			return this.OptionalFeatureCollection.Add(obj);
		}

		[XmlIgnore()]
		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT this[int index] {
			get {
				return this.OptionalFeatureCollection[index];
			}
		}

		[XmlIgnore()]
		public int Count {
			get {
				return this.OptionalFeatureCollection.Count;
			}
		}

		public void Clear() {
			this.OptionalFeatureCollection.Clear();
		}

		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT Remove(int index) {
			// The item is read before removal so it can be returned afterwards.
			PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT copy = this.OptionalFeatureCollection[index];
			this.OptionalFeatureCollection.Remove(copy);
			return copy;
		}

		/// <summary>
		/// The cast requires the collection object to be an ArrayList at run time; otherwise it
		/// throws InvalidCastException.
		/// </summary>
		public void Remove(object obj) {
			((System.Collections.ArrayList)this.OptionalFeatureCollection).Remove(obj);
		}

		#endregion

		#region Wrapper properties

		[XmlIgnore()]
		public _3S.ElreVia.ProfinetIO.Tci.Prim.ConformanceClassEnumT Name {
			get { return this.__Name; }
			// Assigning any value, including the enum default, also sets the flag, so the
			// attribute will be written. To omit it again, __NameSpecified must be cleared
			// directly.
			set {
				this.__Name = value;
				this.__NameSpecified = true;
			}
		}

		[XmlIgnore()]
		public ParameterTCollection OptionalFeatureCollection {
			get {
				// Lazy creation means the getter never returns null. If null is assigned through
				// the setter, the next read replaces it with a new empty collection.
				if (this.__OptionalFeatureCollection == null) {
					this.__OptionalFeatureCollection = new ParameterTCollection();
				}
				return this.__OptionalFeatureCollection;
			}
			set {
				this.__OptionalFeatureCollection = value;
			}
		}

		#endregion
	}


	[XmlTypeAttribute(TypeName = "EntryPoints", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable()]
	public class EntryPoints {
		/// <summary>
		/// Entry points are serialized as repeated EntryPoint elements with no wrapper element. The
		/// property below creates the collection on first use, in the same way as in
		/// ConformanceClass.
		/// </summary>
		[XmlElementAttribute(typeof(EntryPoint), ElementName = "EntryPoint", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public EntryPointCollection __EntryPointCollection;

		#region Object model

		[System.Runtime.InteropServices.DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator() {
			return this.EntryPointCollection.GetEnumerator();
		}

		public EntryPoint Add(EntryPoint obj) {
			return this.EntryPointCollection.Add(obj);
		}

		[XmlIgnore()]
		public EntryPoint this[int index] {
			get {
				return this.EntryPointCollection[index];
			}
		}

		[XmlIgnore()]
		public int Count {
			get {
				return this.EntryPointCollection.Count;
			}
		}

		public void Clear() {
			this.EntryPointCollection.Clear();
		}

		public EntryPoint Remove(int index) {
			// The entry is fetched first so the caller gets back the object that was removed.
			EntryPoint copy = this.EntryPointCollection[index];
			this.EntryPointCollection.Remove(copy);
			return copy;
		}

		public void Remove(object obj) {
			((System.Collections.ArrayList)this.EntryPointCollection).Remove(obj);
		}

		#endregion

		#region Wrapper properties

		[XmlIgnore()]
		public EntryPointCollection EntryPointCollection {
			get {
				if (this.__EntryPointCollection == null) {
					this.__EntryPointCollection = new EntryPointCollection();
				}
				return this.__EntryPointCollection;
			}
			set {
				this.__EntryPointCollection = value;
			}
		}

		#endregion
	}


	[XmlTypeAttribute(TypeName = "EntryPoint", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable()]
	public class EntryPoint : PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ObjectT {

		/// <summary>
		/// The ID attribute has no Specified flag, so it is written whenever __ID is non-null, and
		/// XmlSerializer leaves it out when it is null.
		/// </summary>
		[XmlAttributeAttribute(AttributeName = "ID", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "string", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __ID;

		/// <summary>
		/// Each InfoText becomes its own InfoText element inside the EntryPoint, following the
		/// inherited ObjectT content.
		/// </summary>
		[XmlElementAttribute(typeof(InfoText), ElementName = "InfoText", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public InfoTextCollection __InfoTextCollection;

		#region Object model

		/// <summary>
		/// As in the other classes, the enumerator comes from the wrapper property, so reading it
		/// creates an empty InfoText collection if none exists yet.
		/// </summary>
		[System.Runtime.InteropServices.DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator() {
			return this.InfoTextCollection.GetEnumerator();
		}

		public InfoText Add(InfoText obj) {
			return this.InfoTextCollection.Add(obj);
		}

		[XmlIgnore()]
		public InfoText this[int index] {
			get {
				return this.InfoTextCollection[index];
			}
		}

		[XmlIgnore()]
		public int Count {
			get {
				return this.InfoTextCollection.Count;
			}
		}

		public void Clear() {
			this.InfoTextCollection.Clear();
		}

		public InfoText Remove(int index) {
			InfoText copy = this.InfoTextCollection[index];
			this.InfoTextCollection.Remove(copy);
			return copy;
		}

		/// <summary>
		/// Like the other Remove(object) overloads, this depends on the run-time collection being
		/// an ArrayList.
		/// </summary>
		public void Remove(object obj) {
			((System.Collections.ArrayList)this.InfoTextCollection).Remove(obj);
		}

		#endregion

		#region Wrapper properties

		[XmlIgnore()]
		public string ID {
			get {
				return this.__ID;
			}
			set {
				this.__ID = value;
			}
		}

		[XmlIgnore()]
		public InfoTextCollection InfoTextCollection {
			get {
				if (this.__InfoTextCollection == null) {
					this.__InfoTextCollection = new InfoTextCollection();
				}
				return this.__InfoTextCollection;
			}
			set {
				this.__InfoTextCollection = value;
			}
		}

		#endregion
	}


	[XmlTypeAttribute(TypeName = "InfoText", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable()]
	public class InfoText {

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create InfoText instances
		/// while reading.
		/// </summary>
		public InfoText() {
		}

		/// <summary>
		/// The attribute is placed in the W3C XML namespace, so it is written as xml:lang, and its
		/// value is typed as an XML language code.
		/// </summary>
		[XmlAttributeAttribute(AttributeName = "lang", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "language", Namespace = "http://www.w3.org/XML/1998/namespace")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __lang;

		/// <summary>
		/// Both name and description are plain attributes, so each is omitted from the output when
		/// its field is null.
		/// </summary>
		[XmlAttributeAttribute(AttributeName = "EntryPointName", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "string", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __EntryPointName;

		[XmlAttributeAttribute(AttributeName = "EntryPointDescription", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "string", Namespace = "http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __EntryPointDescription;

		#region Object model

		#endregion

		#region Wrapper properties

		[XmlIgnore()]
		public string lang {
			get {
				return this.__lang;
			}
			set {
				this.__lang = value;
			}
		}

		[XmlIgnore()]
		public string EntryPointName {
			get {
				return this.__EntryPointName;
			}
			set {
				this.__EntryPointName = value;
			}
		}

		[XmlIgnore()]
		public string EntryPointDescription {
			get {
				return this.__EntryPointDescription;
			}
			set {
				this.__EntryPointDescription = value;
			}
		}
		#endregion
	}
}

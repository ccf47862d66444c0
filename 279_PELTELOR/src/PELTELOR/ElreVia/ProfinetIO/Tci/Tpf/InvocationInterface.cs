/*
 * Maps the InvocationInterface XML document of the TPF namespace onto classes for XmlSerializer.
 * It uses the same pattern of attributed double-underscore fields and XmlIgnore properties that
 * create child objects on first read. The root holds the inherited DocumentInfo plus
 * ConformanceClass, General and SubsystemList. General is a flat set of string attributes.
 * ConformanceClass, SubsystemList and ParameterList each wrap one collection and forward Add, the
 * indexer, Count, Clear, Remove and enumeration to it. All of these forwarding members reach the
 * collection through its lazy property, so none of them ever meets a null collection.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Tci.Tpf {
    using System.Xml.Serialization;
    
    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="InvocationInterface", Namespace="http://www.profibus.com/TCI/2006/03/TPF", IsNullable=false)]
    public class InvocationInterface : PELTELOR.ElreVia.ProfinetIO.Tci.Prim.DocumentT {
        
        /// <summary>
        /// IsNullable=false: a null field is omitted from the output rather than written with
        /// xsi:nil.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Type=typeof(ConformanceClass), ElementName="ConformanceClass", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ConformanceClass __ConformanceClass;

        [System.Xml.Serialization.XmlElementAttribute(Type=typeof(General), ElementName="General", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public General __General;
        
        [System.Xml.Serialization.XmlElementAttribute(Type=typeof(SubsystemList), ElementName="SubsystemList", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SubsystemList __SubsystemList;

        /// <summary>
        /// The getter creates an empty ConformanceClass when the field is null, so after any read
        /// the element is always written.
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
        /// Create-on-read like ConformanceClass. An untouched General writes no attributes, only
        /// the empty element.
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
        /// Create-on-read. A SubsystemList with no items still produces an empty SubsystemList
        /// element once this property has been read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public SubsystemList SubsystemList {
            get {
                if ((this.__SubsystemList == null)) {
                    this.__SubsystemList = new SubsystemList();
                }
                return this.__SubsystemList;
            }
            set {
                this.__SubsystemList = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ConformanceClass", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
    public class ConformanceClass {
        
        /// <summary>
        /// An enum field has no null state, so whether the Name attribute is written is decided by
        /// the companion __NameSpecified flag, not by the value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public _3S.ElreVia.ProfinetIO.Tci.Prim.ConformanceClassEnumT __Name;
        
        /// <summary>
        /// Follows XmlSerializer's convention of a member name followed by Specified. When false,
        /// the Name attribute is skipped on write, and on read it becomes true when the attribute
        /// is present. Assigning __Name directly does not touch this flag; the Name property does.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __NameSpecified;
        
        /// <summary>
        /// Each parameter in the collection is written as its own OptionalFeature element directly
        /// under ConformanceClass, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Type=typeof(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT), ElementName="OptionalFeature", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ParameterTCollection __OptionalFeatureCollection;
        
        /// <summary>
        /// DispId -4 marks this method as the COM enumerator, so COM clients can use For Each. C#
        /// foreach also works on the object, because a public GetEnumerator satisfies the foreach
        /// pattern.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public System.Collections.IEnumerator GetEnumerator() {
            return this.OptionalFeatureCollection.GetEnumerator();
        }
        
        /// <summary>
        /// Forwards to the lazily created collection and returns whatever its Add returns.
        /// </summary>
        public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT Add(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT obj) {
            return OptionalFeatureCollection.Add(obj);
        }
        
        /// <summary>
        /// Read-only forwarding indexer. There is no setter here, so replacing an item means going
        /// through OptionalFeatureCollection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT this[int index] {
            get {
                return OptionalFeatureCollection[index];
            }
        }

        /// <summary>
        /// Even reading Count creates the empty collection when none exists. A count of 0 therefore
        /// still leaves a non-null field, though an empty list writes no elements.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int Count {
            get {
                return OptionalFeatureCollection.Count;
            }
        }

        /// <summary>
        /// Empties the existing collection object rather than replacing it, so anyone holding a
        /// reference to OptionalFeatureCollection sees the change.
        /// </summary>
        public void Clear() {
            OptionalFeatureCollection.Clear();
        }
        
        /// <summary>
        /// Looks the item up by position, removes that object by value, then returns it so the
        /// caller keeps the removed parameter.
        /// </summary>
        public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT Remove(int index) {
            PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT tmp = OptionalFeatureCollection[index];
            OptionalFeatureCollection.Remove(tmp);
            return tmp;
        }
        
        /// <summary>
        /// Takes object rather than ParameterT, so any value may be passed and is matched by the
        /// collection's own Remove.
        /// </summary>
        public void Remove(object obj) {
            OptionalFeatureCollection.Remove(obj);
        }

        /// <summary>
        /// The setter also sets __NameSpecified, so assigning any value, including the enum's
        /// default, makes the attribute appear on write. Until something is set, the getter returns
        /// the enum default and the attribute stays out.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public _3S.ElreVia.ProfinetIO.Tci.Prim.ConformanceClassEnumT Name {
            get {
                return this.__Name;
            }
            set {
                this.__Name = value;
                this.__NameSpecified = true;
            }
        }

        /// <summary>
        /// Created on first read, so the forwarding members above always reach a collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public ParameterTCollection OptionalFeatureCollection {
            get {
                if ((this.__OptionalFeatureCollection == null)) {
                    this.__OptionalFeatureCollection = new ParameterTCollection();
                }
                return this.__OptionalFeatureCollection;
            }
            set {
                this.__OptionalFeatureCollection = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="General", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
    public class General {
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="CurrentLanguage", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __CurrentLanguage;
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="SelectedEntryPoint", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __SelectedEntryPoint;
        
        /// <summary>
        /// The XML attribute name CommServer-ProgID contains a hyphen, which a C# identifier
        /// cannot, hence the underscore in the field and property names.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="CommServer-ProgID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __CommServer_ProgID;
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="ProjectRelatedPath", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __ProjectRelatedPath;
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="PlcID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __PlcID;
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="PlcName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __PlcName;
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="SchemaPath", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __SchemaPath;
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="DisplayNameES", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __DisplayNameES;

        [System.Xml.Serialization.XmlIgnore()]
        public string CurrentLanguage {
            get {
                return this.__CurrentLanguage;
            }
            set {
                this.__CurrentLanguage = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string SelectedEntryPoint {
            get {
                return this.__SelectedEntryPoint;
            }
            set {
                this.__SelectedEntryPoint = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public string CommServer_ProgID {
            get {
                return this.__CommServer_ProgID;
            }
            set {
                this.__CommServer_ProgID = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public string ProjectRelatedPath {
            get {
                return this.__ProjectRelatedPath;
            }
            set {
                this.__ProjectRelatedPath = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public string PlcID {
            get {
                return this.__PlcID;
            }
            set {
                this.__PlcID = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public string PlcName {
            get {
                return this.__PlcName;
            }
            set {
                this.__PlcName = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public string SchemaPath {
            get {
                return this.__SchemaPath;
            }
            set {
                this.__SchemaPath = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public string DisplayNameES {
            get {
                return this.__DisplayNameES;
            }
            set {
                this.__DisplayNameES = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SubsystemList", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
    public class SubsystemList {
        
        /// <summary>
        /// Each SubsystemItemT is written as a SubsystemItem element directly inside SubsystemList.
        /// A null or empty collection writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Type=typeof(SubsystemItemT), ElementName="SubsystemItem", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SubsystemItemTCollection __SubsystemItemCollection;

        /// <summary>
        /// COM enumerator marker as on ConformanceClass; it also lets foreach iterate the list
        /// directly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public System.Collections.IEnumerator GetEnumerator() {
            return this.SubsystemItemCollection.GetEnumerator();
        }
        
        public SubsystemItemT Add(SubsystemItemT obj) {
            return SubsystemItemCollection.Add(obj);
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public SubsystemItemT this[int index] {
            get {
                return SubsystemItemCollection[index];
            }
        }

        /// <summary>
        /// Reading Count creates the collection when it is missing, so it never throws on a fresh
        /// SubsystemList.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int Count {
            get {
                return SubsystemItemCollection.Count;
            }
        }

        /// <summary>
        /// Clears the existing collection in place rather than swapping in a new one.
        /// </summary>
        public void Clear() {
            SubsystemItemCollection.Clear();
        }
        
        /// <summary>
        /// Fetches the item at index, removes it by value and hands it back to the caller.
        /// </summary>
        public SubsystemItemT Remove(int index) {
            SubsystemItemT tmp = SubsystemItemCollection[index];
            SubsystemItemCollection.Remove(tmp);
            return tmp;
        }
        
        public void Remove(object obj) {
            SubsystemItemCollection.Remove(obj);
        }

        /// <summary>
        /// Created on first read. Assigning null is allowed, and the next read replaces it with a
        /// fresh empty collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public SubsystemItemTCollection SubsystemItemCollection {
            get {
                if ((this.__SubsystemItemCollection == null)) {
                    this.__SubsystemItemCollection = new SubsystemItemTCollection();
                }
                return this.__SubsystemItemCollection;
            }
            set {
                this.__SubsystemItemCollection = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="ParameterList", Namespace="http://www.profibus.com/TCI/2006/03/TPF", IsNullable=false)]
    public class ParameterList {

        /// <summary>
        /// Items are typed as StringParameterT. Each ParameterItem element therefore carries Name
        /// and Value attributes and, separately, text content.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Type=typeof(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.StringParameterT), ElementName="ParameterItem", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public StringParameterTCollection __ParameterItemCollection;

        /// <summary>
        /// Lets foreach and COM clients enumerate the items without touching
        /// ParameterItemCollection.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public System.Collections.IEnumerator GetEnumerator() {
            return ParameterItemCollection.GetEnumerator();
        }

        /// <summary>
        /// Forwards to the lazily created collection and returns its result.
        /// </summary>
        public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.StringParameterT Add(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.StringParameterT obj) {
            return ParameterItemCollection.Add(obj);
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.StringParameterT this[int index] {
            get {
                return ParameterItemCollection[index];
            }
        }

        /// <summary>
        /// Reading Count creates the collection when it is missing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Count {
            get {
                return ParameterItemCollection.Count;
            }
        }

        public void Clear() {
            ParameterItemCollection.Clear();
        }

        /// <summary>
        /// Looks the item up by index, removes it by value and returns it to the caller.
        /// </summary>
        public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.StringParameterT Remove(int index) {
            PELTELOR.ElreVia.ProfinetIO.Tci.Prim.StringParameterT tmp = ParameterItemCollection[index];
            ParameterItemCollection.Remove(tmp);
            return tmp;
        }

        public void Remove(object obj) {
            ParameterItemCollection.Remove(obj);
        }

        /// <summary>
        /// Create-on-read property behind all the forwarding members above.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public StringParameterTCollection ParameterItemCollection {
            get {
                if ((this.__ParameterItemCollection == null)) {
                    this.__ParameterItemCollection = new StringParameterTCollection();
                }
                return this.__ParameterItemCollection;
            }
            set {
                this.__ParameterItemCollection = value;
            }
        }
    }
}

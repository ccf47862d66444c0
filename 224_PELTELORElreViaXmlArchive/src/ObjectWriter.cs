/*
 * Serializes an object graph to XML by choosing one element shape per value: Null, Single, Array,
 * List, List2, Dictionary or Dictionary2. Write is the only public entry point. It sends each
 * value to a shape-specific writer, and those writers call Write again for every element, key,
 * value and archivable member, so the whole graph is written depth-first. A generic collection
 * owned by an IArchivable5 object asks that owner which layout to use. The compact and canonical
 * flags, held per instance, change how primitive arrays and dictionaries are written. A static
 * table caches the per-type metadata that supplies Type attributes and converters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.XmlArchive
{
    /// <summary>
    /// Holds only three flags between calls and no per-document state, so the same instance can be
    /// passed to Write several times. The type cache it uses is static and shared by all instances.
    /// </summary>
    internal class ObjectWriter
    {
        /// <summary>
        /// Nothing else in the class changes bCompact after construction. When it is true, arrays
        /// and array-mode lists of primitive elements are written as one base64 block instead of
        /// one child element per item.
        /// </summary>
        public ObjectWriter(bool bCompact)
        {
            _bCompact = bCompact;
        }
        /// <summary>
        /// This value is only passed through to IArchivable5.GetGenericCollectionSerializationMode.
        /// The owning object interprets it when it picks a collection layout; this class does not
        /// act on it directly.
        /// </summary>
        internal bool ForceNonGenericCollectionSerialization
        {
            get
            {
                return _forceNonGenericCollectionSerialization;
            }
            set
            {
                _forceNonGenericCollectionSerialization = value;
            }
        }
        /// <summary>
        /// When true, the entries of Dictionary and Dictionary2 elements are sorted with
        /// CompareKeys before they are written. The output order then no longer follows the
        /// dictionary's own enumeration order.
        /// </summary>
        internal bool CanonicalRepresentation
        {
            get
            {
                return _bCanonical;
            }
            set
            {
                _bCanonical = value;
            }
        }
        /// <summary>
        /// Picks the element shape from the runtime value. owningArchivable is the object whose
        /// member is being written; it is non-null only when called from WriteIArchivableValue, so
        /// only direct members of an archivable can use a per-owner generic layout. bTopLevel adds
        /// xml:space to the outermost element only, because every recursive call passes false.
        /// </summary>
        public void Write(XmlWriter writer, string stName, object obj, IArchivable owningArchivable,
                          bool convertToNonGenericCollection, bool bTopLevel, IArchiveVersionInfo versionInfo,
                          IArchiveReporter reporter)
        {
            if(writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if(obj == null)
            {
                // A null value still produces an element, so the reader sees a placeholder in
                // position, such as a null array slot.
                WriteNullObject(writer, stName, bTopLevel);
            }
            else if(obj.GetType().IsArray)
            {
                // Arrays implement IList, so they must be tested before the IList branch.
                // Otherwise they would be written as List elements.
                WriteArrayObject(writer, stName, (Array)obj, bTopLevel, versionInfo, reporter);
            }
            else if(obj is IList)
            {
                // The owner is asked for a layout only for a generic list whose owner implements
                // IArchivable5, and only when conversion is not already forced. A null answer or a
                // layout meant for dictionaries (Dictionary2) ends in
                // ObjectNotSerializableException.
                if(!convertToNonGenericCollection && obj.GetType().IsGenericType
                        && owningArchivable is IArchivable5)
                {
                    GenericCollectionSerializationMode? mode
                        = ((IArchivable5)owningArchivable).GetGenericCollectionSerializationMode(
                              stName, versionInfo, _forceNonGenericCollectionSerialization, reporter);
                    if(mode == null)
                    {
                        throw new ObjectNotSerializableException(obj.GetType());
                    }
                    switch(mode)
                    {
                        case GenericCollectionSerializationMode.Array:
                            WriteArrayObject(writer, stName, (IList)obj, bTopLevel, versionInfo, reporter);
                            break;
                        case GenericCollectionSerializationMode.List2:
                            WriteListObject2(writer, stName, (IList)obj, bTopLevel, versionInfo, reporter);
                            break;
                        case GenericCollectionSerializationMode.List1:
                            // List1 and List0 share one writer. List1 turns on conversion, so the
                            // list and everything nested in it are tagged with non-generic
                            // collection types, while List0 keeps the real generic type names.
                            WriteListObject(writer, stName, (IList)obj, true, bTopLevel, versionInfo, reporter);
                            break;
                        case GenericCollectionSerializationMode.List0:
                            WriteListObject(writer, stName, (IList)obj, false, bTopLevel, versionInfo, reporter);
                            break;
                        default:
                            throw new ObjectNotSerializableException(obj.GetType());
                    }
                }
                else
                {
                    // Covers non-generic lists, lists with no IArchivable5 owner (every nested
                    // element, because owners are passed as null), and calls where conversion is
                    // already on.
                    WriteListObject(
                        writer, stName, (IList)obj, convertToNonGenericCollection, bTopLevel,
                        versionInfo, reporter);
                }
            }
            else if(obj is IDictionary)
            {
                // Same decision as for lists, but here only Dictionary2, List1 and List0 are
                // accepted; Array and List2 reach the default case and throw.
                if(!convertToNonGenericCollection && obj.GetType().IsGenericType
                        && owningArchivable is IArchivable5)
                {
                    GenericCollectionSerializationMode? mode
                        = ((IArchivable5)owningArchivable).GetGenericCollectionSerializationMode(
                              stName, versionInfo, _forceNonGenericCollectionSerialization, reporter);
                    if(mode == null)
                    {
                        throw new ObjectNotSerializableException(obj.GetType());
                    }
                    switch(mode)
                    {
                        case GenericCollectionSerializationMode.Dictionary2:
                            WriteDictionaryObject2(writer, stName, (IDictionary)obj, bTopLevel, versionInfo, reporter);
                            break;
                        case GenericCollectionSerializationMode.List1:
                            WriteDictionaryObject(writer, stName, (IDictionary)obj, true, bTopLevel, versionInfo, reporter);
                            break;
                        case GenericCollectionSerializationMode.List0:
                            WriteDictionaryObject(writer, stName, (IDictionary)obj, false, bTopLevel, versionInfo, reporter);
                            break;
                        default:
                            throw new ObjectNotSerializableException(obj.GetType());
                    }
                }
                else
                {
                    WriteDictionaryObject(
                        writer, stName, (IDictionary)obj, convertToNonGenericCollection, bTopLevel,
                        versionInfo, reporter);
                }
            }
            else
            {
                // Anything that is not a collection or array must have a type converter or
                // implement IArchivable, otherwise WriteSingleObject throws.
                WriteSingleObject(writer, stName, obj, bTopLevel, versionInfo, reporter);
            }
        }
        private void WriteNullObject(XmlWriter writer, string stName, bool bTopLevel)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            writer.WriteStartElement(NULL);
            if(bTopLevel)
            {
                // Marks whitespace in the whole subtree as significant to XML readers, so
                // converter strings with leading or trailing spaces can be read back unchanged.
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(stName != null)
            {
                writer.WriteAttributeString(NAME, stName);
            }
            writer.WriteEndElement();
        }
        private void WriteSingleObject(XmlWriter writer, string stName, Object obj, bool bTopLevel,
                                       IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            writer.WriteStartElement(SINGLE);
            if(bTopLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(stName != null)
            {
                writer.WriteAttributeString(NAME, stName);
            }
            // The Type attribute is always written, and it is written before the branch below, so
            // a type that turns out to be unserializable still has its start tag and attributes
            // emitted before the exception.
            SerializeTypeInfo typeInfo = GetTypeInfo(obj.GetType());
            writer.WriteAttributeString(TYPE, typeInfo.Name);
            // A converter takes precedence over IArchivable. An archivable type that also has a
            // converter is written as text and gets no Method attribute.
            if(typeInfo.Converter != null)
            {
                WriteTypeConverterValue(writer, obj, typeInfo.Converter);
            }
            else if(obj is IArchivable)
            {
                // The Method attribute lets a reader tell member-by-member content apart from
                // converter text. Converter output writes no Method attribute.
                writer.WriteAttributeString(METHOD, IARCHIVABLE);
                WriteIArchivableValue(writer, (IArchivable)obj, versionInfo, reporter);
            }
            else
            {
                throw new ObjectNotSerializableException(obj.GetType());
            }
            writer.WriteEndElement();
        }
        private void WriteArrayObject(XmlWriter writer, string name, IList obj, bool topLevel,
                                      IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            if(obj is Array)
            {
                WriteRealArrayObject(writer, name, (Array)obj, topLevel, versionInfo, reporter);
            }
            else
            {
                WriteGenericListAsArrayObject(writer, name, obj, topLevel, versionInfo, reporter);
            }
        }
        private void WriteRealArrayObject(XmlWriter writer, string stName, Array obj, bool bTopLevel,
                                          IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            // Only single-dimension arrays are handled. This check runs before anything is
            // written, so a rejected array leaves no partial element.
            if(obj.GetType().GetArrayRank() > 1)
            {
                throw new MultiDimensionalArraysNotSupportedException();
            }
            writer.WriteStartElement(ARRAY);
            if(bTopLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(stName != null)
            {
                writer.WriteAttributeString(NAME, stName);
            }
            Type elementType = obj.GetType().GetElementType();
            SerializeTypeInfo elementTypeInfo = GetTypeInfo(elementType);
            writer.WriteAttributeString(TYPE, elementTypeInfo.Name);
            // A lower bound other than zero would break the index loop and the raw byte copy
            // below, both of which assume indices 0 to Length-1.
            if(obj.GetLowerBound(0) != 0)
            {
                throw new NonZeroLowerBoundNotSupportedException();
            }
            // Compact mode applies only to primitive element types, since those are the only ones
            // whose raw memory Buffer can copy. For example, an int[3] becomes 12 bytes, written
            // as a single base64 text node in the machine's in-memory byte order.
            if(_bCompact && elementType.IsPrimitive)
            {
                byte[] dstBuff = new byte[System.Buffer.ByteLength(obj)];
                System.Buffer.BlockCopy( obj, 0, dstBuff, 0, dstBuff.Length);
                writer.WriteBase64(dstBuff, 0, dstBuff.Length);
            }
            else
            {
                // Each element is written unnamed, with no owner and with conversion off, so each
                // becomes its own Null, Single, Array, List or Dictionary child.
                for(int ix = 0; ix < obj.Length; ++ix)
                {
                    object element = obj.GetValue(ix);
                    Write(
                        writer, null, element, null, false, false,
                        versionInfo, reporter);
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a generic list in the same Array element shape as a real array, so the content
        /// matches a T[]. It has no rank or lower-bound checks, because a list has neither.
        /// </summary>
        private void WriteGenericListAsArrayObject(XmlWriter writer, string name, IList obj, bool topLevel,
                IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            writer.WriteStartElement(ARRAY);
            if(topLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(name != null)
            {
                writer.WriteAttributeString(NAME, name);
            }
            // Takes the first generic argument as the element type. This relies on the list's type
            // being generic, which the caller in Write has already checked.
            Type elementType = obj.GetType().GetGenericArguments()[0];
            SerializeTypeInfo elementTypeInfo = GetTypeInfo(elementType);
            writer.WriteAttributeString(TYPE, elementTypeInfo.Name);
            if(_bCompact && elementType.IsPrimitive)
            {
                // The item size comes from a throwaway one-element array. For a list of 4 doubles,
                // iItemSize is 8 and dstBuff is 32 bytes; item ix is copied to offset ix * 8.
                int iItemSize = System.Buffer.ByteLength(Array.CreateInstance(elementType, 1));
                byte[] dstBuff = new byte[obj.Count * iItemSize];
                // IList gives no raw memory to copy, so each item is boxed into this single-slot
                // array and block-copied from there.
                Array src = Array.CreateInstance(elementType, 1);
                for(int ix = 0; ix < obj.Count; ++ix)
                {
                    src.SetValue(obj[ix], 0);
                    System.Buffer.BlockCopy(src, 0, dstBuff, ix * iItemSize, iItemSize);
                }
                writer.WriteBase64(dstBuff, 0, dstBuff.Length);
            }
            else
            {
                // Unlike real arrays, items here are written with conversion on, so nested
                // collections are tagged with non-generic types.
                for(int ix = 0; ix < obj.Count; ++ix)
                {
                    object element = obj[ix];
                    Write(
                        writer, null, element, null, true, false,
                        versionInfo, reporter);
                }
            }
            writer.WriteEndElement();
        }
        private void WriteListObject(XmlWriter writer, string stName, IList obj,
                                     bool convertToNonGenericCollection, bool bTopLevel,
                                     IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            writer.WriteStartElement(LIST);
            if(bTopLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(stName != null)
            {
                writer.WriteAttributeString(NAME, stName);
            }
            // With conversion on, the Type attribute records ArrayList instead of the actual list
            // type, and the same flag is passed down to every item.
            SerializeTypeInfo typeInfo = GetTypeInfo(convertToNonGenericCollection ? typeof(ArrayList) : obj.GetType());
            writer.WriteAttributeString(TYPE, typeInfo.Name);
            foreach(object objItem in obj)
            {
                Write(writer, null, objItem, null, convertToNonGenericCollection, false, versionInfo, reporter);
            }
            writer.WriteEndElement();
        }
        private void WriteListObject2(XmlWriter writer, string name, IList obj, bool topLevel,
                                      IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            // List2 carries no Type attribute at all, only the items, each written without
            // conversion.
            writer.WriteStartElement(LIST2);
            if(topLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(name != null)
            {
                writer.WriteAttributeString(NAME, name);
            }
            foreach(object objItem in obj)
            {
                Write(writer, null, objItem, null, false, false, versionInfo, reporter);
            }
            writer.WriteEndElement();
        }
        private void WriteDictionaryObject(XmlWriter writer, string stName, IDictionary obj,
                                           bool convertToNonGenericCollection, bool bTopLevel,
                                           IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            writer.WriteStartElement(DICTIONARY);
            if(bTopLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            // With conversion on, the Type attribute names Hashtable instead of the actual
            // dictionary type. In this element the Type attribute comes before Name, unlike the
            // other shapes.
            SerializeTypeInfo typeInfo
                = GetTypeInfo(convertToNonGenericCollection ? typeof(Hashtable) : obj.GetType());
            writer.WriteAttributeString(TYPE, typeInfo.Name);
            if(stName != null)
            {
                writer.WriteAttributeString(NAME, stName);
            }
            // Both branches write the same Entry, Key and Value nesting; they differ only in entry
            // order.
            if(CanonicalRepresentation)
            {
                // The entries are copied out first because a dictionary cannot be reordered in
                // place; the copy is sorted with CompareKeys.
                LList<DictionaryEntry> entries = new LList<DictionaryEntry>(obj.Count);
                foreach (DictionaryEntry objItem in obj)
                {
                    entries.Add(objItem);
                }
                entries.Sort(CompareKeys);
                foreach(DictionaryEntry objItem in entries)
                {
                    // Each entry is an Entry element wrapping a Key element and a Value element,
                    // and each of those wraps one recursively written child, so keys and values
                    // may themselves be collections or null.
                    writer.WriteStartElement(ENTRY);
                    writer.WriteStartElement(KEY);
                    Write(writer, null, objItem.Key, null, convertToNonGenericCollection, false,
                          versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteStartElement(VALUE);
                    Write(writer, null, objItem.Value, null, convertToNonGenericCollection, false,
                          versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            else
            {
                foreach(DictionaryEntry objItem in obj)
                {
                    writer.WriteStartElement(ENTRY);
                    writer.WriteStartElement(KEY);
                    Write(
                        writer, null, objItem.Key, 
                        null, convertToNonGenericCollection, false,
                        versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteStartElement(VALUE);
                    Write(
                        writer, null, objItem.Value,
                        null, convertToNonGenericCollection, false, 
                        versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        private void WriteDictionaryObject2(XmlWriter writer, string name, IDictionary obj, bool topLevel,
                                            IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            // Dictionary2 has no Type attribute, and its keys and values are always written
            // without conversion.
            writer.WriteStartElement(DICTIONARY2);
            if(topLevel)
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
            if(name != null)
            {
                writer.WriteAttributeString(NAME, name);
            }
            if(CanonicalRepresentation)
            {
                LList<DictionaryEntry> entries = new LList<DictionaryEntry>(obj.Count);
                foreach (DictionaryEntry objItem in obj)
                {
                    entries.Add(objItem);
                }
                entries.Sort(CompareKeys);
                foreach(DictionaryEntry objItem in entries)
                {
                    writer.WriteStartElement(ENTRY);
                    writer.WriteStartElement(KEY);
                    Write(writer, null, objItem.Key, null, false, false, versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteStartElement(VALUE);
                    // In this branch the value is read again through the key indexer instead of
                    // from the entry, so it comes from the same lookup path the unsorted branch
                    // uses.
                    Write(writer, null, obj[objItem.Key], null, false, false, versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            else
            {
                // Walks the Keys collection and looks each value up by key, instead of enumerating
                // DictionaryEntry pairs as the Dictionary writer does.
                foreach(object key in obj.Keys)
                {
                    writer.WriteStartElement(ENTRY);
                    writer.WriteStartElement(KEY);
                    Write(writer, null, key, null, false, false, versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteStartElement(VALUE);
                    Write(writer, null, obj[key], null, false, false, versionInfo, reporter);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        private void WriteTypeConverterValue(XmlWriter writer, Object obj, TypeConverter converter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            System.Diagnostics.Debug.Assert(converter != null && converter.CanConvertFrom(STRING_TYPE)
                                            && converter.CanConvertTo(STRING_TYPE));
            // The invariant-culture conversion makes the text independent of the current culture;
            // for example, a double 1.5 is always written as "1.5" and never with a comma.
            string s = converter.ConvertToInvariantString(obj);
            writer.WriteString(s);
        }
        private void WriteIArchivableValue(XmlWriter writer, IArchivable obj,
                                          IArchiveVersionInfo versionInfo, IArchiveReporter reporter)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(obj != null);
            // Objects implementing IArchivable4 get the version-aware BeforeSerialize hook; all
            // others get the parameterless one. The hook always runs before any value name is
            // read.
            IArchivable4 iArchivable4 = obj as IArchivable4;
            if(iArchivable4 != null)
            {
                iArchivable4.BeforeSerialize(versionInfo);
            }
            else
            {
                obj.BeforeSerialize();
            }
            // Without version info, the object's plain value-name list is used and no version
            // checks are made.
            if(versionInfo == null)
            {
                foreach(string valueName in obj.SerializableValueNames)
                {
                    object serValue = obj.GetSerializableValue(valueName);
                    Write(writer, valueName, serValue, obj, false, false, versionInfo, reporter);
                }
            }
            else
            {
                // A versioned write needs every one of these: IArchivable2 support, type metadata
                // with a StorageVersionAttribute, and a target version that falls within that
                // attribute's version ranges. If any is missing, ObjectNotSerializableException is
                // thrown before any member is written.
                IArchivable2 iArchivable2 = obj as IArchivable2;
                if(iArchivable2 == null)
                {
                    throw new ObjectNotSerializableException(obj.GetType());
                }
                SerializeTypeInfo oTypeInfo = GetTypeInfo(obj.GetType());
                if(oTypeInfo == null)
                {
                    throw new ObjectNotSerializableException(obj.GetType());
                }
                StorageVersionAttribute storageVersionAttribute = oTypeInfo.StorageVersionAttribute;
                if(storageVersionAttribute == null)
                {
                    throw new ObjectNotSerializableException(obj.GetType());
                }
                Version oTargetVersion = versionInfo.GetTargetVersion(obj);
                if(oTargetVersion == null)
                {
                    throw new ObjectNotSerializableException(obj.GetType());
                }
                if(!storageVersionAttribute.IsVersionInVersionRangeList(oTargetVersion))
                {
                    throw new ObjectNotSerializableException(obj.GetType());
                }
                // Each member is written as a named child with this object as its owner. This is
                // what lets a generic collection member ask the object for its layout in Write.
                foreach(string valueName in iArchivable2.GetSerializableValueNames(versionInfo, reporter))
                {
                    object serValue = iArchivable2.GetSerializableValue(valueName, versionInfo, reporter);
                    Write(writer, valueName, serValue, obj, false, false, versionInfo, reporter);
                }
            }
        }
        private static SerializeTypeInfo GetTypeInfo(Type type)
        {
            System.Diagnostics.Debug.Assert(type != null);
            SerializeTypeInfo typeInfo;
            // TryGetValue sets typeInfo to null when the type is missing, so the null test below
            // also covers a first lookup.
            s_typeInfoTable.TryGetValue(type, out typeInfo);
            // On a cache miss, the metadata is built once and stored, and later calls for the same
            // Type reuse it.
            if(typeInfo == null)
            {
                typeInfo = new SerializeTypeInfo(type);
                s_typeInfoTable[type] = typeInfo;
            }
            return typeInfo;
        }
        /// <summary>
        /// Orders dictionary entries for canonical output. Equal keys (including two nulls) give 0,
        /// and a null key sorts after any non-null key. Otherwise the keys' own IComparable is
        /// used. If it is missing or throws, the type full names are compared, and then the
        /// ToString results.
        /// </summary>
        private static int CompareKeys(DictionaryEntry a, DictionaryEntry b)
        {
            try
            {
                if(ReferenceEquals(a, b))
                {
                    return 0;
                }
                // Same key, or both keys are null
                if(Equals(a.Key, b.Key))
                {
                    return 0;
                }
                // a is null, but b isn't
                if(a.Key == null)
                {
                    // They can't both be null though (that's what the above boolean expression checks for)
                    return 1;
                }
                // b is null, but a isn't
                if(b.Key == null)
                {
                    return -1;
                }
                // If a key knows how to compare itself to other keys, then use that implementation
                if(a.Key is IComparable)
                {
                    // An exception here, such as an int compared with a string, is swallowed so
                    // that the next strategy can be tried.
                    try
                    {
                        return (a.Key as IComparable).CompareTo(b.Key);
                    }
                    catch
                    { }
                }
                if(b.Key is IComparable)
                {
                    try
                    {
                        // Comparing b to a reverses the order, so the result is negated. Math.Sign
                        // keeps it at -1, 0 or 1 even if CompareTo returns a large value.
                        return -Math.Sign((b.Key as IComparable).CompareTo(a.Key));
                    }
                    catch
                    { }
                }
                // Compare types first
                Type at = a.Key.GetType();
                Type bt = b.Key.GetType();
                // Example: keys 3 and "x" throw in both CompareTo calls above, so "System.Int32"
                // is compared with "System.String" and the int key sorts first. Two keys of the
                // same type fall back to their ToString text.
                int iTypeRes = at.FullName.CompareTo(bt.FullName);
                return iTypeRes == 0 ? a.Key.ToString().CompareTo(b.Key.ToString()) : iTypeRes;
            }
            catch
            {
                // Ignore
                return 0;
            }
        }
        /// <summary>
        /// Used only to assert that a converter can go to and from string.
        /// </summary>
        private static readonly Type STRING_TYPE = typeof(string);
        private static readonly Type ILIST_TYPE = typeof(IList);
        private static readonly Type IDICTIONARY_TYPE = typeof(IDictionary);
        /// <summary>
        /// Element and attribute names shared by every writer; the reader side must use the same
        /// spellings.
        /// </summary>
        private static readonly string ARRAY = "Array";
        private static readonly string DICTIONARY = "Dictionary";
        private static readonly string DICTIONARY2 = "Dictionary2";
        private static readonly string ENTRY = "Entry";
        private static readonly string IARCHIVABLE = "IArchivable";
        private static readonly string KEY = "Key";
        private static readonly string LIST = "List";
        private static readonly string LIST2 = "List2";
        private static readonly string METHOD = "Method";
        private static readonly string NAME = "Name";
        private static readonly string NULL = "Null";
        private static readonly string SINGLE = "Single";
        private static readonly string TYPE = "Type";
        private static readonly string VALUE = "Value";
        /// <summary>
        /// Static cache shared by all ObjectWriter instances, keyed by the exact runtime Type.
        /// </summary>
        private static LDictionary<Type, SerializeTypeInfo> s_typeInfoTable
            = new LDictionary<Type, SerializeTypeInfo>();
        /// <summary>
        /// Set only in the constructor and read by the two array writers.
        /// </summary>
        private bool _bCompact;
        private bool _forceNonGenericCollectionSerialization;
        private bool _bCanonical;
    }
}

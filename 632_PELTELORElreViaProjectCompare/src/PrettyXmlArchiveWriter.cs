/*
 * Serialises an IArchivable object graph into one indented XML document. One of the two Initialize
 * overloads must run before Save. Save then hands the root to the nested ObjectWriter, which
 * chooses a layout for null, arrays, lists, dictionaries and single objects, and recurses into
 * elements, dictionary entries and archivable values. Every element carries a Type attribute
 * holding the runtime type's short name. Dictionary entries are written in CompareKeys order, so
 * their order in the text follows the keys rather than the dictionary's enumeration order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class PrettyXmlArchiveWriter : IArchiveWriter
    {
        private XmlTextWriter _xmlWriter;
        /// <summary>
        /// True only after the file overload: the writer then owns the stream and Save closes it,
        /// while a caller's stream is left open.
        /// </summary>
        private bool _bCloseWriter;
        private bool _bInitialized;

        public void Initialize(string stFileName, Encoding encoding)
        {
            // The file is opened through AuthFile.OpenWrite and handed to the writer, which closes
            // it at the end of Save.
            _xmlWriter = new XmlTextWriter(AuthFile.OpenWrite(stFileName), encoding);
            _xmlWriter.Formatting = Formatting.Indented;
            _bCloseWriter = true;
            _bInitialized = true;
        }

        public void Initialize(Stream stream, Encoding encoding)
        {
            _xmlWriter = new XmlTextWriter(stream, encoding);
            _xmlWriter.Formatting = Formatting.Indented;
            _bCloseWriter = false;
            _bInitialized = true;
        }

        /// <summary>
        /// Throws InvalidOperationException if neither Initialize overload has run. The root
        /// element is named after the object's type, or "Nothing" for null, and it is the only
        /// element written with bTopLevel true. Flush runs in both modes, so a caller-owned stream
        /// holds the full document when Save returns.
        /// </summary>
        public void Save(IArchivable obj)
        {
            if (!_bInitialized)
            {
                throw new InvalidOperationException("The writer has not been initialized yet.");
            }
            _xmlWriter.WriteStartDocument();
            _objectWriter.Write(_xmlWriter, obj == null ? "Nothing" : obj.GetType().Name, obj, true);
            _xmlWriter.WriteEndDocument();
            _xmlWriter.Flush();
            if (_bCloseWriter)
            {
                _xmlWriter.Close();
            }
        }

        private class ObjectWriter
        {
            /// <summary>
            /// The order of checks matters. Arrays implement IList, so testing IsArray first sends
            /// them to WriteArrayObject. A type that is both IList and IDictionary is written as a
            /// list.
            /// </summary>
            internal void Write(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                if (writer == null)
                    throw new ArgumentNullException("writer");

                if (obj == null)
                {
                    WriteNullObject(writer, stName, bTopLevel);
                    return;
                }
                if (obj.GetType().IsArray)
                {
                    WriteArrayObject(writer, stName, obj, bTopLevel);
                    return;
                }
                if (typeof(System.Collections.IList).IsAssignableFrom(obj.GetType()))
                {
                    WriteListObject(writer, stName, obj, bTopLevel);
                    return;
                }
                if (typeof(System.Collections.IDictionary).IsAssignableFrom(obj.GetType()))
                {
                    WriteDictionaryObject(writer, stName, obj, bTopLevel);
                    return;
                }
                WriteSingleObject(writer, stName, obj, bTopLevel);
            }

            private void WriteNullObject(XmlTextWriter writer, string stName, bool bTopLevel)
            {
                Debug.Assert(writer != null);
                Debug.Assert(stName != null);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", "null");
                if (bTopLevel)
                {
                    // Under the XML rules, xml:space also applies to descendants, so setting it on
                    // the root alone preserves whitespace in every string value below.
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }
                writer.WriteEndElement();
            }

            private void WriteArrayObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                Debug.Assert(writer != null);
                Debug.Assert(stName != null);
                Debug.Assert(obj is Array);

                // Multi-dimensional and non-zero-based arrays throw, but only after the start
                // element and its attributes have been written.
                if (obj.GetType().GetArrayRank() > 1)
                {
                    throw new MultiDimensionalArraysNotSupportedException();
                }
                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);
                if (bTopLevel)
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }
                Type tElement = obj.GetType().GetElementType();
                Array objArr = (Array)obj;
                int nLength = objArr.GetLength(0);
                if (objArr.GetLowerBound(0) != 0)
                {
                    throw new NonZeroLowerBoundNotSupportedException();
                }
                // Arrays of primitive elements are written as their raw bytes in Base64: an int
                // array of length 2 gives 8 bytes. Arrays of strings, decimals or other
                // non-primitive types take the per-element path.
                if (tElement.IsPrimitive)
                {
                    byte[] bytes = new byte[Buffer.ByteLength(objArr)];
                    Buffer.BlockCopy(objArr, 0, bytes, 0, bytes.Length);
                    writer.WriteBase64(bytes, 0, bytes.Length);
                }
                else
                {
                    // Each item becomes an Element child with its own Type attribute; null items
                    // appear with Type "null".
                    for (int i = 0; i < nLength; i++)
                    {
                        object o = objArr.GetValue(i);
                        Write(writer, "Element", o, false);
                    }
                }
                writer.WriteEndElement();
            }

            private void WriteListObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                Debug.Assert(writer != null);
                Debug.Assert(stName != null);
                Debug.Assert(obj is System.Collections.IList);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);
                if (bTopLevel)
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }
                foreach (var o in (System.Collections.IEnumerable)obj)
                {
                    Write(writer, "Element", o, false);
                }
                writer.WriteEndElement();
            }

            private void WriteDictionaryObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                Debug.Assert(writer != null);
                Debug.Assert(stName != null);
                Debug.Assert(obj is System.Collections.IDictionary);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);
                if (bTopLevel)
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }
                var dictionary = obj as System.Collections.IDictionary;
                // Entries are copied out and sorted with CompareKeys, then each is written as an
                // Element holding a Key child followed by a Value child.
                LList<System.Collections.DictionaryEntry> sortedDictEntrys =
                    new LList<System.Collections.DictionaryEntry>(dictionary.Count);
                foreach (System.Collections.DictionaryEntry dictionaryEntry in dictionary)
                {
                    sortedDictEntrys.Add(dictionaryEntry);
                }
                sortedDictEntrys.Sort(CompareKeys);
                foreach (System.Collections.DictionaryEntry dictionaryEntry in sortedDictEntrys)
                {
                    writer.WriteStartElement("Element");
                    Write(writer, "Key", dictionaryEntry.Key, false);
                    Write(writer, "Value", dictionaryEntry.Value, false);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            private void WriteSingleObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                Debug.Assert(writer != null);
                Debug.Assert(stName != null);
                Debug.Assert(obj != null);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);
                if (bTopLevel)
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }

                if (obj is IArchivable)
                {
                    WriteIArchivableValue(writer, obj);
                }
                else
                {
                    // Any other object is stored as its ToString text; for example, an int 42
                    // gives Type "Int32" with the text 42.
                    writer.WriteString(obj.ToString());
                }
                writer.WriteEndElement();
            }

            private void WriteIArchivableValue(XmlTextWriter writer, object obj)
            {
                Debug.Assert(writer != null);
                Debug.Assert(obj is IArchivable);

                IArchivable archivable = (IArchivable)obj;
                // BeforeSerialize runs before SerializableValueNames is read, and each named value
                // is written as a child element that takes its name.
                archivable.BeforeSerialize();
                foreach (string stName in archivable.SerializableValueNames)
                {
                    object o = archivable.GetSerializableValue(stName);

                    Write(writer, stName, o, false);
                }
            }

            /// <summary>
            /// Orders dictionary keys. Equal keys give 0 and a null key sorts after any non-null
            /// key. Next, a's IComparable is tried, then b's with the sign reversed, and last the
            /// type full names and then the ToString texts. For keys 1 and "a", both CompareTo
            /// calls throw, so "System.Int32" versus "System.String" decides and the int comes
            /// first.
            /// </summary>
            internal static int CompareKeys(System.Collections.DictionaryEntry a, System.Collections.DictionaryEntry b)
            {
                try
                {
                    if (object.Equals(a.Key, b.Key))
                    {
                        return 0;
                    }
                    if (a.Key == null)
                    {
                        if (b.Key == null)
                        {
                            return 0;
                        }
                        return 1;
                    }
                    else if (b.Key == null)
                    {
                        return -1;
                    }
                    if (a.Key is IComparable)
                    {
                        try
                        {
                            return (a.Key as IComparable).CompareTo(b.Key);
                        }
                        catch
                        {
                        }
                    }
                    if (b.Key is IComparable)
                    {
                        try
                        {
                            // Taking Math.Sign before negating keeps the result in -1..1, so a
                            // CompareTo that returns int.MinValue cannot overflow. If b compares
                            // as 5, the result is -1.
                            return -Math.Sign((b.Key as IComparable).CompareTo(a.Key));
                        }
                        catch
                        {
                        }
                    }
                    int res = a.Key.GetType().FullName.CompareTo(b.Key.GetType().FullName);
                    if (res == 0)
                    {
                        return a.Key.ToString().CompareTo(b.Key.ToString());
                    }
                    return res;
                }
                catch
                {
                    // Any exception from the fallback, such as a throwing ToString, makes the pair
                    // compare equal, so the comparer never throws into Sort.
                    return 0;
                }
            }
        }

        /// <summary>
        /// ObjectWriter has no fields, so this one instance serves every Save call.
        /// </summary>
        private readonly ObjectWriter _objectWriter = new ObjectWriter();
    }
}

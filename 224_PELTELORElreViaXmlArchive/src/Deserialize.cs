using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.XmlArchive
{
  /// <summary>
  /// An object that reads objects from an XML document.
  /// </summary>
  /// <remarks>
  /// See the <see cref="XmlArchiveService"/> class for the format of the XML documents. Type names have already been converted to runtime types when this class is instantiated.
  /// </remarks>
  internal class ObjectReader
  {
    static readonly Type STRING_TYPE = typeof(string);
    static readonly Type OBJECT_TYPE = typeof(object);
    static readonly Type IOBJECT_TYPE = typeof(IObject);
    static readonly Type IARCHIVABLE_TYPE = typeof(IArchivable);
    static LDictionary<string, DeserializeTypeInfo> s_typeInfoTable = new LDictionary<string, DeserializeTypeInfo>();

    bool _bCompact;

    const string ARRAY = "Array";
    const string CONVERTER = "Converter";
    const string DICTIONARY = "Dictionary";
    const string DICTIONARY2 = "Dictionary2";
    const string ENTRY = "Entry";
    const string IOBJECT = "IObject";
    const string IARCHIVABLE = "IArchivable";
    const string KEY = "Key";
    const string LIST = "List";
    const string LIST2 = "List2";
    const string METHOD = "Method";
    const string NAME = "Name";
    const string NULL = "Null";
    const string SINGLE = "Single";
    const string TYPE = "Type";
    const string VALUE = "Value";

    /// <summary>
    /// Creates a new <see cref="ObjectReader"/> instance.
    /// </summary>
    /// <param name="bCompact">A flag determining whether a compact format is used.</param>
    public ObjectReader(bool bCompact)
    {
      _bCompact = bCompact;
    }

    /// <summary>
    /// Reads an object from an XML document.
    /// </summary>
    /// <param name="xmlReader">The XML document to read from.</param>
    /// <param name="targetInstance">The target instance if the document was read into an existing instance that implements IObject5.</param>
    /// <param name="targetInstanceNesting">The nesting of the list that the document contains if the document was read into an existing instance that implements IObject5.</param>
    /// <param name="bThrowIfTypeIsMissing">A flag determining whether an exception is thrown when a type cannot be resolved.</param>
    /// <param name="stName">Outputs the name of the read object.</param>
    /// <param name="bEnd">Outputs a flag determining whether the end of the XML document was reached.</param>
    /// <returns>The object read from the XML document.</returns>
    public object Read(XmlReader xmlReader, IArchivable targetInstance, byte[] targetInstanceNesting, bool bThrowIfTypeIsMissing, out string stName, out bool bEnd)
    {
      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      // Skips non-element nodes such as whitespace and end tags; the first element found decides
      // the kind of object read.
      while (xmlReader.Read())
      {
        if (xmlReader.NodeType == XmlNodeType.Element)
        {
          object obj;
          switch (xmlReader.Name)
          {
            case NULL:
              obj = ReadNullObject(xmlReader, out stName);
              break;
            case SINGLE:
              obj = ReadSingleObject(xmlReader, bThrowIfTypeIsMissing, out stName);
              break;
            case ARRAY:
              obj = ReadArrayObject(xmlReader, bThrowIfTypeIsMissing, out stName);
              break;
            case LIST:
              obj = ReadListObject(xmlReader, bThrowIfTypeIsMissing, out stName);
              break;
            case LIST2:
              obj = ReadListObject2(xmlReader, targetInstance, targetInstanceNesting, bThrowIfTypeIsMissing, out stName);
              break;
            case DICTIONARY:
              obj = ReadDictionaryObject(xmlReader, bThrowIfTypeIsMissing, out stName);
              break;
            case DICTIONARY2:
              obj = ReadDictionaryObject2(xmlReader, targetInstance, targetInstanceNesting, bThrowIfTypeIsMissing, out stName);
              break;
            default:
              // An unknown element name is a format error rather than something skipped.
              throw new XmlSchemaException(string.Empty);
          }
          bEnd = false;
          return obj;
        }
      }

      // Reaching the end of the reader without an element is how callers detect that a collection
      // has no more children.
      stName = null;
      bEnd = true;
      return null;
    }

    object ReadNullObject(XmlReader xmlReader, out string stName)
    {
      Debug.Assert(xmlReader != null);

      stName = xmlReader.GetAttribute(NAME);
      return null;
    }

    object ReadSingleObject(XmlReader xmlReader, bool bThrowIfTypeIsMissing, out string stName)
    {
      Debug.Assert(xmlReader != null);

      stName = xmlReader.GetAttribute(NAME);
      string stType = xmlReader.GetAttribute(TYPE);
      string stMethod = xmlReader.GetAttribute(METHOD);

      // Without a Type attribute nothing is consumed beyond the start tag, and the result is null.
      if (stType == null)
      {
        return null;
      }

      DeserializeTypeInfo typeInfo = GetTypeInfo(stType, bThrowIfTypeIsMissing);

      switch (stMethod)
      {
        case CONVERTER:
        // A missing Method attribute is treated as the converter format.
        case null:
          if (typeInfo != null && typeInfo.Type != null)
          {
            return ReadTypeConverterValue(xmlReader, typeInfo);
          }
          else
          {
            // The text is still consumed so that reading resumes after this element even when the
            // type could not be resolved.
            SkipTypeConverterValue(xmlReader);
            return null;
          }

        case IOBJECT:
        case IARCHIVABLE:
          if (typeInfo != null && typeInfo.Type != null)
          {
            return ReadIArchivableValue(xmlReader, typeInfo, bThrowIfTypeIsMissing);
          }
          else
          {
            SkipIArchivableValue(xmlReader, bThrowIfTypeIsMissing);
            return null;
          }

        default:
          // Any other Method value is rejected as a format error.
          throw new XmlSchemaException(string.Empty);
      }
    }

    object ReadArrayObject(XmlReader xmlReader, bool bThrowIfTypeIsMissing, out string stName)
    {
      Debug.Assert(xmlReader != null);

      stName = xmlReader.GetAttribute(NAME);
      string stType = xmlReader.GetAttribute(TYPE);

      if (stType == null)
      {
        return null;
      }

      DeserializeTypeInfo typeInfo = GetTypeInfo(stType, bThrowIfTypeIsMissing);
      Array array;
      if (_bCompact && typeInfo != null && typeInfo.Type != null && typeInfo.Type.IsPrimitive)
      {
        // Compact form stores a primitive array as one base64 block; element count is the byte
        // length divided by the element size, so 12 bytes of int data give 3 elements. Any
        // trailing partial element is not copied into the array.
        byte[] data = Convert.FromBase64String(xmlReader.ReadString());
        array = Array.CreateInstance(typeInfo.Type, data.Length / Buffer.ByteLength(Array.CreateInstance(typeInfo.Type, 1)));
        // BlockCopy works on primitive arrays only, which the IsPrimitive check guarantees here.
        Buffer.BlockCopy(data, 0, array, 0, data.Length);
      }
      else
      {
        if (typeInfo != null && typeInfo.Type != null)
        {
          IList list = new LList<object>();
          using (XmlReader subReader = xmlReader.ReadSubtree())
          {
            // Moves the subreader onto the Array element itself so that the nested Read calls
            // start from its children.
            subReader.Read();
            while (true)
            {
              string stDummyName;
              bool bDummyEnd;
              // Each child element is read as a full archived object; the end flag, not a null
              // result, marks the last child, since null is a valid element.
              object obj = Read(subReader, null, null, bThrowIfTypeIsMissing, out stDummyName, out bDummyEnd);
              if (bDummyEnd)
              {
                break;
              }
              list.Add(obj);
            }
          }
          // Elements are first collected untyped because the count is unknown until the subtree
          // ends; CopyTo then fails if an element does not match the resolved element type.
          array = Array.CreateInstance(typeInfo.Type, list.Count);
          list.CopyTo(array, 0);
        }
        else
        {
          array = null;
          // Closing the subtree moves the reader past the whole element so the caller continues
          // with the next sibling.
          xmlReader.ReadSubtree().Close();
        }
      }
      return array;
    }

    object ReadListObject(XmlReader xmlReader, bool bThrowIfTypeIsMissing, out string stName)
    {
      Debug.Assert(xmlReader != null);

      stName = xmlReader.GetAttribute(NAME);
      string stType = xmlReader.GetAttribute(TYPE);

      if (stType == null)
      {
        return null;
      }

      DeserializeTypeInfo typeInfo = GetTypeInfo(stType, bThrowIfTypeIsMissing);
      if (typeInfo != null && typeInfo.Type != null)
      {
        // The stored type must have a public parameterless constructor and implement IList,
        // otherwise creation or the cast throws.
        IList list = (IList)Activator.CreateInstance(typeInfo.Type);
        using (XmlReader subReader = xmlReader.ReadSubtree())
        {
          subReader.Read();
          while (true)
          {
            string stDummyName;
            bool bDummyEnd;
            object obj = Read(subReader, null, null, bThrowIfTypeIsMissing, out stDummyName, out bDummyEnd);
            if (bDummyEnd)
            {
              break;
            }
            list.Add(obj);
          }
        }
        return list;
      }
      else
      {
        xmlReader.ReadSubtree().Close();
        return null;
      }
    }

    /// <summary>
    /// Reads an object of type <see cref="IList"/> from an XML document.
    /// </summary>
    /// <param name="xmlReader">The XML document to read from.</param>
    /// <param name="targetInstance">The target instance if the document was read into an existing instance that implements IObject5.</param>
    /// <param name="targetInstanceNesting">The nesting of the list that the document contains if the document was read into an existing instance that implements IObject5.</param>
    /// <param name="throwIfTypeIsMissing">A flag determining whether an exception is thrown when a type cannot be resolved.</param>
    /// <param name="name">Outputs the name of the read object.</param>
    /// <returns>The object read from the XML document.</returns>
    object ReadListObject2(XmlReader xmlReader, IArchivable targetInstance, byte[] targetInstanceNesting, bool throwIfTypeIsMissing, out string name)
    {
      Debug.Assert(xmlReader != null);

      name = xmlReader.GetAttribute(NAME);

      IList list = null;
      // The collection instance comes from the target object, so it can be null; children are then
      // still read so the reader stays in step, but are dropped.
      if (targetInstance is IArchivable5)
      {
        list = ((IArchivable5)targetInstance).CreateSerializableValue(name, targetInstanceNesting, null) as IList;
      }
      using (XmlReader subReader = xmlReader.ReadSubtree())
      {
        subReader.Read();
        while (true)
        {
          string dummyName;
          bool dummyEnd;
          // Each element's nesting is the parent's path with 0 appended, so a list inside a list
          // reaches the target as path 0,0.
          object obj = Read(subReader, targetInstance, Add(targetInstanceNesting, 0), throwIfTypeIsMissing, out dummyName, out dummyEnd);
          if (dummyEnd)
          {
            break;
          }
          if (list != null)
          {
            list.Add(obj);
          }
        }
      }

      return list;
    }

    object ReadDictionaryObject(XmlReader xmlReader, bool bThrowIfTypeIsMissing, out string stName)
    {
      Debug.Assert(xmlReader != null);

      stName = xmlReader.GetAttribute(NAME);
      string stType = xmlReader.GetAttribute(TYPE);

      if (stType == null)
      {
        return null;
      }

      DeserializeTypeInfo typeInfo = GetTypeInfo(stType, bThrowIfTypeIsMissing);
      if (typeInfo != null && typeInfo.Type != null)
      {
        // The stored type must have a public parameterless constructor and implement IDictionary.
        IDictionary dictionary = (IDictionary)Activator.CreateInstance(typeInfo.Type);
        using (XmlReader subReader = xmlReader.ReadSubtree())
        {
          subReader.Read();
          while (true)
          {
            string stDummyName;
            bool bEnd = false;
            // Advances to the next Entry element; running out of nodes here is the normal end of
            // the dictionary.
            while (true)
            {
              if (!subReader.Read())
              {
                bEnd = true;
                break;
              }
              if (subReader.NodeType == XmlNodeType.Element)
              {
                break;
              }
            }
            if (bEnd)
            {
              break;
            }

            if (subReader.Name != ENTRY)
            {
              throw new XmlSchemaException(string.Empty);
            }

            // Inside an Entry a Key and then a Value element are required in that order; anything
            // missing is a format error.
            while (true)
            {
              if (!subReader.Read())
              {
                throw new XmlSchemaException(string.Empty);
              }
              if (subReader.NodeType == XmlNodeType.Element)
              {
                break;
              }
            }

            if (subReader.Name != KEY)
            {
              throw new XmlSchemaException(string.Empty);
            }

            object key = Read(subReader, null, null, bThrowIfTypeIsMissing, out stDummyName, out bEnd);
            if (bEnd)
            {
              throw new XmlSchemaException(string.Empty);
            }

            while (true)
            {
              if (!subReader.Read())
              {
                throw new XmlSchemaException(string.Empty);
              }
              if (subReader.NodeType == XmlNodeType.Element)
              {
                break;
              }
            }

            if (subReader.Name != VALUE)
            {
              throw new XmlSchemaException(string.Empty);
            }

            object value = Read(subReader, null, null, bThrowIfTypeIsMissing, out stDummyName, out bEnd);
            if (bEnd)
            {
              throw new XmlSchemaException(string.Empty);
            }

            // Entries whose key reads as null are skipped, since IDictionary does not accept a
            // null key.
            if (key != null)
            {
              dictionary[key] = value;
            }
          }
        }
        return dictionary;
      }
      else
      {
        xmlReader.ReadSubtree().Close();
        return null;
      }
    }

    /// <summary>
    /// Reads an object of type <see cref="IDictionary"/> from an XML document.
    /// </summary>
    /// <param name="xmlReader">The XML document to read from.</param>
    /// <param name="targetInstance">The target instance if the document was read into an existing instance that implements IObject5.</param>
    /// <param name="targetInstanceNesting">The nesting of the list that the document contains if the document was read into an existing instance that implements IObject5.</param>
    /// <param name="throwIfTypeIsMissing">A flag determining whether an exception is thrown when a type cannot be resolved.</param>
    /// <param name="name">Outputs the name of the read object.</param>
    /// <returns>The object read from the XML document.</returns>
    object ReadDictionaryObject2(XmlReader xmlReader, IArchivable targetInstance, byte[] targetInstanceNesting, bool throwIfTypeIsMissing, out string name)
    {
      Debug.Assert(xmlReader != null);

      name = xmlReader.GetAttribute(NAME);

      IDictionary dictionary = null;
      if (targetInstance is IArchivable5)
      {
        dictionary = ((IArchivable5)targetInstance).CreateSerializableValue(name, targetInstanceNesting, null) as IDictionary;
      }
      using (XmlReader subReader = xmlReader.ReadSubtree())
      {
        subReader.Read();
        while (true)
        {
          string dummyName;
          bool dummyEnd = false;
          while (true)
          {
            if (!subReader.Read())
            {
              dummyEnd = true;
              break;
            }
            if (subReader.NodeType == XmlNodeType.Element)
            {
              break;
            }
          }
          if (dummyEnd)
          {
            break;
          }

          if (subReader.Name != ENTRY)
          {
            throw new XmlSchemaException(string.Empty);
          }

          while (true)
          {
            if (!subReader.Read())
            {
              throw new XmlSchemaException(string.Empty);
            }
            if (subReader.NodeType == XmlNodeType.Element)
            {
              break;
            }
          }

          if (subReader.Name != KEY)
          {
            throw new XmlSchemaException(string.Empty);
          }

          // Keys get nesting suffix 0 and values suffix 1 so the target can tell the two parts of
          // an entry apart.
          object key = Read(subReader, targetInstance, Add(targetInstanceNesting, 0), throwIfTypeIsMissing, out dummyName, out dummyEnd);
          if (dummyEnd)
          {
            throw new XmlSchemaException(string.Empty);
          }

          while (true)
          {
            if (!subReader.Read())
            {
              throw new XmlSchemaException(string.Empty);
            }
            if (subReader.NodeType == XmlNodeType.Element)
            {
              break;
            }
          }

          if (subReader.Name != VALUE)
          {
            throw new XmlSchemaException(string.Empty);
          }

          object value = Read(subReader, targetInstance, Add(targetInstanceNesting, 1), throwIfTypeIsMissing, out dummyName, out dummyEnd);
          if (dummyEnd)
          {
            throw new XmlSchemaException(string.Empty);
          }

          // Without a target-supplied dictionary, entries are read and discarded so the reader
          // remains positioned correctly. Entries whose key reads as null are skipped.
          if (dictionary != null && key != null)
          {
            dictionary[key] = value;
          }
        }
      }

      return dictionary;
    }

    object ReadTypeConverterValue(XmlReader xmlReader, DeserializeTypeInfo typeInfo)
    {
      Debug.Assert(xmlReader != null);
      Debug.Assert(typeInfo != null);

      TypeConverter converter = typeInfo.Converter;
      if (converter != null)
      {
        // Only converters that handle string in both directions are used; values are always parsed
        // with invariant culture.
        if (converter.CanConvertFrom(STRING_TYPE) && converter.CanConvertTo(STRING_TYPE))
        {
          return converter.ConvertFromInvariantString(xmlReader.ReadString());
        }
      }

      throw new XmlSchemaException(string.Empty);
    }

    void SkipTypeConverterValue(XmlReader xmlReader)
    {
      Debug.Assert(xmlReader != null);

      string dummyTypeValue = xmlReader.ReadString();
    }

    object ReadIArchivableValue(XmlReader xmlReader, DeserializeTypeInfo typeInfo, bool bThrowIfTypeIsMissing)
    {
      Debug.Assert(xmlReader != null);
      Debug.Assert(typeInfo != null);

      IArchivable archivable = null;
      try
      {
        // Instances are created through the type guid, not the runtime type; a failure is
        // swallowed unless missing types must throw, and the element is then skipped by the null
        // check below.
        archivable = APEnvironment.CreateArchivable(typeInfo.TypeGuid);
      }
      catch
      {
        if (bThrowIfTypeIsMissing)
        {
          throw;
        }
      }

      if (archivable != null)
      {
        using (XmlReader subReader = xmlReader.ReadSubtree())
        {
          subReader.Read();
          while (true)
          {
            string stName;
            bool bEnd;
            // The new object is passed as the target so nested List2 and Dictionary2 elements can
            // ask it for their collections.
            object obj = Read(subReader, archivable, null, bThrowIfTypeIsMissing, out stName, out bEnd);
            if (bEnd)
            {
              break;
            }
            // Each child element is applied to the object by its Name attribute.
            archivable.SetSerializableValue(stName, obj);
          }
        }

        // Runs once after all values have been set, never when creation failed.
        archivable.AfterDeserialize();
      }

      return archivable;
    }

    void SkipIArchivableValue(System.Xml.XmlReader xmlReader, bool bThrowIfTypeIsMissing)
    {
      Debug.Assert(xmlReader != null);

      xmlReader.ReadSubtree().Close();
    }

    /// <summary>
    /// Results are cached per type name for the lifetime of the process, including the
    /// bThrowIfTypeIsMissing choice made on first lookup.
    /// </summary>
    static DeserializeTypeInfo GetTypeInfo(string stType, bool bThrowIfTypeIsMissing)
    {
      Debug.Assert(stType != null);

      DeserializeTypeInfo typeInfo;
      s_typeInfoTable.TryGetValue(stType, out typeInfo);
      if (typeInfo == null)
      {
        typeInfo = new DeserializeTypeInfo(stType, bThrowIfTypeIsMissing);
        s_typeInfoTable[stType] = typeInfo;
      }
      return typeInfo;
    }

    /// <summary>
    /// Returns a new array rather than changing the input, so sibling elements never share one
    /// nesting path; a null path becomes a one-element path.
    /// </summary>
    static byte[] Add(byte[] arr, byte val)
    {
      if (arr == null)
        return new byte[] { val };
      byte[] newArr = new byte[arr.Length + 1];
      Array.Copy(arr, newArr, arr.Length);
      newArr[arr.Length] = val;
      return newArr;
    }
  }

  /// <summary>
  /// An object that contains information about serialization of a type.
  /// </summary>
  internal class SerializeTypeInfo
  {
    static LDictionary<Type, string> s_typeToName = new LDictionary<Type, string>();
    static LDictionary<Type, TypeConverter> s_typeToConverter = new LDictionary<Type, TypeConverter>();

    static readonly LDictionary<Type, string> BUILTIN_TYPES = new LDictionary<Type, string>();
    static readonly System.Reflection.Assembly CORLIB_ASSEMBLY = typeof(string).Assembly;
    static readonly Type IARCHIVABLE_TYPE = typeof(IArchivable);
    static readonly Type TYPEGUIDATTRIBUTE_TYPE = typeof(TypeGuidAttribute);
    static readonly Type STORAGEVERSIONATTRIBUTE_TYPE = typeof(StorageVersionAttribute);
    static readonly Type STRING_TYPE = typeof(string);

    string _stName;
    TypeConverter _converter;
    StorageVersionAttribute _storageVersionAttribute;

    static SerializeTypeInfo()
    {
      BUILTIN_TYPES[typeof(bool)] = "bool";
      BUILTIN_TYPES[typeof(byte)] = "byte";
      BUILTIN_TYPES[typeof(sbyte)] = "sbyte";
      BUILTIN_TYPES[typeof(char)] = "char";
      BUILTIN_TYPES[typeof(decimal)] = "decimal";
      BUILTIN_TYPES[typeof(double)] = "double";
      BUILTIN_TYPES[typeof(float)] = "float";
      BUILTIN_TYPES[typeof(int)] = "int";
      BUILTIN_TYPES[typeof(uint)] = "uint";
      BUILTIN_TYPES[typeof(long)] = "long";
      BUILTIN_TYPES[typeof(ulong)] = "ulong";
      BUILTIN_TYPES[typeof(short)] = "short";
      BUILTIN_TYPES[typeof(ushort)] = "ushort";
      BUILTIN_TYPES[typeof(string)] = "string";
      BUILTIN_TYPES[typeof(object)] = "object";
    }

    ///<summary>
    /// Creates a new <see cref="SerializeTypeInfo"/> instance.
    /// </summary>
    ///<param name="type">The type for which to collect information. May not be null.</param>
    public SerializeTypeInfo(Type type)
    {
      if (type == null)
      {
        throw new ArgumentNullException("type");
      }

      Fill(type, out _stName, out _converter, out _storageVersionAttribute);
    }

    /// <summary>
    /// Gets the serialized name of the type.
    /// </summary>
    public string Name
    {
      get { return _stName; }
    }

    /// <summary>
    /// Gets the type converter of the type.
    /// </summary>
    public TypeConverter Converter
    {
      get { return _converter; }
    }


    /// <summary>
    /// Gets the storage version attribute of the type.
    /// </summary>
    public StorageVersionAttribute StorageVersionAttribute
    {
      get { return _storageVersionAttribute; }
    }

    static void Fill(Type type, out string stName, out TypeConverter converter, out StorageVersionAttribute storageVersionAttribute)
    {
      Debug.Assert(type != null);

      // The storage version is looked up on every call, whether or not the name is cached.
      storageVersionAttribute = null;
      if (!s_typeToName.TryGetValue(type, out stName))
      {
        // Naming order: built-in alias, then full name for core library types, otherwise the
        // braced guid from TypeGuidAttribute; a type with none of these cannot be archived.
        if (BUILTIN_TYPES.ContainsKey(type))
        {
          stName = BUILTIN_TYPES[type];
        }
        else if (type.Assembly == CORLIB_ASSEMBLY)
        {
          stName = type.FullName;
        }
        else
        {
          //
          // Tag types from other assemblies with TypeGuidAttribute
          //
          object[] tagAttributes = type.GetCustomAttributes(TYPEGUIDATTRIBUTE_TYPE, true);
          if (tagAttributes != null && tagAttributes.Length > 0 && tagAttributes[0] is TypeGuidAttribute)
          {
            // The "B" format gives the braced guid form, which the reader recognises by its
            // leading and trailing braces.
            stName = ((TypeGuidAttribute)tagAttributes[0]).Guid.ToString("B");
          }
          else
          {
            throw new ObjectNotSerializableException(type);
          }
        }
        s_typeToName[type] = stName;
      }

      if (!BUILTIN_TYPES.ContainsKey(type) && type.Assembly != CORLIB_ASSEMBLY)
      {
        object[] versionAttributes = type.GetCustomAttributes(STORAGEVERSIONATTRIBUTE_TYPE, true);
        if (versionAttributes != null && versionAttributes.Length > 0 && versionAttributes[0] is StorageVersionAttribute)
        {
          storageVersionAttribute = (StorageVersionAttribute)versionAttributes[0];
        }
      }

      if (!s_typeToConverter.TryGetValue(type, out converter))
      {
        converter = TypeDescriptor.GetConverter(type);
        // Converters not handling string both ways are reported as null and are not cached, so
        // they are fetched again on each call.
        if ((converter != null)
          && converter.CanConvertFrom(STRING_TYPE)
          && converter.CanConvertTo(STRING_TYPE))
        {
          s_typeToConverter[type] = converter;
        }
        else
        {
          converter = null;
        }
      }
    }
  }

  /// <summary>
  /// Maps an archived type name back to a runtime type, a type guid and a string converter.
  /// </summary>
  internal class DeserializeTypeInfo
  {
    static LDictionary<string, Type> s_nameToType = new LDictionary<string, Type>();
    static LDictionary<Type, TypeConverter> s_typeToConverter = new LDictionary<Type, TypeConverter>();

    static readonly LDictionary<string, Type> BUILTIN_TYPES = new LDictionary<string, Type>();
    static readonly Type STRING_TYPE = typeof(string);

    Type _type;
    Guid _typeGuid;
    TypeConverter _converter;

    static DeserializeTypeInfo()
    {
      BUILTIN_TYPES["bool"] = typeof(bool);
      BUILTIN_TYPES["byte"] = typeof(byte);
      BUILTIN_TYPES["sbyte"] = typeof(sbyte);
      BUILTIN_TYPES["char"] = typeof(char);
      BUILTIN_TYPES["decimal"] = typeof(decimal);
      BUILTIN_TYPES["double"] = typeof(double);
      BUILTIN_TYPES["float"] = typeof(float);
      BUILTIN_TYPES["int"] = typeof(int);
      BUILTIN_TYPES["uint"] = typeof(uint);
      BUILTIN_TYPES["long"] = typeof(long);
      BUILTIN_TYPES["ulong"] = typeof(ulong);
      BUILTIN_TYPES["short"] = typeof(short);
      BUILTIN_TYPES["ushort"] = typeof(ushort);
      BUILTIN_TYPES["string"] = typeof(string);
      BUILTIN_TYPES["object"] = typeof(object);
    }

    /// <summary>
    /// Creates a new <see cref="DeserializeTypeInfo"/> instance.
    /// </summary>
    /// <param name="stName">The type for which to collect information. May not be null.</param>
    /// <param name="bThrowIfTypeIsMissing">A flag determining whether an exception is thrown when a type cannot be resolved.</param>
    public DeserializeTypeInfo(string stName, bool bThrowIfTypeIsMissing)
    {
      if (stName == null)
      {
        throw new ArgumentNullException("stName");
      }

      Fill(stName, bThrowIfTypeIsMissing, out _type, out _typeGuid, out _converter);
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    public Type Type
    {
      get { return _type; }
    }

    /// <summary>
    /// Gets the guid of the type.
    /// </summary>
    public Guid TypeGuid
    {
      get { return _typeGuid; }
    }

    /// <summary>
    /// Gets the type converter of the type.
    /// </summary>
    public TypeConverter Converter
    {
      get { return _converter; }
    }

    static void Fill(string stName, bool bThrowIfTypeIsMissing, out Type type, out Guid typeGuid, out TypeConverter converter)
    {
      Debug.Assert(stName != null);

      // Only core library names are cached here; guid names are resolved again on every call and
      // are the only ones that set TypeGuid.
      if (s_nameToType.ContainsKey(stName))
      {
        type = s_nameToType[stName];
        typeGuid = Guid.Empty;
      }
      else if (BUILTIN_TYPES.ContainsKey(stName))
      {
        type = BUILTIN_TYPES[stName];
        typeGuid = Guid.Empty;
      }
      else if (stName.StartsWith("{") && stName.EndsWith("}"))
      {
        typeGuid = new Guid(stName);
        try
        {
          type = APEnvironment.GetType(typeGuid);
        }
        catch
        {
          if (bThrowIfTypeIsMissing)
          {
            throw;
          }
          type = null;
        }
      }
      else
      {
        try
        {
          // Plain names are resolved only against the core library, and a failure is cached as
          // null so it is not retried.
          type = STRING_TYPE.Assembly.GetType(stName, true);
        }
        catch
        {
          type = null;
        }
        typeGuid = Guid.Empty;
        s_nameToType[stName] = type;
      }

      if (type != null)
      {
        if (!s_typeToConverter.TryGetValue(type, out converter))
        {
          converter = TypeDescriptor.GetConverter(type);
          if (converter != null && converter.CanConvertFrom(STRING_TYPE) && converter.CanConvertTo(STRING_TYPE))
          {
            s_typeToConverter[type] = converter;
          }
          else
          {
            converter = null;
          }
        }
      }
      else
      {
        converter = null;
      }
    }
  }
}

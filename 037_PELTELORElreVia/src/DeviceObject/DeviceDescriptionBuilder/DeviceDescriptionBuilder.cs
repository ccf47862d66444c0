/*
 * Top-level builder of a device description document. The constructor creates the shared
 * BuilderContext and lays out the root with its schema attributes and the Types, ParameterFilter,
 * Strings, Files and Device sections, in that order. Factory methods return builders for types,
 * string and file references, parameter filters, devices and module devices, all working on that
 * one context. Range and array types are written directly into Types and registered in the
 * context's type names. Each namespace may be set once. BuildDeviceDescription fills in missing
 * namespace attributes, writes the tree as indented UTF-8 XML, passes it through XmlSerializer and
 * falls back to the raw bytes on any failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;
using DevDesc = PELTELOR.ElreVia.DeviceObject.DevDesc;

/*
<?xml version="1.0" encoding="UTF-8" ?>
<DeviceDescription>
    <Types>
    </Types>
    <ParameterFilter>
    </ParameterFilter>
    <Strings>
    </Strings>
    <Files>
    </Files>
    <Device>
    </Device>
</DeviceDescription>
*/

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    [TypeGuid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}")]
    internal class DeviceDescriptionBuilder : BuilderBase
                                           , IBuilder7, IBuilder6, IBuilder5, IBuilder4, IBuilder3, IBuilder2, IBuilder
                                          
    {
        internal const string s_stComment = "created with ElreVia 3.x (http://www.elrevia.com) by DeviceDescriptionBuilder (ELREVIA)";
        internal const string s_stXmlns = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd";
        internal const string s_stXmlns_ts = "http://www.3s-software.com/schemas/TargetSettings-0.1.xsd";
        internal const string s_stXmlns_xsi = "http://www.w3.org/2001/XMLSchema-instance";
        internal const string s_stSchemalocation = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd " 
                                                 + "https://de.elrevia.com/fileadmin/data/schemas/DeviceDescription-1.0.xsd " 
                                                 + "http://www.3s-software.com/schemas/TargetSettings-0.1.xsd " 
                                                 + "https://de.elrevia.com/fileadmin/data/schemas/TargetSettings-0.1.xsd";
        /// <summary>
        /// Encoding of the intermediate XML written by BuildDeviceDescription.
        /// </summary>
        internal static readonly Encoding s_encoding = Encoding.UTF8;

        /// <summary>
        /// Each flag records that the matching Set...Namespace call has run, which makes a second
        /// call throw.
        /// </summary>
        private bool _bStringsNamespace = false;
        private bool _bTypesNamespace = false;
        private bool _bFilesNamespace = false;

        /// <summary>
        /// The section order is fixed here once. Later additions go into these section nodes, and
        /// elements appended to the root afterwards, such as the plugin version entries, follow
        /// Device.
        /// </summary>
        public DeviceDescriptionBuilder()
            : base(new BuilderContext())
        {
            NodeBuilder xmlDeviceDescription = _context.DeviceDescription;
            xmlDeviceDescription.AddStringAttribute("xmlns", s_stXmlns);
            xmlDeviceDescription.AddStringAttribute("xmlns:ts", s_stXmlns_ts);
            xmlDeviceDescription.AddStringAttribute("xmlns:xsi", s_stXmlns_xsi);
            xmlDeviceDescription.AddStringAttribute("xsi:schemaLocation", s_stSchemalocation);

            xmlDeviceDescription.AppendChild(_context.Types);
            xmlDeviceDescription.AppendChild(_context.ParameterFilter);
            xmlDeviceDescription.AppendChild(_context.Strings);
            xmlDeviceDescription.AppendChild(_context.Files);
            xmlDeviceDescription.AppendChild(_context.Device);
        }

        /// <summary>
        /// Null and empty text both throw ArgumentNullException, and only one call per builder is
        /// allowed. If Strings already has a namespace attribute, for example after
        /// BuildDeviceDescription filled it from the context, neither the context nor the attribute
        /// changes. The flag is still set, so a second call throws.
        /// </summary>
        public void SetStringsNamespace(string stNamespace)
        {
            if ((stNamespace == null) || (stNamespace == ""))
            {
                throw new ArgumentNullException("stNamespace");
            }

            if(!_bStringsNamespace)
            {
                if((_context.Strings.GetAttribute("namespace") == null))
                {
                    _context.StringNamespace = stNamespace;
                    _context.Strings.AddStringAttribute("namespace", stNamespace);
                }

                _bStringsNamespace = true;
            }
            else
            {
                throw new ArgumentException("StringNamespace is already set");
            }
        }
        /// <summary>
        /// Same rules as SetStringsNamespace, applied to the Types section and the context's
        /// TypeNamespace.
        /// </summary>
        public void SetTypesNamespace(string stNamespace)
        {
            if ((stNamespace == null) || (stNamespace == ""))
            {
                throw new ArgumentNullException("stNamespace");
            }

            if (!_bTypesNamespace)
            {
                if ((_context.Types.GetAttribute("namespace") == null))
                {
                    _context.TypeNamespace = stNamespace;
                    _context.Types.AddStringAttribute("namespace", stNamespace);
                }

                _bTypesNamespace = true;
            }
            else
            {
                throw new ArgumentException("TypeNamespace is already set");
            }
        }
        /// <summary>
        /// Same rules, applied to the Files section and FileNamespace.
        /// </summary>
        public void SetFilesNamespace(string stNamespace)
        {
            if ((stNamespace == null) || (stNamespace == ""))
            {
                throw new ArgumentNullException("stNamespace");
            }

            if (!_bFilesNamespace)
            {
                if (_context.Files.GetAttribute("namespace") == null)
                {
                    _context.FileNamespace = stNamespace;
                    _context.Files.AddStringAttribute("namespace", stNamespace);
                }

                _bFilesNamespace = true;
            }
            else
            {
                throw new ArgumentException("FilesNamespace is already set");
            }
        }

        public IBuilderStructType AddStructType(string stName)
        {
            return new StructTypeBuilder(_context, stName);
        }

        public IBuilderValueType CreateValueType(string stType)
        {
            return new ValueTypeBuilder(_context, stType);
        }

        public IBuilderEnumType AddEnumType(string stName, string stBaseType)
        {
            return new EnumTypeBuilder(_context, stName, stBaseType);
        }

        /// <summary>
        /// Passes the arguments to the StringRefBuilder constructor on the shared context; this
        /// method adds no node itself.
        /// </summary>
        public IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return new StringRefBuilder(_context, stLanguage, stIdentifier, stValue);
        }
        public IBuilderParameterFilter AddParameterFilter(string stName)
        {
            return new ParameterFilterBuilder(_context, stName);
        }

        /// <summary>
        /// The two-argument overload passes false for bHideInCatalogue.
        /// </summary>
        public IBuilderDevice CreateDevice(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(_context, false, deviceIdentification, deviceInfo);
        }
        public IBuilderDevice CreateDevice(bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(_context, bHideInCatalogue, deviceIdentification, deviceInfo);
        }

        public IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo deviceInfo)
        {
            return new ModuleDeviceBuilder(_context, stModuleId, deviceInfo);
        }

        public IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType)
        {
            return new BitfieldTypeBuilder(_context, stName, stBaseType);
        }

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon)
        {
            return new DeviceInfoBuilder(_context, name, description, vendor, stOrderNumber, image, icon);
        }

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description,
                                                   IBuilderStringRef vendor, string stOrderNumber,
                                                   IBuilderFileRef image, IBuilderFileRef icon,  
                                                   IBuilderStringRef defaultInstanceName)
        {
            return new DeviceInfoBuilder(_context, name, description, vendor, stOrderNumber, image, icon, defaultInstanceName);
        }


        /// <summary>
        /// Every argument must be non-empty text, otherwise ArgumentNullException, which is thrown
        /// for "" as well. stName must not already be in the context's TypeNames. Min, Max and
        /// Default are written as given, without comparing them.
        /// </summary>
        public void AddRangeType(string stName, string stBaseType, string stMin, string stMax, string stDefault)
        {
            if ((stName == null) || (stName == ""))
            {
                throw new ArgumentNullException("stName");
            }
            if (((stBaseType == null) || (stBaseType == "")))
            {
                throw new ArgumentNullException("stBaseType");
            }
            if ((stMin == null) || (stMin == ""))
            {
                throw new ArgumentNullException("stMin");
            }
            if ((stMax == null) || (stMax == ""))
            {
                throw new ArgumentNullException("stMax");
            }
            if ((stDefault == null) || (stDefault == ""))
            {
                throw new ArgumentNullException("stDefault");
            }

            if (_context.TypeNames.ContainsKey(stName))
            {
                throw new ArgumentException("stName has to be unique according stTypeNamespace");
            }

            /*
            <RangeType name="SomeRange" basetype="UINT32">
              <Min>0</Min>
              <Max>15</Max>
              <Default>15</Default>
            </RangeType>
            */
            NodeBuilder xmlRangeType = new NodeBuilder("RangeType");
            xmlRangeType.AddStringAttribute("name", stName);
            xmlRangeType.AddStringAttribute("basetype", stBaseType);
            xmlRangeType.AppendChild("Min", stMin);
            xmlRangeType.AppendChild("Max", stMax);
            xmlRangeType.AppendChild("Default", stDefault);

            _context.Types.AppendChild(xmlRangeType);

            // Registering the name after the node is appended means a call rejected earlier leaves
            // nothing behind. Later AddRangeType, AddArrayType, ContainsTypeName and
            // GetNewUniqueTypeName calls see the name; the stored value is null.
            _context.TypeNames.Add(stName, null);
        }

        public IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
        {
            return new DeviceIdentificationBuilder(_context, nType, stId, stVersion);
        }

        public IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName)
        {
            return new FileRefBuilder(_context, stLanguage, stFileRefType, stIdentifier, stFileName);
        }


        /// <summary>
        /// Changes the tree before writing: Types, Strings or Files without a namespace attribute
        /// receive the context's current namespace. Later Set...Namespace calls then leave that
        /// attribute as it is.
        /// </summary>
        public void BuildDeviceDescription(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if ((_context.Types.GetAttribute("namespace") == null))
            {
                _context.Types.AddStringAttribute("namespace", _context.TypeNamespace);
            }
            if ((_context.Strings.GetAttribute("namespace") == null))
            {
                _context.Strings.AddStringAttribute("namespace", _context.StringNamespace);
            }
            if ((_context.Files.GetAttribute("namespace") == null))
            {
                _context.Files.AddStringAttribute("namespace", _context.FileNamespace);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // The document is first written to memory so XmlSerializer can read it back.
                // WriteStartDocument(false) declares standalone="no", and the fixed comment and
                // the dumped tree follow.
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(ms, s_encoding);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                xmlTextWriter.WriteStartDocument(false);
                xmlTextWriter.WriteComment(s_stComment);
                _context.DeviceDescription.Dump(xmlTextWriter);
                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Flush();
                // Rewound so the deserializer reads from the start.
                ms.Position = 0;

                //Compulsory write generated XML file via XMLSerializer
                XmlSerializer serializer = new XmlSerializer(typeof(DevDesc.DeviceDescription));
                // Round trip through DevDesc.DeviceDescription: the output is what XmlSerializer
                // writes for the deserialized object, with VersionComment set to a new comment
                // node carrying the same text.
                try
                {
                    DevDesc.DeviceDescription device = serializer.Deserialize(ms) as DevDesc.DeviceDescription;
                    device.VersionComment = (new XmlDocument()).CreateComment(s_stComment);
                    serializer.Serialize(stream, device);
                }
                catch
                {
                    // Any exception, including a null result of the cast, ends up here. The memory
                    // is rewound and the handwritten XML is copied to the caller's stream instead.
                    ms.Position = 0;
                    ms.CopyTo(stream);
                }
            }
        }

        #region IBuilder5

        /// <summary>
        /// Same builders as CreateDevice and AddModuleDevice, returned through the IBuilder5
        /// interfaces.
        /// </summary>
        public IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(_context, false, deviceIdentification, deviceInfo);
        }
        public IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(_context, bHideInCatalogue, deviceIdentification, deviceInfo);
        }
        public IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, IBuilderDeviceInfo deviceInfo)
        {
            return new ModuleDeviceBuilder(_context, stModuleId, deviceInfo);
        }

        /// <summary>
        /// The two shorter overloads pass null for the missing prefix or suffix.
        /// </summary>
        public string GetNewUniqueTypeName()
        {
            return GetNewUniqueTypeName(null, null);
        }
        public string GetNewUniqueTypeName(string stPraefix)
        {
            return GetNewUniqueTypeName(stPraefix, null);
        }
        /// <summary>
        /// Tries prefix + number + suffix, counting up from 100, and returns the first name not in
        /// TypeNames; a null or empty prefix or suffix is left out. Example: prefix "T" and suffix
        /// "_x" with "T100_x" taken gives "T101_x". The name is not registered, so calling again
        /// before a type is added returns the same name.
        /// </summary>
        public string GetNewUniqueTypeName(string stPraefix, string stSufix)
        {
            LStringBuilder sb = new LStringBuilder();
            int i = 100;
            bool bBreak = true;
            while (bBreak)
            {
                sb.Length = 0;
                if ((stPraefix != null) && (stPraefix != ""))
                {
                    sb.Append(stPraefix);
                }
                sb.Append(i.ToString());
                if ((stSufix != null) && (stSufix != ""))
                {
                    sb.Append(stSufix);
                }

                // bBreak stays true, and the loop goes on, while the candidate is already taken.
                bBreak = ContainsTypeName(sb.ToString());

                i++;
            }

            return sb.ToString();
        }
        public bool ContainsTypeName(string stName)
        {
            return _context.TypeNames.ContainsKey(stName);
        }

        /// <summary>
        /// Unused dimensions get lower 0 and upper -1. Their lower border exceeds the upper one, so
        /// the full overload writes no element for them.
        /// </summary>
        public void AddArrayType(string stName, string stBaseType, int iLowerBorder, int iUpperBorder)
        {
            AddArrayType(stName, stBaseType, iLowerBorder, iUpperBorder, 0, -1, 0, -1);
        }
        public void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond)
        {
            AddArrayType(stName, stBaseType, iLowerBorderFirst, iUpperBorderFirst, iLowerBorderSecond, iUpperBorderSecond, 0, -1);
        }

        /// <summary>
        /// Name and base type get the same checks and registration as in AddRangeType. A dimension
        /// is written only when its lower border is at most its upper border, and each dimension is
        /// judged on its own. For example (0, 9, 0, -1, 0, 2) yields FirstDimension 0..9 and
        /// ThirdDimension 0..2 with no SecondDimension. Equal borders give a one-element dimension.
        /// </summary>
        public void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond, int iLowerBorderThird, int iUpperBorderThird)
        {
            if ((stName == null) || (stName == ""))
            {
                throw new ArgumentNullException("stName");
            }
            if ((stBaseType == null) || (stBaseType == ""))
            {
                throw new ArgumentNullException("stBaseType");
            }
            if (_context.TypeNames.ContainsKey(stName))
            {
                throw new ArgumentException("stName has to be unique according stTypeNamespace");
            }

            /*
            <ArrayType name="SawArrayType" basetype="UINT16">
                <FirstDimension>
                    <LowerBorder>0</LowerBorder>
                    <UpperBorder>9</UpperBorder>
                </FirstDimension>
                <SecondDimension>
                    <LowerBorder>0</LowerBorder>
                    <UpperBorder>4</UpperBorder>
                </SecondDimension>
                <ThirdDimension>
                    <LowerBorder>0</LowerBorder>
                    <UpperBorder>2</UpperBorder>
                </ThirdDimension>
            </ArrayType>
            */
            NodeBuilder xmlArrayType = new NodeBuilder("ArrayType");
            xmlArrayType.AddStringAttribute("name", stName);
            xmlArrayType.AddStringAttribute("basetype", stBaseType);

            if (iLowerBorderFirst <= iUpperBorderFirst)
            {
                NodeBuilder xmlFirstDimension = xmlArrayType.AppendChild("FirstDimension");
                xmlFirstDimension.AppendChild("LowerBorder", iLowerBorderFirst.ToString());
                xmlFirstDimension.AppendChild("UpperBorder", iUpperBorderFirst.ToString());
            }
            if (iLowerBorderSecond <= iUpperBorderSecond)
            {
                NodeBuilder xmlSecondDimension = xmlArrayType.AppendChild("SecondDimension");
                xmlSecondDimension.AppendChild("LowerBorder", iLowerBorderSecond.ToString());
                xmlSecondDimension.AppendChild("UpperBorder", iUpperBorderSecond.ToString());
            }
            if (iLowerBorderThird <= iUpperBorderThird)
            {
                NodeBuilder xmlThirdDimension = xmlArrayType.AppendChild("ThirdDimension");
                xmlThirdDimension.AppendChild("LowerBorder", iLowerBorderThird.ToString());
                xmlThirdDimension.AppendChild("UpperBorder", iUpperBorderThird.ToString());
            }

            _context.Types.AppendChild(xmlArrayType);

            _context.TypeNames.Add(stName, null);
        }
        #endregion

        #region IBuilder6

        /// <summary>
        /// Appended to the root after Device; each call adds another ImportPluginVersion element.
        /// </summary>
        public void SetImportPluginVersion(Version version)
        {
            NodeBuilder nb = new NodeBuilder("ImportPluginVersion", version.ToString());
            _context.DeviceDescription.AppendChild(nb);
        }

        #endregion

        #region IBuilder7

        /// <summary>
        /// Appended after Device like the import version; each call adds another element.
        /// </summary>
        public void SetExternalConverterPluginVersion(Version version)
        {
            NodeBuilder nb = new NodeBuilder("ExternalConverterPluginVersion", version.ToString());
            _context.DeviceDescription.AppendChild(nb);
        }

        /// <summary>
        /// Writes the same element name as SetExternalConverterPluginVersion, with empty text in
        /// place of a version.
        /// </summary>
        public void SetExternalConverterMissing()
        {
            NodeBuilder nb = new NodeBuilder("ExternalConverterPluginVersion", string.Empty);
            _context.DeviceDescription.AppendChild(nb);
        }

        #endregion
        
        /// <summary>
        /// Same ValueTypeBuilder as CreateValueType, returned through the newer interface.
        /// </summary>
        public IBuilderValueType2 CreateValueType2(string stType)
        {
            return new ValueTypeBuilder(_context, stType);
        }
    }
}

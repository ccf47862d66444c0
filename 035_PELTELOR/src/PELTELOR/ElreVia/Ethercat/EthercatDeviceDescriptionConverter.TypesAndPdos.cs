/*
 * Turns EtherCAT XML device description data into device description builder parameters and
 * decides whether imported descriptions need to be imported again. Nested static helpers normalise
 * type text: StdTypes builds "std:" array type strings, XmlStrToIecStrConv rewrites hex notation
 * into IEC "16#" form, and InOutType maps PDO data type names to IEC type names and bit sizes,
 * keeping sizes in a shared static dictionary. FillPdoStructs walks a set of Rx or Tx PDOs and
 * gives each one a section holding an optional exclude array, an entry and an info parameter per
 * entry, and a descriptor parameter. ReImport clears the builder list, records the device id and
 * reads the stream, while StartReImport and EndReImport set and reset a flag around that work.
 * CleanUp deletes the temporary files and the directory made by GetTempPath, then lets external
 * converters clean up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ApplicationService;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.ContribUtilities;

namespace PELTELOR.ElreVia.Ethercat
{
    using Convert = System.Convert;

    /// <summary>
    /// converter class
    /// </summary>
    public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
    {
        #region Static Members

        /// <summary>
        /// Helpers for type strings in the "std:" namespace used as builder value types.
        /// </summary>
        internal static class StdTypes
        {
            internal const string STD_PREFIX = "std:";
            internal const string StdTypeUint = "std:UINT";
            internal const string StdTypeArray = "std:ARRAY";

            /// <summary>
            /// Builds a zero-based array type whose upper bound is length minus one, so ("UINT", 3)
            /// gives "std:ARRAY[0..2] OF UINT". A length of 0 gives "[0..-1]". Negative lengths
            /// throw before any string is built.
            /// </summary>
            internal static string BuildArrayType(string stBaseType, int nLength)
            {
                if (nLength < 0)
                {
                    throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
                }

                return string.Format("{0}[0..{1}] OF {2}",
                    StdTypeArray,
                    nLength - 1,
                    stBaseType
                    );
            }
        }

		internal static class XmlStrToIecStrConv {
			/// <summary>
			/// Uppercases the text and keeps only what follows the last "X", prefixed with "16#".
			/// For example "#x1A00" and "0x1A00" both become "16#1A00". Text with no X, such as
			/// "8", comes back uppercased and otherwise unchanged.
			/// </summary>
			internal static string HexParseString(string s) {
				StringBuilder sb = new StringBuilder();
				int index;
				s = s.ToUpperInvariant();
				index = s.LastIndexOf("X");
				if (index >= 0)
				{
					s = s.Substring(index+1);
					sb.Append("16#");
					sb.Append(s);
					return sb.ToString();
				}
				else
					return s;
			}
		}


	    internal static partial class InOutType
	    {
		    /// <summary>
		    /// Checks an entry's declared size against the fixed width of its data type. If the
		    /// width is known and differs, the entry's sSize is overwritten with that width and
		    /// false is returned. For example, type "UINT" with size "#x8" parses to 8 against a
		    /// width of 16, so sSize becomes "16". A missing type or size, a size that does not
		    /// parse, or an unknown type leaves the entry unchanged and returns true.
		    /// </summary>
		    internal static bool CheckDataTypeLength(XMLPDOENTRY entry)
		     {
			    bool bOK = true;
			    if (!string.IsNullOrEmpty(entry.sDataType) && !string.IsNullOrEmpty(entry.sSize))
			    {            
				    IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				    string stSizeValue = XmlStrToIecStrConv.HexParseString(entry.sSize);
				    uint nSize;
                    uint nbitsize = 0;
				    // The hex-normalised size is parsed through the IEC converter. If parsing
				    // fails, the entry is not checked at all.
				    if (ConvertHelper.ConvertToUInt32(converter, stSizeValue, out nSize))
				    {
                        // here we have the size value
                        // we have to check for the size value in data type enum column
					    switch (entry.sDataType.ToUpperInvariant())
					    {
                            // Plain BIT takes its width from the declared size, so it can never
                            // mismatch.
                            case "BIT":
                                nbitsize = nSize;
                                break;
                            case "BOOLEAN":
                            case "BOOL":
                            case "BIT1":
                                nbitsize = 1;
                                break;
                            case "BIT2":
                                nbitsize = 2;
                                break;
                            case "BIT3":
                                nbitsize = 3;
                                break;
                            case "BIT4":
                                nbitsize = 4;
                                break;
                            case "BIT5":
                                nbitsize = 5;
                                break;
                            case "BIT6":
                                nbitsize = 6;
                                break;
                            case "BIT7":
                                nbitsize = 7;
                                break;
                            case "BYTE":
                            case "BIT8":
                            case "BITARR8":
                            case "SINT":
                            case "USINT":
                            case "INTEGER8":
                            case "UNSIGNED8":
                                nbitsize = 8;
                                break;
                            case "BITARR16":
                            case "INTEGER16":
                            case INT_TYPE:
                            case "UNSIGNED16":
                            case "UINT":
                                nbitsize = 16;
                                break;
                            case "INTEGER24":
                            case "INT24":
                            case "UNSIGNED24":
                            case "UINT24":
                                nbitsize = 24;
                                break;                            
                            case "BITARR32":
                            case "INTEGER32":
                            case "DINT":
                            case "UNSIGNED32":
                            case "UDINT":
                            case "REAL32":
                            case "REAL":
                                nbitsize = 32;
                                break;
                            case "INTEGER40":
                            case "INT40":
                            case "UNSIGNED40":
                            case "UINT40":
                                nbitsize = 40;
                                break;
                            case "INTEGER48":
                            case "INT48":
                            case "UNSIGNED48":
                            case "UINT48":
                                nbitsize = 48;
                                break;
                            case "INTEGER56":
                            case "INT56":
                            case "UNSIGNED56":
                            case "UINT56":
                                nbitsize = 56;
                                break;
                            case "INTEGER64":
                            case "LINT":
                            case "UNSIGNED64":
                            case "ULINT":
                            case "REAL64":
                            case "LREAL":
                                nbitsize = 64;
                                break;
                            // A width of 0 marks the type as unknown, and the comparison below
                            // then skips it.
                            default:
                                nbitsize = 0;
                                break;
                        }

					    // Only a known, nonzero width that differs from the parsed size counts as
					    // a mismatch.
					    if ((nSize != nbitsize) && (nbitsize > 0))
					    {
						    entry.sSize = nbitsize.ToString();
						    bOK = false;
					    }
				    }                
			    }
			    return bOK;
		    }

		    /// <summary>
		    /// Always bypasses the cache lookup, yet the overload below still stores the bit size
		    /// it computes.
		    /// </summary>
		    internal static string ConvertTypes(string stype)
		    {
			    int bitsize;
			    return ConvertTypes(stype, out bitsize, true);
		    }

		    /// <summary>
		    /// Maps a type name to an IEC target type and a bit size. It tries, in order: the size
		    /// cache (when noCache is false), a parse of the uppercased text as an IEC type
		    /// declaration, and then a table of names and aliases. On a cache hit only iBitSize is
		    /// filled in and the returned name is empty, so callers that use the cache must not
		    /// depend on the returned string. Every other path stores the bit size in _dictTypes
		    /// under the uppercased name.
		    /// </summary>
		    internal static string ConvertTypes(string stype, out int iBitSize, bool noCache = false)
		    {
			    string stTypeUpper = stype.ToUpperInvariant();

			    if (!noCache)
			    {
				    // _dictTypes is static, so sizes cached by one call are seen by every later
				    // call and every instance.
				    if (_dictTypes.TryGetValue(stTypeUpper, out iBitSize))
				    {
					    return string.Empty;
				    }
			    }

			    // first try to compile the string, it might be a baste type or a user defined type
			    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeUpper, false, false, false, false);
			    IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			    // When the text does not parse as a type declaration, ct is null and the name
			    // table below decides.
			    ICompiledType ct = parser.ParseTypeDeclaration();

			    if (ct != null)
			    {
				    switch (ct.Class)
				    {
					    case TypeClass.Bool:
					    case TypeClass.Bit:
						    iBitSize = 1;
						    _dictTypes[stTypeUpper] = iBitSize;
						    return "BIT";
					    case TypeClass.Array:
						    // Arrays of BIT or BOOL take ct.Size as the bit count. Other arrays
						    // multiply it by 8. The array's own uppercased text is returned as the
						    // target type.
						    if ((ct.BaseType.Class == TypeClass.Bit) || (ct.BaseType.Class == TypeClass.Bool))
						    {
							    iBitSize = ct.Size(null);
						    }
						    else
						    {
							    iBitSize = ct.Size(null) * 8;
						    }

						    _dictTypes[stTypeUpper] = iBitSize;
						    return stTypeUpper;
					    // Elementary integer, bit-string and real classes keep their uppercased
					    // name, with the size multiplied by 8 to get bits. Any other class, such
					    // as strings, falls through to the name table.
					    case TypeClass.Byte:
					    case TypeClass.Word:
					    case TypeClass.DWord:
					    case TypeClass.LWord:
					    case TypeClass.SInt:
					    case TypeClass.Int:
					    case TypeClass.DInt:
					    case TypeClass.LInt:
					    case TypeClass.USInt:
					    case TypeClass.UInt:
					    case TypeClass.UDInt:
					    case TypeClass.ULInt:
					    case TypeClass.Real:
					    case TypeClass.LReal:
						    iBitSize = ct.Size(null) * 8;
						    _dictTypes[stTypeUpper] = iBitSize;
						    return stTypeUpper;
                }
			    }

			    string stTargetType;

			    // The table also maps aliases such as INT16, UINT32 and FLOAT onto IEC names, for
			    // example "UINT32" becomes UDINT with 32 bits.
			    switch (stTypeUpper)
			    {
				    case "BIT":
				    case "BOOL":
					    iBitSize = 1;
					    stTargetType = "BIT";
					    break;

				    case "BYTE":
					    iBitSize = 8;
					    stTargetType = "BYTE";
					    break;

				    case INT_TYPE:
				    case "INT16":
					    iBitSize = sizeof(Int16) * 8;
					    stTargetType = INT_TYPE;
					    break;

				    case "UINT":
				    case "UINT16":
					    iBitSize = 16;
					    stTargetType = "UINT";
					    break;

				    case "USINT":
				    case "UINT8":
					    iBitSize = 8;
					    stTargetType = "USINT";
					    break;

				    case "SINT":
				    case "INT8":
					    iBitSize = 8;
					    stTargetType = "SINT";
					    break;

				    case "DINT":
				    case "INT32":
					    iBitSize = 32;
					    stTargetType = "DINT";
					    break;

				    case "UDINT":
				    case "UINT32":
					    iBitSize = 32;
					    stTargetType = "UDINT";
					    break;

				    case "DWORD":
					    iBitSize = 32;
					    stTargetType = "DWORD";
					    break;

				    case "WORD":
					    iBitSize = 16;
					    stTargetType = "WORD";
					    break;

				    case "REAL32":
				    case "REAL":
				    case "FLOAT":
					    iBitSize = 32;
					    stTargetType = "REAL";
					    break;

				    case "REAL64":
				    case "LREAL":
					    iBitSize = 64;
					    stTargetType = "LREAL";
					    break;

				    case "LWORD":
					    iBitSize = 64;
					    stTargetType = "LWORD";
					    break;

				    case "LINT":
					    iBitSize = 64;
					    stTargetType = "LINT";
					    break;

				    case "ULINT":
					    iBitSize = 64;
					    stTargetType = "ULINT";
					    break;

				    default:
					    // Any other name that starts with BIT becomes a 1-bit BIT. Everything else
					    // that is unrecognised becomes an 8-bit BYTE.
					    if (stype.ToUpperInvariant().StartsWith("BIT"))
					    {
						    iBitSize = 1;
						    stTargetType = "BIT";
					    }
					    else
					    {
						    iBitSize = 8;
						    stTargetType = "BYTE";
					    }
					    break;
			    }

			    _dictTypes[stTypeUpper] = iBitSize;
			    return stTargetType;
		    }

		    /// <summary>
		    /// Convenience overload that throws away the parsed type.
		    /// </summary>
		    internal static bool IsArrayType(string stType)
		    {
			    ICompiledType ctDummy;
			    return IsArrayType(stType, out ctDummy);
		    }

		    /// <summary>
		    /// Parses the text as a type declaration and reports whether its class is Array. The
		    /// parsed type is handed back so the caller can inspect its base type or size without
		    /// parsing again.
		    /// </summary>
		    internal static bool IsArrayType(string stType, out ICompiledType ctVar)
		    {
			    // first try to compile the string, it might be a base type or a user defined type
			    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			    IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			    ctVar = parser.ParseTypeDeclaration();
			    return (ctVar.Class == TypeClass.Array);
		    }
		}

	    #endregion Static Members

		#region members
        /// <summary>
        /// Messages collected during conversion.
        /// </summary>
        private readonly List<ConverterMessage> _messages = new List<ConverterMessage>();
        /// <summary>
        /// Builders produced by reading an XML file. ReImport clears this list and then uses its
        /// count as the result.
        /// </summary>
        private readonly ArrayList _devdescbuilders = new ArrayList();
        private readonly ArrayList _alHideTypes = new ArrayList();

        private readonly LDictionary<string, EtherCATModuleClass.EtherCATModule> _dictModuleFiles = new LDictionary<string, EtherCATModuleClass.EtherCATModule>();
        private readonly LList<ETCModule> _liAllModules = new LList<ETCModule>();

        /// <summary>
        /// Compared against the installed plugin version in CheckUpdateImportFile, and returned by
        /// GetImportPluginVersion.
        /// </summary>
        protected System.Version EthercatImportVersion = new System.Version(3, 5, 0, 0);
		/// <summary>
		/// Compared against the installed version in CheckUpdateExternalConverterFile, and returned
		/// by GetExternalConverterPluginVersion.
		/// </summary>
		protected System.Version EthercatExternalImportVersion = new System.Version(3, 5, 2, 0);

		/// <summary>
		/// Set by ReImport from the description being repaired, before the stream is read.
		/// </summary>
		protected string _stReimportDeviceId = string.Empty;

        #endregion members

        #region PDO

        /// <summary>
        /// Adds the parameter sections for the given Rx or Tx PDOs
        /// </summary>
        private void FillPdoStructs(IBuilder3 builder, IBuilderParameterSection section, EtherCATModuleClass.PdoType[] pdos, int iPdoIds, int iInfoPdoIds, bool bIsTx)
        {
            IBuilderValueType valueType;
            // These two string references are created once and shared by every PDO section built
            // in the loop.
            IBuilderStringRef strRefExclude = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE);
            IBuilderStringRef strRefPdoType = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
            // One-based counter appended to the section names, so the first Tx PDO gets the TX
            // section constant followed by "1".
            int nPdo = 1;

            foreach (EtherCATModuleClass.PdoType pdo in pdos)
            {
                IBuilderStringRef strRefSection;
                if (bIsTx)
                {
                    strRefSection = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX + nPdo.ToString(), ETCConstants.ETC_PARAMETERSECTION_TX + nPdo.ToString());
                }
                else
                {
                    strRefSection = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX + nPdo.ToString(), ETCConstants.ETC_PARAMETERSECTION_RX + nPdo.ToString());
                }
                IBuilderParameterSection pdoSection = section.AddParameterSection(strRefSection);
                nPdo++;

                int nExcludes = 0;
                if (pdo.Exclude != null)
                {
                    nExcludes = pdo.Exclude.Length;
                }

                // The exclude list becomes a UINT array parameter with id iPdoIds + 1. Each value
                // is read through XMLFileHelper.GetHexValue and written in decimal, so two
                // excludes yielding 6657 and 6658 give the default "[6657,6658]" with type
                // std:ARRAY[0..1] OF UINT.
                if (nExcludes > 0)
                {
                    string stExcludeType = StdTypes.BuildArrayType("UINT", nExcludes);
                    valueType = builder.CreateValueType(stExcludeType);
                    StringBuilder sbExcludes = new StringBuilder();
                    sbExcludes.Append("[");
                    for (int i = 0; i < nExcludes; i++)
                    {
                        uint nExcludeIndex;
                        XMLFileHelper.GetHexValue(pdo.Exclude[i].Value, out nExcludeIndex);
                        sbExcludes.Append(Convert.ToString(nExcludeIndex));
                        // A comma goes only between values, never after the last one.
                        if (nExcludes > i + 1)
                        {
                            sbExcludes.Append(",");
                        }
                    }
                    sbExcludes.Append("]");
                    valueType.SetDefaultValue(sbExcludes.ToString());

                    IBuilderParameter paramExclude = pdoSection.AddParameter(iPdoIds + 1, stExcludeType, strRefExclude, valueType);
                    paramExclude.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                    // The exclude list is editable offline but is not downloaded.
                    paramExclude.SetAttributeDownload(false);
                }

                // One-based entry counter used both in entry names and in parameter ids. Entry ids
                // start at iPdoIds + 2, because iPdoIds holds the PDO descriptor and iPdoIds + 1
                // the exclude array.
                int nEntry = 1;
                if (pdo.Entry != null)
                {
                    foreach (EtherCATModuleClass.PdoTypeEntry entry in pdo.Entry)
                    {
                        IBuilderStringRef strRefEntry;
                        string stEntryName;
                        // A named entry uses its first name plus the counter, passed through
                        // BuildStringIdentifier. For example, "Status" as the third entry starts
                        // out as "Status3". If the result is empty or "_", "RX" and the counter
                        // are appended to it.
                        if (entry.Name != null && entry.Name.Length != 0 && entry.Name[0].Value != null)
                        {
                            stEntryName = entry.Name[0].Value + nEntry.ToString();
                            stEntryName = BuildStringIdentifier(stEntryName);
                            if (string.IsNullOrEmpty(stEntryName) || stEntryName == "_")
                            {
                                stEntryName = stEntryName + "RX" + nEntry.ToString();
                            }
                            strRefEntry = CreateNameType(builder, stEntryName, entry.Name);
                        }
                        else
                        {
                            // Unnamed entries fall back to the default entry constant plus "RX"
                            // and the counter. This applies to both Rx and Tx PDOs.
                            string stDefaultName = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
                            stEntryName = stDefaultName + "RX" + nEntry.ToString();
                            strRefEntry = builder.AddStringRef(ETCConstants.LANG_E, stEntryName, stDefaultName);
                        }
                        IBuilderParameterSection entrySection = pdoSection.AddParameterSection(strRefEntry);

                        // the entry itself
                        valueType = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
                        // Index and subindex go through ConvertToIEC, the size comes from BitLen
                        // and the offset is left empty. The slot dependency fields are added only
                        // when the XML marks them as specified.
                        valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_INDEX, ConvertToIEC(entry.Index.Value));
                        valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, ConvertToIEC(entry.SubIndex));
                        valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SIZE, Convert.ToString(entry.BitLen));
                        valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, string.Empty);
                        if (entry.Index.DependOnSlotSpecified)
                        {
                            valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(entry.Index.DependOnSlot));
                        }
                        if (entry.Index.DependOnSlotGroupSpecified)
                        {
                            valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(entry.Index.DependOnSlotGroup));
                        }
                        // The entry parameter id is offset from iPdoIds. The matching info
                        // parameter below uses the same offset from iInfoPdoIds, which keeps the
                        // two id ranges aligned.
                        IBuilderParameter paramEntry = entrySection.AddParameter(iPdoIds + nEntry + 1, ETCConstants.ETC_PARAMETER_PDO_ENTRY, strRefEntry, valueType);
                        paramEntry.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                        // Entry parameters are downloaded. Their info counterparts below are not.
                        paramEntry.SetAttributeDownload(true);

                        // the info of the entry
                        valueType = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_INFO);
                        if (entry.Name != null && entry.Name.Length != 0)
                        {
                            // Text values are wrapped in single quotes so they read as IEC string
                            // literals.
                            valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_NAME, "'" + entry.Name[0].Value + "'");
                        }
                        if (entry.DataType != null && entry.DataType.Value != null)
                        {
                            // Any data type starting with "bit", in any case, is reported as
                            // 'BIT'. Other types are quoted as written in the XML.
                            if (entry.DataType.Value.ToLowerInvariant().StartsWith("bit"))
                            {
                                valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, "'BIT'");
                            }
                            else
                            {
                                valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, "'" + entry.DataType.Value + "'");
                            }
                        }
                        valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, string.Empty);
                        // The comment is always written. A null or empty comment gives "''".
                        valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, "'" + entry.Comment + "'");
                        IBuilderParameter paramInfo = entrySection.AddParameter(iInfoPdoIds + nEntry + 1, ETCConstants.ETC_PARAMETER_PDO_INFO, strRefEntry, valueType);
                        paramInfo.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                        paramInfo.SetAttributeDownload(false);

                        // skip to the next block of ids when the lower word is exhausted
                        if ((nEntry & 0xFFFF) == 254)
                        {
                            nEntry = (nEntry & 0xFFFF00) + 0x10000;
                        }
                        nEntry++;
                    }
                }

                // the pdo description
                valueType = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
                if (pdo.Exclude != null)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, Convert.ToString(pdo.Exclude.Length));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, "0");
                }
                if (pdo.Entry != null)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, Convert.ToString(pdo.Entry.Length));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, "0");
                }
                valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_INDEX, ConvertToIEC(pdo.Index.Value));
                if (pdo.Name.Length != 0)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NAME, "'" + pdo.Name[0].Value + "'");
                }
                if (pdo.FixedSpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED, Convert.ToString(pdo.Fixed));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED, "FALSE");
                }
                if (pdo.MandatorySpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, Convert.ToString(pdo.Mandatory));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, "FALSE");
                }
                if (pdo.VirtualSpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, Convert.ToString(pdo.Virtual));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, "FALSE");
                }
                if (pdo.SmSpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM, Convert.ToString(pdo.Sm));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM, "-1");
                }
                if (pdo.SuSpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU, Convert.ToString(pdo.Su));
                }
                else
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU, "0");
                }
                if (pdo.Index.DependOnSlotSpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(pdo.Index.DependOnSlot));
                }
                if (pdo.Index.DependOnSlotGroupSpecified)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(pdo.Index.DependOnSlotGroup));
                }
                // The safety PDO type is compared case-insensitively. "FSoEMaster" or "FSoESlave"
                // sets the matching flag, and any other value sets neither.
                if (string.Compare(pdo.SafetyPdoType, "FSoEMaster", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPEMASTER, "TRUE");
                }
                if (string.Compare(pdo.SafetyPdoType, "FSoESlave", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    valueType.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPESLAVE, "TRUE");
                }
                // The descriptor itself takes the base id iPdoIds.
                IBuilderParameter paramPdo = pdoSection.AddParameter(iPdoIds, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, strRefPdoType, valueType);
                paramPdo.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                paramPdo.SetAttributeDownload(true);

                // Each PDO moves both id bases forward by the same increment. Because the ints are
                // passed by value, the caller's own values are not changed.
                iPdoIds += (int)ETCConstants.ETX_RXPDO_INCREMENT;
                iInfoPdoIds += (int)ETCConstants.ETX_RXPDO_INCREMENT;
            }
        }

        /// <summary>
        /// Converts a hex value of the xml file into IEC notation
        /// </summary>
        private string ConvertToIEC(string stValue)
        {
            // Uppercases the value and replaces "#X" with "16#", so "#x1A00" gives "16#1A00".
            // Values without "#X", such as "0", are only uppercased. Null or empty input gives an
            // empty string.
            if (!string.IsNullOrEmpty(stValue))
            {
                stValue = stValue.ToUpperInvariant().Replace("#X", "16#");
                return stValue;
            }
            return string.Empty;
        }

        #endregion

		#region IAdditionalEtherCATDevDescConverter
		/// <summary>
		/// Return supported device types
		/// </summary>
		public uint[] ResponsibleDeviceTypes
		{
			get
			{
				// This converter handles these three device types.
				return new uint[] { (uint)EtherCATDeviceType.EtherCAT, (uint)EtherCATDeviceType.GenericModuleType, (uint)EtherCATDeviceType.BusCouplerModularDevice };
			}
		}

		/// <summary>
		/// Returns the version of the plugin dll
		/// </summary>
		/// <param name="devdesc"></param>
		/// <returns></returns>
		public Version GetImportPluginVersion(IDeviceDescription devdesc)
		{
			// The same version is returned whatever description is passed in.
			return EthercatImportVersion;
		}

	   /// <summary>
		/// Checks, if it is necessary to update the device description file
		/// </summary>
		/// <param name="PluginVersionInstalled"></param>
		/// <param name="devdesc"></param>
		/// <returns></returns>
		public bool CheckUpdateImportFile(System.Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
			// no device description, nothing to update
			if ( devdesc?.DeviceIdentification == null )
				return false;
			// skip EtherCAT Boxes don't support revision
			if ( devdesc.DeviceIdentification.Type == (int)EtherCATDeviceType.EtherCAT )
			{
				// EtherCAT boxes go on to the later checks only when their version starts with
				// "Revision=16#".
				if (devdesc.DeviceIdentification.Version.StartsWith("Revision=16#") == false)
				return false;
			}
			// skip ESC ( 0x44) don't support revision
			if ( devdesc.DeviceIdentification.Type == (int)EtherCATDeviceType.GenericModuleType )
			{
				// Generic module types go on only when their version is exactly "0".
				if (devdesc.DeviceIdentification.Version != "0")
				return false;
			}


            if (devdesc.DeviceIdentification.Type == (int)EtherCATDeviceType.BusCouplerModularDevice)
			{
				// Bus coupler modular devices go on only when their id contains TwinSAFE or FSoE.
				// If the installed plugin version is older, they are reported for update right
				// away.
				if (!(devdesc.DeviceIdentification.Id.Contains("TwinSAFE") || devdesc.DeviceIdentification.Id.Contains("FSoE")))
					return false;

				if (PluginVersionInstalled < EthercatImportVersion)
				{
					return true;
				}
			}

			// A description with matching logical devices but no dependent devices is reported for
			// update regardless of the installed version.
			if (devdesc is IDeviceDescription8 && (devdesc as IDeviceDescription8).MatchingLogicalDevices.Length > 0 && (devdesc as IDeviceDescription8).DependentDevices.Length == 0)
			{
				return true;
			}
			// here we can handle update strategies
			if (PluginVersionInstalled < EthercatImportVersion)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Just set the Reimport marker to true, is neccesary because of neccessary path modification
		/// </summary>
		public void StartReImport()
		{
			// ReImport runs between this call and EndReImport.
			_bReimportInProgress = true;
		}

		/// <summary>
		/// Setz the marker back
		/// </summary>
		public void EndReImport()
		{
			_bReimportInProgress = false;
		}

		/// <summary>
		/// Reimport of a device description to be repaired
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="stStreamName"></param>
		/// <param name="devdesc"></param>
		/// <returns></returns>
		public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
		{
			// The list is cleared first so that the count checked below reflects only this read.
			_devdescbuilders.Clear();

			// The id stays set while ReadEthercatXMLFile runs and is not reset afterwards in this
			// method.
			_stReimportDeviceId = devdesc.DeviceIdentification.Id;
			ReadEthercatXMLFile(stream, stStreamName);

			// Success means only that the read produced at least one builder.
			if ((_devdescbuilders != null) && (_devdescbuilders.Count > 0))
			{
				return true;
			}

			return false;
		}
        #endregion

        #region IXmlDeviceDescConverter

        /// <summary>
        /// Import EtherCAT XML device description file
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="stStreamName"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
		public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            // The notification handler is ignored, and the call goes to the two-argument Import.
            return Import(stream, stStreamName);
		}

        /// <summary>
        /// Clean Up
        /// </summary>
        public void CleanUp()
        {
            // Each temporary file that still exists is deleted. A failure is traced and the loop
            // continues with the next file.
            if (_dictTemporaryFiles.Count > 0)
            {
                foreach (string st in _dictTemporaryFiles.Values)
                {
                    try
                    {
                        if (LongPathFile.Exists(st))
                        {
                            LongPathFile.Delete(st, false, false);
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }

                // The dictionary is static, so clearing it affects every converter instance.
                _dictTemporaryFiles.Clear();
            }

            // The temp directory is removed recursively. Its path is then emptied so that the next
            // GetTempPath call creates a fresh directory.
            if (!string.IsNullOrEmpty(_stTempPath))
            {
                try
                {
                    Directory.Delete(_stTempPath, true);
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                }

                _stTempPath = string.Empty;
            }

            // get all external converter and clean up if supported
            ICollection<IExternalConverter> cPlugins = new List<IExternalConverter>(APEnvironment.CreateExternalConverters());
            foreach (IExternalConverter iExt in cPlugins)
            {
                if (iExt is IExternalConverter3)
                {
                    (iExt as IExternalConverter3).CleanUp();
                }
            }
        }

        /// <summary>
        /// Get a tmp path
        /// </summary>
        private void GetTempPath()
        {
            // Runs only while no temp path is set. It builds a unique directory name from a GUID
            // under the system temp path and adds a trailing backslash. If creation fails, the
            // error is traced but the path is kept.
            if (string.IsNullOrEmpty(_stTempPath))
            {
                StringBuilder sb = new StringBuilder(Path.GetTempPath());
                sb.Append(Guid.NewGuid().ToString());
                sb.Append(@"\");
                _stTempPath = sb.ToString();
                try
                {
                    Directory.CreateDirectory(_stTempPath);
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                }
            }
        }

        /// <summary>
        /// Shared by all instances and emptied by CleanUp after its files are deleted.
        /// </summary>
        private static readonly LDictionary<string, string> _dictTemporaryFiles = new LDictionary<string, string>();

        #endregion

        #region IAdditionalEtherCATDevDescConverter+

		/// <summary>
		/// Checks if an update of the external converter is necessary
		/// </summary>
		/// <param name="PluginVersionInstalled"></param>
		/// <param name="devdesc"></param>
		/// <returns></returns>
		public bool CheckUpdateExternalConverterFile(System.Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
			// no device description with Device Description Version 1, so can be updated
			// this is just to be complete ... but there won't be device descriptions with version 1...
			if (PluginVersionInstalled.Major == 0)
			{
				// With a major version of 0, only TwinSAFE or FSoE ids are reported for update,
				// and only when some external converter exists.
				if (!(devdesc.DeviceIdentification.Id.Contains("TwinSAFE") || devdesc.DeviceIdentification.Id.Contains("FSoE")))
				{
					return false;
				}
				if (APEnvironment.ExistsAnyExternalConverter)
				{
					return true;
				}
				return false;
			}

			// no device description, nothing to update
			if (devdesc?.DeviceIdentification == null)
				return false;

			if (devdesc.DeviceIdentification.Type == (int)EtherCATDeviceType.BusCouplerModularDevice)
			{
				if (! (devdesc.DeviceIdentification.Id.Contains("TwinSAFE") || devdesc.DeviceIdentification.Id.Contains("FSoE")))
					return false;

				if (PluginVersionInstalled < EthercatExternalImportVersion)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the version of the external converter plugin
		/// </summary>
		/// <param name="devdesc"></param>
		/// <returns></returns>
		public Version GetExternalConverterPluginVersion(IDeviceDescription devdesc)
		{
			// The same version is returned whatever description is passed in.
			return EthercatExternalImportVersion;
		}

		#endregion
	}
}

/*
 * Represents a safety network-variable list sender. A user-edited variable declaration is compiled
 * into a binary safety code image and read back from it. GenerateCode writes the meta info,
 * string, value, declaration and code sections plus CRCs into _code. BuildObjectFromCode parses
 * those sections back into the declaration object, the receiver count, the first module id and the
 * FSoE address. Around that image the class derives per-receiver list identifier pairs, network
 * configuration rows, additional IO modules and hidden GVL language models, keyed by GUIDs kept in
 * a serialized dictionary, and maps editor fields and network table cells to position ids for find
 * and replace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NetVar
{    
    /// <summary> An object for representing a safety IO NetVarList (sender). </summary>
    [TypeGuid("{8CF0A3CC-C6D5-46A2-BECE-E815132A2FD2}")]
    [StorageVersion("3.5.5.0")]
    public class SafetyNVLSenderObject : AbstractSafetyUserCodeObject, ISafetyNVLSenderObject, IAdditionalModules, IStructuredLanguageModelProvider, IFindReplace2, IAdditionalNetVarsProvider, ILanguageModelProviderWithDependencies, ISafetyNVLMainPLCConfigProvider, ISafetyNVLSndCheckerInformation, ISafetyNVLNetworkConfigCheckerInformation
    {
        /// <summary> Constructs the only instance of SafetyNVLSenderObject. It does not
        /// have another constructor since it is the only one used and initializes a
        /// generated meta information object with the corresponding values.</summary>
        public SafetyNVLSenderObject()
        {
            // Marks the object as an implicit-level mapping object with IO API usage. GenerateCode
            // writes this meta info into the image, and BuildObjectFromCode later replaces it with
            // the meta info it reads back.
            _objectMetaInfo.Type = CodeFormatObjectType.Mapping;
            _objectMetaInfo.Level = SafetyCodeLevel.Implicit;
            _objectMetaInfo.Useage = SafetyUseage.Ioapi;
            // The declaration object is created with this instance as its owner. The Interface
            // setter does the same whenever a new declaration object is assigned later.
            _interface = new SafetyVarDeclObject(this);
            _extObjRef = new LMObjectIDs();
        }

        /// <summary>
        /// Tells the base class to treat the object's code as a variable declaration.
        /// </summary>
        internal override CodeClass CodeClass { get { return CodeClass.VariableDeclaration; } }

        /// <summary>Gets or sets the code of the object.</summary>
        [DefaultSerialization("SafetyNVLSenderCode")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override byte[] Code
        {
            get { return _code; }
            set
            {
                _code = value;
                // The flag is shared with DeclIdTable. The first assignment to either property
                // only stores the bytes and sets the flag; every later assignment to either one
                // rebuilds the object from _code and _declIdTable. GenerateCode writes both
                // through their fields, so generating code never triggers a rebuild.
                if (_bCanBuildObject)
                {
                    BuildObjectFromCode();
                }
                _bCanBuildObject = true;
            }
        }

        /// <summary>Gets or sets the code of the DECL-ID table of the protocol code.</summary>
        [DefaultSerialization("SafetyDeclIDTable")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] DeclIdTable
        {
            get { return _declIdTable; }
            set
            {
                _declIdTable = value;
                // Same deferred rebuild as in Code. Once both properties are assigned, the rebuild
                // runs on the second assignment, when the DECL-ID table is available for reading.
                if (_bCanBuildObject)
                {
                    BuildObjectFromCode();
                }
                _bCanBuildObject = true;
            }
        }

        /// <summary>Gets or sets the deployed types of mapping FBs.
        /// (Relevant for memory specification.)</summary>
        [DefaultSerialization("TypesOfMappingFBs")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public string[] TypesOfMappingFBs
        {
            // The getter returns a copy, so callers cannot change the internal list. The setter
            // copies the given array and throws ArgumentNullException for null.
            get { return _typesOfMappingFBs.ToArray(); }
            set { _typesOfMappingFBs = new List<string>(value); }
        }

        /// <summary>
        ///     Generate code corresponding to the values of properties.<br/>
        ///     Produced code which can be used for creating DECL-Ids
        /// </summary>
        public override void GenerateCode()
        {
            // Kept so that checker ids can be created for all entries once the declaration table
            // has been filled.
            var varDeclObject = (_interface as SafetyVarDeclObject);
            //Code is generated in PELTELOR.ElreVia.Safety.VarDecl.SafetyVarDeclObject, as it is the same in GVLSender and GVLReceiver
            var scw = new SafetyCodeWriter();
            scw.SetFailSafe(NVLConstants.FailSafe, NVLConstants.StringTrue);

            // A snapshot of the declaration entries; every table and code step below works on this
            // same list.
            var tableEntries = new List<ISafetyDeclarationTableEntry>(_interface.TableEntries);
            //Metainfo
            var sst = new SafetyStringTableWriter(scw, CodeFormatSectionTags.MetaStringTable);
            SafetyCodeWriterHelper.AddMetaStringsToTable(ObjectMetaInfo, sst);
            var smiw = new SafetyMetaInfoWriter(scw, ObjectMetaInfo, sst);
            smiw.WriteSection();
            sst.WriteSection();
            scw.MarkStartOfObjectContent();

            // Groups the declared variables into mapping channels keyed by an integer. The string,
            // value, declaration and code steps all use this one dictionary, so they agree on the
            // channel set.
            var channelStructure = NVLHelper.CreateChannelStructure(tableEntries, false);

            //'Content'
            var sstContent = new SafetyStringTableWriter(scw, CodeFormatSectionTags.ContentStringTable);
            var sstViewOnly = new SafetyStringTableWriter(scw, CodeFormatSectionTags.ViewOnlyStringTable);
            SafetyVarDeclObject.CodeAddNVLSenderStringsToTable(sstContent, sstViewOnly, tableEntries, false);
            AddInstanceStringsToTable(sstContent);
            AddChannelStringsToTable(scw, sstContent, channelStructure);
            sstContent.WriteSection();
            // All values are likewise added before svtw.WriteSection. AddInstanceDeclarations and
            // WriteChannelAspectPostCode later fetch their ids with GetValueId for the same
            // values.
            var svtw = new SafetyValueTableWriter(scw);
            SafetyVarDeclObject.CodeAddInitialValuesToTable(svtw, tableEntries);
            AddInstanceValuesToTable(svtw, tableEntries);
            AddChannelValuesToTable(svtw, channelStructure);
            svtw.WriteSection();

            // The DECL-ID table is regenerated from the current entries and stored directly in the
            // field, bypassing the DeclIdTable setter and its rebuild.
            _declIdTable = GenerateDeclIdTable();
            
            // Declarations follow the value table in the image. The section is written only after
            // checker ids exist for every entry.
            var sdtw = new SafetyDeclarationTableWriter(scw);
            SafetyVarDeclObject.CodeAddNVLSenderDeclarations(sstContent, sstViewOnly, svtw, sdtw, tableEntries);
            AddInstanceDeclarations(sstContent, svtw, sdtw, tableEntries);
            AddChannelDeclarations(scw, sstContent, sdtw, channelStructure);
            // Maps checker ids to entries. CheckerIds and BuildObjectFromCode hand this table on
            // to the declaration object.
            _checkerIdToLineNumber = varDeclObject.CreateIdsForAllDeclEntries(tableEntries.ToArray());
            sdtw.WriteSection();
            sstViewOnly.WriteSection();

            // Two code sections follow: the first holds the per-receiver pre code, the second the
            // channel mapping code followed by the per-receiver post code.
            scw.WriteStartOfCodeSection(0x23000000);
            WriteInstanceAspectPreCode(scw, svtw, sstContent);
            scw.WriteEndOfCodeSection();
            scw.WriteStartOfCodeSection(0x25000000);
            WriteChannelAspectPostCode(scw, svtw, sstContent, channelStructure);
            WriteInstanceAspectPostCode(scw, svtw, sstContent);
            scw.WriteEndOfCodeSection();

            // When the test data manipulation manager requests a one-time manipulation under one
            // of the named keys, the trailer is written differently. The first key writes the
            // parameter CRC, then the content CRC while DoManipulationNow is set; the second swaps
            // the two CRC writes; the third leaves out the parameter CRC. Each path marks the
            // manipulation done and sets dataCorrupted, so the normal trailer below is skipped.
            bool dataCorrupted = false;
            if (TestHelper.ShouldPerformOneTimeManipulation(null != _code))
            {
                bool isSrialize = false;
                if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(isSrialize, "GenerateCode_CorruptCode_SNVLSnd")) //At this position should be the first byte of the content-area.
                {
                    scw.WriteParameterCRC(FSoEAddress);
                    TestHelper.DataManipulationManager.DoManipulationNow = true;
                    ContentCRC = scw.WriteContentCRC();
                    TestHelper.DataManipulationManager.DoManipulationNow = false;
                    scw.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    dataCorrupted = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(isSrialize, "GenerateCode_SwitchEntries_SNVLSnd"))
                {
                    ContentCRC = scw.WriteContentCRC();
                    scw.WriteParameterCRC(FSoEAddress);
                    scw.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    dataCorrupted = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(isSrialize, "GenerateCode_SkipEntry_SNVLSnd"))
                {
                    ContentCRC = scw.WriteContentCRC();
                    scw.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    dataCorrupted = true;
                }
            }

            // Normal trailer order: the parameter CRC written with the FSoE address, then the
            // content CRC, which is stored in ContentCRC, then the overall length.
            if (!dataCorrupted)
            {
                scw.WriteParameterCRC(FSoEAddress);
                ContentCRC = scw.WriteContentCRC();
                scw.WriteOverallLength();
            }
            // Moves the finished image into _code and resets the writer; the returned CRC becomes
            // OverallCRC.
            OverallCRC = scw.GetCodeAndReset(out _code);
        }

        #region GenerateCode

        /// <summary>
        /// Adds instance strings to string table.
        /// </summary>
        /// <param name="sstw">String table to write strings at.</param>
        private void AddInstanceStringsToTable(SafetyStringTableWriter sstw)
        {
            // Every string added here is looked up later by AddInstanceDeclarations and the
            // instance code writers. A name missing from this list would have no reference,
            // because the content string table is already written when they run.
            sstw.AddString(NVLConstants.InputFSoEAddress);
            sstw.AddString(NVLConstants.InputChecksum);
            sstw.AddString(NVLConstants.InputMD5Bytes0To3);
            sstw.AddString(NVLConstants.InputMD5Bytes4To7);
            sstw.AddString(NVLConstants.InputMD5Bytes8To11);
            sstw.AddString(NVLConstants.InputMD5Bytes12To15);
            sstw.AddString(NVLConstants.InputModuleId);
            sstw.AddString(NVLConstants.InputBitsizeIn);
            sstw.AddString(NVLConstants.InputBitsizeOut);
            sstw.AddString(NVLConstants.InputActivateOut);

            // Adds the activation FB type, its global instance, its output member, and the dotted
            // instance.member path that WriteInstanceAspectPostCode refers to.
            sstw.AddString(NVLConstants.TypeActivateFB);
            sstw.AddString(NVLConstants.GlobalActivateOut);
            sstw.AddString(NVLConstants.OutputActivateOut);
            sstw.AddString(NVLConstants.GlobalActivateOut + "." + NVLConstants.OutputActivateOut, true);

            sstw.AddString(NVLConstants.TypeSender);
            // One sender instance per receiver, numbered from 1: for i = 0 the name is
            // PrefixSenderInstance followed by "1". Each instance also gets its ten dotted input
            // paths, matching the ten sub-declarations AddInstanceDeclarations creates per
            // instance.
            for (int i = 0; i < _maxNumberOfReceivers; i++)
            {
                string sensorName = NVLConstants.PrefixSenderInstance + (i + 1).ToString();
                sstw.AddString(sensorName);
                string sensorPref = sensorName + ".";
                sstw.AddString(sensorPref + NVLConstants.InputFSoEAddress, true);
                sstw.AddString(sensorPref + NVLConstants.InputChecksum, true);
                sstw.AddString(sensorPref + NVLConstants.InputMD5Bytes0To3, true);
                sstw.AddString(sensorPref + NVLConstants.InputMD5Bytes4To7, true);
                sstw.AddString(sensorPref + NVLConstants.InputMD5Bytes8To11, true);
                sstw.AddString(sensorPref + NVLConstants.InputMD5Bytes12To15, true);
                sstw.AddString(sensorPref + NVLConstants.InputModuleId, true);
                sstw.AddString(sensorPref + NVLConstants.InputBitsizeIn, true);
                sstw.AddString(sensorPref + NVLConstants.InputBitsizeOut, true);
                sstw.AddString(sensorPref + NVLConstants.InputActivateOut, true);
            }
        }

        /// <summary>
        /// Add instance declarations to section table.
        /// </summary>
        /// <param name="sstw">String table.</param>
        /// <param name="svtw">Value table.</param>
        /// <param name="sdtw">Section table.</param>
        /// <param name="tableEntries">Value table entries.</param>
        private void AddInstanceDeclarations(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw, List<ISafetyDeclarationTableEntry> tableEntries)
        {
            // The four MD5 dwords are derived from all declaration entries and ObjectVersion. A
            // change to either one alters the hash inputs of every instance.
            var safetyAddress = FSoEAddress;
            var md5dwords = NVLHelper.CalculateMD5dwords(_interface.TableEntries, ObjectVersion);

            //Global instance of the activation FB
            AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_GLOBAL, ScopeExt2.IOAPI), NVLConstants.GlobalActivateOut, NVLConstants.TypeActivateFB, -1, string.Empty);
            //Output of the activation FB
            AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), NVLConstants.GlobalActivateOut + "." + NVLConstants.OutputActivateOut, SafetyTypes.stSAFEBOOL, -1, string.Empty);

            //One sender instance with its inputs per receiver (the MD5 dwords are used for checksum matching of connected blocks)
            for (var i = 0; i < _maxNumberOfReceivers; i++)
            {
                // Each instance is declared as a static IO API variable of the sender type,
                // followed by its inputs as sub-declarations that carry initial values.
                string sensorName = NVLConstants.PrefixSenderInstance + (i + 1).ToString();
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_STATIC, ScopeExt2.IOAPI), sensorName, NVLConstants.TypeSender, -1, string.Empty);
                string sensorPref = sensorName + ".";
                // Value ids are looked up by value and type in the table filled by
                // AddInstanceValuesToTable, so every value passed here needs a counterpart added
                // there. These are the FSoE address, the four MD5 dwords, the zero parameter-CRC
                // constant, the module id, the literal 56, the channel bit size and SAFEBOOL 1.
                // Keep both methods in step when changing any of them.
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputFSoEAddress, SafetyTypes.stSAFEWORD, svtw.GetValueId(safetyAddress.ToString(), SafetyTypes.stSAFEWORD), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputMD5Bytes0To3, SafetyTypes.stSAFEDWORD, svtw.GetValueId(md5dwords[0].ToString(), SafetyTypes.stSAFEDWORD), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputMD5Bytes4To7, SafetyTypes.stSAFEDWORD, svtw.GetValueId(md5dwords[1].ToString(), SafetyTypes.stSAFEDWORD), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputMD5Bytes8To11, SafetyTypes.stSAFEDWORD, svtw.GetValueId(md5dwords[2].ToString(), SafetyTypes.stSAFEDWORD), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputMD5Bytes12To15, SafetyTypes.stSAFEDWORD, svtw.GetValueId(md5dwords[3].ToString(), SafetyTypes.stSAFEDWORD), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputChecksum, SafetyTypes.stSAFEDWORD, svtw.GetValueId(0, CodeFormatBaseType.SAFEDWORD, ConstantUsage.ParameterCrc), string.Empty);                
                // Module ids count up from _firstLogicalModuleId, one per receiver. With a first
                // id of 500 and three receivers, the instances get 500, 501 and 502.
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputModuleId, SafetyTypes.stSAFEINT, svtw.GetValueId((int)_firstLogicalModuleId + i, ConstantUsage.Normal), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputBitsizeIn, SafetyTypes.stSAFEINT, svtw.GetValueId(56, ConstantUsage.Normal), string.Empty);
                // The output bit size is the same for every instance, because it is computed from
                // the full channel list.
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputBitsizeOut, SafetyTypes.stSAFEINT, svtw.GetValueId((int)NVLHelper.CalculateSenderChannelBitSize(tableEntries), ConstantUsage.Normal), string.Empty);
                AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB), sensorPref + NVLConstants.InputActivateOut, SafetyTypes.stSAFEBOOL, svtw.GetValueId(1.ToString(), SafetyTypes.stSAFEBOOL), string.Empty);
            }
        }

        /// <summary>
        /// Wrapper to add values to sectionlist.
        /// </summary>
        /// <param name="sstw">String table to lookup string ids.</param>
        /// <param name="sdtw">Writer to add section.</param>
        /// <param name="scope">SectionType.</param>
        /// <param name="name">Name of variable.</param>
        /// <param name="type">Type of variable.</param>
        /// <param name="val">Value-id.</param>
        /// <param name="cmt">Comment.</param>
        private void AddSenderDeclarationEntry(SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw, SafetyScope2 scope, string name, string type, int val, string cmt)
        {
            // A value id of -1 means no initial value. In that case TypeOrInitRef holds the string
            // reference of the type name, and HasValueRef tells the reader which of the two it
            // holds. The activation FB instance passes -1 and so stores its type string; an input
            // passing value id 3 stores 3 instead.
            Declaration2 dec = new Declaration2();
            dec.Scope = scope;
            dec.NameStringRef = sstw.GetStringRef(name);
            dec.HasValueRef = (-1 != val);
            dec.TypeOrInitRef = dec.HasValueRef ? val : sstw.GetStringRef(type);
            dec.CommentStringRef = sstw.GetStringRef(cmt);
            sdtw.AddDeclaration(dec);
        }

        /// <summary>
        /// Adds instance value entries in value table.
        /// </summary>
        /// <param name="svtw">Safetyvaluetable.</param>
        /// <param name="tableEntries">VarDeclTableEntries.</param>
        private void AddInstanceValuesToTable(SafetyValueTableWriter svtw, List<ISafetyDeclarationTableEntry> tableEntries)
        {
            //NVLSender.Input_FSoEAddress
            svtw.AddValue(FSoEAddress.ToString(), SafetyTypes.stSAFEWORD);
            //NVLSender.SenderHash_<0-3>
            int[] md5dwords = NVLHelper.CalculateMD5dwords(_interface.TableEntries, ObjectVersion);
            // Adds the four MD5 dwords as SAFEDWORD values; each is referenced by every instance
            // declaration.
            foreach (var dw in md5dwords)
            {
                svtw.AddValue(dw.ToString(), SafetyTypes.stSAFEDWORD);
            }
            //NVLSender.Input_CRC
            svtw.AddValue(0, CodeFormatBaseType.SAFEDWORD, ConstantUsage.ParameterCrc);
            // One module id value per receiver. The three values after the loop are added once
            // here, then looked up by every instance declaration.
            for (int i = 0; i < _maxNumberOfReceivers; i++)
            {
                //SenderN.Input_ModuleId
                svtw.AddValue((int)_firstLogicalModuleId + i, ConstantUsage.Normal);
            }
            //Input_BitSizeIn
            svtw.AddValue(56, ConstantUsage.Normal);
            //NVLSender.InputBitSize
            svtw.AddValue((int)NVLHelper.CalculateSenderChannelBitSize(tableEntries), ConstantUsage.Normal);
            //NVLSenderN.Input_ActivateOut
            svtw.AddValue(1.ToString(), SafetyTypes.stSAFEBOOL);
        }

        /// <summary>
        /// Adds channel strings to string table.
        /// </summary>
        /// <param name="scw">Used for function code-name creation.</param>
        /// <param name="sstw">String table to write strings at.</param>
        /// <param name="channels">Table-entries to work with.</param>
        private void AddChannelStringsToTable(SafetyCodeWriter scw, SafetyStringTableWriter sstw, Dictionary<int, NameAndType> channels)
        {
            // The offset member name is added once, outside the loop.
            sstw.AddString(IOConstants.stOFFSET);
            foreach (var e in channels)
            {
                // Out-commented channels add no strings.
                if (!e.Value.OutCommented)
                {
                    sstw.AddMappingFBString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, null));
                    sstw.AddString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stOFFSET), true);
                    // Boolean channels are addressed by bit: the member name is stVAL plus key %
                    // 8, so key 13 yields stVAL followed by "5". Every other type uses the plain
                    // stVAL member.
                    if ((e.Value.Type == CodeFormatBaseType.SAFEBOOL) || (e.Value.Type == CodeFormatBaseType.BOOL))
                    {
                        int stBitVal = ((e.Key % 8));
                        sstw.AddString(IOConstants.stVAL + stBitVal.ToString());
                        sstw.AddString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stVAL + stBitVal.ToString()), true);
                    }
                    else
                    {
                        sstw.AddString(IOConstants.stVAL);
                        sstw.AddString(NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stVAL), true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds channel strings to value table.
        /// </summary>
        /// <param name="svtw">ValueTable.</param>
        /// <param name="channels">Table-entries.</param>
        private void AddChannelValuesToTable(SafetyValueTableWriter svtw, Dictionary<int, NameAndType> channels)
        {
            foreach (var e in channels)
            {
                // Only flagged channels contribute an output offset. WriteChannelAspectPostCode
                // later fetches offset ids for each non-boolean key and for each boolean group
                // start, so those offsets must be among the flagged ones.
                if (e.Value.WriteOffsetIntoValueTable)
                {
                    svtw.AddValue(e.Key, ConstantUsage.OutputOffset);
                }
            }
        }

        /// <summary>
        /// Instantiate FBs for channels and add to sectiontable.
        /// </summary>
        /// <param name="scw">scw to create function code-name.</param>
        /// <param name="sstw">String table to lookup string ids.</param>
        /// <param name="sdtw">Section table to write declaration entries.</param>
        /// <param name="channels">Channel table entries to lookup which secions have to be written.</param>
        private void AddChannelDeclarations(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyDeclarationTableWriter sdtw, Dictionary<int, NameAndType> channels)
        {
            // The list of deployed mapping FB types is rebuilt from scratch on each generation, so
            // types whose channels were removed drop out.
            _typesOfMappingFBs.Clear();
            // Many channels share one mapping FB type and its member names; this list keeps each
            // generated name declared once. Three SAFEWORD channels, for example, yield one FB
            // declaration, one offset member and one value member. Boolean channels can add up to
            // eight bit members per FB type.
            List<string> alreadyDoneList = new List<string>();
            foreach (var e in channels)
            {
                if (!e.Value.OutCommented)
                {                   
                    string cDigMapName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, null);
                    AddToTypesOfMappingFBs(cDigMapName);
                    string cOffsetName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stOFFSET);

                    if (!alreadyDoneList.Contains(cDigMapName))
                    {
                        // The mapping FB instance is declared static with its own name as its
                        // type; its members follow as sub-declarations.
                        AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_STATIC), cDigMapName, cDigMapName, -1, string.Empty);
                        alreadyDoneList.Add(cDigMapName);
                    }

                    if (!alreadyDoneList.Contains(cOffsetName))
                    {
                        AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), cOffsetName, string.Empty, -1, string.Empty);
                        alreadyDoneList.Add(cOffsetName);
                    }

                    if (SafetyTypes.IsBooleanType(e.Value.Type))
                    {
                        int stBitVal = ((e.Key % 8));
                        string cValName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stVAL + stBitVal.ToString());
                        
                        if (!alreadyDoneList.Contains(cValName))
                        { 
                            AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), cValName, string.Empty, -1, string.Empty);
                            alreadyDoneList.Add(cValName);
                        }
                    }
                    else
                    {
                        string cValName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stVAL);

                        if (!alreadyDoneList.Contains(cValName))
                        {
                            AddSenderDeclarationEntry(sstw, sdtw, new SafetyScope2(ScopeBase2.VAR_SUB, ScopeExt2.NORMAL), cValName, string.Empty, -1, string.Empty);
                            alreadyDoneList.Add(cValName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write pre code sections of all objects.
        /// </summary>
        /// <param name="scw">Writer to write destination token stream.</param>
        /// <param name="svtw">Contains values lookup.</param>
        /// <param name="sstw">Contains string lookup.</param>
        private void WriteInstanceAspectPreCode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw)
        {
            // Starts the pre code with a header line, then writes one bracketed block per receiver
            // that names the sender instance and its type string.
            scw.WriteCodeLine(0x01000000, 0);
            for (int i = 0; i < _maxNumberOfReceivers; i++)
            {
                scw.WriteCodeLine(0x44000000, 0);
                scw.WriteCodeLine(0x10000000, sstw.GetStringRef(NVLConstants.PrefixSenderInstance + (i + 1).ToString()));
                scw.WriteCodeLine(0x18000000, sstw.GetStringRef(NVLConstants.TypeSender));
                scw.WriteCodeLine(0x45000000, 0);
            }
        }

        /// <summary>
        /// Write post code sections of all objects.
        /// </summary>
        /// <param name="scw">Writer to write destination token stream.</param>
        /// <param name="svtw">Contains values lookup.</param>
        /// <param name="sstw">Contains string lookup.</param>
        /// <param name="channels">table entries to work with.</param>
        private void WriteChannelAspectPostCode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw, Dictionary<int, NameAndType> channels)
        {
            // cCountList and cNameRefList collect the bit members and variable names of the
            // current group of eight boolean channels. cMax is the highest key, so the last group
            // is flushed even when it ends before bit 7.
            scw.WriteCodeLine(0x01000000, 0);    
            List<int> cCountList = new List<int>();
            List<int> cNameRefList = new List<int>();
            int cMax = 0;
            if (channels.Keys.Count > 0)
            {
                cMax = channels.Keys.Max();
            }
            // Groups are formed in the enumeration order of channels. Boolean entries of one group
            // of eight must therefore arrive consecutively to be written as one mapping.
            foreach (var e in channels)
            {
                string afbMapName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, null);
                string offsetFcblk = afbMapName + "." + IOConstants.stOFFSET;
                string valFcblk = afbMapName + "." + IOConstants.stVAL;
                if (!e.Value.OutCommented)
                {                    
                    if (SafetyTypes.IsBooleanType(e.Value.Type))
                    {
                        int stBitVal = ((e.Key % 8));
                        string valFcblkName = NVLHelper.BuildMappingFBName(scw, SafetyTypes.ToString(e.Value.Type), false, IOConstants.stVAL + stBitVal.ToString());
                        cCountList.Add(sstw.GetStringRef(valFcblkName));
                        cNameRefList.Add(sstw.GetStringRef(e.Value.Name));
                    }
                    else
                    {
                        // A non-boolean channel is written at once as an analog mapping at its own
                        // key's output offset.
                        int offset = svtw.GetValueId(e.Key, ConstantUsage.OutputOffset);
                        scw.WriteAnalogOutputMapping(offset, sstw.GetStringRef(offsetFcblk), sstw.GetStringRef(afbMapName), sstw.GetStringRef(valFcblk), sstw.GetStringRef(e.Value.Name));
                    }
                }

                //Safety codegenerator does not know the number of elements in each bool-structure
                if (SafetyTypes.IsBooleanType(e.Value.Type) && ((e.Key % 8 == 7) || (e.Key == cMax)))
                {
                    // A group is flushed at bit 7 or at the last key, using the group's start as
                    // offset. With booleans at keys 8, 9 and 10 and cMax 10, the flush at key 10
                    // writes one digital mapping at offset 10 - 2 = 8 with three members. The
                    // lists are reset even if nothing was collected, as when every channel of the
                    // group is out-commented.
                    int blockOffset = e.Key - (e.Key % 8);
                    int offset = svtw.GetValueId(blockOffset, ConstantUsage.OutputOffset);
                    if ((cCountList.Count > 0) && (cNameRefList.Count > 0))
                    {
                        scw.WriteDigitalOutputMapping(offset, sstw.GetStringRef(offsetFcblk), sstw.GetStringRef(afbMapName), cCountList.ToArray(), cNameRefList.ToArray());
                    }
                    cCountList = new List<int>();
                    cNameRefList = new List<int>();
                }
            }
        }

        /// <summary>Writes post code sections of all NVLSender instances.</summary>
        /// <param name="scw">Writer to write destination token stream.</param>
        /// <param name="svtw">Contains values lookup.</param>
        /// <param name="sstw">Contains string lookup.</param>
        private void WriteInstanceAspectPostCode(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyStringTableWriter sstw)
        {
            // After a header line, writes one bracketed block per receiver whose lines refer to
            // the activation FB output path, the instance's InputActivateOut, the instance name
            // and the sender type. All these names must have been added by
            // AddInstanceStringsToTable.
            scw.WriteCodeLine(0x01000000, 0);
            
            string activateGroupFcblk = NVLConstants.GlobalActivateOut + "." + NVLConstants.OutputActivateOut;
            for (int i = 0; i < _maxNumberOfReceivers; i++)
            {
                scw.WriteCodeLine(0x44000000, 0);
                scw.WriteCodeLine(0x11000000, sstw.GetStringRef(activateGroupFcblk));
                string sensName = NVLConstants.PrefixSenderInstance + (i + 1).ToString();
                scw.WriteCodeLine(0x13000000, sstw.GetStringRef(sensName + "." + NVLConstants.InputActivateOut));
                scw.WriteCodeLine(0x10000000, sstw.GetStringRef(sensName));
                scw.WriteCodeLine(0x18000000, sstw.GetStringRef(NVLConstants.TypeSender));
                scw.WriteCodeLine(0x45000000, 0);
            }
        }
        #endregion

        /// <summary>Adds a string to the list of deployed FBs.</summary>
        /// <param name="stType">Type to add.</param>
        private void AddToTypesOfMappingFBs(string stType)
        {
            // Keeps TypesOfMappingFBs free of duplicates; AddChannelDeclarations calls this once
            // per channel that is not out-commented.
            if (!_typesOfMappingFBs.Contains(stType))
            {
                _typesOfMappingFBs.Add(stType);
            }
        }

        /// <summary>Creates the byte[]-structure for the safety-ID of a NVL Sender instance.</summary>
        /// <returns>The byte[]-structure.</returns>
        public byte[] GenerateDeclIdTable()
        {
            // Uses its own writer, so the table is a standalone byte image separate from _code.
            // BuildObjectFromCode reads it back with a separate SafetyCodeReader.
            var iod = _interface;
            var scw = new SafetyCodeWriter();
            new SafetyVarIdTableWriter(scw, iod.TableEntries.ToArray()).WriteSection();
            scw.GetCodeAndReset(out var retByte);
            return retByte;
        }

        /// <summary>Gets the IDs of the lines of the decl table of this NVL Sender.</summary>
        /// <returns>IDs of the lines of the decl table.</returns>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public long[] CheckerIds
        {
            get
            {                                             
                ((SafetyVarDeclObject)_interface).CheckerIdToEntryId = _checkerIdToLineNumber;
                // Each read first pushes the current id map into the declaration object, then
                // returns the map's keys sorted ascending. GetPositionForNetVarItem uses the first
                // and smallest id for the declaration table.
                var retLongs = new long[_checkerIdToLineNumber.Keys.Count];
                _checkerIdToLineNumber.Keys.CopyTo(retLongs, 0);
                Array.Sort(retLongs);
                return retLongs;
            }
        }

        /// <summary>
        /// Rebuilds the external references from scratch: the object depends on the sender FB type
        /// and the activation FB type.
        /// </summary>
        internal override void DetermineReferenceData()
        {
            //only to variable declaration in decl table
            _extObjRef.Clear();
            Application.SafetyApplicationObject.AddExternalObjRef(_metaObject, NVLConstants.TypeSender, _extObjRef);
            Application.SafetyApplicationObject.AddExternalObjRef(_metaObject, NVLConstants.TypeActivateFB, _extObjRef);
        }

        internal override LMObjectIDs ExternalObjectReferences
        {
            get { return _extObjRef; }
        }

        /// <summary>Creates an Object from the code of the FB.</summary>
        public override void BuildObjectFromCode()
        {
            // A fresh declaration object replaces the current one. The Interface setter makes this
            // instance its owner before the object is filled.
            Interface = new SafetyVarDeclObject();
            var varDeclObject = Interface as SafetyVarDeclObject;
            BuildObjectFromCode(varDeclObject, out string stObjectName, out string stObjectComment, out string stObjectVersion, out ushort nFSoEAddress, out uint nMaxNumberOfReceivers, out uint firstLogicalModuleId);
            ObjectName = stObjectName;
            ObjectComment = stObjectComment;
            ObjectVersion = stObjectVersion;
            // The overload has already stored the receiver count, first module id and FSoE address
            // in their fields, so these setters see unchanged values. In particular,
            // MaxNumberOfReceivers allocates no module range and clears no cached lists here.
            MaxNumberOfReceivers = nMaxNumberOfReceivers;
            FirstLogicalModuleId = firstLogicalModuleId;
            FSoEAddress = nFSoEAddress;            
        }

        /// <summary>Builds the Object from code.</summary>
        /// <param name="declObj">The declaration object to fill.</param>
        /// <param name="stObjectName">Name of the object.</param>
        /// <param name="stObjectComment">The object comment.</param>
        /// <param name="stObjectVersion">The object version.</param>
        /// <param name="nFSoEAddress">The safety address.</param>
        /// <param name="nMaxNumberOfReceivers">The maximum number of receivers.</param>
        /// <param name="firstLogicalModuleId">The first logical module id.</param>
        /// <exception cref="SafetyException">Could not build object from code.
        /// </exception>
        public void BuildObjectFromCode(SafetyVarDeclObject declObj, out string stObjectName, out string stObjectComment, out string stObjectVersion, out ushort nFSoEAddress,
            out uint nMaxNumberOfReceivers, out uint firstLogicalModuleId)
        {
            stObjectName = string.Empty;
            stObjectComment = string.Empty;
            stObjectVersion = string.Empty;
            nFSoEAddress = 0;
            nMaxNumberOfReceivers = 0;
            firstLogicalModuleId = 0;
            try
            {
                // Sections are read in the order GenerateCode writes them: meta info, meta
                // strings, content strings, values, declarations, view-only strings; the overall
                // CRC is read last. A named test manipulation can substitute a corrupted copy of
                // the bytes before parsing starts.
                var scr = new SafetyCodeReader(_code);
                if (null != TestHelper.DataManipulationManager)
                {
                    bool isSrialize = false;
                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(isSrialize, "BuildObjectFromCode_CorruptCode_SNVLSnd"))
                    {
                        var cData = TestHelper.GetCorruptedByteArray(_code);
                        scr = new SafetyCodeReader(cData);
                    }
                }                
                var metaInfoReader = new SafetyMetaInfoReader(scr);
                metaInfoReader.ReadSection();
                var metaStringTable = new SafetyStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
                metaStringTable.ReadSection();
                // Replaces the in-memory meta info with the one stored in the image.
                _objectMetaInfo = metaInfoReader.GetMetaInfoObject(metaStringTable);
                stObjectName = _objectMetaInfo.ObjectName;
                stObjectComment = _objectMetaInfo.ObjectComment;
                stObjectVersion = _objectMetaInfo.ObjectVersionString;

                SafetyStringTableReader stringTable = null;
                SafetyValueTableReader valueTable = null;
                bool dataCorrupted = false;
                // Named test manipulations replace the content-table reading with an altered
                // sequence and set dataCorrupted. Otherwise the string table is read before the
                // value table, matching the write order.
                if (null != TestHelper.DataManipulationManager)
                {
                    bool isSrialize = false;
                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(isSrialize, "BuildObjectFromCode_SwitchEntries_SNVLSnd"))
                    {
                        valueTable = new SafetyValueTableReader(scr);
                        valueTable.ReadSection();
                        stringTable = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                        stringTable.ReadSection();
                        dataCorrupted = true;
                    }
                    else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(isSrialize, "BuildObjectFromCode_SkipEntry_SNVLSnd"))
                    {
                        stringTable = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                        valueTable = new SafetyValueTableReader(scr);
                        valueTable.ReadSection();
                        dataCorrupted = true;
                    }
                }
                if (!dataCorrupted)
                {
                    stringTable = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                    stringTable.ReadSection();
                    valueTable = new SafetyValueTableReader(scr);
                    valueTable.ReadSection();
                }

                //Initialize DECLId-table
                SafetyVarIdTableReader sitr = null;
                // The DECL-ID table is optional: for a null or empty array no reader is created
                // and null is passed on.
                if ((null != _declIdTable) && (0 != _declIdTable.Length))
                {
                    sitr = new SafetyVarIdTableReader(new SafetyCodeReader(_declIdTable));
                    sitr.MandatorySection = false;
                    sitr.ReadSection();
                }

                var declarationTable = new SafetyDeclarationTableReader(scr);
                declarationTable.ReadSection();
                var viewOnlyTable = new SafetyStringTableReader(scr, CodeFormatSectionTags.ViewOnlyStringTable);
                viewOnlyTable.ReadSection();
                var scrHelper = new SafetyCodeReaderHelper();
                // Declaration entries are rebuilt into declObj first. The receiver count, first
                // module id and FSoE address are then recovered by scanning the same declaration
                // table.
                declObj.CodeGetNetVarDeclarationsFromCode(scrHelper, stringTable, viewOnlyTable, valueTable, declarationTable, sitr);
                GetNumberOfReceiversFromCode(scrHelper, stringTable, valueTable, declarationTable);
                nMaxNumberOfReceivers = _maxNumberOfReceivers;                
                firstLogicalModuleId = _firstLogicalModuleId;
                GetFSoEAddressFromCode(scrHelper, stringTable, valueTable, declarationTable);
                nFSoEAddress = _fSoEAddress;

                ((SafetyVarDeclObject)_interface).CheckerIdToEntryId = _checkerIdToLineNumber;
                // Stores the image's overall CRC in the meta info that was just read.
                _objectMetaInfo.OverallCRC = (uint)scr.ReadOverallCrc();
            }
            catch (ApplicationException)
            {
                // Only ApplicationException is turned into a SafetyException carrying the object
                // name; other exception types propagate unchanged.
                throw new SafetyException(string.Format(StringsSafety.ErrorDeserialization0, ObjectName));
            }
        }

        /// <summary>
        /// Get MaxNumberOfReceivers from codecheckerinformation.
        /// </summary>
        /// <param name="scrHelper">Helper to transfer all tables into a VarDecl-Object.</param>
        /// <param name="sstr">Table of all strings uses.</param>
        /// <param name="svtr">Table of used initial values.</param>
        /// <param name="sdtr">Table for variable declaration.</param>
        internal void GetNumberOfReceiversFromCode(SafetyCodeReaderHelper scrHelper, SafetyStringTableReader sstr, SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr)
        {
            // Reverse scan: the receiver count is the number of declarations whose type is the
            // sender FB type, so a table without sender instances gives 0. The first module id
            // comes from the initial value of the first instance's InputModuleId. If that value
            // does not parse as uint, the previous _firstLogicalModuleId is kept.
            _maxNumberOfReceivers = 0;
            //Do a reverse-deployment
            foreach (var row in sdtr.GetDeclarations2())
            {
                string scope = string.Empty;
                string name = string.Empty;
                string type = string.Empty;
                string init = string.Empty;
                bool hasNoContentStrings;
                scrHelper.CreateDeclarationEntry2(row, sstr, svtr, out scope, out name, out type, out init, out _, out hasNoContentStrings);
                SafetyScope2 safScope = new SafetyScope2(scope);

                if (NVLConstants.TypeSender == type)
                {
                    _maxNumberOfReceivers += 1;
                }                

                if (name.Contains((NVLConstants.PrefixSenderInstance + 1.ToString()) + "." + NVLConstants.InputModuleId))
                {
                    uint newOffset;
                    if (uint.TryParse(init, out newOffset))
                    {
                        _firstLogicalModuleId = newOffset;
                    }
                }
            }
        }

        /// <summary>Gets the FSoE Address from code.</summary>
        /// <param name="scrHelper">Helper to transfer all tables into a VarDecl-Object.</param>
        /// <param name="sstr">Table of all strings uses.</param>
        /// <param name="svtr">Table of used initial values.</param>
        /// <param name="sdtr">Table for variable declaration.</param>
        internal void GetFSoEAddressFromCode(SafetyCodeReaderHelper scrHelper, SafetyStringTableReader sstr, SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr)
        {
            //Do a reverse-deployment
            foreach (var row in sdtr.GetDeclarations2())
            {
                string scope = string.Empty;
                string name = string.Empty;
                string type = string.Empty;
                string init = string.Empty;
                bool hasNoContentStrings;
                scrHelper.CreateDeclarationEntry2(row, sstr, svtr, out scope, out name, out type, out init, out _, out hasNoContentStrings);
                var safScope = new SafetyScope2(scope);

                // The first sub input or output declaration whose name contains InputFSoEAddress,
                // compared case-insensitively, supplies the address. GenerateCode gives every
                // instance the same address, so one match is enough. The binary value is cast to
                // ushort. Without a match, _fSoEAddress keeps its previous value.
                if (safScope.IsSubInOrOut() && name.ToLowerInvariant().Contains(NVLConstants.InputFSoEAddress.ToLowerInvariant()))
                {
                    _fSoEAddress = (ushort)svtr.GetValueBinary(row.TypeOrInitRef);
                    return;
                }
            }
        }

        /// <summary>Creates a clone of this instance.</summary>
        /// <returns>clone of this instance.</returns>
        public override object Clone()
        {
            // An object without code clones to a fresh default instance, and all other state is
            // dropped.
            var result = new SafetyNVLSenderObject();
            if (null == _code)
                return result;
            result._objectMetaInfo = _objectMetaInfo.Clone();
            // The byte arrays, the checker-id hashtable, the meta info and the declaration object
            // are cloned. From _extObjRef on, the lists, dictionaries and network configuration
            // are assigned by reference and shared with the original.
            result._code = (byte[])_code.Clone();
            result._bCanBuildObject = _bCanBuildObject;
            result._checkerIdToLineNumber = (Hashtable)_checkerIdToLineNumber.Clone();
            result._declIdTable = (null != _declIdTable) ? (byte[])_declIdTable.Clone() : null;
            result._interface = (ISafetyVarDeclObject)_interface.Clone();
            // The cloned declaration object is given the clone as its owner.
            result._interface.OwnerObject = result;
            result._metaObject = _metaObject;
            result._fSoEAddress = _fSoEAddress;
            result._maxNumberOfReceivers = _maxNumberOfReceivers;
            result._firstLogicalModuleId = _firstLogicalModuleId;
            result._extObjRef = _extObjRef;
            result._typesOfMappingFBs = _typesOfMappingFBs;
            result._liModules = _liModules;
            result._dictNetVarGVLs = _dictNetVarGVLs;
            result._netVarTaskGuidEnd = _netVarTaskGuidEnd;
            result._netVarTaskGuidStart = _netVarTaskGuidStart;
            result._listIdentRange = _listIdentRange;
            result._recNetworkConfigList = _recNetworkConfigList;
            return result;
        }

        /// <summary> Generate code for the FB declaration of this NVL sender object,
        /// assign the new code to this object, and fire an event.</summary>
        /// <param name="senderOld">This NVL sender object as is bevore changes are confirmed, or null.</param>
        public void CommitObjectChange(ISafetyNVLSenderObject senderOld)
        {
            // iod is what the change event reports as the declaration object: the previous
            // sender's interface if one is given, otherwise a new declaration object filled from
            // the current code.
            var iod = new SafetyVarDeclObject();
            bool bException = false;
            try
            {
                if (senderOld != null)
                {
                    iod = (SafetyVarDeclObject)senderOld.Interface;
                }
                else
                {
                    // Without a previous sender, a snapshot copy is built from the current code,
                    // so listeners still receive a before-state. iod ends up owned by this
                    // instance: the copy's Interface setter first makes the copy its owner, and
                    // the next line overrides that.
                    var myNewCopy = new SafetyNVLSenderObject();
                    myNewCopy.Interface = iod;
                    iod.OwnerObject = this;
                    if (_code != null)
                    {
                        // The overload overwrites _objectMetaInfo with the stored meta info, so
                        // the current meta info is saved before the call and restored after it.
                        ObjectMetaInfo cOldMetaInfo = ObjectMetaInfo;
                        BuildObjectFromCode(iod, out string stObjectName, out string stObjectComment, out string stObjectVersion, out ushort nFSoEAddress, out uint nMaxNumberOfReceivers, out uint firstLogicalModuleId);
                        ObjectMetaInfo = cOldMetaInfo;
                        myNewCopy.ObjectName = stObjectName;
                        myNewCopy.ObjectComment = stObjectComment;
                        myNewCopy.ObjectVersion = stObjectVersion;
                        myNewCopy.FSoEAddress = nFSoEAddress;
                        myNewCopy.MaxNumberOfReceivers = nMaxNumberOfReceivers;
                        myNewCopy.FirstLogicalModuleId = firstLogicalModuleId;
                    }
                    senderOld = myNewCopy;
                }

                // Regenerates the image from the current declaration, then rebuilds the object
                // from that image, so the in-memory state matches what the image holds.
                GenerateCode();
                BuildObjectFromCode();
            }
            catch(Exception ex)
            {
                bException = true;
                throw ex;
            }
            finally
            {
                // Raised in every case, success or failure. bException tells listeners whether
                // generation or rebuilding threw; the exception itself is still rethrown.
                OnSafetyNVLSenderChanged(new SafetyNVLSenderChangedEventArgs(iod, bException, senderOld));
            }
        }

        /// <summary>Called when the object has been renamed see IObject.HandleRenamed.</summary>
        public override void HandleRenamed()
        {
            // After the base rename handling, hands this object to the editor's commit with no
            // previous sender, so the code is regenerated under the new name.
            base.HandleRenamed();

            SafetyNVLSenderEditor.DoCommitObjectChange(this, null);
        }

        /// <summary>Called when [safety nvl sender changed].</summary>
        public event EventHandler<SafetyNVLSenderChangedEventArgs> SafetyNVLSenderChanged;        
        
        /// <summary>Called when [safety nvl sender changed].</summary>
        /// <param name="e">The <see cref="SafetyNVLSenderChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnSafetyNVLSenderChanged(SafetyNVLSenderChangedEventArgs e)
        {
            SafetyNVLSenderChanged?.Invoke(this, e);
        }        

        /// <summary>Gets the allowed types.</summary>
        /// <returns>List of strings of all allowed types.</returns>
        public static List<string> GetAllowedTypes()
        {
            // Static definitions shared by the AllowedTypes and AllowedScopes properties below and
            // by other callers.
            return new List<string> { "SAFEBOOL", "SAFEWORD", "SAFEINT" };
        }

        /// <summary>Gets the allowed scopes.</summary>
        /// <returns>List of strings of all allowed scopes.</returns>
        public static List<string> GetAllowedScopes()
        {
            return new List<string> { new SafetyScope2(ScopeBase2.VAR_GLOBAL).ToString()};
        }

        /// <summary> Gets the types that are allowed for variables of this object.</summary>
        public override List<string> AllowedTypes { get { return GetAllowedTypes(); } }

        /// <summary> Gets the scope variants that are allowed for this object, e.g. for the meta object label file.</summary>
        public override List<string> AllowedScopes { get { return GetAllowedScopes(); } }

        /// <summary>Gets or sets the mapping FB safety address.</summary>
        /// <value>The mapping FB safety address.</value>
        public ushort FSoEAddress
        {
            get { return _fSoEAddress; }
            set { _fSoEAddress = value; }
        }

        /// <summary>Gets or sets the maximum number of receivers.</summary>
        /// <value>The maximum number of receivers.</value>
        public uint MaxNumberOfReceivers
        {
            get { return _maxNumberOfReceivers; }
            set
            {
                // Raising the count allocates a fresh module id range rather than extending the
                // old one, and creates GUID entries for the new receiver indices; 10 to 12 adds
                // entries for indices 10 and 11. This only happens when a meta object exists.
                // Lowering the count removes the GUID entries and language models of the dropped
                // indices; 10 to 8 clears indices 8 and 9.
                if (_maxNumberOfReceivers < value)
                {
                    if (null != _metaObject)
                    {
                        uint firstModuleId = ModuleIdManager.GetNewModuleIdRange(_metaObject);
                        FirstLogicalModuleId = firstModuleId;
                        CreateAdditionalLMGVLEntries(_maxNumberOfReceivers, value);
                    }
                }
                else
                {
                    if (_maxNumberOfReceivers > value)
                    {
                        ClearUnusedLMGVLEntries(value, _maxNumberOfReceivers - 1);
                    }
                }

                // Any change clears the network rows, including user-edited addresses and ports,
                // and the identifier pairs. Both rebuild lazily for the new count on their next
                // access.
                if (_maxNumberOfReceivers != value)
                {
                    SNVLReceiverNetworkItems.Clear();
                    _liNetVarIdents.Clear();
                }
                _maxNumberOfReceivers = value;
            }
        }

        /// <summary>Returns the MD5 hash in a byte-list.</summary>
        /// <value>The MD5 hash.</value>
        public List<byte> MD5Hash
        {
            // Computed on every read from the current entries and ObjectVersion; each call returns
            // a new list.
            get { return new List<byte>(NVLHelper.CalculateMD5bytesForSender(_interface.TableEntries, ObjectVersion)); }
        }

        #region Clone-Functions

        /// <summary>Aftercloning method. Variable interface is not properly cloned.</summary>
        public override void AfterClone()
        {
            // Reattaches the declaration object to this instance as its owner.
            Interface.OwnerObject = this;
        }

        /// <summary>Called after deserializing of the object. Variable interface is not properly cloned.</summary>
        public override void AfterDeserialize()
        {
            Interface.OwnerObject = this;
        }
        #endregion

        #region IOwnedObject Members

        /// <summary>Forces that an object fills its persistent fields.
        ///          When the object is not modified but should be saved,
        ///          this can be needed in case of calculated fields.</summary>
        public override void BeforeSerialize()
        {
            // Creates the lazily built GUIDs, network rows and task GUIDs, so they exist when the
            // serialized fields are written.
            ForceInitPersistentData();
        }

        /// <summary>Gets or sets the interface. Because of .NET restrictions, the result is not typed.</summary>
        /// <value>The interface.</value>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public override ISafetyVarDeclObject Interface
        {
            get { return _interface; }
            set
            {
                _interface = value;
                _interface.OwnerObject = this;
            }
        }
        #endregion //IOwnedObject Members

        #region IPositionMapper Members

        /// <summary>Position id of the safety address field.</summary>
        private const long PosSafetyAddress = 1001L << 32;
        /// <summary>Position id of the maximum number of receivers field.</summary>
        private const long PosMaxNumReceivers = PosSafetyAddress + 1;
        /// <summary>Position id of the group of list identifiers field.</summary>
        private const long PosGroupListRange = PosSafetyAddress + 2;
        /// <summary>Position id of the first list identifier field.</summary>
        private const long PosListIdentFrom = PosSafetyAddress + 3;
        /// <summary>Position id of the last list identifier field.</summary>
        private const long PosListIdentTo = PosSafetyAddress + 4;
        /// <summary>First position id of the network table.</summary>
        private const long PosNetworkTableBase = 1002L << 32;
        /// <summary>Upper bound (exclusive) of the position ids of this editor.</summary>
        private const long PosEditorMax = 1022L << 32;

        /// <summary>Gets the textual position for a specific position id.</summary>
        /// <param name="nPosition">The requested position id.</param>
        /// <returns>The position text or null.</returns>
        public override string GetPositionText(long nPosition)
        {
            // Resolution order: base class, then the declaration object, then this sender's own
            // editor fields and network table cells. A network cell id encodes the row in its high
            // 32 bits and the column in its low bits; GetLineAndColumnFromPos decodes it.
            string result = base.GetPositionText(nPosition);
            if (result != null)
                return result;
            string line = null;
            string typeName = null;
            if (Interface != null)
            {
                line = Interface.GetPositionText(nPosition);
                typeName = StringsSafety.Decl;
            }
            if (line != null && typeName != null)
            {
                result = string.Format("{0} ({1})", line, typeName);
            }
            else
            {
                long lPositionID;
                short nSeq;
                PositionHelper.SplitPosition(nPosition, out lPositionID, out nSeq);
                if (lPositionID == PosSafetyAddress)
                {
                    result = StringsSafety.NVLSafetyAddress;
                }
                else
                {
                    if (lPositionID == PosMaxNumReceivers)
                    {
                        result = StringsSafety.NVLMaxNumReceivers;
                    }
                    else
                    {
                        if (lPositionID == PosGroupListRange)
                        {
                            result = StringsSafety.NVLGroupOfListIdents;
                        }
                        else
                        {
                            if (lPositionID == PosListIdentFrom)
                            {
                                result = StringsSafety.NVLNetworkListIdentRangeMin;
                            }
                            else
                            {
                                if (lPositionID == PosListIdentTo)
                                {
                                    result = StringsSafety.NVLNetworkListIdentRangeMax;
                                }
                                else
                                {
                                    // Ids from PosNetworkTableBase upward are network table cells.
                                    // An id whose column is outside 0 to 3 resolves to no text.
                                    if (lPositionID >= PosNetworkTableBase)
                                    {
                                        int nRecieverLineInLv = -1;
                                        int nRecieverColInLv = -1;
                                        GetLineAndColumnFromPos(lPositionID, out nRecieverLineInLv, out nRecieverColInLv);
                                        if ((nRecieverLineInLv != -1) && (nRecieverColInLv != -1))
                                        {
                                            line = nRecieverLineInLv.ToString();
                                            string col = nRecieverColInLv.ToString();
                                            result = StringsSafety.Line + " " + line + " / " + StringsSafety.Column + " " + col;
                                        }
                                        else
                                        {
                                            result = null;
                                        }
                                    }
                                    else
                                    { 
                                        result = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>Gets the content text for a position in the object (position id and offset).</summary>
        /// <param name="nPosition">Position to be resolved (position id and offset).</param>
        /// <param name="nLength">Length of the requested name.</param>
        /// <param name="bWord">False for exact name replacements, true to resolve to word.</param>
        /// <returns>
        /// The content name if the position has been resolved, or null.
        /// For way of returning and setting the position please see SplitPosition.
        /// </returns>
        /// <remarks>Some position ids may return 0 instead of a text, in these cases a default value must be returned by the Replace function.</remarks>
        public override string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            string result = null;
            if (Interface != null)
            {
                // The declaration object gets the first chance, and its result wins if it is not
                // null. Otherwise nPosition is split into a position id and a character offset,
                // and the id selects one of this sender's fields.
                result = Interface.GetContentString(ref nPosition, ref nLength, bWord);
            }

            if (null == result)
            {
                //Get values from sender
                long lPositionID;
                short nSeq;
                PositionHelper.SplitPosition(nPosition, out lPositionID, out nSeq);
                if (lPositionID == PosSafetyAddress)
                {
                    result = FSoEAddress.ToString();
                }
                else
                {
                    if (lPositionID == PosMaxNumReceivers)
                    {
                        result = MaxNumberOfReceivers.ToString();
                    }
                    else
                    {
                        if (lPositionID == PosGroupListRange)
                        {
                            result = SNVLIdentRange.ToString();
                        }
                        else
                        {
                            if (lPositionID == PosListIdentFrom)
                            {
                                result = ListIdentFrom;
                            }
                            else
                            {
                                if (lPositionID == PosListIdentTo)
                                {
                                    result = ListIdentTo;
                                }
                                else
                                {
                                    if (lPositionID >= PosNetworkTableBase)
                                    {
                                        int cLine = -1;
                                        int cCol = -1;
                                        GetLineAndColumnFromPos(lPositionID, out cLine, out cCol);

                                        // Row indices outside the current network list give null,
                                        // as do columns outside the four known ones.
                                        if ((cLine >= 0) && (cLine < _recNetworkConfigList.Count))
                                        {
                                            NetVarNetworkConfigItem cItem = _recNetworkConfigList[cLine];
                                            switch ((NVLShowNetworkTableCol)cCol)
                                            {
                                                case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                                                    result = cItem.AssociatedListIdent.ListIdentifierEven;
                                                    break;
                                                case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                                                    result = cItem.AssociatedListIdent.ListIdentifierOdd;
                                                    break;
                                                case NVLShowNetworkTableCol.NVLNetworkTableIP:
                                                    result = cItem.IPAddress;
                                                    break;
                                                case NVLShowNetworkTableCol.NVLNetworkTablePort:
                                                    result = cItem.Port;
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>Calculates the line and column for a position ID.</summary>
        /// <param name="position">The position.</param>
        /// <param name="nLine">The line.</param>
        /// <param name="nCol">The col.</param>
        private void GetLineAndColumnFromPos(long position, out int nLine, out int nCol)
        {
            long lBase = position - PosSafetyAddress;
            int nLV = (int)(lBase >> 32);
            if (position == PosSafetyAddress + (((long)nLV) << 32) + 0)
            {
                nCol = 0;
            }
            else
            {
                if (position == PosSafetyAddress + (((long)nLV) << 32) + 1)
                {
                    nCol = 1;
                }
                else
                {
                    if (position == PosSafetyAddress + (((long)nLV) << 32) + 2)
                    {
                        nCol = 2;
                    }
                    else
                    {
                        if (position == PosSafetyAddress + (((long)nLV) << 32) + 3)
                        {
                            nCol = 3;
                        }
                        else
                        {
                            nCol = -1;
                        }
                    }
                }
            }
            nLine = nLV - 1;
        }
        #endregion

        #region IObject Members

        /// <summary>Gets the sub-objects of this object. See IObject.EmbeddedObjects.</summary>
        /// <value>The embedded objects.</value>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override IEmbeddedObject[] EmbeddedObjects
        {
            // The declaration object is the only embedded sub-object.
            get { return new IEmbeddedObject[] { Interface }; }
        }

        /// <summary>Checks whether this object can be a child of the specified parent object,
        ///          see IObject.AcceptsParentObject.</summary>
        /// <param name="parentObject">Object that is requested as parent (null for root).</param>
        /// <returns>True if the object can be at this position in the object tree.</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Only a safety application object that supports the net-variable feature can be the
            // parent; the root (null) is refused.
            return parentObject != null
                && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName)
                && SafetyNVLHelper.IsNetVarFeatureSupported(parentObject);
        }

        /// <summary>Checks whether the specified child list is acceptable for this object,
        ///          please see IObject.CheckRelationships for details.</summary>
        /// <param name="parentObject">Object that is requested as parent (null = root).</param>
        /// <param name="childObjects">ObjectList for relationship check.</param>
        /// <returns>0 if undefined, 1 if alloewd, 2 if set in not preferred way, -1 if denied.</returns>
        public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns 0 for no parent or an application parent, and -1 for any other parent; the
            // child objects are not examined.
            if (parentObject == null)
                return 0;

            if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName))
                return 0;

            return -1;
        }
        #endregion

        #region LanguageModel IScope2
        /// <summary>Gets the language model.</summary>
        /// <returns>Null</returns>
        public string GetLanguageModel()
        {
            string result = null; //we do not use language model here
            return result;
        }

        /// <summary>Finds a variable in the scope.</summary>
        /// <param name="stVarName">Name of the variable.</param>
        /// <param name="nIndex">Index of the variable.</param>
        /// <param name="stType">Type of the variable.</param>
        /// <returns>True if found, else false.</returns>
        internal override bool FindVariable(string stVarName, out int nIndex, out string stType)
        {
            // Case-insensitive linear search over the declaration entries. nIndex is the entry's
            // position in TableEntries; when nothing matches it stays -1 and the type stays empty.
            nIndex = -1;
            stType = string.Empty;

            if (_interface != null)
            {
                for (int i = 0; i < _interface.TableEntries.Count; i++)
                {
                    if (_interface.TableEntries[i].Name.ToLowerInvariant() == stVarName.ToLowerInvariant())
                    {
                        nIndex = i;
                        stType = _interface.TableEntries[i].Type;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion //LanguageModel IScope2

        #region IFindReplace Members

        /// <summary>Calculates the place in editor from a UniqueEditorId.</summary>
        /// <param name="lUniqueId">UniqueID of the editor field.</param>
        /// <param name="nTextField">The tabindex of the window containing findable data,
        ///                          or -1 if snippet is not in this constellation anymore.</param>
        /// <param name="nLine">The line id.</param>
        /// <param name="nColumn">The column in this line (if correct id).</param>
        public void UniqueIdToEditorLocation(long lUniqueId, out int nTextField, out int nLine, out int nColumn)
        {
            nTextField = -1;
            nLine = -1;
            nColumn = -1;

            // Only ids from PosSafetyAddress up to PosEditorMax belong to this editor; any other
            // id leaves every output at -1. Replace and IsEditAllowed cast the text field indices
            // 0 to 4 to NVLSenderSearchTextbox, so these indices must keep that enum's order.
            if (lUniqueId >= PosSafetyAddress && lUniqueId < PosEditorMax)
            {
                if (lUniqueId == PosSafetyAddress)
                {
                    nTextField = 0;
                }
                else
                {
                    if (lUniqueId == PosMaxNumReceivers)
                    {
                        nTextField = 1;
                    }
                    else
                    {
                        if (lUniqueId == PosGroupListRange)
                        {
                            nTextField = 2;
                        }
                        else
                        {
                            if (lUniqueId == PosListIdentFrom)
                            {
                                nTextField = 3;
                            }
                            else
                            {
                                if (lUniqueId == PosListIdentTo)
                                {
                                    nTextField = 4;
                                }
                                else
                                {
                                    // Network rows decode as in GetLineAndColumnFromPos. Because
                                    // PosEditorMax is 1022 << 32, blocks 1 to 20, i.e. rows 0 to
                                    // 19, can be located. A column outside 0 to 3 leaves nColumn
                                    // at -1 while nLine is still set.
                                    if (lUniqueId >= PosNetworkTableBase)
                                    {
                                        long lBase = lUniqueId - PosSafetyAddress;
                                        int nLV = (int)(lBase >> 32);
                                        nLine = nLV -1 ;
                                        
                                        if (lUniqueId == PosSafetyAddress + (((long)nLV) << 32) + 0)
                                        {
                                            nColumn = 0;
                                        }
                                        else
                                        {
                                            if (lUniqueId == PosSafetyAddress + (((long)nLV) << 32) + 1)
                                            {
                                                nColumn = 1;
                                            }
                                            else
                                            {
                                                if (lUniqueId == PosSafetyAddress + (((long)nLV) << 32) + 2)
                                                {
                                                    nColumn = 2;
                                                }
                                                else
                                                {
                                                    if (lUniqueId == PosSafetyAddress + (((long)nLV) << 32) + 3)
                                                    {
                                                        nColumn = 3;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Gets a list of full syntax highlighted blocks of text in this object, which can be used for later finds and replaces.</summary>
        /// <param name="nPosition">The start position in the content text to be searched.</param>
        /// <param name="nLength">The number of characters to be returned, or -1 for all following.</param>
        /// <returns>An array of syntax highlighted blocks of text.</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            // The position and length are ignored; the full block list is always returned.
            return GetSearchableTextBlocks(); //do not support setting of position
        }

        /// <summary>Gets a list of full syntax highlighted blocks of text in this object, which can be used for later finds and replaces.</summary>
        /// <returns>An array of syntax highlighted blocks of text.</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // Blocks come in editor order: the five main page fields, then the declaration blocks
            // if the declaration object supports find and replace, then four blocks per network
            // row.
            IFindReplace findable = Interface as IFindReplace;
            ArrayList alList = new ArrayList();
            SearchableTextBlock[] befBlocks = GetSearchableTextBlocksForMainPage();
            alList.AddRange(befBlocks);

            if (null != findable)
            {
                SearchableTextBlock[] varblocks = findable.GetSearchableTextBlocks();
                if (varblocks != null)
                {
                    alList.AddRange(varblocks);
                }
            }
            
            var aftBlocks = GetSearchableTextBlocksForNetworkPage();
            alList.AddRange(aftBlocks);            
            var searchArray = new SearchableTextBlock[alList.Count];
            alList.CopyTo(searchArray);
            return searchArray;
        }            
        
        private SearchableTextBlock[] GetSearchableTextBlocksForMainPage()
        {
            var tempList = new ArrayList(); //use list so AddRange can be used
            // Each field becomes one block with a single position id and offset 0. These ids are
            // the ones GetContentString, Replace and UniqueIdToEditorLocation handle.
            var befBlocks = new SearchableTextBlock[5];
            var idValue = PosSafetyAddress;
            befBlocks[0] = new SearchableTextBlock
            {
                Text = FSoEAddress.ToString(),
                PositionIds = new long[] { idValue },
                PositionOffsets = new int[] { 0 },
            };

            var idValue2 = PosMaxNumReceivers;
            befBlocks[1] = new SearchableTextBlock
            {
                Text = MaxNumberOfReceivers.ToString(),
                PositionIds = new long[] { idValue2 },
                PositionOffsets = new int[] { 0 },
            };

            var idValue3 = PosGroupListRange;
            befBlocks[2] = new SearchableTextBlock
            {
                Text = SNVLIdentRange.ToString(),
                PositionIds = new long[] { idValue3 },
                PositionOffsets = new int[] { 0 },
            };

            var idValue4 = PosListIdentFrom;
            befBlocks[3] = new SearchableTextBlock
            {
                Text = ListIdentFrom,
                PositionIds = new long[] { idValue4 },
                PositionOffsets = new int[] { 0 },
            };

            var idValue5 = PosListIdentTo;
            befBlocks[4] = new SearchableTextBlock
            {
                Text = ListIdentTo,
                PositionIds = new long[] { idValue5 },
                PositionOffsets = new int[] { 0 },
            };
            
            tempList.AddRange(befBlocks);
            SearchableTextBlock[] befBlocksF = new SearchableTextBlock[tempList.Count];
            tempList.CopyTo(befBlocksF);
            return befBlocksF;
        }

        private SearchableTextBlock[] GetSearchableTextBlocksForNetworkPage()
        {
            var tempList = new ArrayList(); //use list so AddRange can be used
            // The same four-slot array is reused for every row. AddRange copies the current four
            // blocks into tempList, and each row assigns new blocks, so earlier rows stay intact.
            // Row i uses block i + 1, so the ids of row 0 are PosSafetyAddress + (1 << 32) plus
            // column 0 to 3.
            var aftBlocks = new SearchableTextBlock[4];
            SearchableTextBlock[] aftBlocksF;
            for (int i = 0; i < SNVLReceiverNetworkItems.Count; i++)
            {
                NetVarNetworkConfigItem cItem = SNVLReceiverNetworkItems[i] as NetVarNetworkConfigItem;
                int chLV = i + 1;

                long idValue = PosSafetyAddress + (((long)chLV) << 32) + 0;
                aftBlocks[0] = new SearchableTextBlock
                {
                    Text = cItem.AssociatedListIdent.ListIdentifierEven,
                    PositionIds = new long[] { idValue },
                    PositionOffsets = new int[] { 0 },
                };

                long idValue2 = PosSafetyAddress + (((long)chLV) << 32) + 1;
                aftBlocks[1] = new SearchableTextBlock
                {
                    Text = cItem.AssociatedListIdent.ListIdentifierOdd,
                    PositionIds = new long[] { idValue2 },
                    PositionOffsets = new int[] { 0 },
                };

                long idValue3 = PosSafetyAddress + (((long)chLV) << 32) + 2;
                aftBlocks[2] = new SearchableTextBlock
                {
                    Text = cItem.IPAddress,
                    PositionIds = new long[] { idValue3 },
                    PositionOffsets = new int[] { 0 },
                };

                long idValue4 = PosSafetyAddress + (((long)chLV) << 32) + 3;
                aftBlocks[3] = new SearchableTextBlock
                {
                    Text = cItem.Port,
                    PositionIds = new long[] { idValue4 },
                    PositionOffsets = new int[] { 0 },
                };
                tempList.AddRange(aftBlocks);                
            }
            aftBlocksF = new SearchableTextBlock[tempList.Count];
            tempList.CopyTo(aftBlocksF);
            return aftBlocksF;
        }         

        /// <summary>Replaces a string in the the GVL.</summary>
        /// <param name="nPosition">start position in the text to be replaced.</param>
        /// <param name="nLength">length of the text to be replaced.</param>
        /// <param name="stReplacement">replacement requestes.</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long lPositionID;
            short nSeq;
            // The position id selects the field; nSeq is the character offset in its text where
            // nLength characters are replaced.
            PositionHelper.SplitPosition(nPosition, out lPositionID, out nSeq);
            int nTextField = -1;
            int nLine = -1;
            int nColumn = -1;
            UniqueIdToEditorLocation(lPositionID, out nTextField, out nLine, out nColumn);

            if (nTextField != -1)
            {
                if (IsEditAllowed(lPositionID))
                {
                    string tempvalue = string.Empty;
                    // Of the main page fields, IsEditAllowed admits only the group of list
                    // identifiers. Its decimal text is spliced and parsed back: text "1" with
                    // offset 0, length 1 and replacement "3" gives 3, and the setter then
                    // regenerates the identifier pairs from start value 1080. UInt16.Parse throws
                    // if the spliced text is not a number in range.
                    switch ((NVLSenderSearchTextbox)nTextField)
                    {
                        case NVLSenderSearchTextbox.MaxNumReceivers:
                        case NVLSenderSearchTextbox.SafetyAddress:
                            throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                        case NVLSenderSearchTextbox.GroupListRange: 
                            tempvalue = SNVLIdentRange.ToString();
                            tempvalue = tempvalue.Remove(nSeq, nLength);
                            tempvalue = tempvalue.Insert(nSeq, stReplacement);
                            SNVLIdentRange = UInt16.Parse(tempvalue);
                            break;
                        case NVLSenderSearchTextbox.ListRangeFrom:
                        case NVLSenderSearchTextbox.ListRangeTo:
                            //the list identifiers are derived from the group of list identifiers
                            break;
                    }
                }
                else
                {
                    throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                }
            }
            else
            {
                // In network cells only IP and port text can change, spliced at the same offset;
                // the identifier columns throw.
                if (nLine != -1 && nColumn != -1)
                {
                    if (IsEditAllowed(lPositionID))
                    {
                        NetVarNetworkConfigItem cSender = SNVLReceiverNetworkItems[nLine] as NetVarNetworkConfigItem;
                        string tempvalue = string.Empty;
                        switch ((NVLShowNetworkTableCol)nColumn)
                        {
                            case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                            case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                                throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                            case NVLShowNetworkTableCol.NVLNetworkTableIP:
                                tempvalue = cSender.IPAddress;
                                tempvalue = tempvalue.Remove(nSeq, nLength);
                                tempvalue = tempvalue.Insert(nSeq, stReplacement);
                                cSender.IPAddress = tempvalue;
                                break;
                            case NVLShowNetworkTableCol.NVLNetworkTablePort:
                                tempvalue = cSender.Port;
                                tempvalue = tempvalue.Remove(nSeq, nLength);
                                tempvalue = tempvalue.Insert(nSeq, stReplacement);
                                cSender.Port = tempvalue;
                                break;
                        }
                    }
                    else
                    {
                        throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                    }
                }
                else
                { //delegate to LV
                    // Positions outside this editor's fields and table go to the declaration
                    // object if it supports find and replace; otherwise nothing happens.
                    IFindReplace findable = Interface as IFindReplace;
                    if (null != findable)
                    {
                        if (IsEditAllowed(lPositionID))
                        {
                            findable.Replace(nPosition, nLength, stReplacement);
                        }
                        else
                        {
                            throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                        }

                    }
                }
            }
        }
        #endregion

        #region IAdditionalConfigModules Members

        /// <summary>Additional modules for NVL-Sender FBs.</summary>
        public ICollection<IAdditionalModuleData> AdditionalModules
        {
            get
            {
                // Creates the module list on first use and sorts it on every read.
                UpdateModuleData();
                _liModules.Sort();
                return _liModules;
            }
        }

        internal void CreateModuleDataWithReinit()
        {
            // Clears the GUID dictionary and both task GUIDs, and sets the first module id back to
            // the uint.MaxValue sentinel, so CreateModuleData allocates a fresh module id range.
            // The task GUIDs are recreated the next time their properties are read.
            _dictNetVarGVLs.Clear();
            _netVarTaskGuidEnd = Guid.Empty;
            _netVarTaskGuidStart = Guid.Empty;
            _firstLogicalModuleId = uint.MaxValue;
            CreateModuleData();
        }

        /// <summary>Create module data.</summary>
        internal void CreateModuleData()
        {
            // uint.MaxValue means no module id range has been assigned yet; it is also the field's
            // initial value.
            if (FirstLogicalModuleId == uint.MaxValue)
            {
                uint firstModuleId = ModuleIdManager.GetNewModuleIdRange(_metaObject);
                FirstLogicalModuleId = firstModuleId;
            }
            // Rebuilds one module per receiver, then adds the list parameters and the logical
            // device ident to each; module index i matches receiver index i.
            _liModules.Clear();
            for (int i = 0; i < MaxNumberOfReceivers; i++)
            {
                InsertModule(i);
            }

            for (int i = 0; i < _liModules.Count; i++)
            {
                var acmd = _liModules[i];
                UpdateListData(acmd, i);
                CreateModuleParameters(acmd, i);
            }
        }

        internal void UpdateModuleData()
        {
            // Lazy: modules are created only when the list is empty, and an existing list is
            // returned as it is.
            if (_liModules.Count <= 0)
            {
                CreateModuleData();
            }
        }

        /// <summary>Updates the list data.</summary>
        /// <param name="inputModule">The input module.</param>
        /// <param name="moduleCounter">Index of the receive instance.</param>
        internal void UpdateListData(IAdditionalModuleData inputModule, int moduleCounter)
        {
            //Creates the additional parameter for the the Output length.
            int cGvlByteSize = NVLHelper.CalculateGVLByteSize(Interface.TableEntries);
            // Frame parameters are added only when the declaration occupies at least one byte. The
            // sender parameter, id 2000, carries the channel bit size and an array of bitSize / 8
            // bytes, so 24 bits give three bytes. The receiver parameter, id 1000, has the fixed
            // 56 bits. Their variable names have the form "GVL.variable", which
            // GetStructuredLanguageModel splits at the dot.
            AdditionalModuleParameter par10000 = null;
            AdditionalModuleParameter sndParam = null;
            if (0 < cGvlByteSize)
            {
                //Calculate bit-size with byte borders; variables are mapped per byte anyway!
                int cTempBitSize = (int)NVLHelper.CalculateSenderChannelBitSize(Interface.TableEntries);
                string arrayName = NVLHelper.CreateByteArrayString(cTempBitSize / 8);
                sndParam = new AdditionalModuleParameter(ChannelType.NetVarSender, 2000, cTempBitSize, arrayName, string.Format("{0}_{1}_{2}.{3}", ObjectName, NVLConstants.IdentifierSndFrame, moduleCounter, NVLConstants.IdentifierGVLVarname));
                inputModule.ParameterList.Add(sndParam);

                par10000 = new AdditionalModuleParameter(ChannelType.NetVarReceiver, 1000, 56, string.Format(NVLConstants.ArraynBytes0, 6), string.Format("{0}_{1}_{2}.{3}", ObjectName, NVLConstants.IdentifierRcvFrame, moduleCounter, NVLConstants.IdentifierGVLVarname));
                inputModule.ParameterList.Add(par10000);
            }

            // In trace-adapter UDP mode the network configuration is added as module parameters as
            // well; SenderPool and ReceiverPool stay empty in that mode.
            if (SafetyNVLHelper.GetNetVarUDPConfigMode(this) == NetVarUDPConfigMode.ParamsCreatedInTraceAdapter)
            {
                NVLHelper.AddNetVarConfigAsParameters(inputModule, moduleCounter.ToString());
            }
        }

        /// <summary>Creates the needed module parameters to a specific module instance.</summary>
        /// <param name="module">The module to edit.</param>
        /// <param name="moduleCounter">Index of the module instance.</param>
        private void CreateModuleParameters(IAdditionalModuleData module, int moduleCounter)
        {
            // The logical device ident of module i is the first module id plus i, the same value
            // AddInstanceDeclarations gives the instance numbered i + 1.
            uint myStart = _firstLogicalModuleId;
            module.ParameterList.Add(NVLHelper.CreateIdentParameter(IOConstants.LOGICALDEVICEIDENT, myStart + (uint)moduleCounter, moduleCounter.ToString()));          
        }

        /// <summary>Inserts the module.</summary>
        /// <param name="modulCountNumber">The count number of the instance inside the list.</param>
        internal void InsertModule(int modulCountNumber)
        {
            // All modules share one parameter GVL named after the object. Each module gets its own
            // type name, IoConfigParams_ followed by its index, and the object's GUID as owner.
            var cParameterGvlName = string.Format("{0}_{1}", ObjectName, NVLConstants.IdentifierParameterGVL);
            string stMyModuleType = string.Format("IoConfigParams_{0}", modulCountNumber);
            var acmd = new AdditionalModule(153, cParameterGvlName, stMyModuleType, MetaObject.ObjectGuid);
            _liModules.Add(acmd);
        }
        #endregion

        #region Language Model
        /// <summary>Gets the structured language model of the requested object.</summary>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <returns>The structured language model of the project.</returns>
        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            // Rebuilds the module data first, so the parameter lists reflect the current
            // declaration and receiver count.
            CreateModuleData();
            var devObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            // Walks up to the root object, whose driver info supplies the IO application GUID; the
            // GUID stays empty if the root is not such a device. A missing root stub yields no
            // language model.
            while (null != devObject && devObject.ParentObjectGuid != Guid.Empty)
            {
                devObject = APEnvironment.ObjectMgr.GetMetaObjectStub(devObject.ProjectHandle, devObject.ParentObjectGuid);
            }

            if (null == devObject)
            {
                return null;
            }

            Guid applicationGuid = Guid.Empty;
            var devMeta = APEnvironment.ObjectMgr.GetObjectToRead(devObject.ProjectHandle, devObject.ObjectGuid);
            var realDevice = devMeta.Object as IDeviceObject5;
            if (null != realDevice && (realDevice.DriverInfo as IDriverInfo2) != null)
            {
                applicationGuid = ((realDevice.DriverInfo) as IDriverInfo2).IoApplication;
            }
            var lm = lmbuilder.CreateLanguageModel(applicationGuid, devMeta.ObjectGuid, _metaObject.ObjectGuid, string.Empty);

            var gvlBUilder = APEnvironment.CreateGVLBuilderObject();
            if (null != gvlBUilder)
            {
                var cParameterGvlName = string.Format("{0}_{1}", ObjectName, NVLConstants.IdentifierParameterGVL);
                // The parameter GVL and each frame GVL take their GUIDs from GetGuidFromDict, so
                // the same names map to the same GUIDs across calls and saves.
                gvlBUilder.Initialize(lmbuilder, GetGuidFromDict(cParameterGvlName), MetaObject.ObjectGuid);
                gvlBUilder.Name = cParameterGvlName;
                gvlBUilder.AddAttribute("hide");
                gvlBUilder.AddAttribute("qualified_only");
                gvlBUilder.AddAttribute("allow_initial_value_changes");

                foreach (var module in AdditionalModules)
                {
                    if (0 < module.ParameterList.Count)
                    {
                        // Parameters are kept sorted by id, so the IoConfigParameter array is
                        // ordered by id whatever the insertion order. A duplicate id within one
                        // module makes SortedList.Add throw ArgumentException.
                        SortedList<ulong, IExpression> dic = new SortedList<ulong, IExpression>();
                        foreach (var param in module.ParameterList)
                        {
                            // The sender (2000) and receiver (1000) frame parameters each produce
                            // a hidden GVL holding one variable, split from the parameter's
                            // "GVL.variable" name. Names without exactly one dot are skipped.
                            if (param.ChannelType == ChannelType.NetVarSender && param.ParameterId == 2000)
                            {
                                var tempArr = param.Variable.Split('.');
                                if(tempArr.Length == 2)
                                {
                                    var tempGVL = APEnvironment.CreateGVLBuilderObject();
                                    tempGVL.Initialize(lmbuilder, GetGuidFromDict(tempArr[0]), MetaObject.ObjectGuid);
                                    tempGVL.Name = tempArr[0];
                                    tempGVL.AddAttribute("hide");
                                    tempGVL.AddAttribute("qualified_only");
                                    tempGVL.AddAttribute("allow_initial_value_changes");
                                    tempGVL.AddVariableDeclaration(null, VarFlag.DeclVar, tempArr[1], param.DataType);
                                    tempGVL.AddToLanguageModel(null, lm);
                                }
                            }
                            else if (param.ChannelType == ChannelType.NetVarReceiver && param.ParameterId == 1000)
                            {
                                var tempArr = param.Variable.Split('.');
                                if (tempArr.Length == 2)
                                {
                                    var tempGVL = APEnvironment.CreateGVLBuilderObject();
                                    tempGVL.Initialize(lmbuilder, GetGuidFromDict(tempArr[0]), MetaObject.ObjectGuid);
                                    tempGVL.Name = tempArr[0];
                                    tempGVL.AddAttribute("hide");
                                    tempGVL.AddAttribute("qualified_only");
                                    tempGVL.AddAttribute("allow_initial_value_changes");
                                    tempGVL.AddVariableDeclaration(null, VarFlag.DeclVar, tempArr[1], param.DataType);
                                    tempGVL.AddToLanguageModel(null, lm);
                                }
                            }
                            else if (param.ChannelType == ChannelType.NetVarCommon && param.ParameterId == IOConstants.LOGICALDEVICEIDENT)
                            {
                                if (!string.IsNullOrEmpty(param.Value))
                                {
                                    // The logical device ident value is expected as one leading
                                    // character followed by three comma-separated parts. Only the
                                    // first part enters the initialiser, together with fixed
                                    // literals and the sender bit size. Any other part count adds
                                    // no declaration at all.
                                    var cModuleLines = param.Value.Substring(1).Split(',');
                                    if (cModuleLines.Length == 3)
                                    {
                                        var moduleParam = string.Format("[{0},{1},{2},{3},0,0]", cModuleLines[0], 513, 56, NVLHelper.CalculateSenderChannelBitSize(Interface.TableEntries));
                                        IExpression expr = null;
                                        // An ILanguageModelBuilder2 parses the text as an
                                        // initialisation; other builders fall back to
                                        // ParseExpression.
                                        if (lmbuilder is ILanguageModelBuilder2)
                                        {
                                            expr = (lmbuilder as ILanguageModelBuilder2).ParseInitialisation(moduleParam);
                                        }
                                        else
                                        {
                                            expr = lmbuilder.ParseExpression(moduleParam);
                                        }
                                        gvlBUilder.AddVariableDeclaration(null, VarFlag.DeclVar, param.Variable, param.DataType, expr);
                                    }
                                }
                                else
                                {
                                    gvlBUilder.AddVariableDeclaration(null, VarFlag.DeclVar, param.Variable, param.DataType);
                                }
                            }
                            else if (param.ChannelType == ChannelType.NetVarCommon && param.ParameterId == 3000)
                            {
                                if (!string.IsNullOrEmpty(param.Value))
                                {
                                    var tempInt = -1;
                                    var tempStr = param.Value;
                                    tempStr = tempStr.Replace("[", "");
                                    tempStr = tempStr.Replace("]", "");
                                                                      
                                    if (int.TryParse(tempStr, out tempInt))
                                    {
                                        var nextListIdEven = NetvarListIdentifiers[tempInt].ListIdentifierEven;
                                        var nextListIdOdd = NetvarListIdentifiers[tempInt].ListIdentifierOdd;
                                        IPAddress cTempIp;
                                        if (!IPAddress.TryParse(GetNetworkItemForListIdent(nextListIdEven).IPAddress, out cTempIp))
                                        {
                                            cTempIp = new IPAddress(0);
                                        }
                                        byte[] ipRaw = cTempIp.GetAddressBytes();
                                        var cFlags = "-1";
                                        ulong cFlagsHex = 0UL;
                                        NVLHelper.GetFlagsFromConfig(NetVarProperties, out cFlagsHex, out cFlags);
                                        var cListIdentLine = string.Format("[{0},{1},{2},{3},{4},{5},{6},{7},{8}]", nextListIdEven, nextListIdOdd, ipRaw[0], ipRaw[1], ipRaw[2], ipRaw[3], GetNetworkItemForListIdent(nextListIdEven).Port, cFlags, cFlagsHex);
                                        IExpression exprIdent = null;
                                        if (lmbuilder is ILanguageModelBuilder2)
                                        {
                                            exprIdent = (lmbuilder as ILanguageModelBuilder2).ParseInitialisation(cListIdentLine);
                                        }
                                        else
                                        {
                                            exprIdent = lmbuilder.ParseExpression(cListIdentLine);
                                        }
                                        gvlBUilder.AddVariableDeclaration(null, VarFlag.DeclVar, param.Variable, param.DataType, exprIdent);
                                    }
                                    else
                                    {
                                        gvlBUilder.AddVariableDeclaration(null, VarFlag.DeclVar, param.Variable, param.DataType);
                                    }
                                }
                                else
                                {
                                    gvlBUilder.AddVariableDeclaration(null, VarFlag.DeclVar, param.Variable, param.DataType);
                                }
                            }

                            // Every parameter, whatever its kind, becomes one IoConfigParameter
                            // initialiser: its id, the address of its variable, a fixed type
                            // literal, its bit size as length and a fixed flags literal.
                            List<IAssignmentExpression> cParamList = new List<IAssignmentExpression>();
                            var cVarDwParamId = lmbuilder.CreateVariableExpression(null, "dwParameterId");
                            var cVarWType = lmbuilder.CreateVariableExpression(null, "wType");
                            var cVarWLen = lmbuilder.CreateVariableExpression(null, "wLen");
                            var cVarFlags = lmbuilder.CreateVariableExpression(null, "dwFlags");
                            var cExpLitId = lmbuilder.CreateLiteralExpression(null, (ulong)param.ParameterId, TypeClass.DWord);
                            var cExpLitType = lmbuilder.CreateLiteralExpression(null, 26UL, TypeClass.Word);
                            var cExpLitLen = lmbuilder.CreateLiteralExpression(null, (ulong)param.BitSize, TypeClass.Word);
                            var cExpLitFlags = lmbuilder.CreateLiteralExpression(null, 50UL, TypeClass.DWord);
                            var cVarDwValue = lmbuilder.CreateVariableExpression(null, "dwValue");
                            var cRefTemp = lmbuilder.ParseExpression(param.Variable);
                            var cRefExp = (IExpression) lmbuilder.CreateOperatorExpression(null, Operator.AddressOf, cRefTemp);

                            cParamList.Add(lmbuilder.CreateAssignmentExpression(null, cVarDwParamId, cExpLitId));
                            cParamList.Add(lmbuilder.CreateAssignmentExpression(null, cVarDwValue, cRefExp));
                            cParamList.Add(lmbuilder.CreateAssignmentExpression(null, cVarWType, cExpLitType));
                            cParamList.Add(lmbuilder.CreateAssignmentExpression(null, cVarWLen, cExpLitLen));
                            cParamList.Add(lmbuilder.CreateAssignmentExpression(null, cVarFlags, cExpLitFlags));

                            dic.Add((ulong)param.ParameterId, lmbuilder.CreateStructureInitialisation(null, cParamList));
                        }
                        var cParamInitList = new List<IExpression>();
                        cParamInitList.AddRange(dic.Values);
                        IArrayInitialization initList = lmbuilder.CreateArrayInitialisation(null, cParamInitList);
                        gvlBUilder.AddAttribute(null, VarFlag.DeclVar, "hide");
                        gvlBUilder.AddAttribute(null, VarFlag.DeclVar, "blobinit");
                        // Declares this module's parameter array with the hide and blobinit
                        // attributes; its bounds run from 0 to count - 1.
                        gvlBUilder.AddVariableDeclaration(null, VarFlag.DeclVar, module.GVLParameterInstance, string.Format("ARRAY [0..{0}] OF IoConfigParameter", module.ParameterList.Count - 1), initList);
                    }
                }

                // The parameter GVL is added only when at least one module exists; reading
                // AdditionalModules here sorts the list again.
                if (0 < AdditionalModules.Count)
                {
                    gvlBUilder.AddToLanguageModel(null, lm);
                }
            }

            // The declaration snippet gets its own language model, which is put into the manager
            // directly rather than returned.
            string cDeclStr = SafetyNVLLanguagemodelBuilder.GetLanguageModel(_metaObject, _interface.GetDeclarationSnippet(), new Tuple<string, string>(NVLConstants.TypeActivateFB, ObjectName));
            TempLanguageModelProvider provDecl = new TempLanguageModelProvider(cDeclStr);
            APEnvironment.LanguageModelMgr.PutLanguageModel(provDecl, false);

            //Special customization feature - to replace entire NVL code generation with instance code
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyEnableCustomNetVars"))
            {
                if (APEnvironment.Engine.OEMCustomization.GetBoolValue(null, "SafetyEnableCustomNetVars"))
                {
                    lm = null;
                }
            }

            return lm;
        }
        #endregion

        #region Properties and Helpers

        public INetVarProperties2 CreateNetVarProperties()
        {
            // Builds fresh properties on every call and caches them in _props; NetVarProperties
            // returns that cache until it becomes outdated.
            IGVLObject2 cGvlObject = APEnvironment.CreateGVLObject();
            INetVarProperties cListProp = cGvlObject.CreateNetVarProperties();
            (cListProp as INetVarProperties3).guidTaskStartSlot = NetVarTaskGuidStart;
            (cListProp as INetVarProperties3).guidTaskEndSlot = NetVarTaskGuidEnd;
            cListProp.ProtocolName = NVLConstants.NVLPropertyProtocolName;
            cListProp.TaskName = SafetyNVLHelper.GetTaskNameForNetVars(ForApplication, _metaObject.ProjectHandle);
            // An empty task name falls back to "MapTask".
            if (string.Empty == cListProp.TaskName)
            {
                cListProp.TaskName = "MapTask";
            }
            cListProp.TransmitOnChange = true;
            cListProp.PackVariables = true;
            // The minimum gap follows the cycle time of the parent safety application's task; a
            // cycle time of 10 gives "t#10ms". If the object is not in the project or the time
            // does not parse as an integer, the gap is left unset.
            int cTempMinGap = 0;
            if (APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid))
            {
                if (int.TryParse(ObjectsCommon.FindParentSafetyAppObject(this).FindTaskObject().CycleTime.ToString(), out cTempMinGap))
                {
                    cListProp.MinimumGap = "t#" + cTempMinGap.ToString() + "ms";
                }
            }
            _props = cListProp as INetVarProperties2;
            return cListProp as INetVarProperties2;
        }

        public INetVarProperties2 NetVarProperties
        {
            get 
            {
                // Recreated when missing, or when the gap or task name no longer match; otherwise
                // the cached instance is returned.
                if (null == _props || NetVarPropertiesOutdated())
                {
                    return CreateNetVarProperties();
                }
                return _props;
            }
            set
            {
                _props = value;
            }
        }

        /// <summary>
        /// Check NetVarProperty for being outdated. Only MinimumGap and TaskName are checked. I.e. reload of project may be required
        /// </summary>
        /// <returns>True if the properties have to be recreated.</returns>
        private bool NetVarPropertiesOutdated()
        {
            // The gap text must be built exactly as in CreateNetVarProperties; otherwise the
            // comparison would fail and the properties would be rebuilt on every read.
            int cTempTimeOld = 0;
            if (APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid))
            {
                if (int.TryParse(ObjectsCommon.FindParentSafetyAppObject(this).FindTaskObject().CycleTime.ToString(), out cTempTimeOld))
                {
                    if(_props.MinimumGap != "t#"+cTempTimeOld.ToString()+"ms")
                    {
                        return true;
                    }
                }
            }
            if (_props.TaskName != SafetyNVLHelper.GetTaskNameForNetVars(ForApplication, _metaObject.ProjectHandle))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the standard application hosting the net variables, searching from the parent
        /// object; ObjectsToUpdate uses the same lookup with the true flag for its root entry.
        /// </summary>
        public Guid ForApplication { get { return NVLHelper.FindStandardApplicationForNetVars(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid, true); } }

        /// <summary>
        /// Get DeclarationGuids of all L/M-Vars within GVL. Use method GetGuidFromDict for restore/creation of guid on available list. L/M-var is addressed by every Sender-Receivers-Pair within same network.
        /// </summary>
        public IEnumerable<IAdditionalNetVarObject> SenderPool
        {
            get
            {
                var senderPool = new List<IAdditionalNetVarObject>();
                int idCount = 0;
                // The pool is empty in trace-adapter UDP mode or when nothing is declared.
                bool bUdpMode = SafetyNVLHelper.GetNetVarUDPConfigMode(this) == NetVarUDPConfigMode.ParamsCreatedInTraceAdapter;

                if (bUdpMode || Interface.TableEntries.Count == 0)
                    return senderPool;

                // Each sender-frame GUID entry gets a clone of the shared properties with the even
                // identifier of the next pair, plus port and broadcast address from the matching
                // network row. Pairs are handed out in the dictionary's enumeration order, not by
                // the index suffix of the key.
                foreach (var kvp in NetvarGuidDict)
                {
                    if (kvp.Key.Contains(NVLConstants.IdentifierSndFrame))
                    {
                        var cTempNetworkProps = NetVarProperties;
                        if (null != cTempNetworkProps)
                        {
                            var cTempIdentifiableProp = cTempNetworkProps.Clone() as INetVarProperties2;
                            cTempIdentifiableProp.ListIdentifier = NetvarListIdentifiers[idCount].ListIdentifierEven;
                            if (null != MetaObject)
                            {
                                NetVarNetworkConfigItem cNetConfig = GetNetworkItemForListIdent(cTempIdentifiableProp.ListIdentifier);
                                (cTempIdentifiableProp as INetVarProperties4).SetParameterValue(NVLConstants.NVLPropertyPort, cNetConfig.Port);
                                (cTempIdentifiableProp as INetVarProperties4).SetParameterValue(NVLConstants.NVLPropertyBroadCastAddr, cNetConfig.IPAddress);
                            }
                            var cAddtNetVar = new AdditionalNetVarObject(kvp.Value, MetaObject.ObjectGuid, cTempIdentifiableProp);
                            senderPool.Add(cAddtNetVar);
                            idCount++;
                        }
                    }
                }

                senderPool.Sort();
                return senderPool;
            }
        }

        /// <summary> Gets the receiver pool of the GVL safety object.</summary>
        public IEnumerable<IAdditionalNetVarObject> ReceiverPool
        {
            get
            {
                var receiverPool = new List<IAdditionalNetVarObject>();
                int idCount;
                bool bUdpMode = SafetyNVLHelper.GetNetVarUDPConfigMode(this) == NetVarUDPConfigMode.ParamsCreatedInTraceAdapter;

                if (bUdpMode || Interface.TableEntries.Count == 0)
                    return receiverPool;

                idCount = 0;
                foreach (var kvp in NetvarGuidDict)
                {
                    // Mirrors SenderPool for receiver frames, but takes the odd identifier of each
                    // pair and sets only the port.
                    if (kvp.Key.Contains(NVLConstants.IdentifierRcvFrame))
                    {
                        var cTempNetworkProps = NetVarProperties;
                        if (null != cTempNetworkProps)
                        {
                            var cTempIdentifiableProp = cTempNetworkProps.Clone() as INetVarProperties2;
                            cTempIdentifiableProp.ListIdentifier = NetvarListIdentifiers[idCount].ListIdentifierOdd;
                            NetVarNetworkConfigItem cNetConfig = GetNetworkItemForListIdent(cTempIdentifiableProp.ListIdentifier);
                            (cTempIdentifiableProp as INetVarProperties4).SetParameterValue(NVLConstants.NVLPropertyPort, cNetConfig.Port);
                            var cAddtNetVar = new AdditionalNetVarObject(kvp.Value, MetaObject.ObjectGuid, cTempIdentifiableProp);
                            receiverPool.Add(cAddtNetVar);
                            idCount++;
                        }
                    }
                }

                receiverPool.Sort();
                return receiverPool;
            }
        }

        /// <summary>
        /// Clears LM-GVL-Entries from guid-dictionary to ensure retargeting identity of sender and receivers; especially useful to clear not wasting unused guids from sometimes decreasing number of receiving instances.
        /// Creation of guids are used by identifier NVLConstants.IdentifierRcvFrame, NVLConstants.IdentifierSndFrame - these variables are used for LM-GVL and LM-PLC-side, so handling of guids is important
        /// </summary>
        /// <param name="firstIndexToErase">Index of NVL-sender receiver start number. Usually inclusive.</param>
        /// <param name="lastIndexToErase">Index of NVL-sender receiver end number. Usually inclusive.</param>
        private void ClearUnusedLMGVLEntries(uint firstIndexToErase, uint lastIndexToErase)
        {
            string cListRange = string.Empty;
            List<string> alreadyRemoved = new List<string>();
            // Each index is compared as a decimal suffix of the keys; a matching key loses its
            // language model and is removed. Keys are collected first and removed afterwards,
            // because removing from a Dictionary inside its foreach would throw.
            for (uint i = firstIndexToErase; i <= lastIndexToErase; i++)
            {
                foreach (var kvp in NetvarGuidDict)
                {
                    cListRange = i.ToString();
                    if (kvp.Key.EndsWith(cListRange))
                    {
                        RemoveLMOfObj(_metaObject.ProjectHandle, kvp.Value);
                        alreadyRemoved.Add(kvp.Key);
                    }
                }
            }
            foreach (var item in alreadyRemoved)
            {
                NetvarGuidDict.Remove(item);
            }
        }

        /// <summary>
        /// Adds additional LM-GVL-Entries for bigger grouplistis.
        /// </summary>
        /// <param name="startIndex">Index of NVL-sender receiver start number. Inclusive.</param>
        /// <param name="totalCount">Index of NVL-sender receiver end number. Exclusive.</param>
        private void CreateAdditionalLMGVLEntries(uint startIndex, uint totalCount)
        {
            // Ensures GUIDs exist for the sender and receiver frames of each index from startIndex
            // up to totalCount - 1; GetGuidFromDict creates whatever is missing.
            for (uint i = startIndex; i < totalCount; i++)
            {
                string cTemp = string.Format("{0}_{1}_{2}", ObjectName, NVLConstants.IdentifierSndFrame, i);
                GetGuidFromDict(cTemp);
                cTemp = string.Format("{0}_{1}_{2}", ObjectName, NVLConstants.IdentifierRcvFrame, i);
                GetGuidFromDict(cTemp);
            }
        }

        private IList<NetVarListIdentifierPair> NetvarListIdentifiers
        {
            get
            {
                // Rebuilt whenever the cache is empty, which MaxNumberOfReceivers and
                // SNVLIdentRange cause by clearing it.
                if (_liNetVarIdents.Count < 1)
                {
                    GenerateNetVarIdentList();
                }
                return _liNetVarIdents;
            }
        }

        private void GenerateNetVarIdentList()
        {
            // Pairs are consecutive numbers starting at the group's start value. With group 1 the
            // start is 1000, so ten receivers yield 1000/1001 through 1018/1019.
            int nValCounter = 0;
            int idenCounter = SNVLIdentStartValue;

            // The loop is bounded by MaxNumberOfReceivers. If the receiver count or the group
            // changes, the cached identifier list is cleared and rebuilt for the new values.
            while( nValCounter < MaxNumberOfReceivers)
            {
                _liNetVarIdents.Add(new NetVarListIdentifierPair(idenCounter.ToString(), (idenCounter+1).ToString()));
                nValCounter++;
                idenCounter += 2;
            }
        }

        /// <summary>
        /// Restores GUIDs from _dictNetVarGVLs by key and writes them, if key is not found, this method creates new GUID. (Used when creating variable declaration in GVL code).
        /// Using a GUID which is already assigned to a deleted LM-element (GVL, variable or function in GVL), the GVL LM element is undeleted again. This needs to be avoided.
        /// Therefore all entries are removed from _dictNetVarGVLs if any entry does not start with one of the keys of this object.
        /// </summary>
        /// <param name="varName">Key of the GUID.</param>
        /// <returns>The stored or newly created GUID.</returns>
        private Guid GetGuidFromDict(string varName)
        {
            Guid result;
            // A known key returns its stored GUID. An unknown key first triggers a check of the
            // whole dictionary: if any stored key does not start with this object's parameter GVL
            // name or its sender or receiver frame prefix, as happens once ObjectName differs from
            // the name the keys were built with, every stored GUID loses its language model and
            // the dictionary is cleared. Then a new GUID is added for the key.
            if (_dictNetVarGVLs.ContainsKey(varName))
            {
                result = _dictNetVarGVLs[varName];
            }
            else
            {
                bool bCleanUpDict = false;
                foreach (var kvp in NetvarGuidDict)
                {
                    string stBaseLVLM = string.Format("{0}_{1}", ObjectName, NVLConstants.IdentifierParameterGVL);
                    string stSndIden = string.Format("{0}_{1}_", ObjectName, NVLConstants.IdentifierSndFrame);
                    string stRcvIden = string.Format("{0}_{1}_", ObjectName, NVLConstants.IdentifierRcvFrame);
                    if (!kvp.Key.StartsWith(stBaseLVLM) && !kvp.Key.StartsWith(stSndIden) && !kvp.Key.StartsWith(stRcvIden))
                    { 
                        bCleanUpDict = true;
                        break;
                    }
                }
                if (bCleanUpDict)
                {
                    foreach (var keyval in NetvarGuidDict)
                    {
                        RemoveLMOfObj(_metaObject.ProjectHandle, keyval.Value);
                    }
                    _dictNetVarGVLs.Clear();
                }
                Guid cNewGuid = Guid.NewGuid();
                _dictNetVarGVLs.Add(varName, cNewGuid);
                result = cNewGuid;
            }
            return result;
        }

        private Dictionary<string, Guid> NetvarGuidDict
        {
            get
            {
                return _dictNetVarGVLs;
            }
        }

        /// <summary>Gets the next safety NVL listidentifier back.</summary>
        /// <param name="indexToFetch">Index of the fetch operation.</param>
        /// <returns>The listidentifier as string.</returns>
        public NetVarListIdentifierPair GetNextNetVarListidentifierPairByIndex(int indexToFetch)
        {
            // Out-of-range indices return a new default pair instead of throwing.
            if (indexToFetch >= 0 && indexToFetch < NetvarListIdentifiers.Count)
            {
                return NetvarListIdentifiers[indexToFetch];
            }
            else
            {
                return new NetVarListIdentifierPair();
            }           
        }

        /// <summary>Gets the next unused safety NVL listidentifier back.</summary>
        /// <param name="requestingReceiver">requesting receiver object. can be null</param>
        /// <param name="preserveOldIdentifier">Check for preserving oif requesting receiver is set</param>
        /// <returns>The listidentifier as string.</returns>
        public NetVarListIdentifierPair GetNextUnusedNetVarListidentifierPair(SafetyNVLReceiverObject requestingReceiver, bool preserveOldIdentifier)
        {
            // Collects the even identifiers already held by the receivers linked to this sender,
            // noting the requesting receiver's own pair when preserveOldIdentifier is set. The own
            // pairs are then scanned: the requesting receiver keeps its pair if that pair is among
            // them; otherwise the first pair whose even identifier no receiver uses is returned.
            // With no primary project or no free pair, a default pair is returned.
            NetVarListIdentifierPair result = new NetVarListIdentifierPair();
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                int cHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                Dictionary<string, NetVarListIdentifierPair> cUsedListDict = new Dictionary<string, NetVarListIdentifierPair>();
                NetVarListIdentifierPair cFoundUnusedIdent = null;
                List<Guid> guidsOfReceivers = SafetyNVLHelper.GetReceiverGuidListForSender(this.MetaObject.ObjectGuid);

                foreach (var kvp in guidsOfReceivers)
                {                                                            
                    var targetObject = APEnvironment.ObjectMgr.GetObjectToRead(cHandle, kvp);               
                    SafetyNVLReceiverObject targetObj = (SafetyNVLReceiverObject)targetObject.Object;
                    NetVarListIdentifierPair cTempKvp = targetObj.NetVarListIdentifiers;
                    if (!cUsedListDict.ContainsKey(cTempKvp.ListIdentifierEven))
                    {
                        cUsedListDict.Add(cTempKvp.ListIdentifierEven, cTempKvp);
                        if (preserveOldIdentifier && kvp == requestingReceiver.MetaObject.ObjectGuid)
                        {
                            cFoundUnusedIdent = cTempKvp;
                        }
                    }
                }

                NetVarListIdentifierPair cFoundFirstUnusedIdent = null;
                foreach (NetVarListIdentifierPair kvp in NetvarListIdentifiers)
                {
                    if (null == cFoundFirstUnusedIdent && !cUsedListDict.ContainsKey(kvp.ListIdentifierEven))
                    {
                        cFoundFirstUnusedIdent = new NetVarListIdentifierPair(kvp.ListIdentifierEven, kvp.ListIdentifierOdd);
                    }
                    if (null != requestingReceiver && null != cFoundUnusedIdent && kvp.ListIdentifierEven == cFoundUnusedIdent.ListIdentifierEven)
                    {
                        result = cFoundUnusedIdent;
                        break;
                    }
                }
                if (!result.IsInitialized && null != cFoundFirstUnusedIdent)
                {
                    result = cFoundFirstUnusedIdent;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the ObjectGuids of objects which have to be updated by guid-changes.
        /// Concerns at least containing standard+containing standardapplication, and for sure containing application. 
        /// Retargeting can also be done outside containing application.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Guid[] ObjectsToUpdate
        {
            get
            {
                // Lists the root object, the standard application found without the root flag and
                // the one found with it, skipping empty GUIDs and a repeat of the same
                // application.
                List<Guid> cRetList = new List<Guid>();
                IMetaObjectStub cParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);

                while (null != cParentStub && cParentStub.ParentObjectGuid != Guid.Empty)
                {
                    cParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(cParentStub.ProjectHandle, cParentStub.ParentObjectGuid);
                }
                if (null != cParentStub)
                {
                    cRetList.Add(cParentStub.ObjectGuid);
                }

                //NetVarStandard and Application
                Guid notRootNotApp = NVLHelper.FindStandardApplicationForNetVars(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid, false);
                if (notRootNotApp != Guid.Empty)
                {
                    cRetList.Add(notRootNotApp);
                }

                Guid root = NVLHelper.FindStandardApplicationForNetVars(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid, true);
                if (root != Guid.Empty && root != notRootNotApp)
                {
                    cRetList.Add(root);
                }

                var cReturnArray = cRetList.ToArray();
                return cReturnArray;
            }
        }
        #endregion

        #region Network configuration Helpper

        /// <summary>Gets or sets the NVL receiver network items.</summary>
        /// <value>The NVL receiver network items.</value>
        public IList SNVLReceiverNetworkItems 
        {
            get
            {
                // Built lazily with one default row per receiver; each row uses the default
                // broadcast address, the port from the customization hook and the identifier pair
                // of its index.
                if (_recNetworkConfigList.Count < 1)
                {
                    for (int i = 0; i < MaxNumberOfReceivers; i++)
                    {
                        var cItem = new NetVarNetworkConfigItem(NVLConstants.NVLPropertyDefaultBroadCastAddr, NVLCustomizationHooks.GetSafetyNetVarCustomPort());
                        cItem.AssociatedListIdent = GetNextNetVarListidentifierPairByIndex(i);
                        _recNetworkConfigList.Add(cItem);
                    }
                }
                return _recNetworkConfigList;
            }
            set
            {
                // Accepts only a List<NetVarNetworkConfigItem>; the cast throws for any other
                // IList type.
                _recNetworkConfigList = (List<NetVarNetworkConfigItem>)value;
            }
        }

        /// <summary>Gets the list ident from.</summary>
        /// <value>The list ident from.</value>
        public string ListIdentFrom
        {
            get
            {
                // ListIdentFrom and ListIdentTo span the group: the even identifier of the first
                // pair and the odd one of the last, such as 1000 and 1019 for group 1 with ten
                // receivers. Both are empty when there are no receivers.
                if (NetvarListIdentifiers.Count > 0)
                {
                    return NetvarListIdentifiers[0].ListIdentifierEven;
                }
                return ""; 
            }
        }

        /// <summary>Gets the list ident to.</summary>
        /// <value>The list ident to.</value>
        public string ListIdentTo 
        {
            get
            {
                if (NetvarListIdentifiers.Count > 0)
                {
                    return NetvarListIdentifiers[NetvarListIdentifiers.Count - 1].ListIdentifierOdd;
                }
                return "";
            }
        }

        /// <summary>Gets the SNVL safety ident.</summary>
        /// <value>The SNVL safety ident.</value>
        public ushort SNVLIdentRange
        {
            get { return _listIdentRange; }
            set
            {
                // On a change the identifier pairs are regenerated and reassigned to the existing
                // network rows by index; the rows keep their addresses and ports.
                if (_listIdentRange != value)
                {
                    _listIdentRange = value;
                    _liNetVarIdents.Clear();
                    GenerateNetVarIdentList();
                    for(int i= 0; i < _recNetworkConfigList.Count; i++)
                    {//Loop is used instead of directfetch to use safety-layer of getter
                        _recNetworkConfigList[i].AssociatedListIdent = GetNextNetVarListidentifierPairByIndex(i);
                    }
                }
            }
        }

        /// <summary>Gets the liststartvalue.</summary>
        /// <value>The start of the list identifier range.</value>
        private ushort SNVLIdentStartValue 
        {
            get 
            {
                // Groups are 40 identifiers apart, starting from 960: group 1 starts at 1000 and
                // group 2 at 1040.
                ushort retVal = 960;
                retVal += (ushort)(SNVLIdentRange * 40);
                return retVal;
            }
        }
        private NetVarNetworkConfigItem GetNetworkItemForListIdent(string inputListIdentPart)
        {
            // Returns a new blank item when no row holds the identifier as its even or odd part,
            // so callers never get null.
            NetVarNetworkConfigItem result = new NetVarNetworkConfigItem();
            foreach (NetVarNetworkConfigItem cItem in SNVLReceiverNetworkItems)
            {
                if(null != cItem.AssociatedListIdent && (cItem.AssociatedListIdent.ListIdentifierEven == inputListIdentPart || cItem.AssociatedListIdent.ListIdentifierOdd == inputListIdentPart))
                {
                    result = cItem;
                    break;
                }
            }
            return result;
        }

        /// <summary>Determines whether the edit is allowed at this character position
        /// (moreover, whether copy is supported and whether object is changeable/creatable/deletable).</summary>
        /// <param name="posIDInEditor">Position ID for position inside the editor.</param>
        /// <returns>True if IsWritable()</returns>
        public bool IsEditAllowed(long posIDInEditor)
        {
            // Nothing is editable while the parent is online.
            if (SafetyNVLHelper.IsParentOnline(MetaObject.ObjectGuid))
            {
                return false;
            }

            //First extract line_number and col_number
            //Decipher position
            int nTextField = -1;
            int nLine = -1;
            int nColumn = -1;
            UniqueIdToEditorLocation(posIDInEditor, out nTextField, out nLine, out nColumn);

            if (-1 != nTextField)
            {
                // Of the main page fields, only the group of list identifiers is editable.
                switch ((NVLSenderSearchTextbox)nTextField)
                {
                    case NVLSenderSearchTextbox.SafetyAddress:
                    case NVLSenderSearchTextbox.MaxNumReceivers:
                        return false;
                    case NVLSenderSearchTextbox.GroupListRange:
                        return true;
                    case NVLSenderSearchTextbox.ListRangeFrom:
                    case NVLSenderSearchTextbox.ListRangeTo:
                        return false;
                    default:
                        return false;
                }
            }

            if (-1 != nLine && -1 != nColumn)
            {
                // If the first network row uses default values, the whole table is locked;
                // otherwise only the IP address and port cells are editable.
                if (SNVLReceiverNetworkItems.Count > 0 && (SNVLReceiverNetworkItems[0] as NetVarNetworkConfigItem).UseDefaultValues)
                {
                    return false;
                }
                switch ((NVLShowNetworkTableCol)nColumn)
                {
                    case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
                    case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
                        return false; //not editable
                    case NVLShowNetworkTableCol.NVLNetworkTableIP:
                    case NVLShowNetworkTableCol.NVLNetworkTablePort:
                        return true;
                    default:
                        return false;
                }
            }
            // Positions that are neither fields nor table cells, such as declaration positions,
            // are allowed.
            return true;
        }

        private void RemoveLMOfObj(int nProjectHandle, Guid objectGuid)
        {
            // With the custom net-variable flag set, language models are left in place.
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyEnableCustomNetVars") &&
            APEnvironment.Engine.OEMCustomization.GetBoolValue(null, "SafetyEnableCustomNetVars"))
            {
                return; //For custom handling
            }
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, objectGuid);
        }

        #endregion

        #region ISafetyNVLMainPLCConfigProvider

        /// <summary> Gets the MetaObject.</summary>
        public IMetaObject CIMetaObject
        {
            get { return this.MetaObject; }
        }

        /// <summary> Returns the network items of this NVLSender.</summary>
        public IList CISNVLNetworkItems
        {
            get { return this.SNVLReceiverNetworkItems; }
        }

        /// <summary>Gets the position id for an editor position of the network configuration.</summary>
        /// <param name="editorPosition">The editor position.</param>
        /// <param name="tableRow">The row in the network table.</param>
        /// <returns>The position id.</returns>
        public long GetPositionForNetVarItem(NVLPositions editorPosition, int tableRow)
        {
            // The declaration table maps to its smallest checker id; every other position comes
            // from the shared helper.
            if (editorPosition == NVLPositions.DeclarationTable && CheckerIds.Length != 0)
            {
                return CheckerIds[0];
            }
            return SafetyNVLHelper.GetPositionForNetVarItem(editorPosition, tableRow);
        }

        /// <summary> Returns the safety address of this NVLSender.</summary>
        public ushort CISafetyAddress
        {
            get { return this.FSoEAddress; }
        }

        /// <summary> Returns the content hash of this NVLSender.</summary>
        public List<byte> CIContentHash
        {
            get { return this.MD5Hash; }
        }

        /// <summary> Returns the safety list ident range of this NVLSender.</summary>
        public ushort CISNVLIdentGroup
        {
            get { return this.SNVLIdentRange; }
        }

        /// <summary> Returns the number of the receivers of this NVLSender.</summary>
        public uint CIMaxNumberOfReceivers
        {
            get { return this.MaxNumberOfReceivers; }
        }
        #endregion

        #region DefaultSerializationMembers and Initializations
        
        /// <summary>In order to use portfunctions for a sender, it is mandatory that this NVLSender contains
        /// a Sender-Instance in his Code.
        /// Therefore we need to generate an instance with persistent data, which is part of the code.</summary>
        private void ForceInitPersistentData()
        {
            // Creates every GUID the language model will need, plus the network rows and both task
            // GUIDs, so these lazily created values exist before the serialized fields are
            // written. The ToString call and the discarded GUID reads only serve to run the
            // getters.
            string cParameterGvlName = string.Format("{0}_{1}", ObjectName, NVLConstants.IdentifierParameterGVL);
            this.GetGuidFromDict(cParameterGvlName); 
            for (int i = 0; i < MaxNumberOfReceivers; i++) //Fill complete array of persistent data with real data
            {
                cParameterGvlName = string.Format("{0}_{1}_{2}", ObjectName, NVLConstants.IdentifierRcvFrame, i);
                this.GetGuidFromDict(cParameterGvlName);
                cParameterGvlName = string.Format("{0}_{1}_{2}", ObjectName, NVLConstants.IdentifierSndFrame, i);
                this.GetGuidFromDict(cParameterGvlName);
            }

            this.SNVLReceiverNetworkItems.ToString();

            Guid iniGuid = NetVarTaskGuidStart;          
            iniGuid = NetVarTaskGuidEnd;
        }
        #endregion

        #region Members and Properties replacing guid-based instance-storage
        /// <summary>
        /// Serialized map from generated GVL names to language model GUIDs; GetGuidFromDict creates
        /// entries and ClearUnusedLMGVLEntries removes them.
        /// </summary>
        [DefaultSerialization("SafetyNVLGuidDict")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private Dictionary<string, Guid> _dictNetVarGVLs = new Dictionary<string, Guid>();

        /// <summary>
        /// Plain accessor that allocates no module range; uint.MaxValue means no range has been
        /// assigned.
        /// </summary>
        public uint FirstLogicalModuleId
        {
            get { return _firstLogicalModuleId; }
            set { _firstLogicalModuleId = value; }
        }

        [DefaultSerialization("SafetyNVLParameterGuidTaskStart")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private Guid _netVarTaskGuidStart = Guid.Empty;

        /// <summary>
        /// Both task GUIDs are created on first read and then kept; they are serialized, so the
        /// task slots stay the same across saves.
        /// </summary>
        private Guid NetVarTaskGuidStart {
            get 
            {
                if (Guid.Empty == _netVarTaskGuidStart)
                { 
                    _netVarTaskGuidStart = Guid.NewGuid();
                }
                return _netVarTaskGuidStart;
            }
            set { _netVarTaskGuidStart = value; }
        }

        [DefaultSerialization("SafetyNVLParameterGuidTaskEnd")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private Guid _netVarTaskGuidEnd = Guid.Empty;

        private Guid NetVarTaskGuidEnd
        {
            get
            {
                if (Guid.Empty == _netVarTaskGuidEnd)
                {
                    _netVarTaskGuidEnd = Guid.NewGuid();
                }
                return _netVarTaskGuidEnd;
            }
            set { _netVarTaskGuidEnd = value; }
        }
        #endregion

        #region Properties and fields

        #region Members
        private const int PARAMETERCRCDEFAULT = 0;
        /// <summary>
        /// Receiver count of a new object before any code has been read.
        /// </summary>
        private const int MAX_RECEIVERS_DEFAULT = 10;

        private ISafetyVarDeclObject _interface;
        /// <summary>
        /// False until the first assignment to Code or DeclIdTable; see the Code setter.
        /// </summary>
        private bool _bCanBuildObject = false;
        private byte[] _code;
        private uint _maxNumberOfReceivers = MAX_RECEIVERS_DEFAULT;
        /// <summary>
        /// uint.MaxValue marks that no module id range has been assigned; CreateModuleData checks
        /// for it.
        /// </summary>
        private uint _firstLogicalModuleId = uint.MaxValue;
        /// <summary>
        /// Checker id to entry map produced by GenerateCode; it is serialized and handed to the
        /// declaration object.
        /// </summary>
        [DefaultSerialization("AllEntriesHashtable")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private Hashtable _checkerIdToLineNumber = new Hashtable();
        private byte[] _declIdTable;
        private ushort _fSoEAddress = 0;
        private List<string> _typesOfMappingFBs = new List<string>();
        private List<IAdditionalModuleData> _liModules = new List<IAdditionalModuleData>();
        private LMObjectIDs _extObjRef;

        /// <summary>
        /// Cache behind NetVarProperties; it is not serialized and is rebuilt on demand.
        /// </summary>
        private INetVarProperties2 _props = null;

        /// <summary>Network configuration save</summary>
        [DefaultSerialization("SafetyNVLReceiverNetworkConfigList")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private List<NetVarNetworkConfigItem> _recNetworkConfigList = new List<NetVarNetworkConfigItem>();

        /// <summary>
        /// Group of list identifiers; the default of 1 gives the start value 1000.
        /// </summary>
        [DefaultSerialization("SafetyNVLFirstListIdent")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private UInt16 _listIdentRange = 1;

        /// <summary>NetVar declarations saved.</summary>
        private List<NetVarListIdentifierPair> _liNetVarIdents = new List<NetVarListIdentifierPair>();


        #endregion
        #endregion
    }
}

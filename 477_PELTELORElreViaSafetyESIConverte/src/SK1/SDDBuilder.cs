/*
 * Builds an FSoE safety device description, the safety_device_facet object tree, from one EtherCAT
 * module description taken from an ESI file. CreateSafeXML is the entry point. It calls
 * CreateIoStructure, which runs CreateChannelTypes over the Tx PDOs and then the Rx PDOs. A safety
 * connection number passed by ref lets the first qualifying PDO decide which PDOs and parameter
 * mappings count afterwards. CreateParameters then turns the safety parameter mapping into
 * F-parameters, packs their default values into a byte blob, and appends a CRC. Every validation
 * goes through the injected ExceptionFactory's Assert with an error ID. Helpers parse "#x" hex
 * strings, check type/bit-length pairs, resolve ESI data type profiles and build unit symbols.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;
using PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums;

namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
    /// <summary>
    /// The only instance field is the readonly exception factory, and every method works on locals
    /// and arguments. Each CreateSafeXML call therefore builds a fresh tree and leaves no state
    /// behind for the next call.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class SDDBuilder
    {
        // constants
        const int BITS_IN_BYTE = 8;
        /// <summary>
        /// BITS7 is used only to round a bit count up to whole bytes, as (bits + 7) / 8. For
        /// example, 33 bits give (33 + 7) / 8 = 5 bytes.
        /// </summary>
        const int BITS7 = 7;
        const int BITS16 = 16;
        const int BITS32 = 32;
        /// <summary>
        /// Largest value of a 16-bit index. Entries with a larger index are rejected as channels,
        /// and the value is also the upper bound of both fixed parameter ranges.
        /// </summary>
        const int INDEX_RANGE_END = 0xffff;
        /// <summary>
        /// Data type names are compared after ToLowerInvariant, so this lower-case constant also
        /// matches "BOOL" or "Bool" in the ESI data.
        /// </summary>
        const string DATATYPEBOOL = "bool";
        /// <summary>
        /// Only this prefix selects hexadecimal parsing in GetIndex and the GetHexValue helpers.
        /// Any other string is parsed as a plain decimal number.
        /// </summary>
        const string PREFIX_HEXNUMBER = "#x";

        /// <summary>
        /// Every consistency check in this class reports through this factory's Assert, passing an
        /// ErrorID and usually an ErrorDetail that names the rule that was broken.
        /// </summary>
        private readonly ExceptionFactory _exFactory;

        /// <summary>
        /// The factory is stored as given. All validation in the builder depends on it, so it has
        /// to be set before any build method runs.
        /// </summary>
        public SDDBuilder(ExceptionFactory exFactory)
        {
            _exFactory = exFactory;
        }

        /// <summary>
        /// create all information in a xml structure in SDD format
        /// </summary>
        /// <param name="stDeviceName"></param>
        /// <param name="fileID"></param>
        /// <param name="deviceInfo"></param>
        /// <param name="creatorInfo"></param>
        /// <param name="safetymodule"></param>
        /// <param name="byParamData"></param>
        /// <returns></returns>
        internal safety_device_facet CreateSafeXML(string stDeviceName, string fileID, string deviceInfo,
                                                   string creatorInfo, EtherCATModule.EtherCATInfoDescriptionsModule safetymodule, out byte[] byParamData)
        {
            // Create the XML tree
            var xmldocument = new safety_device_facet();
            //
            // write the facet
            //
            xmldocument.name = stDeviceName;
            // The facet's info block just carries the three caller-supplied strings. deviceInfo
            // and creatorInfo are also passed on below to become read-only text parameters.
            xmldocument.info = new safety_device_facetInfo();
            xmldocument.info.file_id = fileID;
            xmldocument.info.device_info = deviceInfo;
            xmldocument.info.creator_info = creatorInfo;

            // Protocol name, type value and fail_safe flag are fixed for every facet this builder
            // produces. They do not depend on the module.
            var protocolInfo = new safety_device_facetProtocol_info();
            protocolInfo.name = "FSoE SDD V1.0";
            protocolInfo.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
            protocolInfo.protocol_type.Value = 513;
            protocolInfo.protocol_type.fail_safe = true;
            // no facets used until now, but maybe needed in future
            protocolInfo.protocol_params_facet = 0;
            protocolInfo.protocol_params_facetSpecified = true;
            // address is always the first parameter to adjust
            protocolInfo.module_adr_param = 1;
            protocolInfo.module_adr_paramSpecified = true;
            //
            // I/O data
            //

            int iSafetyConnNumber = -1;
            // -1 means that no safety connection has been chosen yet. CreateChannelTypes may
            // replace it with the SafetyConnNumber of the first safety PDO it accepts. From then
            // on, both the PDO filtering and CreateParameters' mapping filtering use that number.
            xmldocument.io_structure = CreateIoStructure(safetymodule.RxPdo, safetymodule.TxPdo, ref iSafetyConnNumber);

            //
            // F-parameters
            //
            params_facetType safetyParam = CreateParameters(safetymodule.SafetyParaMapping, safetymodule.Profile, out byParamData, deviceInfo, creatorInfo, iSafetyConnNumber);
            // byParamData is only assigned inside CreateParameters, so this call must come before
            // the blob section below reads its length.
            xmldocument.parameters = new[] {safetyParam };

            //
            // stack protocol parameters
            //

            var paramSection = new safety_device_facetProtocol_infoBlob_section();
            // The stack blob section spans the whole parameter byte array, including the 4
            // appended CRC bytes. For example, 10 parameter bytes plus 4 CRC bytes give 14 bytes,
            // which is 112 bits.
            paramSection.bit_offset = 0;
            // byParamData.Length counts bytes. Multiplying by 8 turns it into the bit length the
            // section expects.
            paramSection.bit_length = (uint) (byParamData.Length * BITS_IN_BYTE);
            paramSection.name = "F-Parameter";
            paramSection.type = "protocol_config";
            protocolInfo.stack_params_info = new[] { paramSection };

            // protocolInfo is attached only after stack_params_info is filled, so the facet always
            // gets the finished protocol block.
            xmldocument.protocol_info = protocolInfo;

            return xmldocument;
        }

        /// <summary>
        /// create i/o structure from pdo list
        /// </summary>
        /// <param name="rxpdo"></param>
        /// <param name="txpdo"></param>
        /// <param name="iSafetyConnNumber"></param>
        /// <returns></returns>

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "no changes allowed to this struture by task instructions")]
        private safety_device_facetIo_structure CreateIoStructure(EtherCATModule.PdoType[] rxpdo, EtherCATModule.PdoType[] txpdo, ref int iSafetyConnNumber)
        {
            // The Tx PDO list is processed first, so if it holds a safety PDO with a connection
            // number, that number then filters the Rx PDO list. Channels from the Tx PDOs become
            // the inputs section, and channels from the Rx PDOs become the outputs section. Each
            // section's bit_length is the total bit count of the PDO that CreateChannelTypes
            // accepted for it.
            UInt32 uiOutBitLength = 0;
            UInt32 uiInBitLength = 0;
            List<channelType> inputChannels = CreateChannelTypes(txpdo, out uiOutBitLength, ref iSafetyConnNumber);
            List<channelType> outputChannels = CreateChannelTypes(rxpdo, out uiInBitLength, ref iSafetyConnNumber);

            // write outputs and inputs from the safety pdo structure lists
            var ioStructure = new safety_device_facetIo_structure();
            // pritatro is always written as false for the I/O structure.
            ioStructure.pritatro = false;

            var inputs = new io_sectionType();
            inputs.channel = inputChannels.ToArray();
            inputs.bit_length = uiOutBitLength;
            ioStructure.inputs = inputs;

            var outputs = new io_sectionType();
            outputs.channel = outputChannels.ToArray();
            outputs.bit_length = uiInBitLength;
            ioStructure.outputs = outputs;
            return ioStructure;
        }

        /// <summary>
        /// pdo messages are always split into 8-bit (byte) channels
        /// </summary>
        /// <param name="pdoTypes"></param>
        /// <param name="uiBitLength"></param>
        /// <param name="iSafetyConnNumber"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "no changes allowed to this struture by task instructions")]
        private List<channelType> CreateChannelTypes(EtherCATModule.PdoType[] pdoTypes, out UInt32 uiBitLength, ref int iSafetyConnNumber)
        {
            // channelTypes is the result list. structChannelTypes collects the 1-bit children of
            // the byte struct that is currently open, until that struct is closed.
            var channelTypes = new List<channelType>();
            var structChannelTypes = new List<channelType>();
            // currentStruct is the open struct channel that groups single bits of one byte. It
            // stays non-null until a non-bit channel or a byte-crossing invalid entry closes it.
            channelType currentStruct = null;
            // Running bit offset inside the accepted PDO. It advances by every entry's BitLen,
            // whether or not the entry is valid, so channel offsets always match the telegram
            // layout.
            UInt32 ui16BitBlock = 0;
            uiBitLength = 0;
            // Remembers the last channel that was added, so that a following unnamed padding entry
            // with the same description can extend its length instead of becoming a new channel.
            channelType previousSubPdo = null;

            // find the safety pdo
            foreach (var pdoType in pdoTypes)
            {
                // Once a connection number is known, only PDOs that declare that exact number are
                // considered. PDOs without a SafetyConnNumber are skipped as well.
                if (iSafetyConnNumber != -1 && (!pdoType.SafetyConnNumberSpecified || pdoType.SafetyConnNumber != iSafetyConnNumber))
                {
                    continue;
                }

                bool bFSoESlimPdo;
                // First pass over the entries: add up the PDO length, and detect whether it holds
                // any real object. An Index that fails to parse leaves uiIndex at 0, so it counts
                // as padding like index 0.
                UInt32 uiSumLength = 0;
                bool isFreeSPCPdo = true;
                foreach (EtherCATModule.PdoTypeEntry element in pdoType.Entry)
                {
                    UInt32 uiIndex;
                    // The return value matters here: only a successful parse with a nonzero index
                    // marks the PDO as one that carries data.
                    if (GetIndex(element.Index.Value, out uiIndex))
                    {
                        if (uiIndex != 0)
                        {
                            isFreeSPCPdo = false;
                        }
                    }
                    uiSumLength += (UInt32) element.BitLen;
                }
                // A PDO made only of padding entries is skipped. So is every PDO after the first
                // one that produced channels, which means at most one PDO contributes channels per
                // call.
                if (isFreeSPCPdo || channelTypes.Count > 0)
                {
                    continue;
                }

                // The telegram must be whole bytes. For example, 52 bits fails here because 52 % 8
                // = 4.
                _exFactory.Assert(uiSumLength%BITS_IN_BYTE == 0, ErrorID.ESITelegramLengthError);
                
                //ESI specification only supports SafetyPDOs with length 6Byte or 16Byte
                if (uiSumLength == 48)
                {
                    // 48 bits is the 6-byte slim telegram. Any other length must be at least 56
                    // bits and a whole number of bytes with a byte count of 3 modulo 4. For
                    // example, 7, 11 and 15 bytes pass, while 8 or 12 bytes fail.
                    bFSoESlimPdo = true;
                }
                else
                {
                    bFSoESlimPdo = false;
                    _exFactory.Assert(uiSumLength >= 56 && (uiSumLength/BITS_IN_BYTE)%4 == 3, ErrorID.ESITelegramLengthError);
                }
                // The connection number is taken from the first accepted PDO only if it declares
                // both a non-empty SafetyPdoType and a SafetyConnNumber. Otherwise it stays -1 and
                // no filtering happens.
                if (iSafetyConnNumber == -1 && pdoType.SafetyPdoTypeSpecified && pdoType.SafetyConnNumberSpecified && !String.IsNullOrEmpty(pdoType.SafetyPdoType))
                {
                    iSafetyConnNumber = pdoType.SafetyConnNumber;
                }

                // find the i/o mappings inside
                foreach (EtherCATModule.PdoTypeEntry element in pdoType.Entry)
                {
                    // Second pass. Each entry becomes a channel only if it lies in the data window
                    // of the telegram. The first byte (offset below 8) never qualifies. In a
                    // standard telegram, only the first 16 bits of each 32-bit block after that
                    // byte qualify, and the last 16 bits of the telegram never do. For example, an
                    // 88-bit PDO allows data at bits 8–23 and 40–55.
                    bool isValidEntry = true;
                    UInt32 uiIndex = 0;
                    UInt32 uiSubIndex = 0;

                    // index and bit length are required
                    GetIndex(element.Index.Value, out uiIndex);
                    // A missing SubIndex is accepted only for padding entries (index 0), as the
                    // assert shows. For such entries the sub-index defaults to 0.
                    if (element.SubIndex != null)
                    {
                        GetIndex(element.SubIndex, out uiSubIndex);
                    }
                    else
                    {
                        //the sub-index may be missing in pdoType.Entry, thus using a default value
                        _exFactory.Assert(uiIndex == 0, ErrorID.ESIXmlError, ErrorDetail.TxOrRxPdoMissingSubIndex);
                        uiSubIndex = 0;
                    }
                    UInt32 uiBitLen = (UInt32)element.BitLen;
                    // Only the first Name element is used as the description. The data type is
                    // lower-cased here so the prefix tests below work whatever case the ESI file
                    // uses.
                    string stDescription = (element.Name == null || element.Name.Length == 0) ? null : element.Name[0].Value;
                    string stDataType = (element.DataType == null || element.DataType.Value == null) ? null : element.DataType.Value.ToLowerInvariant();
                    // continue on subsequent bits for the previous element
                    if (previousSubPdo != null && uiIndex == 0 && uiSubIndex == 0 && stDescription == previousSubPdo.description)
                    {
                        // An unnamed-index padding entry that carries the same description as the
                        // previous channel is treated as extra bits of that channel. It widens the
                        // channel and is not added as a new one.
                        previousSubPdo.bit_length += uiBitLen;
                        isValidEntry = false;
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
                    }

                    // is it a valid item to add?
                    if ( (uiIndex == 0 && uiSubIndex == 0 && string.IsNullOrEmpty(stDescription)) ||
                         (uiBitLen == 0 || uiIndex > INDEX_RANGE_END || string.IsNullOrEmpty(stDataType)))
                    {
                        // Entries are rejected if they are pure unnamed padding, have zero length,
                        // have an index above 0xFFFF, or have no data type. Rejected entries still
                        // advance the bit offset below.
                        isValidEntry = false;
                    }
                    // channel to add
                    else if (bFSoESlimPdo)
                    {
                        // 6-Byte telegram with restricted capabilities
                        // restrict the acceptable bit sizes since we are limited to 1-2 blocks of 8-bit telegrams and F-parameters
                        if (ui16BitBlock >= BITS_IN_BYTE && ui16BitBlock + uiBitLen <= BITS16)
                        {
                            // valid bits size in this subchannel block
                        }
                        else
                        {
                            // In a 6-byte slim telegram, the only usable data lies between bit 8
                            // and bit 16. For example, a 16-bit entry at offset 8 ends at 24 and
                            // is rejected.
                            isValidEntry = false;
                        }
                    }
                    else if (ui16BitBlock >= BITS_IN_BYTE &&
                             ui16BitBlock + uiBitLen <= (uiSumLength - BITS16) &&
                             ((ui16BitBlock - BITS_IN_BYTE) % BITS32) + uiBitLen <= BITS16)
                    {
                        // valid bits size in this subchannel block
                    }
                    else
                    {
                        // invalid bits, outside of the normal safety pdo i/o range
                        isValidEntry = false;
                    }

                    // add a safe channel if it is valid
                    if (isValidEntry)
                    {
                        // bit_offset is the absolute offset inside the PDO at this point. For bit
                        // channels it is made relative to the enclosing byte struct further down.
                        var currentSubPdo = new channelType();
                        currentSubPdo.bit_offset = ui16BitBlock;
                        currentSubPdo.bit_length = uiBitLen;
                        // Recorded before the type is known. A bit channel's parent record is used
                        // only for continuation, because its individual bits are what get added to
                        // the lists.
                        previousSubPdo = currentSubPdo;

                        //description is not mandatory, but helps with the understanding of the i/o module
                        if (element.Name != null && element.Name.Length > 0)
                        {
                            currentSubPdo.description = element.Name[0].Value;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        // find data type
                        if (stDataType == DATATYPEBOOL)
                        {
                            // bool and every "bit…" type become bit channels. These are split
                            // further down into 1-bit children grouped per byte.
                            currentSubPdo.type = channelTypeType.bits;
                        }
                        else if (stDataType.StartsWith("bit"))
                        {
                            currentSubPdo.type = channelTypeType.bits;
                        }
                        else if (stDataType.StartsWith("u"))
                        {
                            // Any type starting with "u", such as "uint" or "udint", is unsigned.
                            // Everything else that is not a bit type, for example "int", "dint" or
                            // "real", falls through to int.
                            currentSubPdo.type = channelTypeType.@uint;
                        }
                        else
                        {
                            currentSubPdo.type = channelTypeType.@int;
                        }

                        // Update the PDO structures
                        if (currentSubPdo.type == channelTypeType.bits)
                        {
                            // The loop emits one 1-bit channel per bit. For example, a bit3 entry
                            // at offset 10 produces children at absolute bits 10, 11 and 12.
                            for (UInt32 index = currentSubPdo.bit_length, offset = 0; index > 0; index--, offset++)
                            {
                                // create single bits
                                var singleSubPdo = new channelType();
                                singleSubPdo.bit_length = 1;
                                singleSubPdo.bit_offset = currentSubPdo.bit_offset + offset;
                                singleSubPdo.description = currentSubPdo.description;
                                singleSubPdo.type = currentSubPdo.type;
                                singleSubPdo.unit = currentSubPdo.unit;

                                // encapsulate the bits into a single byte withing a struct and 
                                // put it into the proper list of current subchannels
                                if (currentStruct != null && ((currentStruct.bit_offset & 0xFFFFFFF8) == (singleSubPdo.bit_offset & 0xFFFFFFF8)))
                                {
                                    // The bit lies in the same byte as the open struct, so the
                                    // struct is widened to end at this bit. For example, a struct
                                    // at 8 with a bit at 11 gets length 11 - 8 + 1 = 4.
                                    currentStruct.bit_length = singleSubPdo.bit_offset - currentStruct.bit_offset + singleSubPdo.bit_length;
                                }
                                else
                                {
                                    // Entering a new byte finalizes the previous struct: its
                                    // collected children are copied into its channel array, and
                                    // the collector is emptied for the new struct.
                                    if (currentStruct != null)
                                    {
                                        currentStruct.channel = new channelType[structChannelTypes.Count];
                                        structChannelTypes.CopyTo(currentStruct.channel);
                                        structChannelTypes.Clear();
                                    }
                                    else
                                    {
                                        TestHelper.DoNothingButRespectCodingRules();
                                    }
                                    currentStruct = new channelType();
                                    // The struct starts at the byte boundary below the bit.
                                    // Masking with 0xFFFFFFF8 clears the low three bits, so a bit
                                    // at offset 13 gives a struct offset of 8 and a length of 6.
                                    currentStruct.bit_offset = (singleSubPdo.bit_offset) & 0xFFFFFFF8;
                                    currentStruct.bit_length = singleSubPdo.bit_offset - currentStruct.bit_offset + singleSubPdo.bit_length;
                                    currentStruct.type = channelTypeType.@struct;
                                    currentStruct.logical_type = "byte";
                                    // The struct is added to the result as soon as it is opened.
                                    // Its children array is filled in later, when the struct is
                                    // closed.
                                    channelTypes.Add(currentStruct);
                                }
                                // A child offset is stored relative to its struct. For example,
                                // absolute bit 13 in a struct at 8 becomes offset 5.
                                singleSubPdo.bit_offset -= currentStruct.bit_offset;
                                structChannelTypes.Add(singleSubPdo);
                            }
                        }
                        else
                        {
                            // A non-bit channel ends any open byte struct, because scalar channels
                            // are never placed inside a struct.
                            if (currentStruct != null)
                            {
                                currentStruct.channel = new channelType[structChannelTypes.Count];
                                structChannelTypes.CopyTo(currentStruct.channel);
                                structChannelTypes.Clear();
                                currentStruct = null;
                            }
                            else
                            {
                                TestHelper.DoNothingButRespectCodingRules();
                            }

                            // Scalar channels must be exactly 8, 16 or 32 bits. A 24-bit uint, for
                            // example, passes CheckDataType but fails here.
                            _exFactory.Assert(currentSubPdo.bit_length == 8 || currentSubPdo.bit_length == 16 || currentSubPdo.bit_length == 32, ErrorID.ESIChannelError);
                            channelTypes.Add(currentSubPdo);
                        }
                    }
                    else
                    {
                        // advance the bit block if an invalid entry was hit when it's not within the modulo
                        UInt32 ui16BitBlockStop = ui16BitBlock + uiBitLen;
                        // An invalid entry closes the open struct only if it spans into another
                        // byte. For example, a 1-bit entry at offset 15 ends at 16, crosses the
                        // boundary, and closes the struct. A rejected entry that stays inside the
                        // byte leaves the struct open.
                        if (currentStruct != null && ((ui16BitBlock & 0xFFFFFFF8) != (ui16BitBlockStop & 0xFFFFFFF8)))
                        {
                            currentStruct.channel = new channelType[structChannelTypes.Count];
                            structChannelTypes.CopyTo(currentStruct.channel);
                            structChannelTypes.Clear();
                            currentStruct = null;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }
                    }

                    // The type/length check is applied to every entry that has a data type,
                    // including entries outside the data window.
                    if (!string.IsNullOrEmpty(stDataType))
                    {
                        CheckDataType(stDataType, (int)uiBitLen);
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
                    }
                    _exFactory.Assert((uiBitLen >= 0), ErrorID.ESIXmlError, ErrorDetail.TxOrRxPdoInvalidEntryBitLength);

                    // The offset advances for valid, invalid and continuation entries alike. So
                    // after the last entry it equals the accepted PDO's total bit length.
                    ui16BitBlock += uiBitLen;
                }
                // should be no unclosed structs
                _exFactory.Assert(currentStruct == null, ErrorID.ESIXmlError, ErrorDetail.UnresolvedStructChannel);
            }
            // Returns the bit length of the single accepted PDO, or 0 if none matched. The caller
            // stores it as the section's bit_length.
            uiBitLength = ui16BitBlock;
            return channelTypes;
        }
        /// <summary>
        /// check data type
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        private bool CheckDataTypeProfile(EtherCATModule.PdoTypeEntry entry, EtherCATModule.ProfileType profile)
        {
            // Returning false tells callers to check the entry's own DataType instead. This
            // happens when no profile dictionary or data type list exists, when the entry has no
            // SubIndex, or when the type cannot be resolved below.
            if(profile == null || profile.Item == null || profile.Item.DataTypes == null || entry.SubIndex == null)
            {
                return false;
            }
            UInt32 subIndex;
            GetIndex(entry.SubIndex, out subIndex);
            EtherCATModule.DataTypeType dataTypeFound;
            EtherCATModule.SubItemType subItemTypeFound;
            // GetDataType succeeds only when it reaches a data type that holds enum info,
            // following sub-item types for the entry's sub-index. Names not starting with "dt"
            // fail without an error.
            if (!GetDataType(entry.DataType.Value, subIndex, profile.Item.DataTypes, out dataTypeFound, out subItemTypeFound))
            {
                return false;
            }

            if (string.IsNullOrEmpty(dataTypeFound.BaseType))
            {
                return false;
            }
            // The resolved type's BaseType, not the entry's own type name, is checked against the
            // entry's bit length.
            CheckDataType(dataTypeFound.BaseType, entry.BitLen);
            return true;
        }

        /// <summary>
        /// create long from byte array
        /// </summary>
        /// <param name="byArray"></param>
        /// <returns></returns>
        private long GetLongFromByte(byte[] byArray)
        {
            // Bytes are combined little-endian: byte i is shifted left by 8·i bits. For example,
            // {0x10, 0x27} gives 0x2710 = 10000. An empty array gives 0, and callers limit arrays
            // to 4 bytes so the value always fits.
            long lResult = 0;

            for(int i = 0; i < byArray.Length; i++)
            {
                lResult |= (long)byArray[i] << (i * BITS_IN_BYTE);
            }

            return lResult;
        }

        /// <summary>
        /// get parameter data
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "too complex and not our specification")]
        private void GetParameterData(EtherCATModule.ObjectInfoType info, params_facetTypeParam safetyParam)
        {
            // A null info is a no-op. This lets callers pass a sub-item's Info without checking it
            // first.
            if (info == null)
            {
                return;
            }

            TestHelper.DoNothingButRespectCodingRules();

            // Each of default, minimum and maximum may come either as raw bytes (…Data) or as text
            // (…Value), but only once per call. The b… flags reject a second occurrence, including
            // a Data and a Value for the same field.
            long lDefaultValue = 0;
            long lMinValue = 0;
            long lMaxValue = 0;
            bool bMin = false;
            bool bMax = false;
            bool bDef = false;

            if (!string.IsNullOrEmpty(info.Unit))
            {
                // The unit code string is turned into a symbol such as "ms". A string that does
                // not parse gives an empty unit.
                safetyParam.unit = GetUnit(info.Unit);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            
            for (int iItem = 0; iItem < info.Items.Length; iItem++)
            {
                bool bFlag = true;

                // Items and ItemsElementName are read as parallel arrays: the element name at the
                // same index tells how to interpret each item.
                switch (info.ItemsElementName[iItem])
                {
                    case EtherCATModule.ItemsChoiceType1.DefaultData:
                        byte[] byDefaultData = (byte[])info.Items[iItem];
                        // Binary values longer than 4 bytes are rejected, so the little-endian
                        // conversion stays within 32 bits.
                        _exFactory.Assert(byDefaultData.Length <= 4 && !bDef, ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        lDefaultValue = GetLongFromByte(byDefaultData);
                        bDef = true;
                        break;
                    case EtherCATModule.ItemsChoiceType1.DefaultValue:
                        _exFactory.Assert(!bDef, ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        // Text values go through GetHexValueLong. "#x64" and "100" both give 100,
                        // and any other text fails the InvalidDefaultValue assert.
                        _exFactory.Assert(GetHexValueLong(info.Items[iItem].ToString(), out lDefaultValue), ErrorID.ESIXmlError, ErrorDetail.InvalidDefaultValue);
                        bDef = true;
                        break;
                    case EtherCATModule.ItemsChoiceType1.MaxData:
                        byte[] byMaxValue = (byte[])info.Items[iItem];
                        _exFactory.Assert(byMaxValue.Length <= 4 && !bMax, ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        lMaxValue = GetLongFromByte(byMaxValue);
                        bMax = true;
                        break;
                    case EtherCATModule.ItemsChoiceType1.MaxValue:
                        _exFactory.Assert(!bMax, ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        _exFactory.Assert(GetHexValueLong(info.Items[iItem].ToString(), out lMaxValue), ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        bMax = true;
                        break;
                    case EtherCATModule.ItemsChoiceType1.MinData:
                        byte[] byMinValue = (byte[])info.Items[iItem];
                        _exFactory.Assert(byMinValue.Length <= 4 && !bMin, ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        lMinValue = GetLongFromByte(byMinValue);
                        bMin = true;
                        break;
                    case EtherCATModule.ItemsChoiceType1.MinValue:
                        _exFactory.Assert(!bMin, ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        _exFactory.Assert(GetHexValueLong(info.Items[iItem].ToString(), out lMinValue), ErrorID.ESIXmlError, ErrorDetail.InvalidSubItemInfo);
                        bMin = true;
                        break;
                    case EtherCATModule.ItemsChoiceType1.SubItem:
                        TestHelper.DoNothingButRespectCodingRules();
                        break;
                    default:
                        bFlag = false;
                        break;
                }
                // SubItem entries are accepted and ignored. Any item kind not listed in the switch
                // fails this assert.
                _exFactory.Assert(bFlag, ErrorID.ESIXmlError, ErrorDetail.UnsupportedSubItemInfo);
            }
            // A range needs both bounds. A minimum without a maximum, or the reverse, is rejected.
            // When neither is given, nothing is changed.
            _exFactory.Assert(bMax == bMin, ErrorID.ESIXmlError, ErrorDetail.InvalidMinMax);
            if (bMin && bMax)
            {
                var safetyRange = new params_facetTypeParamRange();
                safetyRange.lower = lMinValue;
                safetyRange.upper = lMaxValue;
                // The range replaces the whole Items array of the parameter, including enum values
                // that may already have been set there.
                safetyParam.Items = new object[] { safetyRange };
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            if (bDef)
            {
                // The default is stored as a decimal string, which CreateParameters later parses
                // back with long.TryParse for the blob. When GetParameterData is called a second
                // time for the same parameter, any default it finds overwrites this one.
                safetyParam.default_value = lDefaultValue.ToString();
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Create the F-parameter element
        /// Read the SafetyParaMapping into a member container for paramter access.
        /// Compute the checksum and insert it into the result string sent back to the stack for other
        /// XML/i-O purposes, but retain it with the mapping entries for NVRAM access.
        /// </summary>
        /// <param name="safetyParaMapping"></param>
        /// <param name="profile"></param>
        /// <param name="byParamData"></param>
        /// <param name="deviceInfo"></param>
        /// <param name="creatorInfo"></param>
        /// <param name="iSafetyConnNumber"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "too complex and not our specification")]
        private params_facetType CreateParameters(EtherCATModule.PdoType[] safetyParaMapping,
                                                  EtherCATModule.ProfileType profile, out byte[] byParamData,
                                                  string deviceInfo, string creatorInfo, int iSafetyConnNumber)
        {
            // One facet holds every F-parameter. The fixed connection ID and FSoE address come
            // first, then one parameter per mapped object, then the blob and text info parameters.
            // The default values of all numeric parameters are packed into byParamData, which gets
            // a 4-byte CRC appended.
            var safeParaFacet = new params_facetType();
            safeParaFacet.name = "F-Parameter";
            safeParaFacet.pritatro = false;
            safeParaFacet.has_unit = false;
            var paramList = new List<params_facetTypeParam>();

            // Add fail-safe master parameters: id 1 - FSoE address, and id 2 - connection id
            var paramF1 = new params_facetTypeParam();
            // The FSoE address sits at bits 16–31 and the connection ID at bits 0–15 of the blob.
            // With both defaults at 1, the blob always starts with the bytes 1,0,1,0 (on a
            // little-endian machine).
            paramF1.bit_length = BITS16;
            paramF1.id = 1;
            paramF1.type = params_facetTypeParamType.int_32;
            paramF1.bit_offset = BITS16;
            paramF1.default_value = "1";
            paramF1.name = "FSoE address";
            paramF1.description = "Unique FSoE slave address (dip switch setting)";

            var range1 = new params_facetTypeParamRange();
            range1.lower = 0;
            range1.upper = INDEX_RANGE_END;
            paramF1.Items = new object[] { range1 };

            paramList.Add(paramF1);

            var paramF2 = new params_facetTypeParam();
            paramF2.bit_length = BITS16;
            paramF2.id = 2;
            paramF2.type = params_facetTypeParamType.int_32;
            // Offset 0 places the connection ID ahead of the FSoE address, which is at offset 16.
            // Together they fill the first 32 bits, which is why uiBitLength starts at 32.
            paramF2.bit_offset = 0x00;
            paramF2.default_value = "1";
            paramF2.name = "Connection ID";
            paramF2.description = "Unique id for the connection to a FSoE slave";

            var range2 = new params_facetTypeParamRange();
            range2.lower = 0x0001;
            range2.upper = INDEX_RANGE_END;
            paramF2.Items = new object[] { range2 };

            paramList.Add(paramF2);
            
            // Parameter ids continue from 3 and go up by one for each non-padding mapped entry.
            // The info parameters at the end take the next free ids.
            UInt32 uiParamId = paramF2.id + 1;
            
            // End of fixed preamble parameters

            UInt32 uiBitLength = BITS32;
            // uiParamSize counts the bits of non-connection entries, plus connection entries other
            // than sub-indices 4, 7 and 8. Sub-index 8 later uses it as its default byte count.
            UInt32 uiParamSize = 0;

            #region Evaluate Mandatory parameters for FSoE connection 

            // 
            // Parameters could be specified for SDD output without any checks on SafetyPdoTypeSpecified.
            // There is no need for the ESI definition to specify those parameters. Whether they are or not,
            // SafetyESIConverter should generate them correctly.
            // 

            // So, evaluate mandatory parameters: only Connection Id(4), Watchdog time(7), 
            //                                    Input Length(8) & Output Length(8)

            bool boSRA = false;

            // The connection number is saved here because both passes overwrite it with -1. It is
            // restored between the passes so the second pass selects the same mappings.
            int iFirstConnNumber = iSafetyConnNumber;
            foreach (EtherCATModule.PdoType pdoType in safetyParaMapping)
            {
                // The first mapping that passes this test sets the filter to -1. After that,
                // mappings that declare a SafetyConnNumber pass only if the number equals -1, so
                // most later mappings are limited to ones with no connection number.
                if (pdoType.SafetyConnNumberSpecified && pdoType.SafetyConnNumber != iSafetyConnNumber)
                {
                    continue;
                }
                iSafetyConnNumber = -1;

                // add items to an id lookup if it's not the SRA parameter
                if (pdoType.SRA_ParameterSpecified && pdoType.SRA_Parameter)
                {
                    // An SRA mapping contributes no parameters. It only causes an "SRA Parameter
                    // Info" text parameter to be added at the end.
                    boSRA = true;
                    continue;
                }
                TestHelper.DoNothingButRespectCodingRules();

                bool cIdPfound = false;
                bool wDPfound = false;
                bool isPfound = false;
                // testBitLength counts only the bits of connection-parameter entries in this
                // mapping. It is used to check where sub-indices 4, 7 and 8 sit relative to each
                // other.
                UInt32 testBitLength = 0;

                foreach (EtherCATModule.PdoTypeEntry element in pdoType.Entry)
                {
                    UInt32 uiIndex = 0;
                    GetIndex(element.Index.Value, out uiIndex);
                    // Entries outside the connection parameter indices get only a type check here.
                    // The profile's base type is preferred when the profile resolves the entry.
                    if (!IsConnectionParameter(uiIndex))
                    {
                        #region FSoE NON mandatory parameters
                        // Verify and adjust all parameters. Runtime object & checksum & output param size
                        // WARNING: only sequential SDO entries with incremental sub-indexes ARE ACCEPTED !! 
                        if (element.DataType != null && element.DataType.Value != null)
                        {
                            //ESI X.Y features Data Type Profile
                            if (!CheckDataTypeProfile(element, profile))
                            {
                                CheckDataType(element.DataType.Value, element.BitLen);
                            }
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }
                        _exFactory.Assert((element.BitLen >= 0), ErrorID.ESIXmlError, ErrorDetail.InvalidEntryLength);
                        uiParamSize += (UInt32)element.BitLen;
                        #endregion
                    }
                    else
                    {
                        #region FSoE mandatory parameters
                        UInt32 currSubIndex = 0;
                        // Connection parameters must carry a SubIndex, because their role is
                        // chosen by the sub-index.
                        _exFactory.Assert(element.SubIndex != null, ErrorID.ESIXmlError, ErrorDetail.MissingSubIndex);
                        GetIndex(element.SubIndex, out currSubIndex);
                        // The required layout is: sub-index 7 at connection offset 0, sub-index 4
                        // at 16, and sub-index 8 at 32, each 16 bits. For example, the order 7, 4,
                        // 8 passes. The order 4, 7, 8 fails, because sub-index 4 would be at
                        // offset 0.
                        switch (currSubIndex)
                        {
                            case 4:
                                _exFactory.Assert(element.BitLen == BITS16 && testBitLength == 0x10, ErrorID.ESIXmlError, ErrorDetail.InvalidConnectionParamLength);
                                cIdPfound = true;
                                break;
                            case 7:
                                _exFactory.Assert(element.BitLen == BITS16 && testBitLength == 0x00, ErrorID.ESIXmlError, ErrorDetail.InvalidConnectionParamLength);
                                wDPfound = true;
                                break;
                            case 8:
                                _exFactory.Assert(element.BitLen == BITS16 && testBitLength == 0x20, ErrorID.ESIXmlError, ErrorDetail.InvalidConnectionParamLength);
                                isPfound = true;
                                break;
                            default:
                                // Keep size of FSoE mandatory parameters separated from size of FSoE NON mandatory ones
                                uiParamSize += (UInt32)element.BitLen;
                                break;
                        }
                        _exFactory.Assert((element.BitLen >= 0), ErrorID.ESIXmlError, ErrorDetail.InvalidConnectionParamLength);
                        testBitLength += (UInt32)element.BitLen;
                        #endregion
                    }
                }
                // Every accepted non-SRA mapping must contain all three of sub-indices 4, 7 and 8.
                // Otherwise MissingConnectionParameter is reported.
                _exFactory.Assert(cIdPfound && wDPfound && isPfound, ErrorID.ESIXmlError, ErrorDetail.MissingConnectionParameter);
             }

            iSafetyConnNumber = iFirstConnNumber;

            #endregion

            #region Write Data Blob

            
            // The second pass applies the same filter as the first pass, now creating the
            // parameters and giving each one its bit offset in the blob.
            foreach (EtherCATModule.PdoType pdoType in safetyParaMapping)
            {
                if (pdoType.SafetyConnNumberSpecified && pdoType.SafetyConnNumber != iSafetyConnNumber)
                {
                    continue;
                }
                iSafetyConnNumber = -1;

                // add items to an id lookup if it's not the SRA parameter
                if (pdoType.SRA_ParameterSpecified && pdoType.SRA_Parameter)
                {
                    // An SRA mapping reaching this point was already flagged in the first pass
                    // under the same filter, so this assert restates that agreement.
                    _exFactory.Assert(boSRA, ErrorID.Undefined);

                    continue;
                }
                TestHelper.DoNothingButRespectCodingRules();

                foreach (EtherCATModule.PdoTypeEntry element in pdoType.Entry)
                {
                    UInt32 uiIndex = 0;
                    UInt32 uiSubIndex = 0;

                    // An index or sub-index that fails to parse becomes 0, so an unparseable index
                    // makes the entry count as padding.
                    GetIndex(element.Index.Value, out uiIndex);
                    if (element.SubIndex != null)
                    {
                        GetIndex(element.SubIndex, out uiSubIndex);
                    }
                    else
                    {
                        //the sub-index may be missing in pdoType.Entry, thus using a default value
                        uiSubIndex = 0;
                    }

                    // A nonzero index makes a real parameter. Index 0 entries are padding and only
                    // move the bit offset (see the else branch).
                    if (uiIndex != 0)
                    {
                        var safeParaEntry = new params_facetTypeParam();
                        safeParaEntry.default_value = string.Empty;

                        // Parameters in these index ranges, and connection parameters, start
                        // visible. All other parameters start hidden. Access flags and the
                        // connection special cases below can change this.
                        if ((
                                (uiIndex >= 0x2000) && (uiIndex <= 0xDFFF)
                            ) || (
                                (uiIndex >= 0xE800) && (uiIndex <= 0xE8FF)
                            ) ||
                            IsConnectionParameter(uiIndex))
                        {
                            // Readable and Visible Parameter
                            // Some are hidden like the Configuration CRC of the device. CRC compare option 0x0c
                            safeParaEntry.hide = false;
                        }
                        else
                        {
                            safeParaEntry.hide = true;
                        }

                        // Ids are given in mapping order, including hidden parameters, so every
                        // mapped object gets its own id.
                        safeParaEntry.id = uiParamId;
                        uiParamId++;
                        // Unlike the first pass, the second pass requires a data type on every
                        // non-padding entry.
                        _exFactory.Assert(element.DataType != null && element.DataType.Value != null, ErrorID.ESIXmlError, ErrorDetail.MissingDataType);

                        //ESI X.Y features Data Type Profile
                        if (!CheckDataTypeProfile(element, profile))
                        {
                            CheckDataType(element.DataType.Value, element.BitLen);
                        }

                        _exFactory.Assert((element.BitLen >= 0), ErrorID.ESIXmlError, ErrorDetail.InvalidEntryLength);
                        safeParaEntry.bit_length = (UInt32)element.BitLen;
                        // The offset is the running blob position, which started at 32. For
                        // example, three 16-bit entries get offsets 32, 48 and 64.
                        safeParaEntry.bit_offset = uiBitLength;

                        if (element.Name != null && element.Name.Length > 0)
                        {
                            safeParaEntry.name = element.Name[0].Value;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        if (!String.IsNullOrEmpty(element.Comment))
                        {
                            safeParaEntry.description = element.Comment;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        // Padding and parameters both advance this counter, so the final value is
                        // the blob length in bits before the CRC.
                        uiBitLength += (UInt32)element.BitLen;

                        // Default data type is UINT32
                        safeParaEntry.type = params_facetTypeParamType.int_32;

                        #region ESI Data Type Profile 'processing'
                        // Data type profile
                        // Try and find the object in the dictionary
                        if (profile != null && profile.Item != null)
                        {
                            // The whole object dictionary is scanned without stopping at the first
                            // match. If several objects share this index, each one applies its
                            // name prefix, type and info in turn.
                            EtherCATModule.DictionaryType dictionaryType = profile.Item;
                            foreach (EtherCATModule.ObjectType objType in dictionaryType.Objects)
                            {
                                UInt32 dictIndex = 0;
                                GetIndex(objType.Index.Value, out dictIndex);
                                if(dictIndex!=uiIndex)
                                {
                                    continue; 
                                }
                                
                                var stName = objType.Name == null || objType.Name.Length == 0 ? null : objType.Name[0].Value;

                                if (!string.IsNullOrEmpty(stName))
                                {
                                    // The object name prefixes the entry name. For example, object
                                    // "Config" with entry "Mode" gives "Config.Mode".
                                    safeParaEntry.name = stName + "." + safeParaEntry.name;
                                }

                                EtherCATModule.DataTypeType subDataTypeElement;
                                EtherCATModule.SubItemType subItemTypeFound;
                                // Success here means the object's type resolved to an enum type
                                // for this sub-index, so its EnumInfo items become the parameter's
                                // enum values.
                                if (GetDataType(objType.Type, uiSubIndex, dictionaryType.DataTypes, out subDataTypeElement, out subItemTypeFound))
                                {
                                    var otherDataTypeInfo = new List<params_facetTypeParamEnum_value>();
                                    // Every item of the resolved type has to be an EnumInfo with
                                    // at least one Text, and the list must not end up empty.
                                    foreach (object subDatatypeObject in subDataTypeElement.Items)
                                    {
                                        _exFactory.Assert(subDatatypeObject is EtherCATModule.EnumInfoType, ErrorID.ESIXmlError, ErrorDetail.UnexpectedDataType);
                                        
                                        EtherCATModule.EnumInfoType enumInfoType = subDatatypeObject as EtherCATModule.EnumInfoType;
                                        var pDValue = new params_facetTypeParamEnum_value();
                                        pDValue.value = enumInfoType.Enum;
                                        _exFactory.Assert(enumInfoType.Text.Length !=0, ErrorID.ESIXmlError, ErrorDetail.InvalidEnumInfo);
                                        pDValue.name = enumInfoType.Text[0].Value;
                                        otherDataTypeInfo.Add(pDValue);
                                    }
                                    _exFactory.Assert(otherDataTypeInfo.Count > 0, ErrorID.ESIXmlError, ErrorDetail.EmptyEnum);
                                    safeParaEntry.type = params_facetTypeParamType.@enum;

                                    safeParaEntry.Items = otherDataTypeInfo.ToArray();
                                }
                                else
                                {
                                    TestHelper.DoNothingButRespectCodingRules();
                                }
                                // Sub-item flags are applied first. The object's own flags are
                                // applied further down only when the sub-item has no flags.
                                EvaluateFlagsAccess(safeParaEntry, subItemTypeFound != null ? subItemTypeFound.Flags : null); // assume that subindex flags overwrite index flags
                                
                                // Download Info parameters
                                if(objType.Info != null)
                                {
                                    EtherCATModule.ObjectInfoTypeSubItem targetSubItemInfo = null;
                                    if(subItemTypeFound != null)
                                    {
                                        // The object info sub-item is matched to the resolved data
                                        // type sub-item by Name. If several match, the last one
                                        // wins.
                                        for(int i = 0; i< objType.Info.Items.Length; i++)
                                        {
                                            EtherCATModule.ObjectInfoTypeSubItem subItemInfo = objType.Info.Items[i] as EtherCATModule.ObjectInfoTypeSubItem;
                                            if(subItemInfo != null && subItemInfo.Name == subItemTypeFound.Name)
                                            {
                                                targetSubItemInfo = subItemInfo;
                                            }
                                            else
                                            {
                                                TestHelper.DoNothingButRespectCodingRules();
                                            }
                                        }
                                    }
                                    else if(objType.Info.Items.Length > uiSubIndex && objType.Info.Items[uiSubIndex] is EtherCATModule.ObjectInfoTypeSubItem)
                                    {
                                        // Without a resolved sub-item type, the info item is
                                        // chosen by position, using the sub-index as its array
                                        // index, if that slot holds a sub-item.
                                        targetSubItemInfo = objType.Info.Items[uiSubIndex] as EtherCATModule.ObjectInfoTypeSubItem;
                                    }
                                    else
                                    {
                                        TestHelper.DoNothingButRespectCodingRules();
                                    }

                                    // Object-level info is applied first and sub-item info second,
                                    // so ranges, units and defaults from the sub-item overwrite
                                    // the object's.
                                    GetParameterData(objType.Info, safeParaEntry);
                                    GetParameterData(targetSubItemInfo !=null ? targetSubItemInfo.Info : null, safeParaEntry); // SubItem overrides Object Info
                                }
                                else
                                {
                                    TestHelper.DoNothingButRespectCodingRules();
                                }

                                // Give the subitem a higher priority
                                //Item Flags is handlet in temporary variable subItemTypeFound --> Give the subitem a higher priority 
                                if(subItemTypeFound == null || subItemTypeFound.Flags == null)
                                {
                                    // The object's flags are used only as a fallback, so sub-item
                                    // access flags always take precedence.
                                    EvaluateFlagsAccess(safeParaEntry, objType == null ? null : objType.Flags); // assume that subindex flags overwrite index flags
                                }
                                else
                                {
                                    TestHelper.DoNothingButRespectCodingRules();
                                }


                            }
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }


                        // Check if this datatype is of type Bool, size 1 ==> make it n enum
                        if (safeParaEntry.Items == null && element.DataType != null && element.DataType.Value != null && element.DataType.Value.ToLowerInvariant() == DATATYPEBOOL && element.BitLen == 1)
                        {
                            // A 1-bit bool with no enum or range is offered as a two-value enum: 0
                            // means "Not active" and 1 means "Active".
                            var activeParameter = new params_facetTypeParamEnum_value();
                            activeParameter.value = 1;
                            activeParameter.name = "Active";

                            var notActiveParameter = new params_facetTypeParamEnum_value();
                            notActiveParameter.value = 0;
                            notActiveParameter.name = "Not active";

                            safeParaEntry.type = params_facetTypeParamType.@enum;
                            safeParaEntry.Items = new object[] { notActiveParameter, activeParameter };
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        #endregion
                        // Special handling for the connection parameters. Should not be necessary, the file should contain them.
                        // But many devices do not contain these parameters correctly.
                        if(IsConnectionParameter(uiIndex))
                        {
                            // Connection parameters get fixed handling by sub-index. This applies
                            // whether or not the ESI gave defaults, except where noted.
                            switch(uiSubIndex)
                            {
                                case 4:     //mandatory MBTimes
                                    if(String.IsNullOrEmpty(safeParaEntry.default_value))
                                    {
                                        // Sub-index 4 gets 100 ms only if no default came from the
                                        // object info. It is always made editable and always gets
                                        // the unit "ms".
                                        safeParaEntry.default_value = "100";
                                    }
                                    else
                                    {
                                        TestHelper.DoNothingButRespectCodingRules();
                                    }
                                    
                                    safeParaEntry.read_only = false;
                                    safeParaEntry.unit = "ms";
                                break;
                                case 7:     //mandatory watchdog responsetime
                                    // Sub-index 7 is always hidden. It falls back to a default of
                                    // 2 when the ESI gives none.
                                    safeParaEntry.hide = true;
                                    if (String.IsNullOrEmpty(safeParaEntry.default_value))
                                    {
                                        safeParaEntry.default_value = "2";
                                    }
                                    else
                                    {
                                        TestHelper.DoNothingButRespectCodingRules();
                                    }
                                break;
                                case 8:     //0x1802 MBlength should not have a descriptive value
                                    // Sub-index 8 always gets a computed default: the
                                    // non-mandatory parameter size rounded up to bytes. For
                                    // example, uiParamSize = 20 bits gives (20 + 7) / 8 = 3. Any
                                    // ESI default is overwritten.
                                    safeParaEntry.hide = true;
                                    //((uiParamSize+7)/8) is the size of FSoE non mandatory parameters in bytes, 
                                    //connection paramerts are not included!
                                    safeParaEntry.default_value = ((uiParamSize + 7)/8).ToString();
                                break;
                                default:
                                    TestHelper.DoNothingButRespectCodingRules();
                                break;
                            }
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        // Each parameter keeps its own bit_offset and bit_length. These later tell
                        // the blob writer where its default value goes.
                        paramList.Add(safeParaEntry);
                    }
                    else
                    {
                        // padding entries only advance the bit offset
                        _exFactory.Assert((element.BitLen >= 0), ErrorID.ESIXmlError, ErrorDetail.InvalidEntryLength);
                        // Padding adds no parameter but still takes its space in the blob, which
                        // keeps the following offsets aligned with the mapping.
                        uiBitLength += (UInt32)element.BitLen;
                    }
                }
            }

            // The blob length is rounded up to whole bytes. For example, 96 bits gives 12 bytes
            // and 97 bits gives 13.
            var parameter = new byte[(uiBitLength + BITS7)/BITS_IN_BYTE];

            foreach (var iParameter in paramList)
            {
                // Only parameters present at this point are written. The blob and text info
                // parameters are added after this loop, so their non-numeric defaults never reach
                // long.TryParse.
                if (!string.IsNullOrEmpty(iParameter.default_value))
                {
                    long defaultValue = 0;
                    // (a) XML defaults parsing
                    _exFactory.Assert(long.TryParse(iParameter.default_value, out defaultValue), ErrorID.ESIXmlError, ErrorDetail.InvalidDefaultValue);
                    // BitConverter gives the 8 bytes of the value in machine byte order, and bits
                    // are then copied one by one. A negative default contributes its
                    // two's-complement low bits.
                    var NVData = BitConverter.GetBytes(defaultValue);
                    // (b) Set defaults in a byte array to be returned from this method processing
                    for (UInt32 iOffset = iParameter.bit_offset; iOffset < (iParameter.bit_offset + iParameter.bit_length); iOffset++)
                    {
                        // Bit i of the parameter value maps to absolute blob bit bit_offset + i.
                        // For example, default 100 (0x64) at offset 48 sets bits 2, 5 and 6 of
                        // byte 6, so byte 6 becomes 0x64.
                        UInt32 nvDataIdx = (iOffset - iParameter.bit_offset) / BITS_IN_BYTE;
                        UInt32 nvDataBit = (iOffset - iParameter.bit_offset) % BITS_IN_BYTE;
                        byte nvDataByte = (byte)(1 << (int)nvDataBit);


                        UInt32 byDefaultBit = iOffset % BITS_IN_BYTE;
                        UInt32 byDefaultIdx = iOffset / BITS_IN_BYTE;
                        byte byDefaultByte = (byte)(1 << (int)byDefaultBit);

                        // Bits past the end of the blob, or past the 64 bits of the value, are
                        // skipped. Bits are only ever set, so overlapping parameters are
                        // OR-combined.
                        if (byDefaultIdx < parameter.Length && 
                            NVData.Length > nvDataIdx && (NVData[nvDataIdx] & nvDataByte) != 0)
                        {
                            parameter[byDefaultIdx] |= byDefaultByte; // bits must be set individually
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }
                    }
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
            }

            // CRC calculation over the whole Dword array
            var crcCalc = new SafetyCrcCalculator();
            // The CRC covers only the parameter bytes. It is computed before the 4 CRC bytes are
            // appended.
            var crc = crcCalc.CalculateEther32Crc(0, parameter);

            // Copy CRC to a new Dword array (4 extra for crc)
            byParamData = new byte[parameter.Length + 4];
            parameter.CopyTo(byParamData, 0);
            // The CRC is appended after the parameter bytes in BitConverter's machine byte order,
            // so byParamData is always 4 bytes longer than the parameter array.
            System.BitConverter.GetBytes(crc).CopyTo(byParamData, parameter.Length);

            var blob = new params_facetTypeParam();
            // The blob length includes the CRC. For example, 12 parameter bytes plus 4 CRC bytes
            // give 128 bits.
            blob.bit_length = (UInt32)(byParamData.Length * sizeof(Byte) * 8);
            blob.bit_offset = 0;
            blob.hide = true;
            blob.type = params_facetTypeParamType.blob;
            // The default is the blob bytes as comma-separated decimals, for example "1,0,1,0,…",
            // CRC included.
            blob.default_value = ArrayToString(byParamData);

            // The blob is inserted at the front, ahead of the fixed connection ID and FSoE address
            // parameters. It takes no id.
            paramList.Insert(0, blob);

            var paramCRC = new params_facetTypeCrc_info();
            // The CRC starts right after the parameter bytes. For example, 12 parameter bytes put
            // it at bit 96.
            paramCRC.bit_offset = (UInt32)(parameter.Length * BITS_IN_BYTE);  // parameter.Length equals byParamData.Length - 4
            paramCRC.bit_length = BITS32;
            paramCRC.null_substitute = 1;
            paramCRC.start_value = UInt32.MaxValue;
            // The CRC algorithm is described field by field: polynomial, start value, reflection,
            // output XOR mask and null substitute. A reader of the facet can then recompute the
            // CRC over the blob_section below.
            paramCRC.polynom = 0x04c11DB7;
            paramCRC.modification = params_facetTypeCrc_infoModification.reflect_both;
            paramCRC.xor_mask = UInt32.MaxValue;

            var blobSection = new params_facetTypeCrc_infoBlob_section();
            blobSection.bit_offset = 0;
            // The CRC covers only the parameter bytes from bit 0, never the 4 CRC bytes
            // themselves.
            blobSection.bit_length = (UInt32)(parameter.Length * BITS_IN_BYTE);
            paramCRC.blob_section = new params_facetTypeCrc_infoBlob_section[] { blobSection };

            // Insert the items into the param facet list
            if (boSRA)
            {
                // warning needed in file
                var SRAParam = CreateImplicitParam(uiParamId, "SRA Parameter Info", "");
                // The SRA notice takes the next free id, so the ids of the device and creator info
                // parameters shift up by one when an SRA mapping exists.
                SRAParam.description = "SRA parameters have to be configured with a separate tool!";
                uiParamId++;
                paramList.Add(SRAParam);
            }
            else TestHelper.DoNothingButRespectCodingRules();

            // Device and creator info come last as read-only text parameters. For example, if the
            // mapped entries end at id 9, they get ids 10 and 11 without SRA, or 11 and 12 with
            // it.
            var infoP = CreateImplicitParam(uiParamId, "Device Info", deviceInfo);
            uiParamId++;
            paramList.Add(infoP);

            var creatorInfoP = CreateImplicitParam(uiParamId, "Creator Info", creatorInfo);
            paramList.Add(creatorInfoP);
            #endregion

            // Write the facet params
            safeParaFacet.crc_info = paramCRC;
            // blob_size is in bytes and includes the 4 CRC bytes, matching byParamData.
            safeParaFacet.blob_size = (UInt32)byParamData.Length;
            safeParaFacet.param_list = paramList.ToArray();

            return safeParaFacet;
        }

        /// <summary>
        /// Create the F-parameter element entry from current string constructs
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="infoTxt"></param>
        /// <returns></returns>
        private params_facetTypeParam CreateImplicitParam(UInt32 id, string name, string infoTxt)
        {
            // Bit length 0 means these text parameters take no space in the blob. They are visible
            // and read-only, and the given text is their default.
            return new params_facetTypeParam
                {
                    id = id,
                    // Always text type for the extra infoP items
                    type = params_facetTypeParamType.text,
                    // bit offset is not set
                    bit_offset = 0,
                    bit_length = 0,
                    // Parameters for use in XML view ......
                    name = name,
                    description = string.Empty,
                    hide = false,
                    read_only = true,
                    default_value = infoTxt
                };
        }

        /// <summary>
        /// Decide if the index passed to this function is a connection parameter
        /// </summary>
        /// <param name="index">The index of the SDO</param>
        /// <returns>true if this SDO has to be kept</returns>
        private bool IsConnectionParameter(UInt32 index)
        {
            // FSoE connection
            if ((index & 0xFFFFF00F) == 0x9001)
            {
                // Masking out bits 4–11 accepts every index of the form 0x9nn1. For example,
                // 0x9001, 0x9011 and 0x9FF1 all match, while 0x9002 does not.
                return true;
            }

            // SSR connection
            if ((index & 0xFFFFFF0F) == 0xE901)
            {
                // Only bits 4–7 vary in this pattern, so 0xE901, 0xE911 … 0xE9F1 match.
                return true;
            }

            // Static connections
            for (int i = 0; i < 19; i++)
            {
                // 19 fixed indices spaced 0x800 apart: 0x6791, 0x6F91, 0x7791, up to 0x6791 +
                // 18·0x800 = 0xF791.
                if (index == (0x6791 + i*0x800))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check data type and bit length
        /// </summary>
        /// <param name="stDataType">SDO or PDO data type</param>
        /// <param name="iBitLength">size of data</param>
        private void CheckDataType(string stDataType, Int32 iBitLength)
        {
            // Every known type name is tied to exactly one bit length, and a mismatch fails with
            // DataTypeLengthMismatch. Any name not listed fails with UnknownDataType.
            bool boRes = true;

            _exFactory.Assert((iBitLength >= 0), ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);

            // Matching ignores case, so "UINT" and "uint" are both checked against 16 bits.
            stDataType = stDataType.ToLowerInvariant();

            switch (stDataType)
            {
                // For example, "bit3" with a length of 4 fails. "bit" is treated the same as
                // "bit1" and "bool", which all require exactly 1 bit.
                case DATATYPEBOOL:
                case "bit":
                case "bit1":
                    _exFactory.Assert(iBitLength == 1, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit2":
                    _exFactory.Assert(iBitLength == 2, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit3":
                    _exFactory.Assert(iBitLength == 3, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit4":
                    _exFactory.Assert(iBitLength == 4, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit5":
                    _exFactory.Assert(iBitLength == 5, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit6":
                    _exFactory.Assert(iBitLength == 6, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit7":
                    _exFactory.Assert(iBitLength == 7, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "usint":
                case "bit8":
                case "bitarr8":
                case "sint":
                case "byte":
                    _exFactory.Assert(iBitLength == 8, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit9":
                    _exFactory.Assert(iBitLength == 9, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit10":
                    _exFactory.Assert(iBitLength == 10, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit11":
                    _exFactory.Assert(iBitLength == 11, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit12":
                    _exFactory.Assert(iBitLength == 12, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit13":
                    _exFactory.Assert(iBitLength == 13, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit14":
                    _exFactory.Assert(iBitLength == 14, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "bit15":
                    _exFactory.Assert(iBitLength == 15, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "int":
                case "bitarr16":
                case "uint":
                case "word":
                    _exFactory.Assert(iBitLength == BITS16, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "int24":
                case "uint24":
                    _exFactory.Assert(iBitLength == 24, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "dint":
                case "bitarr32":
                case "udint":
                case "real":
                case "dword":
                    _exFactory.Assert(iBitLength == BITS32, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "int40":
                case "uint40":
                    _exFactory.Assert(iBitLength == 40, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "int48":
                case "uint48":
                    _exFactory.Assert(iBitLength == 48, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "int56":
                case "uint56":
                    _exFactory.Assert(iBitLength == 56, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                case "lint":
                case "ulint":
                case "lreal":
                    _exFactory.Assert(iBitLength == 64, ErrorID.ESIXmlError, ErrorDetail.DataTypeLengthMismatch);
                    break;
                default:
                    boRes = false;
                    break;
            }
            // boRes is cleared only in the default case, so this assert fails only for type names
            // the switch does not know.
            _exFactory.Assert(boRes, ErrorID.ESIXmlError, ErrorDetail.UnknownDataType);
        }

        /// <summary>
        /// Get UInt32 many kinds of hexvalue (input= "0xabc","#xabc")
        /// </summary>
        /// <param name="stIndex">input string</param>
        /// <param name="uiIndex">UInt32 number</param>
        /// <returns>1 if converting success</returns>
        private bool GetIndex(string stIndex, out UInt32 uiIndex)
        {
            // "#x1A00" parses as hex to 6656, and "6656" parses as decimal. On failure TryParse
            // leaves uiIndex at 0. Most callers ignore the return value, so unparseable text
            // counts as index 0.
            stIndex = stIndex.ToLowerInvariant();
            if (stIndex.StartsWith(PREFIX_HEXNUMBER))
            {
                // The prefix is removed before parsing, because HexNumber parsing does not accept
                // it.
                return UInt32.TryParse(stIndex.Substring(PREFIX_HEXNUMBER.Length), System.Globalization.NumberStyles.HexNumber, null, out uiIndex);
            }
            else
            {
                return UInt32.TryParse(stIndex, out uiIndex);
            }
        }

        /// <summary>
        /// Get Long from String many kinds of hexvalue ("0xabc","#xabc" for hexadecimal, "123" for decimial)
        /// </summary>
        /// <param name="stValue">input string</param>
        /// <param name="lValue">Long number</param>
        /// <returns>true if the conversion is successfull</returns>
        internal static bool GetHexValueLong(string stValue, out Int64 lValue)
        {
            // This is the signed counterpart of GetIndex. For example, "#xFF" gives 255 and "-5"
            // gives -5. Hex text is read as a two's-complement pattern, so "#xFFFFFFFFFFFFFFFF"
            // gives -1.
            stValue = stValue.ToLowerInvariant();
            if (stValue.StartsWith(PREFIX_HEXNUMBER))
            {
                return Int64.TryParse(stValue.Substring(PREFIX_HEXNUMBER.Length), System.Globalization.NumberStyles.HexNumber, null, out lValue);
            }
            else
            {
                return Int64.TryParse(stValue, out lValue);
            }
        }

        /// <summary>
        /// Get ULong from String many kinds of hexvalue ("0xabc","#xabc" for hexadecimal, "123" for decimial)
        /// </summary>
        /// <param name="stValue">input string</param>
        /// <param name="ulValue">ULong number</param>
        /// <returns>true if the conversion is successfull</returns>
        internal static bool GetHexValueULong(string stValue, out UInt64 ulValue)
        {
            // Null or empty text returns false with a value of 0 before any parsing. Otherwise it
            // parses like GetHexValueLong, but unsigned.
            if (!string.IsNullOrEmpty(stValue))
            {
                stValue = stValue.ToLowerInvariant();
                if (stValue.StartsWith(PREFIX_HEXNUMBER))
                {
                    return UInt64.TryParse(stValue.Substring(PREFIX_HEXNUMBER.Length), System.Globalization.NumberStyles.HexNumber, null, out ulValue);
                }
                else
                {
                    return UInt64.TryParse(stValue, out ulValue);
                }
            }
            else
            {
                ulValue = 0;
                return false;
            }
        }

        /// <summary>
        /// Get prefix representation from prefix value string (checked with CiA E DS 303-2 v1.1).
        /// </summary>
        private string GetPrefixRepresentation(byte byPrefix)
        {
            // A code in neither switch leaves the result empty, so GetUnit emits no prefix for it.
            // For example, code 0x00 gives no prefix.
            string stResult = string.Empty;

            switch (byPrefix)
            {
                case (0x12): stResult = "E"; break;
                case (0x11): stResult = "1/10 E"; break;
                case (0x10): stResult = "1/100 E"; break;
                case (0x0F): stResult = "P"; break;
                case (0x0E): stResult = "1/10 P"; break;
                case (0x0D): stResult = "1/100 P"; break;
                case (0x0C): stResult = "T"; break;
                case (0x0B): stResult = "1/10 T"; break;
                case (0x0A): stResult = "1/100 T"; break;
                case (0x09): stResult = "G"; break;
                case (0x08): stResult = "1/10 G"; break;
                case (0x07): stResult = "1/100 G"; break;
                case (0x06): stResult = "M"; break;
                case (0x05): stResult = "1/10 M"; break;
                case (0x04): stResult = "1/100 M"; break;
                case (0x03): stResult = "k"; break;
                case (0x02): stResult = "h"; break;
                case (0x01): stResult = "da"; break;
                case (0xFF): stResult = "d"; break;
                case (0xFE): stResult = "c"; break;
                default: TestHelper.DoNothingButRespectCodingRules(); break;
            }
            
            // This second switch only sets its own codes. The two code sets do not overlap, so
            // whichever switch matches decides the result.
            switch (byPrefix)
            {
                case (0xFD): stResult = "m"; break;
                case (0xFC): stResult = "1/10 m"; break;
                case (0xFB): stResult = "1/100 m"; break;
                case (0xFA): stResult = "µ"; break;
                case (0xF9): stResult = "1/10 µ"; break;
                case (0xF8): stResult = "1/100 µ"; break;
                case (0xF7): stResult = "n"; break;
                case (0xF6): stResult = "1/10 n"; break;
                case (0xF5): stResult = "1/100 n"; break;
                case (0xF4): stResult = "p"; break;
                case (0xF3): stResult = "1/10 p"; break;
                case (0xF2): stResult = "1/100 p"; break;
                case (0xF1): stResult = "f"; break;
                case (0xF0): stResult = "1/10 f"; break;
                case (0xEF): stResult = "1/100 f"; break;
                case (0x44): stResult = "a"; break;
                default: TestHelper.DoNothingButRespectCodingRules(); break;
            }

            return stResult;
        }

        /// <summary>
        /// Get unit name from prefix value string (checked with CiA E DS 303-2 v1.1).
        /// </summary>
        private string GetUnitName(byte byUnit)
        {
            // Each of the switches covers its own range of codes. A code in none of them, such as
            // 0x00, gives an empty string, which GetUnit reads as "no unit here".
            string stResult = string.Empty;

            switch(byUnit)
            {
                case (0x01): stResult = "m"; break;
                case (0x02): stResult = "kg"; break;
                case (0x03): stResult = "s"; break;
                case (0x04): stResult = "A"; break;
                case (0x05): stResult = "K"; break;
                case (0x06): stResult = "mol"; break;
                case (0x07): stResult = "cd"; break;
                default: TestHelper.DoNothingButRespectCodingRules(); break;
            }

            switch (byUnit)
            {
                case (0x10): stResult = "rad"; break;
                case (0x11): stResult = "sr"; break;
                case (0x20): stResult = "Hz"; break;
                case (0x21): stResult = "N"; break;
                case (0x22): stResult = "Pa"; break;
                case (0x23): stResult = "J"; break;
                case (0x24): stResult = "W"; break;
                case (0x25): stResult = "C"; break;
                case (0x26): stResult = "V"; break;
                case (0x27): stResult = "F"; break;
                case (0x28): stResult = "Ω"; break;
                case (0x29): stResult = "S"; break;
                case (0x2A): stResult = "Wb"; break;
                case (0x2B): stResult = "T"; break;
                case (0x2C): stResult = "H"; break;
                case (0x2D): stResult = "°C"; break;
                case (0x2E): stResult = "lm"; break;
                case (0x2F): stResult = "lx"; break;
                case (0x30): stResult = "Bq"; break;
                case (0x31): stResult = "Gy"; break;
                case (0x32): stResult = "Sv"; break;
                case (0x33): stResult = "kat"; break;
                default: TestHelper.DoNothingButRespectCodingRules(); break;
            }

            switch (byUnit)
            {
                case (0x40): stResult = "g*"; break;
                case (0x41): stResult = "°"; break;
                case (0x42): stResult = "\'"; break;
                case (0x43): stResult = "\'\'"; break;
                case (0x44): stResult = "l"; break;
                case (0x45): stResult = "a"; break;
                case (0x46): stResult = "ha"; break;
                case (0x47): stResult = "min"; break;
                case (0x48): stResult = "h"; break;
                case (0x49): stResult = "d"; break;
                case (0x4A): stResult = "a"; break;
                case (0x4B): stResult = "g"; break;
                case (0x4C): stResult = "t"; break;
                case (0x4E): stResult = "bar"; break;
                case (0x4F): stResult = "P"; break;
                default: TestHelper.DoNothingButRespectCodingRules(); break;
            }

            switch (byUnit)
            {
                case (0x50): stResult = "St"; break;
                case (0x51): stResult = "eV"; break;
                case (0x52): stResult = "u"; break;
                case (0x53): stResult = "AU"; break;
                case (0x54): stResult = "pc"; break;
                case (0x55): stResult = "m/s²"; break;
                case (0x56): stResult = "N m"; break;
                case (0x57): stResult = "s²"; break;
                case (0x58): stResult = "m²"; break;
                case (0x59): stResult = "m³"; break;
                case (0x5A): stResult = "Pa s"; break;
                case (0x5B): stResult = "J/(kg K)"; break;
                case (0x5C): stResult = "W/(m K)"; break;
                case (0x5D): stResult = "J/(m K)"; break;
                case (0x5E): stResult = "W/(m² sr)"; break;
                case (0x5F): stResult = "kat/m³"; break;
                default: TestHelper.DoNothingButRespectCodingRules(); break;
            }

            // When two switches would both match a code, the later one would win, but the code
            // sets shown here do not overlap.
            return stResult;
        }

        /// <summary>
        /// Get unit name from prefix value string (checked with CiA E DS 303-2 v1.1).
        /// </summary>
        private string GetUnit(string stUnit)
        {
            // The unit code is read as an unsigned number, hex with "#x" or decimal. If parsing
            // fails, the unit is an empty string.
            UInt64 ulUnit;
            if (GetHexValueULong(stUnit, out ulUnit))
            {
                // Bits 24–31 choose the prefix and bits 16–23 the main unit. For example,
                // "#xFD030000" gives "m" + "s" = "ms".
                string stResult = GetPrefixRepresentation((byte)(ulUnit >> 24));
                stResult += GetUnitName((byte)(ulUnit >> 16));
                // Bits 8–15 choose an optional divisor unit, added after "/". For example,
                // "#x00010300" gives "m/s". The lowest byte is ignored.
                string stTemp = GetUnitName((byte)(ulUnit >> 8));
                if (!String.IsNullOrEmpty(stTemp)) stResult += "/" + stTemp;
                
                return stResult;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// GetDataType
        /// </summary>
        /// <param name="stTypeToSearch"></param>
        /// <param name="uiSubIndex"></param>
        /// <param name="datatypes"></param>
        /// <param name="dataTypeFound"></param>
        /// <param name="subItemTypeFound"></param>
        /// <returns></returns>
        private bool GetDataType(string stTypeToSearch, UInt32 uiSubIndex, EtherCATModule.DataTypeType[] datatypes,
                                                        out EtherCATModule.DataTypeType dataTypeFound, // Root Data Type that is origin of SubItemType
                                                        out EtherCATModule.SubItemType subItemTypeFound  // Highlight only difference from parent Datatype e.g. Flags
                                           )
        {
            // Both out values start as null, so callers get null whenever the search fails.
            dataTypeFound = null;
            subItemTypeFound = null;

            // Only type names beginning with "dt" are looked up. Base names such as "UINT" return
            // false at once without an error, which also stops the recursion below.
            if (!stTypeToSearch.ToLowerInvariant().StartsWith("dt"))
                return false;

            bool boRes = false;
            // A "dt" name with no DataTypes list is reported and then returns false, in case
            // Assert does not stop execution.
            _exFactory.Assert(datatypes != null, ErrorID.ESIXmlError, ErrorDetail.MissingDataTypesElement);
            if (datatypes == null) return false;

            foreach (EtherCATModule.DataTypeType datatypeElement in datatypes)
            {
                string dtName = datatypeElement.Name;

                // Names are compared exactly, so case matters here even though the "dt" prefix
                // test ignores it.
                if (dtName != stTypeToSearch)
                    continue;

                boRes = true;
                // datatypeElement.Items[n] is always either EnumInfoType or SubItemType
                foreach (Object dataTypeObject in datatypeElement.Items)
                {
                    // The first item of the matching type decides the outcome when it is an enum
                    // entry. The type itself is returned, and that is the only direct way this
                    // method succeeds.
                    if (dataTypeObject is EtherCATModule.EnumInfoType)
                    {
                        dataTypeFound = datatypeElement;
                        return true;
                    }
                    else if (dataTypeObject is EtherCATModule.SubItemType)
                    {
                        EtherCATModule.SubItemType subItemType = dataTypeObject as EtherCATModule.SubItemType;
                        UInt32 ui = 0;
                        // A sub-item with no SubIdx counts as sub-index 0.
                        if (!String.IsNullOrEmpty(subItemType.SubIdx))
                        {
                            GetIndex(subItemType.SubIdx, out ui);
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }
                        // The sub-item matching the requested sub-index is reported to the caller,
                        // and its Type is then resolved recursively with the same sub-index. The
                        // result is true only if that chain ends at an enum type.
                        if (uiSubIndex == ui)
                        {
                            subItemTypeFound = subItemType;
                            //recursive method call according to theBaseType
                            EtherCATModule.SubItemType dummySubItemType; // Disregard potential subItemTypeFound of recursive call
                            // Only the outermost sub-item is reported. The recursive call's own
                            // sub-item result is thrown away.
                            return GetDataType(subItemType.Type, uiSubIndex, datatypes, out dataTypeFound, out dummySubItemType);
                        }
                        TestHelper.DoNothingButRespectCodingRules();
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
                    }
                }
            }
            // The failure is reported only when no type with this name exists at all. A type that
            // is found but holds neither enum info nor a matching sub-item returns false silently.
            _exFactory.Assert(boRes, ErrorID.ESIXmlError, ErrorDetail.DataTypeNotFound);

            return false;
        }
        
        private static string ArrayToString(byte[] data)
        {
            // Each byte is written in decimal with commas between, and no comma after the last.
            // For example, {1, 0, 255} gives "1,0,255", and an empty array gives "".
            var output = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                output.Append(data[i]);
                if (i < data.Length - 1)
                {
                    output.Append(",");
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
            }
            return output.ToString();
        }

        /// <summary>
        /// Evaluate the Flags element for parameter access
        /// </summary>
        /// <param name="safetyParam"></param>
        /// <param name="Flags"></param>
        private void EvaluateFlagsAccess(params_facetTypeParam safetyParam, EtherCATModule.FlagsType Flags)
        {
            // Null flags, or flags without items, leave the parameter's hide and read_only values
            // as they are.
            if(Flags == null || Flags.Items == null)
            {
                TestHelper.DoNothingButRespectCodingRules();
                return;
            }

            for (int iItem = 0; iItem < Flags.Items.Length; iItem++)
            {
                bool bFlag = true;
                switch(Flags.ItemsElementName[iItem])
                {
                    // Assuming value ess257e.dtd (the very old has its checks elsewhere)
                    case EtherCATModule.FlagsChoiceType.Access:
                        // The access value ignores case. "ro" gives visible and read-only, "rw"
                        // gives visible and writable, and "wo" gives hidden and writable.
                        switch (((string)Flags.Items[iItem]).ToLowerInvariant())
                        {
                            case "ro": safetyParam.hide = false; safetyParam.read_only = true; break;
                            case "rw": safetyParam.hide = false; safetyParam.read_only = false; break;
                            case "wo": safetyParam.hide = true; safetyParam.read_only = false; break;
                            default: bFlag = false; break;
                        }
                        _exFactory.Assert(bFlag, ErrorID.ESIXmlError, ErrorDetail.UnsupportedFlagsAccessInfo);
                        break;
                    default:
                        bFlag = false;
                        break;
                }
                // Any flag element other than Access fails this assert. An unknown access value
                // fails both the inner UnsupportedFlagsAccessInfo assert and this one.
                _exFactory.Assert(bFlag, ErrorID.ESIXmlError, ErrorDetail.UnsupportedFlagsInfo);
            }
            
        }
    }
}

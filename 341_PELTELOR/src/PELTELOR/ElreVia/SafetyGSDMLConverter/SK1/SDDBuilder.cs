using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	/// <summary>
	/// Class to create SDD content
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class SDDBuilder
	{
		private const ushort BITS = 8;
		private const uint MIN_F_PARAM_LENGTH = 10;
		private const uint F_PRM_FLAG1_OFFSET = 0;
		private const uint F_PRM_FLAG2_OFFSET = 1;
		private const uint F_SOURCE_ADD_OFFSET = 2;
		private const uint F_DEST_ADD_OFFSET = 4;
		private const uint F_WD_TIME_OFFSET = 6;
		private const uint DEFAULT_F_PAR_CRC_OFFSET = 8;
		private const uint IPAR_CRC_LENGTH = 4;
		private const uint WD_TIME_2_LENGTH = 2;

		readonly GSDMLConverter _converter;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="converter">GSDML converter instance</param>
		internal SDDBuilder(GSDMLConverter converter)
		{
			ExceptionFactory.Assert(converter != null);
			_converter = converter;
		}

		/// <summary>
		/// Creates the safety xml part of a SDD facet file.
		/// </summary>
		/// <param name="nativeDesc">Native device description as file id.</param>
		/// <param name="submoduleID">Submodule ID of the created submodule.</param>
		/// <param name="deviceName">Safety device name.</param>
		/// <param name="sddFileName">File id to use in SDD.</param>
		/// <param name="creatorInfo">Creator info to use in SDD.</param>
		/// <param name="fParamData">F_Parameter values of the safety device profile to create SDD.</param>
		/// <param name="ioData">IO data of the safety device profile to create SDD.</param>
		/// <returns>Created SDD in an object representation.</returns>
		internal safety_device_facet CreateSafeXML
		(
			string nativeDesc,
			string submoduleID,
			string deviceName,
			string sddFileName,
			string creatorInfo,
			FParameterRecordDataInternal fParamData,
			IODataInternal ioData
		)
		{
			#region SDD
			// Is fail-safe device communication relation?
			bool isFailSafe = fParamData.CrcSeedSpecified && fParamData.PassivationSpecified;

			//SDD
			safety_device_facet sdd = new safety_device_facet();
			sdd.name = deviceName; //Attribute name of the safety_device_facet element

			//Info
			object[] param = { nativeDesc, submoduleID, fParamData.ParamDescCRC, ioData.IoStructureDescCRC };
			string deviceInfo = string.Format("{0}, {1}, F_ParamDescCRC={2}, F_IO_StructureDescCRC={3}", param);
			sdd.info = new safety_device_facetInfo();
			sdd.info.file_id = sddFileName;
			sdd.info.device_info = deviceInfo;
			sdd.info.creator_info = creatorInfo;

			//ProtocolInfo
			safety_device_facetProtocol_info protocolInfo = new safety_device_facetProtocol_info();
			protocolInfo.name = "PROFIsafe SDD V1.0";
			protocolInfo.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
			if (isFailSafe)
			{
				// fail-safe
				protocolInfo.protocol_type.Value = 0x0103;
			}
			else
			{
				// non fail-safe
				protocolInfo.protocol_type.Value = 0x0101;
			}
			// fail_safe is set to true for both protocol_type values. Only isFailSafe picks
			// between 0x0103 and 0x0101.
			protocolInfo.protocol_type.fail_safe = true;
			protocolInfo.protocol_params_facet = 0;

			//Config blob section
			uint fParamLength = MIN_F_PARAM_LENGTH;
			// Worked layout: the base blob is 10 bytes with F_Par_CRC at byte 8. With iParCRC and
			// WdTime2 both present it grows to 10 + 4 + 2 = 16 bytes, and F_Par_CRC moves to byte
			// 8 + 4 + 2 = 14.
			uint parCRCOffset = DEFAULT_F_PAR_CRC_OFFSET;

			// iParCRC either in F_Block_ID or as own element .. only one possibility
			bool iParCRCSpecified = FParameterRecordDataInternal.IParCRCInBlockId(fParamData);
			// The blob grows only when the iParCRC goes into its own 4-byte element, as decided by
			// IParCRCInBlockId. CreateParameters makes the same check, so the offsets computed
			// here and there must stay in step.
			if (iParCRCSpecified)
			{
				ExceptionFactory.Assert(fParamData.iParCRCSpecified);
				fParamLength += IPAR_CRC_LENGTH; //Sum up length of IPAR-CRC
				parCRCOffset += IPAR_CRC_LENGTH; //Predecessor is part of this structure => add offset
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }

			// WdTime2 adds 2 bytes in front of F_Par_CRC. CreateParameters places F_WD_Time_2 at
			// byte 8, so it sits before any iParCRC element.
			if (fParamData.WdTime2Supported)
			{
				ExceptionFactory.Assert(fParamData.WdTime2Supported);
				fParamLength += WD_TIME_2_LENGTH; //Sum up length of WD-Time-2
				parCRCOffset += WD_TIME_2_LENGTH; //Predecessor is part of this structure => add offset
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }

			safety_device_facetProtocol_infoBlob_section bitSection = new safety_device_facetProtocol_infoBlob_section();
			bitSection.bit_offset = 0;
			// The section length is given in bits. Example: a 16-byte blob gives 128 bits.
			bitSection.bit_length = fParamLength * BITS;
			bitSection.name = "F-Parameter";
			bitSection.type = "protocol_config";
			protocolInfo.stack_params_info = new safety_device_facetProtocol_infoBlob_section[] { bitSection };
			// This is not a byte offset but the id of the F_Dest_Add parameter, as CreateParameters
			// numbers the parameters without the optional F_CRC_Seed and F_Passivation. Keep it in
			// step if the parameter order changes.
			protocolInfo.module_adr_param = 6;
			protocolInfo.module_adr_paramSpecified = true;
			sdd.protocol_info = protocolInfo;
			
			//IO-Structure
            sdd.io_structure = CreateIoStructure(ioData);

			//Parameters => <params>
			params_facetType fParaXML = CreateParameters(fParamData, fParamLength, deviceName, deviceInfo, creatorInfo);
			// The parameter block is created before crc_info is attached at the end of this
			// method, so fParaXML must be the same instance that is stored here.
			sdd.parameters = new params_facetType[] { fParaXML }; //only one possibility
			
			//Crc-Infos
			#region Definition of CRC-Section
			params_facetTypeCrc_info crcInfo = new params_facetTypeCrc_info();
			crcInfo.start_value = 0;
			crcInfo.polynom = (ushort)0x4eab;
			// The CRC result field is 2 bytes wide and sits right after the covered bytes.
			// Example: with no optional parts it starts at bit 64 and runs 16 bits.
			crcInfo.bit_offset = parCRCOffset * BITS;
			crcInfo.bit_length = 1 * BITS * (2);
			crcInfo.null_substitute = 1;
			// The modification must stay 'none'. Any reflection mode changes the computed
			// F_Par_CRC.
			crcInfo.modification = params_facetTypeCrc_infoModification.none; //reflect_both is wrong!
			crcInfo.xor_mask = 0;
			crcInfo.direction = params_facetTypeCrc_infoDirection.forward;
			//Additional CRC blocks: Normally there is only one!

			//Linkage to F-Parameter section
			params_facetTypeCrc_infoBlob_section bitSectionCrc = new params_facetTypeCrc_infoBlob_section();
			bitSectionCrc.bit_offset = 0;
			// The first covered section is bytes 0..7 (flags, addresses, F_WD_Time), plus
			// F_WD_Time_2 when it is supported. Example: 64 bits, or 80 bits with WdTime2.
			bitSectionCrc.bit_length = DEFAULT_F_PAR_CRC_OFFSET * BITS;
			if (fParamData.WdTime2Supported)
			{
				bitSectionCrc.bit_length += WD_TIME_2_LENGTH * BITS; // add WdTime2 to F-CRC-Section.
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }

			// Without a separate iParCRC element, one contiguous section covers everything in
			// front of F_Par_CRC.
			if (!iParCRCSpecified)
			{
				crcInfo.blob_section = new params_facetTypeCrc_infoBlob_section[] { bitSectionCrc };
			}
			else
			{
				ExceptionFactory.Assert(fParamData.iParCRCSpecified);

				params_facetTypeCrc_infoBlob_section bitSectionCrciPar = new params_facetTypeCrc_infoBlob_section();
				// The iParCRC element follows F_WD_Time_2 when that exists. Example: bit 80 with
				// WdTime2, otherwise bit 64, and it is 32 bits long.
				bitSectionCrciPar.bit_offset = DEFAULT_F_PAR_CRC_OFFSET * BITS; //second block starts after F_WD_Time
				if (fParamData.WdTime2Supported)
				{
					bitSectionCrciPar.bit_offset += WD_TIME_2_LENGTH * BITS; // add WdTime2 to F-CRC-Section-Offset.
				}
				else { TestHelper.DoNothingButRespectCodingRules(); }
				bitSectionCrciPar.bit_length = IPAR_CRC_LENGTH * BITS;
				// The iParCRC section is listed first, ahead of the main section, even though it
				// lies later in the blob. This order is the order in which the sections are fed to
				// the CRC.
				crcInfo.blob_section = new params_facetTypeCrc_infoBlob_section[] { bitSectionCrciPar, bitSectionCrc };
			}
			fParaXML.crc_info = crcInfo;
			#endregion
			#endregion

			return sdd;
		}

		/// <summary>
		/// Creates the non-safe xml part of a SDD facet file.
		/// </summary>
		/// <param name="nativeDesc">Native device description as file id.</param>
		/// <param name="submoduleID">Submodule ID of the created submodule.</param>
		/// <param name="deviceName">Non-safety device name.</param>
		/// <param name="sddFileName">File id to use in SDD.</param>
		/// <param name="ioData">IO data of the non-safety device profile to create SDD.</param>
		/// <returns>Created SDD in an object representation.</returns>
		internal safety_device_facet CreateXML(string nativeDesc, string submoduleID, string deviceName, string sddFileName, string creatorInfo, IODataInternal ioData)
		{
			#region SDD
			//SDD
			safety_device_facet sdd = new safety_device_facet();
			sdd.name = deviceName; //Attribute name of the safety_device_facet element

			//Info
			object[] param = { nativeDesc, submoduleID };
			string deviceInfo = string.Format("{0}, {1}", param);
			sdd.info = new safety_device_facetInfo();
			sdd.info.file_id = sddFileName;
			sdd.info.device_info = deviceInfo;
			sdd.info.creator_info = creatorInfo;

			//ProtocolInfo
			safety_device_facetProtocol_info protocolInfo = new safety_device_facetProtocol_info();
			// The non-safe profile leaves stack_params_info and parameters unset. Only info and
			// io_structure are filled.
			protocolInfo.name = "Unsafe SDD V1.0";
			protocolInfo.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
			protocolInfo.protocol_type.Value = 0xFF00;
			protocolInfo.protocol_type.fail_safe = false;
			sdd.protocol_info = protocolInfo;

			//IO-Structure
			sdd.io_structure = CreateIoStructure(ioData);
			#endregion

			return sdd;
		}

		/// <summary>
		/// Create the parameters of an SDD.
		/// </summary>
		/// <param name="fParamData">F_Parameter values of the safety device profile to create SDD.</param>
		/// <param name="fParamLength">Maximum length of all parameters.</param>
		/// <param name="deviceName">Device name.</param>
		/// <param name="deviceInfo">Device info.</param>
		/// <param name="creatorInfo">Creator info.</param>
		/// <returns>Parameters of the SDD.</returns>
		private params_facetType CreateParameters(FParameterRecordDataInternal fParamData, uint fParamLength, string deviceName, string deviceInfo, string creatorInfo)
		{
			params_facetType fParaXML = new params_facetType()
			{
				name = "F-Parameter",
				blob_size = fParamLength, 
				pritatro = true, // pritatro = MSB first = BIG-Endian
				has_unit = false
			};

			uint parId = 0;
			List<params_facetTypeParam> fParameterList = new List<params_facetTypeParam>();
			// Byte 0 holds the bit-packed flag parameters. Each one adds its BitField.FirstBit to
			// this byte offset.
			uint byteOffset = (uint)FParType.BitArea;
			params_facetTypeParam lastFParam;
            
            #region BlockId Bit-Area
			params_facetTypeParam fCheckiPar = CreateParamType(byteOffset, fParamData.CheckiPar);
			fCheckiPar.id = parId++;
			fParameterList.Add(fCheckiPar);
			params_facetTypeParam fSil = CreateParamType(byteOffset, fParamData.Sil);
			fSil.id = parId++;
			fParameterList.Add(fSil);
			params_facetTypeParam fCrcLength = CreateParamType(byteOffset, fParamData.CrcLength);
			fCrcLength.id = parId++;
			fParameterList.Add(fCrcLength);
			if (fParamData.CrcSeedSpecified)
			{
				params_facetTypeParam fCrcSeed = CreateParamType(byteOffset, fParamData.CRCSeed);
				fCrcSeed.id = parId++;
				fParameterList.Add(fCrcSeed);
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }

			// Byte 1 holds F_Passivation, F_Block_ID and F_Par_Version as bit fields.
			byteOffset = (uint)FParType.BitArea + 1; // byte 1
            params_facetTypeParam fPassivation;
			if (fParamData.PassivationSpecified)
			{
				fPassivation = CreateParamType(byteOffset, fParamData.Passivation);
				fPassivation.id = parId++;
				fParameterList.Add(fPassivation);
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }
			params_facetTypeParam fBlockId = CreateParamType(byteOffset, fParamData.BlockID);
			fBlockId.id = parId++;
			fParameterList.Add(fBlockId);
			params_facetTypeParam fParVersion = CreateParamType(byteOffset, fParamData.ParVersion);
			fParVersion.id = parId++;
			fParameterList.Add(fParVersion);
			#endregion
			#region addresses
			byteOffset = F_SOURCE_ADD_OFFSET;
			// This passes FParType.Unsigned16 (value 2) as the byte offset, not byteOffset. The
			// value happens to equal F_SOURCE_ADD_OFFSET.
			params_facetTypeParam fSourceAdd = CreateParamType((uint)FParType.Unsigned16, fParamData.SourceAdd);
			fSourceAdd.id = parId++;
			fParameterList.Add(fSourceAdd);
			byteOffset = F_DEST_ADD_OFFSET;
			params_facetTypeParam fDestAdd = CreateParamType(byteOffset, fParamData.DestAdd);
			fDestAdd.id = parId++;
			fParameterList.Add(fDestAdd);
			#endregion
			#region WdTime(2)
			byteOffset = F_WD_TIME_OFFSET;
			params_facetTypeParam fWdTime = CreateParamType(byteOffset, fParamData.WdTime);
			fWdTime.id = parId++;
			fParameterList.Add(fWdTime);
			// From here byteOffset runs past the optional parts in blob order: WdTime2 (2 bytes),
			// then iParCRC (4 bytes), then F_Par_CRC. Example: with both present, F_Par_CRC lands
			// at byte 14, the same value as parCRCOffset in CreateSafeXML.
			byteOffset = DEFAULT_F_PAR_CRC_OFFSET;
			if (fParamData.WdTime2Supported)
			{
				params_facetTypeParam fWdTime2 = CreateParamType(byteOffset, fParamData.WdTime2);
				fWdTime2.id = parId++;
				fParameterList.Add(fWdTime2);
				byteOffset += WD_TIME_2_LENGTH;
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }
			#endregion
			#region iParCRC
			//iParCRC either in F_Block_ID or as own element .. only one possibility
			if (FParameterRecordDataInternal.IParCRCInBlockId(fParamData))
			{
				ExceptionFactory.Assert(fParamData.iParCRCSpecified);
				params_facetTypeParam fiParCRC = CreateParamType(byteOffset, fParamData.iParCRC);
				fiParCRC.id = parId++;
				fParameterList.Add(fiParCRC);
				byteOffset += IPAR_CRC_LENGTH;
			}
			else { TestHelper.DoNothingButRespectCodingRules(); }
			#endregion
			#region F-Par-CRC
			params_facetTypeParam fParCRC = CreateParamType(byteOffset, fParamData.ParCRC);
			fParCRC.id = parId++;
			fParameterList.Add(fParCRC);
			#endregion
			#region Implicit params (for translation)
			// The implicit text parameters have zero bit length, so they take no space in the
			// blob. Their ids continue the running sequence, so every id stays unique.
			lastFParam = CreateImplicitParam(parId++, "Device Info", deviceInfo);
			lastFParam.description = deviceName; //Is displayed in info item of parameter
			fParameterList.Add(lastFParam);
			lastFParam = CreateImplicitParam(parId++, "Creator Info", creatorInfo);
			fParameterList.Add(lastFParam);
			#endregion
            
			fParaXML.param_list = fParameterList.ToArray();
			return fParaXML;
		}

		/// <summary>
		/// Create SDD parameter for ranged parameter based on value type of the GSD ML F-Profile parameter 
		/// </summary>
		/// <typeparam name="T">Value type of GSD ML F-Profile parameter.</typeparam>
		/// <param name="byteOffset">Byte offset of the parameter in the F_Parameter blob.</param>
		/// <param name="rangeParameter">Range parameter information of the GSD ML F-Profile parameter.</param>
		/// <returns>Parameters of the SDD.</returns>
		private params_facetTypeParam CreateParamType<T>(uint byteOffset, RangeParameter<T> rangeParameter)
		{
			params_facetTypeParam sppParam = new params_facetTypeParam();
			sppParam.name = rangeParameter.Name;
			sppParam.hide = !rangeParameter.Visible;
			sppParam.read_only = !rangeParameter.Changeable;
			// The description shows the allowed range, for example "1..65534". Hidden parameters
			// still report their range but get a default of "0".
			sppParam.description = string.Format("{0}..{1}", rangeParameter.Min, rangeParameter.Max);
			if (rangeParameter.Visible)
			{
				sppParam.default_value = rangeParameter.DefaultValue.ToString();
			}
			else
			{
				sppParam.default_value = "0";
			}
			if (rangeParameter.BitField != null)
			{
				sppParam.bit_offset = byteOffset * BITS + rangeParameter.BitField.FirstBit;
			}
			else
			{
				sppParam.bit_offset = byteOffset * BITS;
			}
			sppParam.bit_length = rangeParameter.BitLength;
			// All range parameters use int_32 regardless of T. Min and Max are converted to Int64
			// for the range bounds, which throws if a value is not convertible.
			sppParam.type = params_facetTypeParamType.int_32; //To simplify processing of min- and max-values.
			params_facetTypeParamRange rangeInfo = new params_facetTypeParamRange();
			rangeInfo.lower = Convert.ToInt64(rangeParameter.Min);
			rangeInfo.upper = Convert.ToInt64(rangeParameter.Max);
			sppParam.Items = new object[] { rangeInfo };
			return sppParam;
		}

		/// <summary>
		/// Create SDD parameter for enum parameter based on value type of the GSD ML F-Profile parameter 
		/// </summary>
		/// <typeparam name="T">Value type of GSD ML F-Profile enum parameter.</typeparam>
		/// <param name="byteOffset">Byte offset of the parameter in the F_Parameter blob.</param>
		/// <param name="enumParameter">Enum parameter information of the GSD ML F-Profile parameter.</param>
		/// <returns>Parameters of the SDD.</returns>
		private params_facetTypeParam CreateParamType<T>(uint byteOffset, AbstractEnumParameter<T> enumParameter)
		{
			params_facetTypeParam sppParam = new params_facetTypeParam();
			sppParam.name = enumParameter.Name;
			sppParam.hide = !enumParameter.Visible;
			sppParam.read_only = !enumParameter.Changeable;
			if (enumParameter.Visible)
			{
				sppParam.default_value = enumParameter.GetValue(enumParameter.DefaultValue).ToString();
			}
			else
			{
				sppParam.default_value = "0";
			}
			// Enum parameters must always have a bit field. The bit offset is the byte offset
			// times 8 plus FirstBit, for example byte 1 bit 3 gives 11.
			ExceptionFactory.Assert(enumParameter.BitField != null);
			sppParam.bit_offset = byteOffset * BITS + enumParameter.BitField.FirstBit;
			sppParam.bit_length = enumParameter.BitLength;
			sppParam.type = params_facetTypeParamType.@enum;
			List<params_facetTypeParamEnum_value> enumInfoList = new List<params_facetTypeParamEnum_value>();
			string description = string.Empty;
			// The description lists every allowed symbol separated by single spaces, with no
			// leading space. With no allowed values it stays empty.
			foreach (T allowedValueId in enumParameter.AllowedValues)
			{
				if (description.Length > 0) { description += " "; } else { TestHelper.DoNothingButRespectCodingRules(); }
				params_facetTypeParamEnum_value enumInfo = new params_facetTypeParamEnum_value();
				enumInfo.name = enumParameter.GetSymbol(allowedValueId);
				enumInfo.value = enumParameter.GetValue(allowedValueId);
				enumInfoList.Add(enumInfo);
				description += enumInfo.name; // By default, the description shows all possible enumeration values.				
			}
			sppParam.Items = enumInfoList.ToArray();
			sppParam.description = description;
			return sppParam;
		}

		/// <summary>
		/// Create implicit parameter of SDD (internal and for translation).
		/// </summary>
		/// <param name="id">Id of the parameter.</param>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="infoTxt">Value of the parameter.</param>
		/// <returns>Parameters of the SDD.</returns>
		private params_facetTypeParam CreateImplicitParam(uint id, string name, string infoTxt)
		{
			return new params_facetTypeParam
			{
				id = id,
				type = params_facetTypeParamType.text,
				bit_offset = 0,
				bit_length = 0,
				name = name,
				description = string.Empty,
				hide = false,
				read_only = true,
				default_value = infoTxt
			};
		}

		/// <summary>
		/// Create IO structure for safe or non-safe device profile.
		/// </summary>
		/// <param name="ioData">IO data of the GSD ML profile to create SDD.</param>
		/// <returns>IO structure of the SDD.</returns>
		private safety_device_facetIo_structure CreateIoStructure(IODataInternal ioData)
		{
			safety_device_facetIo_structure ioStructure = new safety_device_facetIo_structure();
			ioStructure.pritatro = true; //Default

			io_sectionType ioSection = new io_sectionType();
			uint bitLength = 0;
			// Inputs and outputs each get their own running bit offset, both starting at 0.
			List<channelType> inputChannels = CreateIOChannels(ioData.Inputs, out bitLength, ioData.IoStructureDescVersion);
			ioSection.channel = inputChannels.ToArray();
			ioSection.bit_length = bitLength;
			ioStructure.inputs = ioSection;

			ioSection = new io_sectionType();
			bitLength = 0;
			List<channelType> outputChannels = CreateIOChannels(ioData.Outputs, out bitLength, ioData.IoStructureDescVersion);
			ioSection.channel = outputChannels.ToArray();
			ioSection.bit_length = bitLength;
			ioStructure.outputs = ioSection;
			
			return ioStructure;
		}

		/// <summary>
		/// Create IO channels from list of IODataItem.
		/// </summary>
		/// <param name="items">List to convert from.</param>
		/// <param name="bitLength">Bit length of created channels.</param>
		/// <param name="IoStructureDescVersion">The data version of the GSDML IO-Structure of the module</param>
		/// <returns>List of channels.</returns>
		private List<channelType> CreateIOChannels(IODataList items, out uint bitLength, uint IoStructureDescVersion)
		{
			bitLength = 0;
			List<channelType> channels = new List<channelType>();
			foreach (IODataItem item in items)
			{
				// Message trailers do not get a channel, but their bits still advance the offset.
				// This keeps later channels at their true position; for example a 4-byte trailer
				// in the middle adds 32 bits to the offset.
				if ((item.DataType != IoDataType.FMessageTrailer4Byte) && (item.DataType != IoDataType.FMessageTrailer5Byte))
				{
					channelType ch = GetChannelType(item);
					ch.bit_offset = bitLength;
					bitLength += ch.bit_length;
					ch.description = _converter.GetDefaultText(item.TextID);
					channels.Add(ch);
				}
				else
				{
					// do not create channel .. but sum up for gaps!
					bitLength += item.BitLength;
				}
			}
			return channels;
		}

		/// <summary>
		/// Create IO channel type of an GSD ML IODataItem.
		/// </summary>
		/// <param name="ioDataItem">GSD ML IODataItem to convert.</param>
		/// <returns>IO channel converted from given IODataItem.</returns>
		private channelType GetChannelType(IODataItem ioDataItem)
		{
			channelType ch = new channelType();
			ch.bit_length = ioDataItem.BitLength;
			bool asBits = ioDataItem.UseAsBits;
			bool hasBitItems = (ioDataItem.BitItems.Count > 0);
			IoDataType dataType = ioDataItem.DataType;
			switch (dataType)
			{
				case IoDataType.Dtype2:
				case IoDataType.Dtype3:
				case IoDataType.Dtype4:
				case IoDataType.Dtype55:
					ch.type = channelTypeType.@int;
					break;
				case IoDataType.Dtype5:
				case IoDataType.Dtype6:
				case IoDataType.Dtype7:
                case IoDataType.Dtype56:
					if (asBits)
					{
						if (hasBitItems)
						{
							ch.type = channelTypeType.@struct;
							ch.logical_type = GetLogicalTypeOfUnsignedInt(dataType);
							List<channelType> bitChannels = new List<channelType>();
							// One sub-channel is created for each bit of the item. Bits that have
							// no BitItems text get the name "Bit<n>". The loop counter is a byte,
							// so BitLength values above 255 would never end the loop.
							for (byte b = 0; b < ioDataItem.BitLength; b++)
							{
								string bitItemDescription = null;
								string BItemId = null;
								if (ioDataItem.BitItems.TryGetValue(b, out BItemId))
								{
									bitItemDescription = _converter.GetDefaultText(BItemId);
								}
								else
								{
                                    // Use bit_offset to get information which bit is meant.
                                    bitItemDescription = "Bit" + b;
								}
                                channelType bitItem = new channelType();
                                bitItem.bit_length = 1;
                                bitItem.bit_offset = (uint)b;
                                bitItem.description = bitItemDescription;
                                bitItem.type = channelTypeType.bits;
                                bitChannels.Add(bitItem);							
							}
							ch.channel = bitChannels.ToArray();
						}
						else
						{
							ch.type = channelTypeType.bits;
						}
					}
					else
					{
						ch.type = channelTypeType.@uint;
					}
					break;
				case IoDataType.Dtype8:
				case IoDataType.Dtype15:
					ch.type = channelTypeType.@float;
					break;
				case IoDataType.Dtype102:
					#region Build Dtype102 coding
					ch.type = channelTypeType.@struct;
					channelType dtype102BitChannel0 = new channelType();
					dtype102BitChannel0.type = channelTypeType.@uint;
					dtype102BitChannel0.bit_offset = 0;
					dtype102BitChannel0.bit_length = BITS;

					channelType dtype102BitChannel1 = new channelType();
					dtype102BitChannel1.type = channelTypeType.@uint;
					// Dtype102 is described as two consecutive 8-bit unsigned fields at bits 0 and
					// 8.
					dtype102BitChannel1.bit_offset = BITS;
					dtype102BitChannel1.bit_length = BITS;

					ch.channel = new channelType[] { dtype102BitChannel0, dtype102BitChannel1 };
					#endregion
					break;
				case IoDataType.Dtype101:
					#region Build Dtype101 coding
					ch.type = channelTypeType.@struct;
					channelType dtype101FloatChannel0 = new channelType();
					dtype101FloatChannel0.type = channelTypeType.@float;
					dtype101FloatChannel0.bit_offset = 0;
					dtype101FloatChannel0.bit_length = sizeof(float) * BITS; // Size of an IEEE 754 float (32BIT)

					channelType dtype101BitChannel = new channelType();
					dtype101BitChannel.type = channelTypeType.@uint;
					// Dtype101 is a 32-bit float followed by an 8-bit unsigned field at bit 32.
					dtype101BitChannel.bit_offset = sizeof(float) * BITS; // Size of an IEEE 754 float (32BIT)
					dtype101BitChannel.bit_length = BITS;
					ch.channel = new channelType[] { dtype101FloatChannel0, dtype101BitChannel };
					#endregion
					break;
				case IoDataType.Dtype9:
				case IoDataType.Dtype10:
					ch.type = channelTypeType.array;
					// Arrays hold ioDataItem.Length elements, and each element is one octet.
					ch.elements = ioDataItem.Length; //Amount of array entries.
					ch.elementsSpecified = true;
					channelType arrayOfOctetChannel = new channelType();
					arrayOfOctetChannel.type = channelTypeType.@uint;
					arrayOfOctetChannel.bit_length = BITS;
					ch.channel = new channelType[] { arrayOfOctetChannel };
					break;
				case IoDataType.Dtype50:
				{
					ch.type = channelTypeType.@struct;
					channelType channelField1 = new channelType();
					channelField1.type = channelTypeType.@uint;
					channelField1.bit_offset = 0;
					// Dtype50 layout: 16 bits, then five 8-bit fields at bits 16, 24, 32, 40 and
					// 48, 56 bits in total.
					channelField1.bit_length = sizeof(UInt16) * BITS; //2 byte
					channelType channelField2 = new channelType();
					channelField2.type = channelTypeType.@uint;
					channelField2.bit_offset = sizeof(UInt16) * BITS;
					channelField2.bit_length = BITS;
					channelType channelField3 = new channelType();
					channelField3.type = channelTypeType.@uint;
					channelField3.bit_offset = (sizeof(UInt16) + 1) * BITS;
					channelField3.bit_length = BITS;
					channelType channelField4 = new channelType();
					channelField4.type = channelTypeType.@uint;
					channelField4.bit_offset = (sizeof(UInt16) + 2) * BITS;
					channelField4.bit_length = BITS;
					channelType channelField5 = new channelType();
					channelField5.type = channelTypeType.@uint;
					channelField5.bit_offset = (sizeof(UInt16) + 3) * BITS;
					channelField5.bit_length = BITS;
					channelType channelField6 = new channelType();
					channelField6.type = channelTypeType.@uint;
					channelField6.bit_offset = (sizeof(UInt16) + 4) * BITS;
					channelField6.bit_length = BITS;
					ch.channel = new channelType[] {channelField1, channelField2, channelField3, channelField4, channelField5, channelField6};
					break;
				}
				case IoDataType.Dtype12:
				case IoDataType.Dtype53:
				{
					ch.type = channelTypeType.@struct;
					channelType channelField1 = new channelType();
					channelField1.type = channelTypeType.@uint;
					channelField1.bit_offset = 0;
					// This layout is a 32-bit field followed by a 16-bit field at bit 32, 48 bits
					// in total.
					channelField1.bit_length = sizeof(UInt32) * BITS; //4 byte
					channelType channelField2 = new channelType();
					channelField2.type = channelTypeType.@uint;
					channelField2.bit_offset = sizeof(UInt32) * BITS; //4 byte
					channelField2.bit_length = sizeof(UInt16) * BITS; //2 byte
					ch.channel = new channelType[] { channelField1, channelField2 };
					break;
				}
				case IoDataType.Dtype52:
					ch.type = channelTypeType.@uint;
					break;
				case IoDataType.Dtype54:
					ch.type = channelTypeType.@uint;
					break;
				case IoDataType.Dtype58:
					ch.type = channelTypeType.@uint;
					break;
				case IoDataType.Dtype59:
					ch.type = channelTypeType.@int;
					break;
				// Any data type not listed here is treated as an internal error, not skipped.
				default:
					throw new GSDMLConverterInternalErrorException();
			}
			return ch;
		}

		/// <summary>
		/// Get logical type of IoDataType0x010A-0x0426, BYTE-LWORD
		/// </summary>
		/// <param name="dataType">IoDataType0x010A-0x0426, BYTE-LWORD</param>
		private string GetLogicalTypeOfUnsignedInt(IoDataType dataType)
		{
			// Only the unsigned types handled in the bits-with-items branch are valid here. Any
			// other type throws.
			switch (dataType)
			{
				case IoDataType.Dtype5:
				{
					return "BYTE"; //unsigned8
				}
				case IoDataType.Dtype6:
				{
					return "WORD"; //unsigned16
				}
				case IoDataType.Dtype7:
				{
					return "DWORD"; //unsigned32
				}
                case IoDataType.Dtype56:
                {
                        return "LWORD"; //unsigned64
                }
				default:
				{
					throw new GSDMLConverterInternalErrorException();
				}
			}
		}

	}
}

/*
 * Reads and writes the EtherCAT PDO configuration that is stored as numbered parameters in a
 * connector's host parameter set. On load, the RX PDO parameters and then the TX PDO parameters
 * are scanned at stepped IDs, and each one becomes a PDOITEM with its entries and excludes.
 * Mapping variables, comments and manual IEC addresses are also copied from the existing output
 * and input channel parameters. On save, items and entries are written back, and the numbered
 * channel parameters are rebuilt from the item list. The captured mappings are then restored onto
 * those channels, and sync manager and FMMU lengths are recomputed. Every ID comes from a base
 * constant plus the config index times an increment plus an entry offset, so load, save and delete
 * must use the same arithmetic.
 */
using System;
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Ethercat.ModularDevice;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Provides Pdo data functions.
    /// </summary>
	public class LoadSavePDOData
    {
		/// <summary>
		/// Optional helper. It answers whether Sercos folder naming applies to PDO sections and
		/// supplies FMMU-to-sync-manager assignments. It may be null, and DoSaveMappingToConfig
		/// creates it on demand when more than one FMMU of an access kind is found.
		/// </summary>
		XMLFileHelper _helper;

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadSavePDOData"/> class.
		/// </summary>
		/// <param name="helper">The XML file helper.</param>
		public LoadSavePDOData(XMLFileHelper helper)
		{
			_helper = helper;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadSavePDOData"/> class.
		/// </summary>
		public LoadSavePDOData()
		{
		}

		/// <summary>
		/// Gets the component with the specified identifier.
		/// </summary>
		/// <param name="father">The father data element.</param>
		/// <param name="identifier">The identifier.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentNullException">father is null reference.</exception>
		public IDataElement GetComponent(IDataElement father, string identifier)
        {
			// Returns null both when father has no sub elements and when the indexer throws, for
			// example for an unknown identifier. Only a null father raises an exception.
			if (father == null)
			{
				throw new ArgumentNullException("father");
			}
			if (!father.HasSubElements)
			{
				return null;
			}
			try
			{
				return father.SubElements[identifier];
			}
			catch
			{
				return null;
			}
        }

		/// <summary>
		/// Builds one PDOITEM from the PDO parameter PDOParams, whose ID is lId. Its exclude list
		/// is read from lId + 1, its entries from lId + 2 + offset and its entry infos from lInfoID
		/// + 2 + offset. The item is appended to PDOItems only if every step succeeds. Any
		/// exception, such as a FormatException for an index above 0xFFFF, a missing sub element or
		/// an unboxing failure, ends in the empty catch, and the item is silently left out.
		/// </summary>
		private void AddData(ArrayList PDOItems, IParameter PDOParams, PDOTYPE type, 
			IConnector con, int iIndex, long lId, long lInfoID)
		{
			// A null connector adds nothing to PDOItems.
			if (con == null)
			{
				return;
			}
			
			try
			{
				PDOITEM item = new PDOITEM();
				
				item.lParameterId = lId;

				uint iExcludeCount, uiNoEntries;

				// If parsing fails the out value is 0. A count of 0 entries skips the entry loop
				// and yields an item with no entries; 0 excludes makes the later Split return no
				// pieces.
				uint.TryParse(
					PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES].Value, 
					out iExcludeCount);

				uint.TryParse(
					PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES].Value, 
					out uiNoEntries);

				// This converter turns IEC integer literal text into a boxed number. Every index,
				// subindex and size below goes through it.
				IConverterFromIEC deviceconverterfromIEC = 
					APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				item.iPdoEntryCount = (int)uiNoEntries;

				item.Type = type;
				item.iConfigIndex = iIndex;
				string stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_INDEX].Value;
				// The description text of the index sub element can carry a module GUID.
				// AddConfigData writes it there through StoreComment, so the GUID survives a save
				// and load cycle.
				Guid moduleGuid;
				if (Guid.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_INDEX].Description, out moduleGuid))
				{
					item.moduleGuid = moduleGuid;
				}
				object objValue;
				TypeClass enumType;
				// Unboxing with (ulong) needs the boxed value to be a ulong. Any other boxed type
				// raises InvalidCastException, which the outer catch swallows, and the item is
				// dropped.
				deviceconverterfromIEC.GetInteger(stRetValue, out objValue, out enumType);
				ulong ulValue = (ulong)objValue;
				
				// Values above 0xFFFF (65535) end parsing with a FormatException, and the whole
				// item is discarded by the outer catch.
				if (ulValue < 0 || ulValue > 0xFFFF) 
				{
					throw new FormatException();
				}
				item.uiIndex = (uint)ulValue;

				item.sName = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_NAME].Value;
				// AddConfigData stores names wrapped in single quotes, so every quote is removed
				// here to get the bare name back.
				item.sName = item.sName.Replace("'", "");

				// bool.TryParse leaves the flag false when the text is missing or not
				// "True"/"False"; this holds for the fixed, mandatory and virtual flags alike.
				stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_FIXED].Value;
				bool.TryParse(stRetValue, out item.bFixed);

				stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_MANDATORY].Value;
				bool.TryParse(stRetValue, out item.bMandatory);

				stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_VIRTUAL].Value;
				bool.TryParse(stRetValue, out item.bVirtual);

				// iSm comes from the current value and iExpectedSm from the default value of the
				// same sub element. Unparsable text gives 0 for either.
				stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value;
				int.TryParse(stRetValue, out item.iSm);

				stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].DefaultValue;
				int.TryParse(stRetValue, out item.iExpectedSm);

				stRetValue = PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SU].Value;
				int.TryParse(stRetValue, out item.iSyncUnit);

				// If the sub element is absent, the slot dependency defaults to true. The
				// slot-group flag below follows the same rule.
				if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT))
				{
					bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT].Value, out item.bDependOnSlot);
				}
				else
				{
					item.bDependOnSlot = true;
				}

				if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP))
				{
					bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP].Value, out item.bDependOnSlotGroup);
				}
				else
				{
					item.bDependOnSlotGroup = true;
				}

				// bOverwrittenByModuleDefined records whether the sub element existed, so
				// AddConfigData writes the flag back only in that case.
				if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE))
				{
					bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE].Value, out item.bOverwrittenByModule);
					item.bOverwrittenByModuleDefined = true;
				}
				else
				{
					item.bOverwrittenByModule = false;
					item.bOverwrittenByModuleDefined = false;
				}

				// The safety PDO type flags stay at their PDOITEM defaults when their sub elements
				// are absent.
				if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_SAFETYPDOTYPEMASTER))
				{
					bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SAFETYPDOTYPEMASTER].Value, out item.bSafetyPDOTypeMaster);
				}
				if (PDOParams.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_SAFETYPDOTYPESLAVE))
				{
					bool.TryParse(PDOParams.SubElements[ETCConstants.ETC_PARAMETER_PDO_SAFETYPDOTYPESLAVE].Value, out item.bSafetyPDOTypeSlave);
				}

				// Whether a modular device profile is present. Together with the
				// overwritten-by-module flag it decides bNoChannels further down.
				bool bIsModuleProfileUsed = con.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICEPROFILE);

				// The exclude list sits one ID above the PDO parameter.
				if (con.HostParameterSet.Contains(lId + 1))
				{
					stRetValue = ((IParameter)con.HostParameterSet.GetParameter(lId + 1)).Value;

					char[] delimiterChars = {' ', ','};
					// Brackets are removed and the text is split on spaces and commas into at most
					// iExcludeCount pieces; the last piece keeps any unsplit rest. With a count of
					// 0, Split returns no pieces, so no excludes are added.
					string[] words = stRetValue.Replace ("[", "").Replace ("]", "").Split(delimiterChars, (int)iExcludeCount);

					foreach (string iat in words) 
					{
						deviceconverterfromIEC.GetInteger(iat, out objValue, out enumType);
						ulValue = (ulong)objValue;
						
						if (ulValue < 0 || ulValue > 0xFFFF) 
						{
							throw new FormatException();
						}

						item.Exclude.Add((uint)ulValue);
					}
				}
			
				// Offset added to the entry and info base IDs. It follows the same skip rule as
				// AddAndUpdateEntries, which writes the entries, so both compute the same IDs.
				int iMappingOffset = 0;

				for (int i = 0; i < (int)uiNoEntries; i++) 
				{
					// Trace: entries 0 to 253 use offsets 0 to 0xFD. Entry 254 would get 0xFE, so
					// it moves to 0x10000 instead, and later entries continue at 0x10001 and up.
					if ( (iMappingOffset & 0xFFFF) == 0xFE)
					{
						//to avoid odd bitoffset
						iMappingOffset = (iMappingOffset & 0xFFFF00) +  0x010000;
					}
					PDOITEMENTRY entry = new PDOITEMENTRY();
					
					// The info parameter supplies name and data type. When it is missing, the
					// entry keeps the PDOITEMENTRY defaults for both.
					IParameter info_param = con.HostParameterSet.GetParameter(lInfoID + 2 + iMappingOffset) ;
					if (info_param != null)
					{
						entry.sName = info_param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_NAME].Value;
						entry.sName = entry.sName.Replace("'", "");
						entry.sDataType = info_param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE].Value;
						entry.sDataType = entry.sDataType.Replace("'", "");
					}

					// Index, subindex and size come from this parameter. The entry is added to
					// item.Entry only when this parameter exists, so item.Entry can be shorter
					// than iPdoEntryCount.
					IParameter param = con.HostParameterSet.GetParameter(lId + 2 + iMappingOffset) ;
					if (param != null)
					{
						if (param is IParameter6)
						{
							// A non-negative IndexInDevDesc marks the entry as coming from the
							// device description.
							entry.bEntryFromDevDesc = (param as IParameter6).IndexInDevDesc >= 0;
						}

						if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_INDEX))
						{
							stRetValue = param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_INDEX].Value;
							deviceconverterfromIEC.GetInteger(stRetValue, out objValue, out enumType);
							ulValue = (ulong)objValue;
							if (ulValue < 0 || ulValue > 0xFFFF) 
							{
								throw new FormatException();
							}
							entry.uiIndex = (uint)ulValue;
						}

						if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX))
						{
							stRetValue = param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX].Value;
							// An empty subindex leaves usSubIndex at its default of 0 rather than
							// failing.
							if (!String.IsNullOrEmpty(stRetValue))
							{
								deviceconverterfromIEC.GetInteger(stRetValue, out objValue, out enumType);
								ulValue = (ulong)objValue;
								if (ulValue < 0 || ulValue > 0xFFFF) 
								{
									throw new FormatException();
								}
								entry.usSubIndex = (ushort)ulValue;
							}
						}
						if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_SIZE))
						{
							stRetValue = param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SIZE].Value;
							deviceconverterfromIEC.GetInteger(stRetValue, out objValue, out enumType);
							ulValue = (ulong)objValue;
							if (ulValue < 0 || ulValue > 0xFFFF) 
							{
								throw new FormatException();
							}
							entry.uiSize = (uint)ulValue;
						}
						if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
						{
							bool.TryParse(param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value, out entry.bDependOnSlot);
						}
						else
						{
							entry.bDependOnSlot = true;
						}

						if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
						{
							bool.TryParse(param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value, out entry.bDependOnSlotGroup);
						}
						else
						{
							entry.bDependOnSlotGroup = true;
						}

						// This is set per entry but applies to the whole item. Once it is true, no
						// channel data is collected for this entry or any later entry of the item.
						if (item.bOverwrittenByModuleDefined && item.bOverwrittenByModule && bIsModuleProfileUsed)
						{
							item.bNoChannels = true;
						}

						// For RX, the first output channel ID of this entry is found by counting
						// the channels used by every RX item already in PDOItems that has an
						// assigned sync manager and channels, plus this item's earlier entries.
						// The current entry is not yet in item.Entry. Example: earlier items use 5
						// channels and this item's earlier entries use 2, so iCount is 7 and the
						// ID is ETC_OUT + 8.
						if ((item.Type == PDOTYPE.RX))
						{
							if (item.iSm >= 0 && !item.bNoChannels)
							{
								int iCount = 0;
								foreach (PDOITEM itItem in PDOItems)
								{
									if (itItem.iSm >= 0 && itItem.Type == item.Type && !itItem.bNoChannels)
									{
										CalcInOutParamCount(itItem, ref iCount);
									}
								}
								CalcInOutParamCount(item, ref iCount);

								long OUTParamId = ETCConstants.ETC_OUT + iCount + 1;
								IParameter pParam = null;
								if ( con.HostParameterSet.Contains( OUTParamId))
								{
									pParam = con.HostParameterSet.GetParameter( OUTParamId);

									// Reassigned for each entry that has a channel parameter, so
									// the value from the last such entry is what the item keeps.
									// Either a safety-channel answer or the logical-parameter flag
									// makes it true.
									item.bIsLogicalParameter = GetSafetyChannel(pParam);
									if (pParam is IParameter9 && (pParam as IParameter9).LogicalParameter)
									{
										item.bIsLogicalParameter = true;
									}

									if (pParam is IParameter16)
									{
										entry.bAlwaysMapping = ((pParam as IParameter16) as IParameter5).AlwaysMapping;
									    entry.mappingMode = (pParam as IParameter16).AlwaysMappingMode;
									}

									// A channel without read access is marked hidden. On save,
									// hidden entries get AccessRight.none.
									if (pParam.GetAccessRight(false) == AccessRight.none)
									{
										entry.bHiddenChannel = true;
									}

									// A bit count above 1 means the entry was saved as one channel
									// per bit. Data is then captured under the keys "@0", "@1" and
									// so on, and only from channels whose base type equals the
									// entry's data type, ignoring case.
									int nBitCount = PDOMappingData.GetMaxBitCount(entry, PDOMappingData.GetDataTypeString(entry));
									if (nBitCount > 1)
									{
										for (int nChannel = 0; nChannel < nBitCount; ++nChannel)
										{
											entry.liChannelParameterId.Add(OUTParamId + nChannel);
											string stIndex = "@" + nChannel.ToString();
											
											IParameter pParamFirst = con.HostParameterSet.GetParameter(OUTParamId + nChannel);
											if (pParamFirst != null && (pParamFirst as IDataElement2).HasBaseType && String.Compare(pParamFirst.BaseType, entry.sDataType, StringComparison.InvariantCultureIgnoreCase) == 0)
											{
												// The null-conditional chain makes the comparison
												// false when any link is null, so no mapping is
												// added then.
												if (pParamFirst?.IoMapping?.VariableMappings?.Count > 0)
												{
													entry._dictMappingVariable.Add(stIndex, pParamFirst.IoMapping.VariableMappings[0].Variable);
												}

												entry._dictComments[stIndex] = pParamFirst.Description;

												// Only channel 0's IEC address becomes the
												// entry-level address.
												if (nChannel == 0)
												{
													entry._stIecAddress = pParamFirst.IoMapping.IecAddress;
												}

												// Manual addresses are kept per channel key, and
												// RestoreManuelAdresses applies them again after the
												// channels are rebuilt.
												if (!pParamFirst.IoMapping.AutomaticIecAddress)
												{
													entry._dictManualIecAddress[stIndex] = pParamFirst.IoMapping.IecAddress;
												}
											}
										}
									}
									else
									{
										// Single-channel entries use the empty string as their key
										// for variable, comment and manual address.
										entry.liChannelParameterId.Add(OUTParamId);
										if (pParam.IoMapping != null && pParam.IoMapping.VariableMappings != null && pParam.IoMapping.VariableMappings.Count > 0)
										{
											entry._dictMappingVariable.Add(string.Empty, pParam.IoMapping.VariableMappings[0].Variable);
										}

										entry._dictComments[string.Empty] = pParam.Description;

										entry._stIecAddress = pParam.IoMapping.IecAddress;

										if (!pParam.IoMapping.AutomaticIecAddress)
										{
											entry._dictManualIecAddress[string.Empty] = pParam.IoMapping.IecAddress;
										}
									}

									// Sub elements of the channel are captured under their own
									// identifiers. RestoreVariables and RestoreComments match them
									// again by identifier.
									if (pParam.HasSubElements)
									{
										foreach (IDataElement iele in pParam.SubElements)
										{
											if (iele.IoMapping != null && iele.IoMapping.VariableMappings != null && iele.IoMapping.VariableMappings.Count > 0)
											{
												entry._dictMappingVariable.Add(iele.Identifier, iele.IoMapping.VariableMappings[0].Variable);
											}

											entry._dictComments[iele.Identifier] = iele.Description;
										}
									}
								}
							}
						}
						else 
						{
							// TX counterpart of the RX branch. It counts channels of earlier TX
							// items and reads input channels based at ETC_INP.
							if (item.iSm >= 0 && !item.bNoChannels)
							{
								int iCount = 0;
								foreach (PDOITEM itItem in PDOItems)
								{
									if (itItem.iSm >= 0 && itItem.Type == item.Type && !itItem.bNoChannels)
									{
										CalcInOutParamCount(itItem, ref iCount);
									}
								}
								CalcInOutParamCount(item, ref iCount);

								long INParamId = ETCConstants.ETC_INP + iCount + 1;
								IParameter pParam = null;
								if ( con.HostParameterSet.Contains( INParamId))
								{
									pParam = con.HostParameterSet.GetParameter( INParamId);

									item.bIsLogicalParameter = GetSafetyChannel(pParam);
									if (pParam is IParameter9 && (pParam as IParameter9).LogicalParameter)
									{
										item.bIsLogicalParameter = true;
									}

									if (pParam is IParameter16)
									{
										entry.bAlwaysMapping = ((pParam as IParameter16) as IParameter5).AlwaysMapping;
									    entry.mappingMode = (pParam as IParameter16).AlwaysMappingMode;
									}

									if (pParam.GetAccessRight(false) == AccessRight.none)
									{
										entry.bHiddenChannel = true;
									}

									int nBitCount = PDOMappingData.GetMaxBitCount(entry, PDOMappingData.GetDataTypeString(entry));
									
									if (nBitCount > 1)
									{
										for (int nChannel = 0; nChannel < nBitCount; ++nChannel)
										{
											entry.liChannelParameterId.Add(INParamId + nChannel);

											string stIndex = "@" + nChannel.ToString();
											
											IParameter pParamFirst = con.HostParameterSet.GetParameter(INParamId + nChannel);
											if (pParamFirst != null && (pParamFirst as IDataElement2).HasBaseType && String.Compare(pParamFirst.BaseType, entry.sDataType, StringComparison.InvariantCultureIgnoreCase) == 0)
											{
												if (pParamFirst?.IoMapping?.VariableMappings?.Count > 0)
												{
													entry._dictMappingVariable.Add("@"+nChannel.ToString(), pParamFirst.IoMapping.VariableMappings[0].Variable);
												}

												entry._dictComments[stIndex] = pParamFirst.Description;

												if (nChannel == 0)
												{
													entry._stIecAddress = pParamFirst.IoMapping.IecAddress;
												}

												if (!pParamFirst.IoMapping.AutomaticIecAddress)
												{
													entry._dictManualIecAddress[stIndex] = pParamFirst.IoMapping.IecAddress;
												}
											}
										}
									}
									else
									{
										entry.liChannelParameterId.Add(INParamId);
										if (pParam.IoMapping != null && pParam.IoMapping.VariableMappings != null && pParam.IoMapping.VariableMappings.Count > 0)
										{
											entry._dictMappingVariable.Add(string.Empty, pParam.IoMapping.VariableMappings[0].Variable);
										}

										entry._dictComments[string.Empty] = pParam.Description;

										entry._stIecAddress = pParam.IoMapping.IecAddress;

										if (!pParam.IoMapping.AutomaticIecAddress)
										{
											entry._dictManualIecAddress[string.Empty] = pParam.IoMapping.IecAddress;
										}
									}

									if (pParam.HasSubElements)
									{
										foreach (IDataElement iele in pParam.SubElements)
										{
											if (iele.IoMapping != null && iele.IoMapping.VariableMappings != null && iele.IoMapping.VariableMappings.Count > 0)
											{
												entry._dictMappingVariable.Add(iele.Identifier, iele.IoMapping.VariableMappings[0].Variable);
											}

											entry._dictComments[iele.Identifier] = iele.Description;
										}
									}
								}
							}
						}
						// Only entries whose parameter exists reach this point.
						item.Entry.Add(entry);
					}
					// The offset advances for every index i, even when no parameter was found, so
					// IDs stay aligned with the stored entry positions.
					iMappingOffset++;
				}
			
				// Reached only when nothing above threw. A failed item is never half added.
				PDOItems.Add(item);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Adds to iCount the number of channel parameters that item's entries occupy, and AddData
		/// uses the sum to find channel IDs. Each entry counts either one channel or one channel
		/// per bit. iRemainingBitSize carries the width of the last typed entry minus the bits
		/// already consumed, so untyped entries that fall inside it add nothing. Example: a typed
		/// 16-bit width with an 8-bit entry leaves 8, and a following untyped 8-bit entry is
		/// covered and then drops it to 0.
		/// </summary>
		private void CalcInOutParamCount(PDOITEM item, ref int iCount)
		{
			uint uiOffset = 0;
			int iRemainingBitSize = -1;
			foreach (PDOITEMENTRY entry in item.Entry)
			{
				String stCat = entry.sDataType.ToUpperInvariant();

				if (!String.IsNullOrEmpty(stCat))
				{
					// ConvertTypes is called only for typed entries. For untyped entries the
					// remaining width from earlier entries is kept.
					EthercatDeviceDescriptionConverter.InOutType.ConvertTypes(stCat, out iRemainingBitSize, false);
				}

				// Sizes 1, 8, 16 and 32 use the known-width rule, and every other size uses the
				// default rule.
				switch (entry.uiSize)
				{
				case 1:
					CalcInOutKnown(ref iCount, uiOffset, iRemainingBitSize, entry, stCat);
					break;

				case 8:
				case 16:
				case 32:
					CalcInOutKnown(ref iCount, uiOffset, iRemainingBitSize, entry, stCat);
					break;

				default:
					CalcInOutDefault(ref iCount, uiOffset, iRemainingBitSize, entry, stCat);
					break;
				}
				iRemainingBitSize -= (int)entry.uiSize;
				uiOffset += entry.uiSize;
			}
		}

		/// <summary>
		/// For typed entries, an index of 0 or a BIT type wider than one bit counts one channel per
		/// bit; anything else counts one channel. Because &amp;&amp; binds tighter than ||, the
		/// condition reads as index 0 OR (BIT AND size &gt; 1). Untyped entries count only once the
		/// previous typed width is used up: one channel when byte aligned with a non-zero index,
		/// otherwise one per bit. Example: an untyped 12-bit entry at offset 4 adds 12.
		/// </summary>
		private static void CalcInOutDefault(ref int iCount, uint uiOffset, int iRemainingBitSize, PDOITEMENTRY entry, string stDataType)
		{
			if (!String.IsNullOrEmpty(stDataType))
			{
				if ((entry.uiIndex == 0) || (stDataType.StartsWith("BIT")) && (entry.uiSize > 1))
				{
					iCount += (int)entry.uiSize;
				}
				else
				{
					iCount++;
				}
			}
			else
			{
				if (iRemainingBitSize <= 0)
				{
					if  ((uiOffset % 8 == 0) && (entry.uiIndex != 0))
					{
						iCount++;
					}
					else
					{
						iCount += (int)entry.uiSize;
					}
				}
			}
		}

		/// <summary>
		/// For typed entries, the entry counts one channel per bit when it has index 0 and is not
		/// byte aligned, or when its type starts with BIT; otherwise it counts one channel. Untyped
		/// entries count only after the previous typed width is used up: one channel at a byte
		/// boundary, otherwise one per bit. Example: an untyped 8-bit entry at offset 3 adds 8.
		/// </summary>
		private static void CalcInOutKnown(ref int iCount, uint uiOffset, int iRemainingBitSize, PDOITEMENTRY entry, string stDataType)
		{
			if (!String.IsNullOrEmpty(stDataType))
			{
				if ((entry.uiIndex == 0) && ((uiOffset % 8 != 0)) || (stDataType.StartsWith("BIT")))
				{
					iCount += (int)entry.uiSize;
				}
				else
				{
					iCount++;
				}
			}
			else
			{
				if (iRemainingBitSize <= 0)
				{
					if (uiOffset % 8 == 0)
					{
						iCount++;
					}
					else
					{
						iCount += (int)entry.uiSize;
					}
				}
			}
		}

		/// <summary>
		/// Keeps at most the first variable mapping in step with stMappingVariable. An empty name
		/// removes the first mapping; otherwise it is added or overwritten. CreateVariable is true
		/// only for names without a dot.
		/// </summary>
		private static void StoreMapping(IDataElement dataElement, string stMappingVariable)
		{
			// variable mapping
			IVariableMappingCollection mapper = dataElement.IoMapping.VariableMappings;
			if (!string.IsNullOrEmpty(stMappingVariable))
			{
				if (mapper.Count == 0)
				{
					mapper.AddMapping(stMappingVariable, !stMappingVariable.Contains("."));
				}
				else
				{
					mapper[0].Variable = stMappingVariable;
					mapper[0].CreateVariable = !stMappingVariable.Contains(".");
				}
			}
			else if (mapper.Count > 0)
			{
				mapper.RemoveAt(0);
			}
		}

		/// <summary>
		/// Writes a comment only when it differs from the current description and the set has a
		/// string table. Each write creates a new string reference.
		/// </summary>
		private static void StoreComment(IParameterSet2 paramset, IDataElement dataElement, string stComment)
		{
			// variable comment
			if (dataElement is IDataElement4 && dataElement.Description != stComment
				&& paramset.StringTable != null)
			{
				IStringRef descriptionRef = paramset.StringTable.CreateStringRef("", "", stComment);
				(dataElement as IDataElement4).SetDescription(descriptionRef);
			}
		}

		/// <summary>
		/// Clears every mapping on the channel and its sub elements, then writes back what was
		/// captured for bit channel nIndex. Without the clearing step, mappings left from an
		/// earlier layout would stay on the reused channel.
		/// </summary>
		internal static void RestoreMapping(IParameterSet2 paramset, IParameter parameter, PDOITEMENTRY entry, int nIndex)
		{
			// remove all mappings, this can lead to delayed rebuilds
			while (parameter.IoMapping.VariableMappings.Count > 0)
			{
				parameter.IoMapping.VariableMappings.RemoveAt(0);
			}
			if (parameter.HasSubElements)
			{
				foreach (IDataElement subelement in parameter.SubElements)
				{
					while (subelement.IoMapping.VariableMappings.Count > 0)
					{
						subelement.IoMapping.VariableMappings.RemoveAt(0);
					}
				}
			}
		
			// Order: variables, then comments, then manual addresses. Each helper reads its own
			// dictionary of the entry.
			RestoreVariables(parameter, entry, nIndex);
			RestoreComments(paramset, parameter, entry, nIndex);
			RestoreManuelAdresses(parameter, entry, nIndex);
		}

		private static void RestoreVariables(IParameter parameter, PDOITEMENTRY entry, int nIndex)
		{
			foreach (var iter in entry._dictMappingVariable)
			{
				if (iter.Key == "@" + nIndex.ToString())
				{
					StoreMapping(parameter, iter.Value);
				}
				else if (String.IsNullOrEmpty(iter.Key))
				{
					StoreMapping(parameter, iter.Value);
				}
				else
				{
					if (parameter.HasSubElements)
					{
						if (parameter.SubElements.Contains(iter.Key))
						{
							StoreMapping(parameter.SubElements[iter.Key], iter.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Comments need the set's string table, so nothing is restored when paramset is null.
		/// </summary>
		private static void RestoreComments(IParameterSet2 paramset, IParameter parameter, PDOITEMENTRY entry, int nIndex)
		{
			if (paramset == null)
			{
				return;
			}

			foreach (var iter in entry._dictComments)
			{
				if (iter.Key == "@" + nIndex.ToString())
				{
					StoreComment(paramset, parameter, iter.Value);
				}
				else if (String.IsNullOrEmpty(iter.Key))
				{
					StoreComment(paramset, parameter, iter.Value);
				}
				else
				{
					if (parameter.HasSubElements)
					{
						if (parameter.SubElements.Contains(iter.Key))
						{
							StoreComment(paramset, parameter.SubElements[iter.Key], iter.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Switching AutomaticIecAddress off before assigning keeps the stored address from being
		/// recomputed. The empty key, used by single-channel entries, applies only to channel 0,
		/// unlike the variable and comment restore.
		/// </summary>
		private static void RestoreManuelAdresses(IParameter parameter, PDOITEMENTRY entry, int nIndex)
		{
			foreach (var iter in entry._dictManualIecAddress)
			{
				if (iter.Key == "@" + nIndex.ToString())
				{
					parameter.IoMapping.AutomaticIecAddress = false;
					parameter.IoMapping.IecAddress = iter.Value;
				}
				else if (String.IsNullOrEmpty(iter.Key) && (nIndex == 0))
				{
					parameter.IoMapping.AutomaticIecAddress = false;
					parameter.IoMapping.IecAddress = iter.Value;
				}
			}
		}
		/// <summary>
		/// Loads the data from config.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="con">The con.</param>
		public void LoadDataFromConfig(ArrayList PDOItems, IConnector con)
		{
			// PDOItems is appended to, not cleared. Each scan stops at the first missing PDO ID,
			// so any gap ends loading of that direction. iIndex counts the PDO parameters visited
			// and is passed even when AddData drops the item.
			if (con == null)
			{
				return;
			}
		
			// iConfigIndex grows by the increment constant: 0, inc, 2·inc and so on. It is added
			// to both the entry base and the info base.
			int iIndex = 0;int iConfigIndex = 0;
			while (con.HostParameterSet.Contains( ETCConstants.ETC_RXPDO_ENTRIES + iConfigIndex)) 
			{
				IParameter pdo_param = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + iConfigIndex) ;
				AddData(PDOItems, pdo_param, PDOTYPE.RX, con, 
					iIndex,ETCConstants.ETC_RXPDO_ENTRIES + iConfigIndex,ETCConstants.ETC_RXPDO_INFOENTRIES + iConfigIndex);

				iConfigIndex = iConfigIndex + (int)ETCConstants.ETX_RXPDO_INCREMENT;
				iIndex++;			
			}
		
			// Both counters restart for the TX scan, which steps with the same increment constant
			// as the RX scan.
			iConfigIndex = 0;iIndex = 0;
			while (con.HostParameterSet.Contains( ETCConstants.ETC_TXPDO_ENTRIES + iConfigIndex)) 
			{
				IParameter pdo_param = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + iConfigIndex) ;
				AddData(PDOItems, pdo_param, PDOTYPE.TX, con, 
					iIndex,ETCConstants.ETC_TXPDO_ENTRIES + iConfigIndex,ETCConstants.ETC_TXPDO_INFOENTRIES + iConfigIndex);

				iConfigIndex = iConfigIndex + (int)ETCConstants.ETX_RXPDO_INCREMENT;
				iIndex++;
			}
		
			// On a modular device, items overwritten by a module become MDP modules with hidden
			// mapping, and every other item is shown. When the flag is absent or false, these
			// fields keep their defaults.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
			{
				bool bIsModular = false;
				if (bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MODULARDEVICE).Value, out bIsModular) && bIsModular)
				{	
					foreach (PDOITEM item in PDOItems)
					{
						if (item.bOverwrittenByModule)
						{
							item.bIsMDPModule = true;
							item.bIsMappingVisable = false;
						}
						else
						{
							item.bIsMappingVisable = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the expected sync manager for every item of the given type. With a single sync
		/// manager, all items get it. Otherwise the assigned iSm is used when it is not negative,
		/// then the sync unit index into liSyncs when the value is still -1. Example: liSyncs
		/// {2,3}, iSm -1, expected -1 and sync unit 1 give 3. The recheck pass then fills what is
		/// still unset.
		/// </summary>
		internal void SetExcpectedSyncMan(ArrayList PDOItems, PDOTYPE type, ArrayList liSyncs)
		{
			foreach (PDOITEM Item in PDOItems)
			{
				if (Item.Type == type)
				{
					if (liSyncs.Count == 1)
					{
						Item.iExpectedSm = (int)liSyncs[0];
					}
					else
					{
						if (Item.iSm >= 0)
						{
							Item.iExpectedSm = Item.iSm;
						}
						if ( (Item.iExpectedSm == -1) && (liSyncs.Count > Item.iSyncUnit) && (Item.iSyncUnit != -1) )
						{
							Item.iExpectedSm = (int)liSyncs[Item.iSyncUnit];
						}
					}
				}
			}
			RecheckSetExcpectedSyncMan(PDOItems, type, liSyncs);
		}

		/// <summary>
		/// Items still at -1 first take the value of a PDO they exclude, and otherwise the first
		/// entry of liSyncs when there is one.
		/// </summary>
		private static void RecheckSetExcpectedSyncMan(ArrayList PDOItems, PDOTYPE type, ArrayList liSyncs)
		{
			foreach (PDOITEM Item in PDOItems)
			{
				if (Item.Type == type)
				{
					CheckExpectedSM(PDOItems, Item);
					if ((Item.iExpectedSm == -1) && (liSyncs.Count > 0))
					{
						Item.iExpectedSm = (int)liSyncs[0];
					}
				}
			}
		}

		/// <summary>
		/// When several excluded PDOs have a known value, the last one found in PDOItems order
		/// wins.
		/// </summary>
		private static void CheckExpectedSM(ArrayList PDOItems, PDOITEM pdo)
		{
			if (pdo.iExpectedSm == -1)
			{
				foreach (uint iExcludePdo in pdo.Exclude)
				{
					foreach (PDOITEM Item in PDOItems)
					{
						if ((Item.uiIndex == iExcludePdo) && (Item.iExpectedSm != -1 ))
						{
							pdo.iExpectedSm = Item.iExpectedSm;
						}
					}
				}
			}
		}

		/// <summary>
		/// Bit size of the item at iIndex: the sum of uiSize over the first iPdoEntryCount entries
		/// that are actually present in Entry.
		/// </summary>
		private uint PDOSize(ArrayList PDOItems, int iIndex)
		{
			uint PDOSize = 0;

			PDOITEM item = (PDOITEM)PDOItems[iIndex];
			for (int i = 0; i < item.iPdoEntryCount; i++) 
			{
				if (i < item.Entry.Count)
				{
					PDOITEMENTRY entry = item.Entry[i];
					PDOSize += entry.uiSize;
				}
			}

			return PDOSize;
		}

		/// <summary>
		/// Saves the mapping to config.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void SaveMappingToConfig(ArrayList PDOItems, PDOITEM item, IConnector con)
		{

			// BeginUpdate and EndUpdate are called only when the set implements IParameterSet5.
			// The finally block ends the update even if the rebuild throws.
			try
			{
				
				(con.HostParameterSet as IParameterSet5)?.BeginUpdate();

				DoSaveMappingToConfig(PDOItems,item,con);
			}
			finally
			{
				(con.HostParameterSet as IParameterSet5)?.EndUpdate();
			}		
		}

		/// <summary>
		/// Reads the show-safety-channels flag from the master connector found for this device's
		/// object. It returns false when there is no meta object, master, parameter or value, or
		/// when the text does not parse.
		/// </summary>
		bool ShowSafetyChannels(IConnector con)
		{
			IMetaObject conTmp = (con?.GetDeviceObject() as IObject)?.MetaObject;
			if (conTmp == null)
			{
				return false;
			}

			var m_curConnectorMaster = ETCHelper.GetConnectorMaster(conTmp.ObjectGuid, conTmp.ProjectHandle);
			var param = m_curConnectorMaster?.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SHOWSAFETYCHANNELS);
			var stValue = param?.Value;
			if (stValue == null)
			{
				return false;
			}

			bool bValue;
			bool.TryParse(stValue, out bValue);
			return bValue;
		}

		/// <summary>
		/// Rebuilds the output (RX) or input (TX) channel parameters for every item of the item's
		/// direction, not just for item. It then updates the channel count parameters and
		/// recomputes sync manager and FMMU lengths. Channel IDs are numbered consecutively in sync
		/// manager group order, and existing parameters are reused only when type, name, access and
		/// section still match.
		/// </summary>
		private void DoSaveMappingToConfig(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			bool bShowSafetyChannels = ShowSafetyChannels(con);

			// For a modular device configuration or an MDP module item, the work goes to
			// PDOMappingData when the item has no channels or the device is not a modular
			// configuration. Otherwise the normal path continues.
			bool bIsMDPModuleConfig = ModularDeviceManager.Instance.CheckModularDevice(con.GetDeviceObject());
			// check for using of Module profile
			if (bIsMDPModuleConfig || item.bIsMDPModule)
			{
				if (item.bNoChannels || !bIsMDPModuleConfig)
				{
					PDOMappingData pdomapping = new PDOMappingData();
					pdomapping.SaveMappingToConfig(PDOItems, item, con);
					return;
				}
			}

			if (con == null)
			{
				return;
			}
			IParameterSet2 paramset = null;
			IStringTable stringtable = null;
			bool bSercos = false;
			// bSercos changes the folder name that SectionHelper builds for each PDO.
			if (_helper != null)
			{
				bSercos = _helper.HasSercos();
			}

			// If the cast fails, paramset and stringtable stay null. The later AddParameter calls
			// are wrapped in catch blocks, so no channels are created then.
			try
			{
				paramset = (IParameterSet2)con.HostParameterSet;
				stringtable = paramset.StringTable;
			}
			catch
			{
			}

			// The item's sync manager and download flags are written before the channels are
			// rebuilt.
			SaveSMToConfig(item, con);

			// bSafety is true when any direct sub object is a device of type 2051 or 1027. New
			// non-logical channels then get AlwaysMapping.
			bool bSafety = false;
			IDeviceObject devObj = con.GetDeviceObject();
			if (devObj != null)
			{
				if (devObj.MetaObject != null)
				{
					if (devObj.MetaObject.SubObjectGuids != null)
					{
						foreach (Guid subObjGuid in devObj.MetaObject.SubObjectGuids)
						{
							var tmpMetaObjectSub = APEnvironment.ObjectMgr.GetObjectToRead(
														devObj.MetaObject.ProjectHandle, subObjGuid);
							if (tmpMetaObjectSub != null)
							{
								if (tmpMetaObjectSub.Object is IDeviceObject)
								{
									IDeviceObject devSubObj = (IDeviceObject)tmpMetaObjectSub.Object;
									if (devSubObj.DeviceIdentification.Type == 2051 ||
									   devSubObj.DeviceIdentification.Type == 1027)
									{
										bSafety = true;
									}
								}
							}
						}
						
					}
				}
			}

			if ((item.Type == PDOTYPE.RX))
			{
				// The previous channel count, used after the rebuild to remove channel parameters
				// that are no longer needed.
				int iNumberofRXPDO = 0;
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
				{
					int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out iNumberofRXPDO);
				}

				int iOutputCount = 0;

				// Items are grouped by sync manager index. Channels are numbered in the order the
				// groups are enumerated, and within a group in list order.
				LSortedList<int, ArrayList> mappedDic = new LSortedList<int, ArrayList>();

				// build dictionary of mapped items
				foreach (PDOITEM itItem in PDOItems)
				{
					if (itItem.iSm >= 0 && itItem.Type == item.Type && !itItem.bNoChannels && !itItem.bIsMDPModule)
					{
						ArrayList mappingChildren;
						if (!mappedDic.TryGetValue(itItem.iSm, out mappingChildren))
						{
							mappingChildren = new ArrayList();
							mappedDic[itItem.iSm] = mappingChildren;
						}
						mappingChildren.Add(itItem);
					}
				}

				// for mapped entries
				foreach (ArrayList mappingChildren in mappedDic.Values)
				{
					// Remaining width and already-used bits carry over between items in the same
					// sync manager group and are reset for each group.
					int iRemainingBitSize = 0;
					int iAlreadyUsed = 0;
					foreach (PDOITEM itItem in mappingChildren)
					{
						if (itItem.iSm >= 0 && itItem.Type == item.Type && !itItem.bNoChannels)
						{
							uint uiOffset = 0;

							IParameterSection2 pdoSection = SectionHelper.GetOrCreateSection(paramset, null, SectionHelper.CreatePDONameFolder(itItem, bSercos));
							foreach (PDOITEMENTRY entry in itItem.Entry)
							{
								String stIecType = string.Empty;
								if (entry.sDataType != null)
								{
									stIecType = entry.sDataType.ToUpperInvariant();
								}

								// Device description type names are mapped to the IEC names used
								// for channel types: BOOL becomes BIT, FLOAT and REAL32 become
								// REAL, and REAL64 becomes LREAL.
								switch (stIecType)
								{
									case "BOOL": stIecType = "BIT"; break;
									case "FLOAT": stIecType = "REAL"; break;
									case "REAL32": stIecType = "REAL"; break;
									case "REAL64": stIecType = "LREAL"; break;
								}

								int iIterations = 1;
								// Logical parameters and hidden entries get no access; everything
								// else is read-only.
								bool bLogicalParameter = itItem.bIsLogicalParameter;
								var accessRight = bLogicalParameter ? AccessRight.none : AccessRight.readonlyaccess;
								if (entry.bHiddenChannel)
								{
									accessRight = AccessRight.none;
								}

								// A BIT type wider than one bit becomes one BIT channel per bit.
								// Example: BIT2 with size 2 gives two channels.
								if ((stIecType.StartsWith("BIT")) && (entry.uiSize > 1))
								{
									stIecType = "BIT";
									iIterations = (int)entry.uiSize;
								}

								if (!String.IsNullOrEmpty(stIecType))
								{
									// When the type is wider than the entry, the surplus bits go
									// into iAlreadyUsed, so following untyped or index-0 entries
									// that fill those bits are skipped. Example: width 16 and size
									// 8 leave 8, and the next 8-bit gap is skipped.
									EthercatDeviceDescriptionConverter.InOutType.ConvertTypes(stIecType, out iRemainingBitSize, false);
									if (iRemainingBitSize > entry.uiSize)
									{
										iAlreadyUsed = iRemainingBitSize - (int)entry.uiSize;
									}
								}

								// Untyped entries and index-0 entries are gaps. They are either
								// absorbed by the previous wider type or turned into hidden block
								// channels.
								if ((stIecType == "") || (entry.uiIndex == 0))
								{
									if (iAlreadyUsed > 0)
									{
										//multiple mapping
										iAlreadyUsed -= (int)entry.uiSize;
										// continue also skips the uiOffset update at the end of
										// the entry loop, so skipped entries do not advance the
										// offset.
										continue;
									}
									else
									{
										//block mapping
										accessRight = AccessRight.none;

										//calc new alias
										if ((uiOffset % 8) == 0)
										{
											iIterations = 1;
											switch(entry.uiSize)
											{
												case 1: stIecType = "BIT"; break;
												case 8: stIecType = "USINT"; break;
												case 16: stIecType = "INT"; break;
												case 32: stIecType = "DWORD"; break;
												default: stIecType = "BIT"; iIterations = (int)entry.uiSize; break;
											}
										}
										else
										{
											stIecType = "BIT";
											iIterations = (int)entry.uiSize;
										}
									}

								}
								// Each iteration claims the next output ID, ETC_OUT + iOutputCount
								// + 1. IDs run consecutively across all entries and items.
								for (int i = 0; i < iIterations; i++)
								{
									long lInParamId = ETCConstants.ETC_OUT + iOutputCount + 1;
									IParameter10 param = null;
									if (con.HostParameterSet.Contains(lInParamId))
									{
										param = con.HostParameterSet.GetParameter(lInParamId) as IParameter10;

										String stParamType = EthercatDeviceDescriptionConverter.BuildIecIdentifier(stIecType);

										// The existing parameter is kept only if the type after
										// ':' equals either the plain IEC type or the identifier
										// built from it. Otherwise it is removed and recreated.
										String[] bt = param.ParamType.Split(':');
										if ((bt.Length > 1) && (bt[1] != stIecType) && (bt[1] != stParamType))
										{
											con.HostParameterSet.RemoveParameter(lInParamId);
											param = null;
										}							

										if (param != null && param.VisibleName != entry.sName)
										{
											// With a string table, a name change renames the
											// parameter in place and keeps its ID. Without one,
											// the parameter is removed and recreated.
											if (param != null && stringtable != null)
											{
												IStringRef nameRef = stringtable.CreateStringRef("", "", entry.sName);
												IStringRef descriptionRef = stringtable.CreateStringRef("", "", entry.sName);
												param.SetName(nameRef);
												param.SetDescription(descriptionRef);
											}
											else
											{
												con.HostParameterSet.RemoveParameter(lInParamId);
												param = null;
											}
										}

										// Access rights and section are fixed at creation, so a
										// mismatch in either forces removal and re-creation.
										if (param != null && param.GetAccessRight(false) != accessRight)
										{
											con.HostParameterSet.RemoveParameter(lInParamId);
											param = null;
										}

										if (param != null && param.Section != pdoSection)
										{
											con.HostParameterSet.RemoveParameter(lInParamId);
											param = null;
										}
									}

									// Creation errors are swallowed and param stays null. The
									// counter still advances, so that ID is left without a
									// parameter.
									if (param == null)
									{
										try
										{
											IStringRef param_name = stringtable.CreateStringRef("", "", entry.sName);

											param = paramset.AddParameter(lInParamId, param_name, param_name,
												accessRight, accessRight, ChannelType.output, @"std:" + stIecType, pdoSection) as IParameter10;
										}
										catch
										{
										}

										if (param != null)
										{
											// Default AlwaysMapping comes from safety alone.
											// Parameters that implement IParameter16 then also
											// take the entry's own flag and mapping mode.
											param.AlwaysMapping = bSafety && !bLogicalParameter;
										}

										if (param is IParameter16)
										{
											(param as IParameter16).AlwaysMapping = (entry.bAlwaysMapping || bSafety) && !bLogicalParameter;
											(param as IParameter16).AlwaysMappingMode = entry.mappingMode;
										}
									}

									if (param != null)
									{
										// Shown safety channels are made read-only and
										// non-logical. Every other channel gets the computed
										// access and logical flag.
										if (bShowSafetyChannels && HasSafetyChannelFunction(param) && bLogicalParameter)
										{
											SetSafetyChannel(param, true);
											param.SetAccessRight(false, AccessRight.readonlyaccess);
											param.SetAccessRight(true, AccessRight.readonlyaccess);
											(param as IParameter14)?.SetLogicalParameter(false);
										}
										else
										{
											SetSafetyChannel(param, false);
											param.SetAccessRight(false, accessRight);
											param.SetAccessRight(true, accessRight);
											(param as IParameter14)?.SetLogicalParameter(bLogicalParameter);
										}
										// i is the bit index inside the entry, so the channel
										// restores the data captured under "@i", plus the empty
										// key for single channels.
										RestoreMapping(con.HostParameterSet as IParameterSet2, param, entry, i);
										
									}
									iOutputCount++;
								}
								uiOffset += entry.uiSize;
							}
						}
					}
				}

				// Removes channel parameters left over from a larger earlier layout. Example: old
				// count 10 and new count 7 remove IDs ETC_OUT + 8 to ETC_OUT + 11 where present.
				for (int i = iOutputCount; i <= iNumberofRXPDO; i++)
				{
					if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1))
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_OUT + i + 1);
				}

				// Both count parameters get the new count. Each is created as a read-only DWORD
				// when missing.
				iNumberofRXPDO = iOutputCount;
				string oString = iNumberofRXPDO.ToString();
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
				{
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = oString;
				}
				else
				{
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFOUTPUTS, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
																	ChannelType.notset, "std:DWORD");
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = oString;
				}
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS))
				{
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS).Value = oString;
				}
				else
				{
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS, ETCConstants.ETC_NAME_NUMBEROFOUTPUTINFO, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
																	ChannelType.notset, "std:DWORD");
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS).Value = oString;
				}
			}
			// TX counterpart: builds input channels at ETC_INP with the same reuse rules as the RX
			// branch.
			if (item.Type == PDOTYPE.TX)
			{
				int iNumberofTXPDO = 0;
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
				{
					int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out iNumberofTXPDO);
				}

				int iInputCount = 0;
				LSortedList<int, ArrayList> mappedDic = new LSortedList<int, ArrayList>();

				// build dictionary of mapped items
				foreach (PDOITEM itItem in PDOItems)
				{
					if (itItem.iSm >= 0 && itItem.Type == item.Type && !itItem.bNoChannels && !itItem.bIsMDPModule)
					{
						ArrayList mappingChildren;
						if (!mappedDic.TryGetValue(itItem.iSm, out mappingChildren))
						{
							mappingChildren = new ArrayList();
							mappedDic[itItem.iSm] = mappingChildren;
						}
						mappingChildren.Add(itItem);
					}
				}
				foreach (ArrayList mappingChildren in mappedDic.Values)
				{
					foreach (PDOITEM itItem in mappingChildren)
					{
						// Unlike the RX branch, the already-used bit count is reset for every
						// item, not per sync manager group.
						int iAlreadyUsed = 0;
						if (itItem.iSm >= 0 && itItem.Type == item.Type && !itItem.bNoChannels)
						{
							uint uiOffset = 0;

							IParameterSection2 pdoSection = SectionHelper.GetOrCreateSection(paramset, null, SectionHelper.CreatePDONameFolder(itItem, bSercos));
							foreach (PDOITEMENTRY entry in itItem.Entry)
							{
								// Entries with a null data type produce no channels here, but the
								// offset still advances for them.
								if (entry.sDataType != null)
								{
									String stIecType = entry.sDataType.ToUpperInvariant();

									switch (stIecType)
									{
										case "BOOL": stIecType = "BIT"; break;
										case "FLOAT": stIecType = "REAL"; break;
										case "REAL32": stIecType = "REAL"; break;
										case "REAL64": stIecType = "LREAL"; break;
									}

									int iIterations = 1;
									bool bLogicalParameter = itItem.bIsLogicalParameter;
									var accessRight = bLogicalParameter ? AccessRight.none : AccessRight.readonlyaccess;
									if (entry.bHiddenChannel)
									{
										accessRight = AccessRight.none;
									}

									if ((stIecType.StartsWith("BIT")) && (entry.uiSize > 1))
									{
										stIecType = "BIT";
										iIterations = (int)entry.uiSize;
									}

									if (!String.IsNullOrEmpty(stIecType))
									{
										int iBitConvert;
										EthercatDeviceDescriptionConverter.InOutType.ConvertTypes(stIecType, out iBitConvert, false);
										if (iBitConvert > entry.uiSize)
										{
											iAlreadyUsed = iBitConvert - (int)entry.uiSize;
										}
									}

									// Untyped or index-0 gap entries follow the same
									// absorb-or-block rule as in the RX branch.
									if ((stIecType == "") || (entry.uiIndex == 0))
									{
										if (iAlreadyUsed > 0)
										{
											//multiple mapping
											iAlreadyUsed -= (int)entry.uiSize;
											// As in the RX branch, continue skips the offset
											// update below.
											continue;
										}
										else
										{
											//block mapping
											accessRight = AccessRight.none;

											//calc new alias
											if ((uiOffset % 8) == 0)
											{
												iIterations = 1;
												switch (entry.uiSize)
												{
													case 1: stIecType = "BIT"; break;
													case 8: stIecType = "USINT"; break;
													case 16: stIecType = "INT"; break;
													case 32: stIecType = "DWORD"; break;
													default: stIecType = "BIT"; iIterations = (int)entry.uiSize; break;
												}
											}
											else
											{
												stIecType = "BIT";
												iIterations = (int)entry.uiSize;
											}
										}
									}

									// Each iteration claims the next input ID, ETC_INP +
									// iInputCount + 1.
									for (int i = 0; i < iIterations; i++)
									{
										long lOutParamId = ETCConstants.ETC_INP + iInputCount + 1;

										IParameter10 param = null;
										if (con.HostParameterSet.Contains(lOutParamId))
										{
											param = con.HostParameterSet.GetParameter(lOutParamId) as IParameter10;

											String stParamType = EthercatDeviceDescriptionConverter.BuildIecIdentifier(stIecType);

											String[] bt = param.ParamType.Split(':');
											if ((bt.Length > 1) && (bt[1] != stIecType) && (bt[1] != stParamType))
											{
												con.HostParameterSet.RemoveParameter(lOutParamId);
												param = null;
											}
											
											if (param != null && param.VisibleName != entry.sName)
											{
												if (param != null && stringtable != null)
												{
													IStringRef nameRef = stringtable.CreateStringRef("", "", entry.sName);
													IStringRef descriptionRef = stringtable.CreateStringRef("", "", entry.sName);
													param.SetName(nameRef);
													param.SetDescription(descriptionRef);
												}
												else
												{
													con.HostParameterSet.RemoveParameter(lOutParamId);
													param = null;
												}
											}

											
											if (param != null && param.GetAccessRight(false) != accessRight)
											{
												con.HostParameterSet.RemoveParameter(lOutParamId);
												param = null;
											}

											if (param != null && param.Section != pdoSection)
											{
												con.HostParameterSet.RemoveParameter(lOutParamId);
												param = null;
											}
										}

										if (param == null)
										{
											try
											{
												IStringRef param_name = stringtable.CreateStringRef("", "", entry.sName);

												param = paramset.AddParameter(lOutParamId, param_name,
																					  param_name, accessRight, accessRight,
																					  ChannelType.input, @"std:" + stIecType, pdoSection) as IParameter10;
											}
											catch 
											{
											}

											if (param != null)
											{
												param.AlwaysMapping = bSafety && !bLogicalParameter;
											}

											if (param is IParameter16)
											{
												(param as IParameter16).AlwaysMapping = (entry.bAlwaysMapping || bSafety) && !bLogicalParameter;
												(param as IParameter16).AlwaysMappingMode = entry.mappingMode;
											}
										}

										if (param != null)
										{
											if (bShowSafetyChannels && HasSafetyChannelFunction(param) && bLogicalParameter)
											{
												SetSafetyChannel(param, true);
												param.SetAccessRight(false, AccessRight.readonlyaccess);
												param.SetAccessRight(true, AccessRight.readonlyaccess);
												(param as IParameter14)?.SetLogicalParameter(false);
											}
											else
											{
												SetSafetyChannel(param, false);
												param.SetAccessRight(false, accessRight);
												param.SetAccessRight(true, accessRight);
												(param as IParameter14)?.SetLogicalParameter(bLogicalParameter);
											}
											RestoreMapping(con.HostParameterSet as IParameterSet2, param, entry, i);
										}
										iInputCount++;
									}										
								}
								uiOffset += entry.uiSize;
							}
						}	
					}
				}

				// Removes input channel parameters beyond the new count, up to and including the
				// old count.
				for (int i = iInputCount; i <= iNumberofTXPDO; i++)
				{
					if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1))
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_INP + i + 1);
				}

				// Stores the new input count in both count parameters, creating them as read-only
				// DWORDs when missing.
				iNumberofTXPDO = iInputCount;
				string oString = iNumberofTXPDO.ToString();
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
				{
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = oString;
				}
				else
				{
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFINPUTS, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
																	ChannelType.notset, "std:DWORD");
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = oString;
				}
				if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS))
				{
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS).Value = oString;
				}
				else
				{
					con.HostParameterSet.AddParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS, ETCConstants.ETC_NAME_NUMBEROFINPUTINFO, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
																	ChannelType.notset, "std:DWORD");
					con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS).Value = oString;
				}
			}

			// Sync managers and FMMUs are read from the device to size the process data areas.
			ETCStructSyncChannel[] Syncs = SyncManager.GetSyncManagersFromDevice(con);
			ETCStructMMUChannel[] masterFmmu = FMMU.GetFMMUsFromDevice(con);

			if (Syncs != null && Syncs.Length > 0)
			{
				// Only sync managers whose type code matches the item's direction are updated. The
				// bits of every item assigned to that sync manager are summed, and the length is
				// stored in bytes, rounded up. Example: 20 bits give (20+7)/8 = 3 bytes, and 0
				// bits clear both the flag and the length.
				for (uint i = 1; i <= Syncs.Length; i++)
				{
					IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + i);
					if ((Syncs[i - 1].byType == 1 || Syncs[i - 1].byType == 11) && (item.Type == PDOTYPE.RX) || (Syncs[i - 1].byType == 0 || Syncs[i - 1].byType == 10) && (item.Type == PDOTYPE.TX))
					{
						uint uiSize = 0;
						for (int iLoop = 0; iLoop < PDOItems.Count; iLoop++)
						{
							if ( ( ((PDOITEM)PDOItems[iLoop]).iSm == i - 1 ) )
							{
								uiSize += PDOSize(PDOItems, iLoop);
							}
						}
						if (uiSize == 0)
						{
							int i0 = 0;
							param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = i0.ToString();
							param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = i0.ToString();
						}
						else
						{
							int i1 = 1;
							param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value = i1.ToString();
							param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value = ((uiSize + 7) / 8).ToString();
						}
					}
				}
			}

			// bMBox is set when more than one FMMU of either counted access kind exists. It makes
			// the helper's FMMU-to-sync-manager assignment decide which sync managers belong to
			// which FMMU.
			if (Syncs != null && masterFmmu != null && masterFmmu.Length > 0)
			{
				bool bMBox = false;
				int txCount = 0;
				int rxCount = 0;
				foreach (var fmmu in masterFmmu)
				{
					if (fmmu.byAccess == 2)
					{
						txCount++;
					}
					if (fmmu.byAccess == 1)
					{
						if (fmmu.uiPhysStartAdr >= 0x900 || fmmu.uiPhysStartAdr < 0x800)
						{
							rxCount++;
						}
					}
				}
				bMBox = rxCount > 1 || txCount > 1;
				if (_helper == null && bMBox)
				{
					_helper = new XMLFileHelper(con.GetDeviceObject());
				}
				// A sync manager belongs to an FMMU when its start address equals the FMMU start,
				// or the FMMU start plus the expected bytes counted so far. Sync managers placed
				// one after another therefore chain. Example: after 16 expected bits, a sync
				// manager at start + 2 also matches.
				for (int i = 1; i <= masterFmmu.Length; i++)
				{
					IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR + i);
					if (param != null)
					{
						uint uiSize = 0;
						uint uiExpected = 0;
						for (int a = 1; a <= Syncs.Length; a++)
						{
							UInt16 dwPhysStartAddr = (UInt16)Syncs[a - 1].uiPhysStartAdr;
							if ((dwPhysStartAddr == masterFmmu[i - 1].uiPhysStartAdr || dwPhysStartAddr == masterFmmu[i - 1].uiPhysStartAdr + (uiExpected / 8)))
							{

								if (bMBox)
								{
									if (_helper?.FMMU != null && _helper.FMMU.Length >= i)
									{
										if (_helper.FMMU[i - 1].SmSpecified && _helper.FMMU[i - 1].Sm != a - 1)
										{
											continue;
										}
									}
								}

								for (int j = 0; j < PDOItems.Count; j++)
								{
									PDOITEM curItem = (PDOITEM)PDOItems[j];
									if (curItem.iSm == (a - 1) && curItem.iSm != -1 )
									{
										uiSize += PDOSize(PDOItems, j);
									}
									if (curItem.iExpectedSm == (a - 1) && curItem.iExpectedSm != -1 )
									{
										uiExpected += PDOSize(PDOItems, j);
									}
								}

								// For sync managers with type code 5, the size is taken from the
								// sync manager length in bytes times 8, replacing the summed
								// value.
								if (Syncs[a - 1].byType == 5)
								{
									uiSize = Syncs[a - 1].uiLength * 8;
								}

							}
						}
						// A zero size clears flags, length and end bit only for FMMUs outside the
						// 0x800 to 0x8FF start range. FMMUs inside that range keep their values.
						if (uiSize == 0)
						{
							if ((masterFmmu[i - 1].uiPhysStartAdr >= 0x900 || masterFmmu[i - 1].uiPhysStartAdr < 0x800))
							{
								int i0 = 0;
								param.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = i0.ToString();
								param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = i0.ToString();
								param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = i0.ToString();
							}
						}
						else
						{
							int i1 = 1;
							param.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = i1.ToString();
							// Length counts from the FMMU start bit. Example: start bit 3 and 10
							// bits give length (3+10+7)/8 = 2 bytes and end bit (3+10-1)%8 = 4.
							param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = ((masterFmmu[i - 1].byStartBit + uiSize + 7) / 8).ToString();
							param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = ((masterFmmu[i - 1].byStartBit + uiSize - 1) % 8).ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// True only when the parameter is an extension provider that offers the "GetSafetyChannel"
		/// function. The same test is also used before SetSafetyChannel.
		/// </summary>
		internal static bool HasSafetyChannelFunction(IParameter param)
		{
			var paramFunction = param as IGenericInterfaceExtensionProvider;
			if (paramFunction == null)
			{
				return false;
			}

			return paramFunction.IsFunctionAvailable("GetSafetyChannel");
		}

		/// <summary>
		/// Calls "GetSafetyChannel" with an empty Input document and reads the root text of the
		/// reply. Empty text gives false. XmlConvert.ToBoolean accepts "true", "false", "1" and "0"
		/// and throws FormatException for anything else.
		/// </summary>
		internal static bool GetSafetyChannel(IParameter param)
		{
			var paramFunction = param as IGenericInterfaceExtensionProvider;
			if (paramFunction == null)
			{
				return false;
			}

			if (!paramFunction.IsFunctionAvailable("GetSafetyChannel"))
			{
				return false;
			}

			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("Input"));

			XmlDocument result = paramFunction.CallFunction("GetSafetyChannel", doc);

			return !string.IsNullOrEmpty(result.DocumentElement.InnerText) &&
				   XmlConvert.ToBoolean(result.DocumentElement.InnerText);
		}

		/// <summary>
		/// Sends an Input document with a value child holding "true" or "false". It does nothing
		/// when the function is not available.
		/// </summary>
		internal static void SetSafetyChannel(IParameter param, bool bValue)
		{
			var paramFunction = param as IGenericInterfaceExtensionProvider;
			if (paramFunction == null)
			{
				return;
			}

			if (!paramFunction.IsFunctionAvailable("SetSafetyChannel"))
			{
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("Input"));
			doc.DocumentElement.AppendChild(doc.CreateElement("value"));
			doc.DocumentElement["value"].InnerText = XmlConvert.ToString(bValue);

			paramFunction.CallFunction("SetSafetyChannel", doc);
		}

		/// <summary>
		/// Determines whether all PDO items of the specified connector have to be saved.
		/// </summary>
		/// <param name="con">The connector.</param>
		/// <returns>
		///   <c>true</c> if all PDO items have to be saved; otherwise, <c>false</c>.
		/// </returns>
		internal static bool CheckSaveAllPdoItems(IConnector con)
		{
			// True when all PDOs must be created, or when PDO assignment or PDO configuration is
			// active.
			bool bPDOAssign;
			bool bPDOConfig;
			return CheckSaveAllPdoItems(con, out bPDOAssign, out bPDOConfig) || bPDOAssign || bPDOConfig;
		}

		/// <summary>
		/// Determines whether all PDO items of the specified connector have to be saved.
		/// </summary>
		/// <param name="con">The connector.</param>
		/// <param name="bPDOAssign">PDOAssing was active.</param>
		/// <param name="bPDOConfig">PDOConfig was active.</param>
		/// <returns>
		///   <c>true</c> if all PDO items have to be saved; otherwise, <c>false</c>.
		/// </returns>
		internal static bool CheckSaveAllPdoItems(IConnector con, out bool bPDOAssign, out bool bPDOConfig)
		{
			// The return value is true only when all PDO parameters are created globally or the
			// deleted-PDOs flag parses true. A missing flag parameter gives a null value, which
			// parses as false. If the IDN address count parameter exists, both outputs are set
			// true without reading the other flags.
			bPDOAssign = false;
			bPDOConfig = false;

			bool bCreateAllPdos = EtherCATAdaption.CreateAllPdoParameters;

			bool bDeletedPdos;
			bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_ETC_DELETEDPDOS)?.Value, out bDeletedPdos);

			bool bIsModularExt = bCreateAllPdos || bDeletedPdos;
			if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
			{
				bPDOAssign = true;
				bPDOConfig = true;
				return bIsModularExt;
			}
			if (con.HostParameterSet.Contains(ETCConstants.ETC_PDOASSIGN))
			{
				bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PDOASSIGN).Value, out bPDOAssign);
			}
			if (con.HostParameterSet.Contains(ETCConstants.ETC_PDOCONFIG))
			{
				bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PDOCONFIG).Value, out bPDOConfig);
			}

			return bIsModularExt;
		}

		/// <summary>
		/// Saves all pdos.
		/// </summary>
		/// <param name="con">The connector.</param>
		/// <param name="PDOItems">The PDO items.</param>
		internal void SaveAllPdos(IConnector con, ArrayList PDOItems)
		{
			// Numbers the items per direction, deletes every stored PDO, and then re-adds only
			// items that have a sync manager, or all items when the mapping check allows it. Items
			// that are not written keep the index from the first numbering. AddPDOItem derives the
			// index again from the stored PDO count.
			try
			{
				(con.HostParameterSet as IParameterSet5)?.BeginUpdate();

				bool bMappingAvailable = CheckSaveAllPdoItems(con);

				int currentRxIndex = 0;
				int currentTxIndex = 0;

				foreach (PDOITEM item in PDOItems)
				{
					if (item.Type == PDOTYPE.RX)
					{
						item.iConfigIndex = currentRxIndex++;
					}
					else
					{
						item.iConfigIndex = currentTxIndex++;
					}
				}
				DeleteAllPdos(con, PDOItems);

				currentRxIndex = 0;
				currentTxIndex = 0;

				foreach (PDOITEM Item in PDOItems)
				{
					if (bMappingAvailable || Item.iSm >= 0)
					{
						if (Item.Type == PDOTYPE.RX)
						{
							Item.iConfigIndex = currentRxIndex++;
						}
						else
						{
							Item.iConfigIndex = currentTxIndex++;
						}
						AddPDOItem(PDOItems, Item, con);
						// Items with a sync manager get their sync manager written by the channel
						// rebuild inside AddPDOItem, so only unassigned items need it written
						// here.
						if (Item.iSm < 0)
						{
							SaveSMToConfig(Item, con);
						}
					}
				}
			}
			finally
			{
				(con.HostParameterSet as IParameterSet5)?.EndUpdate();
			}
		}

		/// <summary>
		/// Writes the item's sync manager into its PDO parameter and sets the download flags. The
		/// PDO is downloaded when any mode is active, but its entries only under the all-items mode
		/// or PDO configuration. Entry IDs here are base + index·increment + 2 + j.
		/// </summary>
		private void SaveSMToConfig(PDOITEM item, IConnector con)
		{
			if (con == null)
			{
				return;
			}

			bool bMappingAvailable, bPDOAssign, bPDOConfig;

			bMappingAvailable = CheckSaveAllPdoItems(con, out bPDOAssign, out bPDOConfig);

			if (item.Type == PDOTYPE.RX)
			{
				IParameter pdoParam = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT);
				if (pdoParam == null)
				{
					return;
				}
				
				pdoParam.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();

				(pdoParam as IParameter5)?.SetDownload( (bMappingAvailable || bPDOAssign || bPDOConfig) );

				for (int j = 0; j < item.Entry.Count; j++)
				{
					(con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + 2 + j + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) as IParameter5)?.SetDownload((bMappingAvailable || bPDOConfig));
				}
			}

			if (item.Type == PDOTYPE.TX)
			{
				IParameter pdoParam = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT);
				if (pdoParam == null)
				{
					return;
				}

				pdoParam.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString();

				(pdoParam as IParameter5)?.SetDownload((bMappingAvailable || bPDOAssign || bPDOConfig));

				for (int j = 0; j < item.Entry.Count; j++)
				{
					(con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + 2 + j + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT) as IParameter5)?.SetDownload(bMappingAvailable || bPDOConfig);
				}
			}
		}

		/// <summary>
		/// Updates the excludes.
		/// </summary>
		/// <param name="item">The PDO item.</param>
		/// <param name="con">The connector.</param>
		public void UpdateExcludes(PDOITEM item, IConnector con)
		{
			// Replaces the exclude parameter of the item, at PDO ID + 1, inside the section
			// "RxPDO<n+1>" or "TxPDO<n+1>". It needs at least one exclude; AddConfigData calls it
			// only then. With several excludes the value is a UINT array literal such as "[a,b]";
			// with one it is a single UINT.
			if (con == null)
			{
				return;
			}

			IConverterToIEC deviceconvertertoIEC = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true,true, DisplayMode.Std);

			DeleteExcludes(item.Type, item.iConfigIndex, con);

			IParameter excludeParam;
			long lPdoItemId;

			string section_name;
			if (item.Type == PDOTYPE.RX)
			{
				section_name = "RxPDO";
				lPdoItemId = ETCConstants.ETC_RXPDO_ENTRIES;
			}
			else
			{
				section_name = "TxPDO";
				lPdoItemId = ETCConstants.ETC_TXPDO_ENTRIES;
			}

			IParameterSet2 paramset = con.HostParameterSet as IParameterSet2;
			IStringTable stringtable = paramset?.StringTable;

			IParameterSection2 pdoSection = SectionHelper.GetOrCreateSection(paramset, null, section_name);

			if(pdoSection == null || stringtable == null)
			{
				return;
			}

			IStringRef EmptyStringRef = stringtable.CreateStringRef("", "", "");
			IStringRef NameStringRef = stringtable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_EXCLUDE);

			
			// Example: config index 0 gives the section "RxPDO1" under "RxPDO".
			IParameterSection2 pdoitemSection = SectionHelper.GetOrCreateSection(paramset, pdoSection, section_name + (item.iConfigIndex + 1).ToString());

			if (pdoitemSection == null)
			{
				return;
			}

			LStringBuilder stExcludeValue = new LStringBuilder();
			if (item.Exclude.Count > 1)
			{
				string stArrayType = StdTypes.BuildArrayType(BaseTypes.UInt, item.Exclude.Count);

				excludeParam = paramset.AddParameter(lPdoItemId + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 1, NameStringRef,
				EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
				ChannelType.notset, stArrayType, pdoitemSection);


				stExcludeValue.Append("[");
				for (int j = 0; j < item.Exclude.Count; j++)
				{
					string st = deviceconvertertoIEC.GetInteger(item.Exclude[j], TypeClass.Unsigned);

					stExcludeValue.Append(st);

					if (item.Exclude.Count > (j + 1))
					{
						stExcludeValue.Append (",");
					}
				}

				stExcludeValue.Append("]");
			}
			else
			{
				excludeParam = paramset.AddParameter(lPdoItemId + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 1, NameStringRef,
					EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
					ChannelType.notset, StdTypes.UInt, pdoitemSection);

				stExcludeValue.Append(deviceconvertertoIEC.GetInteger(item.Exclude[0], TypeClass.Unsigned));
			}

			if (excludeParam != null)
			{
				excludeParam.Value = stExcludeValue.ToString();
			}
		}
        internal static class StdTypes
        {
            private const string PREFIX_STD = "std:";

            public const string UInt = PREFIX_STD + BaseTypes.UInt;
            public const string Array = PREFIX_STD + BaseTypes.Array;

            /// <summary>
            /// Example: BuildArrayType("UINT", 3) returns "std:ARRAY[0..2] OF UINT". A negative
            /// length throws.
            /// </summary>
            public static string BuildArrayType(string stBaseType, int nLength)
            {
                if (nLength < 0)
                {
                    throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
                }
                return string.Format("{0}[0..{1}] OF {2}", Array, nLength - 1, stBaseType);
            }
        }
        internal static class BaseTypes
        {
            public const string UInt = "UINT";
            public const string Array = "ARRAY";
        }

		/// <summary>
		/// Deletes the excludes.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="iIndex">The index.</param>
		/// <param name="con">The connector.</param>
		internal void DeleteExcludes(PDOTYPE type, int iIndex, IConnector con)
		{
			// Removes the exclude parameter at base + iIndex·increment + 1 if it exists. Nothing
			// else is touched.
			if (con == null)
			{
				return;
			}

			if ((type == PDOTYPE.RX))
			{	
				if (con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + iIndex * ETCConstants.ETX_RXPDO_INCREMENT + 1))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + iIndex * ETCConstants.ETX_RXPDO_INCREMENT + 1);
				}
			}

			if (type == PDOTYPE.TX)
			{
				if (con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + iIndex * ETCConstants.ETX_RXPDO_INCREMENT + 1))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + iIndex * ETCConstants.ETX_RXPDO_INCREMENT + 1);
				}
			}
		}

		/// <summary>
		/// Adds and updates the entries.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void AddAndUpdateEntries(ArrayList PDOItems, PDOITEM item, IConnector con, bool bUpdateModule = false, bool bCreateChannels = true)
		{
			// Writes each entry's entry and info parameters, and with bUpdateModule also the PDO
			// parameter itself. It then removes entry parameters beyond iPdoEntryCount and finally
			// rebuilds the channels when the item has a sync manager and bCreateChannels is set.
			if (con == null)
			{
				return;
			}

			IConverterToIEC deviceconvertertoIEC = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true,true, DisplayMode.Std);
			IParameter infoParam, parampdo;
			IParameterSet2 paramset = null;
			IStringTable stringtable = null;

			try
			{
				paramset = (IParameterSet2)con.HostParameterSet;
				stringtable = paramset.StringTable;
			}
			catch
			{

			}

			string sSection;
			if ((item.Type == PDOTYPE.RX))
			{
				sSection = "RxPDO";
			}
			else
			{
				sSection = "TxPDO";
			}

			var pdoSection = SectionHelper.GetOrCreateSection(paramset, null, sSection);
			IParameterSection2 pdoitemSection = null;

			if (pdoSection != null)
			{

				pdoitemSection = SectionHelper.GetOrCreateSection(paramset, pdoSection, sSection + (item.iConfigIndex + 1).ToString());

				if (pdoitemSection != null)
				{
					int iTotalOffset = 0;
					// Only entries present in Entry are written. The offset advances for each of
					// them, even when its section cannot be created.
					for (int j = 0; j < item.iPdoEntryCount; j++)
					{
						if (j < item.Entry.Count)
						{
							PDOITEMENTRY entry = item.Entry[j];

							string ecName = entry.sName;
							if (ecName == null || ecName == "")
							{
								ecName = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
							}

							IParameterSection2 pdoentrysection = SectionHelper.GetOrCreateSection(paramset, pdoitemSection, ecName);

							if (pdoentrysection != null)
							{
								IStringRef EmptyStringRef = stringtable.CreateStringRef("", "", "");
								IStringRef NameStringRef = stringtable.CreateStringRef("", "", ecName);

								// Same skip rule as in AddData, so the IDs written here are the
								// IDs read at load.
								if ((iTotalOffset & 0xFFFF) == 0xFE)
								{
									//to avoid odd bitoffset
									iTotalOffset = (iTotalOffset & 0xFFFF00) + 0x010000;
								}

								long lEntryId, lInfoEntryId;
								if ((item.Type == PDOTYPE.RX))
								{
									lEntryId = ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iTotalOffset;
									lInfoEntryId = ETCConstants.ETC_RXPDO_INFOENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iTotalOffset;
								}
								else
								{
									lEntryId = ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iTotalOffset;
									lInfoEntryId = ETCConstants.ETC_TXPDO_INFOENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iTotalOffset;
								}

								parampdo = null;

								if (con.HostParameterSet.Contains(lEntryId))
								{
									parampdo = con.HostParameterSet.GetParameter(lEntryId);

									// An existing parameter with a different visible name is
									// replaced, because its name is fixed at creation.
									if (parampdo.VisibleName != ecName)
									{
										con.HostParameterSet.RemoveParameter(lEntryId);
										parampdo = null;
									}
								}


								if (parampdo == null)
								{

									parampdo = paramset.AddParameter(lEntryId, NameStringRef,
																	EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
																   ChannelType.notset, @"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_ENTRY, pdoentrysection);

								}

								infoParam = null;

								if (con.HostParameterSet.Contains(lInfoEntryId))
								{
									infoParam = con.HostParameterSet.GetParameter(lInfoEntryId);

									if (infoParam.VisibleName != ecName)
									{
										con.HostParameterSet.RemoveParameter(lInfoEntryId);
										infoParam = null;
									}
								}


								if (infoParam == null)
								{

									infoParam = paramset.AddParameter(lInfoEntryId, NameStringRef,
																	EmptyStringRef, AccessRight.none, AccessRight.readonlyaccess,
																   ChannelType.notset, @"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_INFO, pdoentrysection);
									// Info parameters are not downloaded.
									if (infoParam is IParameter4) // is problematic on marshaling 2:1
									{
										(infoParam as IParameter4).SetDownload(false);
									}

								}

								if (parampdo != null)
								{
									// add index...
									String stValue;
									// When updating a module, the index without slot is written
									// when it is non-zero; otherwise the index is written.
									if (bUpdateModule && entry.uiIndexWithoutSlot != 0)
									{
										stValue = deviceconvertertoIEC.GetInteger(entry.uiIndexWithoutSlot, TypeClass.Unsigned);
									}
									else
									{
										stValue = deviceconvertertoIEC.GetInteger(entry.uiIndex, TypeClass.Unsigned);
									}

									parampdo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_INDEX].Value = stValue;
									parampdo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX].Value = entry.usSubIndex.ToString();
									parampdo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_SIZE].Value = entry.uiSize.ToString();
									parampdo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_OFFSET].Value = entry.uiOffs.ToString();
									if (parampdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
									{
										parampdo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value = entry.bDependOnSlot.ToString();
									}
									if (parampdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
									{
										parampdo.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value = entry.bDependOnSlotGroup.ToString();
									}
								}
								if (infoParam != null)
								{
									// Name and data type are written in single quotes, which
									// AddData strips on load.
									infoParam.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_NAME].Value = "'" + entry.sName + "'";
									infoParam.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE].Value = "'" + entry.sDataType + "'";
									infoParam.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT].Value = "''";
									infoParam.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_COMMENT].Value = "''";
								}
							}

							iTotalOffset++;
						}
					}
				}

			}


			// Makes sure the PDO parameter exists, except for alignment items, and refreshes its
			// data. bRecursion is true so AddConfigData does not call back into this method.
			if (bUpdateModule)
			{

				IParameter rxtxpdo = null;
				if ((item.Type == PDOTYPE.RX))
				{
					rxtxpdo = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT);
					if (rxtxpdo == null && !item.bIsAlignment)
					{

						try
						{
							IStringRef EmptyStringRef = stringtable.CreateStringRef("", "", "");
							IStringRef NameStringRef = stringtable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);

							rxtxpdo = paramset.AddParameter(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT, NameStringRef,
															EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
														   ChannelType.notset, @"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, pdoitemSection);
						}
						catch
						{

						}

					}

				}

				if (item.Type == PDOTYPE.TX)
				{
					rxtxpdo = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT);
					if (rxtxpdo == null && !item.bIsAlignment)
					{

						try
						{
							IStringRef EmptyStringRef = stringtable.CreateStringRef("", "", "");
							IStringRef NameStringRef = stringtable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);

							rxtxpdo = paramset.AddParameter(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT, NameStringRef,
															EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
														   ChannelType.notset, @"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, pdoitemSection);

						}
						catch
						{

						}

					}

				}

				if (rxtxpdo != null)
				{
					AddConfigData(rxtxpdo, PDOItems, item, con, true, bCreateChannels, true);
				}
			}


			// Removes entry and info parameters past iPdoEntryCount, stopping at the first missing
			// ID. These IDs use + 2 + iLoop without the offset skip.
			int iLoop = item.iPdoEntryCount;

			if ((item.Type == PDOTYPE.RX))
			{

				iLoop = item.iPdoEntryCount;
				while (con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop);
					iLoop++;
				}
				iLoop = item.iPdoEntryCount;
				while (con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_INFOENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_INFOENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop);
					iLoop++;
				}
			}

			if (item.Type == PDOTYPE.TX )
			{
				iLoop = item.iPdoEntryCount;
				while (con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop);
					iLoop++;
				}
				iLoop = item.iPdoEntryCount;
				while (con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_INFOENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop))
				{
					con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_INFOENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + iLoop);
					iLoop++;
				}
			}

			// The channel rebuild runs inside this update bracket, and SaveMappingToConfig opens a
			// nested one.
			if (item.iSm > -1 && bCreateChannels)
			{
				try
				{
					(con.HostParameterSet as IParameterSet5).BeginUpdate();


					SaveMappingToConfig(PDOItems, item, con);
				}
				finally
				{
					(con.HostParameterSet as IParameterSet5).EndUpdate();
				}
			}
		}

		/// <summary>
		/// Deletes all entries.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void DeleteAllEntries(ArrayList PDOItems, PDOITEM item, IConnector con, bool bClearEntryList = true)
		{
			// Removes the entry and info parameters of the item. Unless bClearEntryList is false,
			// it also empties the item's entry list and sets its count to 0. Channels are then
			// rebuilt when the item has a sync manager.
			if (con == null)
			{
				return;
			}

			if ((item.Type == PDOTYPE.RX))
			{
				DeleteAllEntriesInner(item, con, (int)ETCConstants.ETC_RXPDO_ENTRIES, (int)ETCConstants.ETC_RXPDO_INFOENTRIES);
			}

			if (item.Type == PDOTYPE.TX)
			{
				DeleteAllEntriesInner(item, con, (int)ETCConstants.ETC_TXPDO_ENTRIES, (int)ETCConstants.ETC_TXPDO_INFOENTRIES);
			}
			// Passing false keeps the in-memory entries so the item can be written again later, as
			// the delete-and-readd paths do.
			if (bClearEntryList)
			{
				item.Entry.Clear();
				item.iPdoEntryCount = 0;
			}

			if (item.iSm > -1)
			{
				SaveMappingToConfig(PDOItems, item, con);
			}
		}

		/// <summary>
		/// Removes IDs base + index·increment + 2 + i for i below iPdoEntryCount where present;
		/// these IDs use no offset skip.
		/// </summary>
		internal void DeleteAllEntriesInner(PDOITEM item, IConnector con, int uiEntries, int uiInfoEntries)
		{
			for (int i = 0; i < item.iPdoEntryCount; i++)
			{
				if (con.HostParameterSet.Contains(uiEntries + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + i))
					con.HostParameterSet.RemoveParameter(uiEntries + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + i);
			}
			for (int i = 0; i < item.iPdoEntryCount; i++)
			{
				if (con.HostParameterSet.Contains(uiInfoEntries + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + i))
					con.HostParameterSet.RemoveParameter(uiInfoEntries + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT + 2 + i);
			}
		}

		/// <summary>
		/// Adds the config data.
		/// </summary>
		/// <param name="rxtxpdo">The rxtxpdo.</param>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void AddConfigData(IParameter rxtxpdo, ArrayList PDOItems, PDOITEM item, IConnector con, bool bUpdateModule = false, bool bCreateChannels = true, bool bRecursion = false)
		{
			// Writes the PDO-level values into rxtxpdo and updates the exclude parameter. Unless
			// bRecursion is set, it continues with the entries and channels through
			// AddAndUpdateEntries.
			if (con == null)
			{
				return;
			}
			IConverterToIEC deviceconvertertoIEC = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true,true, DisplayMode.Std);
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES].Value = item.Exclude.Count.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES].Value = item.iPdoEntryCount.ToString();

			String st;

			// With bUpdateModule, the index without slot is stored when it is positive.
			if(bUpdateModule && item.uiIndexWithoutSlot > 0 )
			{
				st = deviceconvertertoIEC.GetInteger(item.uiIndexWithoutSlot, TypeClass.Unsigned);
			}
			else
			{
				st = deviceconvertertoIEC.GetInteger(item.uiIndex, TypeClass.Unsigned);
			}

			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_INDEX].Value = st;

			// A non-empty module GUID is stored as the description of the index sub element, where
			// AddData reads it back.
			if( item.moduleGuid != Guid.Empty)
			{
				string stGuid = item.moduleGuid.ToString();
				StoreComment(con.HostParameterSet as IParameterSet2, rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_INDEX], stGuid);
			}

			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_NAME].Value = "'" + item.sName + "'";
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_FIXED].Value = item.bFixed.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_MANDATORY].Value = item.bMandatory.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_VIRTUAL].Value = item.bVirtual.ToString();
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value = item.iSm.ToString(); 
			rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_SU].Value = item.iSyncUnit.ToString();

			if (rxtxpdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT))
			{
				rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT].Value = item.bDependOnSlot.ToString();
			}
			if (rxtxpdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP))
			{
				rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP].Value = item.bDependOnSlotGroup.ToString();
			}

			// The flag is written only when it was present at load.
			if (rxtxpdo.SubElements.Contains(ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE) && item.bOverwrittenByModuleDefined)
			{
				rxtxpdo.SubElements[ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE].Value = item.bOverwrittenByModule.ToString();
			}
			// Excludes are written when the item has any; otherwise a stale exclude parameter is
			// removed.
			if (item.Exclude.Count > 0)
			{
				UpdateExcludes(item, con);
			}
			else
			{
				DeleteExcludes(item.Type, item.iConfigIndex, con);
			}

			if (!bRecursion)
			{
				AddAndUpdateEntries(PDOItems, item, con, bUpdateModule, bCreateChannels);
			}
		}

		/// <summary>
		/// Adds the PDO item.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void AddPDOItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Appends item after the stored PDOs of its direction: its config index becomes the
			// stored count. The sections "RxPDO" or "TxPDO" and "<name><n+1>" are created, the PDO
			// parameter is created or reused, the count is incremented, and all data is written
			// through AddConfigData.
			if (con == null)
			{
				return;
			}

			IParameter rxtxpdo = null;
			IParameterSet2 paramset = con.HostParameterSet as IParameterSet2;

			if (paramset == null)
			{
				return;
			}

			String sSection;

			int iNoRXPDO = 0;
			if (paramset.Contains(ETCConstants.ETC_NORXPDO))
			{
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out iNoRXPDO);
			}
			int iNoTXPDO = 0;
			if (paramset.Contains(ETCConstants.ETC_NOTXPDO))
			{
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out iNoTXPDO);
			}


			if (item.Type == PDOTYPE.RX)
			{
				sSection = "RxPDO";
				item.iConfigIndex = iNoRXPDO;
			}
			else
			{
				sSection = "TxPDO";
				item.iConfigIndex = iNoTXPDO;
			}

			IParameterSection2 pdoSection = SectionHelper.GetOrCreateSection(paramset, null, sSection);
			if (pdoSection == null)
			{
				return;
			}

			IParameterSection2 pdoitemSection = SectionHelper.GetOrCreateSection(paramset, pdoSection, sSection + (item.iConfigIndex + 1).ToString());
			if (pdoitemSection == null)
			{
				return;
			}


			if (item.Type == PDOTYPE.RX)
			{
				rxtxpdo = AddRxPDOItem(item, con, paramset, ref iNoRXPDO, pdoitemSection);
			}

			if (item.Type == PDOTYPE.TX)
			{
				rxtxpdo = AddTxPDOItem(item, con, paramset, ref iNoTXPDO, pdoitemSection);
			}

			if (rxtxpdo != null)
			{
				AddConfigData(rxtxpdo, PDOItems, item, con, bRecursion: false);
			}

		}

		/// <summary>
		/// Creates or reuses the TX PDO parameter at the stored count. If creation throws, an error
		/// message is posted for the device and null is returned. Without a meta object the method
		/// continues with a null parameter and still advances the count.
		/// </summary>
		private static IParameter AddTxPDOItem(PDOITEM item, IConnector con, IParameterSet2 paramset, ref int iNumberofTXPDO, IParameterSection2 pdosection)
		{
			IParameter rxtxpdo = null;

			IStringRef EmptyStringRef = paramset.StringTable.CreateStringRef("", "", "");
			IStringRef NameStringRef = paramset.StringTable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);

			if (!con.HostParameterSet.Contains(ETCConstants.ETC_TXPDO_ENTRIES + iNumberofTXPDO * ETCConstants.ETX_RXPDO_INCREMENT))
			{
				try
				{
					rxtxpdo = paramset.AddParameter(ETCConstants.ETC_TXPDO_ENTRIES + iNumberofTXPDO * ETCConstants.ETX_RXPDO_INCREMENT, NameStringRef,
													EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
												   ChannelType.notset, @"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, pdosection);
				}
				catch
				{
					IMetaObject metaObjectParent = (con.GetDeviceObject() as IObject)?.MetaObject;
					if (metaObjectParent != null)
					{
						EtherCATMessage newMsg = new EtherCATMessage(metaObjectParent.Name + " : " + Strings.ErrorDevDescMissing, Severity.Error,
															 metaObjectParent.ObjectGuid, 0);
						APEnvironment.MessageStorage.AddMessage(
							EtherCATMessageCategory.Instance,
							newMsg);
						return null;
					}
				}
			}
			else
			{
				rxtxpdo = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + iNumberofTXPDO * ETCConstants.ETX_RXPDO_INCREMENT);
			}

			item.iConfigIndex = iNumberofTXPDO;
			iNumberofTXPDO++;

			// The new count is stored only when the count parameter exists.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
			{
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = iNumberofTXPDO.ToString();
			}

			return rxtxpdo;
		}

		/// <summary>
		/// RX counterpart of AddTxPDOItem, using the RX base ID and count parameter.
		/// </summary>
		private static IParameter AddRxPDOItem(PDOITEM item, IConnector con, IParameterSet2 paramset, ref int iNumberofRXPDO, IParameterSection2 pdosection)
		{
			IParameter rxtxpdo = null;

			IStringRef EmptyStringRef = paramset.StringTable.CreateStringRef("", "", "");
			IStringRef NameStringRef = paramset.StringTable.CreateStringRef("", "", ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);

			if (!con.HostParameterSet.Contains(ETCConstants.ETC_RXPDO_ENTRIES + iNumberofRXPDO * ETCConstants.ETX_RXPDO_INCREMENT))
			{
				try
				{
					rxtxpdo = paramset.AddParameter(ETCConstants.ETC_RXPDO_ENTRIES + iNumberofRXPDO * ETCConstants.ETX_RXPDO_INCREMENT, NameStringRef,
													EmptyStringRef, AccessRight.readonlyaccess, AccessRight.readonlyaccess,
												   ChannelType.notset, @"localTypes:" + ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, pdosection);
				}
				catch
				{
					IMetaObject metaObjectParent = (con.GetDeviceObject() as IObject)?.MetaObject;
					if (metaObjectParent != null)
					{
						EtherCATMessage newMsg = new EtherCATMessage(metaObjectParent.Name + " : " + Strings.ErrorDevDescMissing, Severity.Error,
															 metaObjectParent.ObjectGuid, 0);
						APEnvironment.MessageStorage.AddMessage(
							EtherCATMessageCategory.Instance,
							newMsg);
						return null;
					}
				}
			}
			else
			{
				rxtxpdo = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + iNumberofRXPDO * ETCConstants.ETX_RXPDO_INCREMENT);
			}

			item.iConfigIndex = iNumberofRXPDO;
			iNumberofRXPDO++;

			if (con.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
			{
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = iNumberofRXPDO.ToString();
			}

			return rxtxpdo;
		}

		/// <summary>
		/// Edits the PDO item.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void EditPDOItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Rewrites the existing PDO parameter at the item's config index. Nothing happens if
			// that parameter is missing.
			if (con == null)
			{
				return;
			}

			IParameter rxtxpdo = null;

			if (item.Type == PDOTYPE.RX)
			{
				rxtxpdo = con.HostParameterSet.GetParameter(ETCConstants.ETC_RXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT);
			}

			if (item.Type == PDOTYPE.TX)
			{
				rxtxpdo = con.HostParameterSet.GetParameter(ETCConstants.ETC_TXPDO_ENTRIES + item.iConfigIndex * ETCConstants.ETX_RXPDO_INCREMENT);
			}

			if (rxtxpdo != null)
			{
				AddConfigData(rxtxpdo, PDOItems, item, con);
			}
		}

		/// <summary>
		/// Deletes all pdos.
		/// </summary>
		/// <param name="con">The connector.</param>
		/// <param name="PDOItems">The PDO items.</param>
		public void DeleteAllPdos(IConnector con, ArrayList PDOItems)
		{
			// Works on new PDOITEM objects filled by Clone and numbered per direction, so the
			// caller's items keep their indexes.
			if (con == null)
			{
				return;
			}

			ArrayList pdoList = new ArrayList();
			int currentRxIndex = 0;
			int currentTxIndex = 0;

			foreach (PDOITEM item in PDOItems)
			{
				PDOITEM pdoItem = new PDOITEM();
				pdoItem.Clone(item);
				if ((pdoItem.Type == PDOTYPE.RX))
				{
					pdoItem.iConfigIndex = currentRxIndex++;
				}
				else
				{
					pdoItem.iConfigIndex = currentTxIndex++;
				}
				pdoList.Add(pdoItem);

			}

			// Each call removes the PDO parameters 0 up to the stored count and then stores count
			// − 1, so repeated calls cover fewer indexes. Example: count 3 gives passes over 0–2,
			// then 0–1, then 0. Both counts are set to 0 at the end.
			foreach (PDOITEM item in pdoList)
			{
				if ((item.Type == PDOTYPE.RX))
				{
					DeleteRxPdos(con, item);
				}

				if (item.Type == PDOTYPE.TX)
				{
					DeleteTxPdos(con, item);
				}
			}

			if (con.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
			{
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = "0";
			}

			if (con.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
			{
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = "0";
			}
		}


		/// <summary>
		/// Removes every stored TX PDO parameter, its excludes and the entries of pdoItem. It then
		/// removes input channels 0 through the stored input count and sets that count to 0.
		/// DeleteAllEntries gets an empty list, so any channel rebuild it triggers finds no items.
		/// </summary>
		private void DeleteTxPdos(IConnector con, PDOITEM pdoItem)
		{
			int iNoTXPDO = 0;
			if (con.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
			{
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out iNoTXPDO);
			}

			for (int j = 0; j < iNoTXPDO; j++)
			{
				con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + j * ETCConstants.ETX_RXPDO_INCREMENT);
				DeleteExcludes(pdoItem.Type, j, con);
				if (pdoItem.iPdoEntryCount > 0)
				{
					DeleteAllEntries(new ArrayList(), pdoItem, con, true);
				}
			}

			if (iNoTXPDO > 0)
			{
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = (iNoTXPDO - 1).ToString();
			}

			if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
			{
				int iNumberofTXPDO = 0;
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out iNumberofTXPDO);
		
				for (int i = 0; i <= iNumberofTXPDO; i++)
				{
					if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1))
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_INP + i + 1);
				}
				con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value = "0";
			}
		}

		/// <summary>
		/// RX counterpart of DeleteTxPdos, clearing output channels and the output count.
		/// </summary>
		private void DeleteRxPdos(IConnector con, PDOITEM pdoItem)
		{
			int iNoRXPDO = 0;
			if (con.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
			{
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out iNoRXPDO);
			}

			for (int j = 0; j < iNoRXPDO; j++)
			{
				con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + j * ETCConstants.ETX_RXPDO_INCREMENT);
				DeleteExcludes(pdoItem.Type, j, con);
				if (pdoItem.iPdoEntryCount > 0)
				{
					DeleteAllEntries(new ArrayList(), pdoItem, con, true);
				}
			}

			if (iNoRXPDO > 0)
			{
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = (iNoRXPDO - 1).ToString();
			}

			if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
			{
				int iNumberofRXPDO = 0;
				int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out iNumberofRXPDO);
		
				for (int i = 0; i <= iNumberofRXPDO; i++)
				{
					if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1))
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_OUT + i + 1);
				}
				con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value = "0";
			}
		}

		/// <summary>
		/// Deletes the PDO item.
		/// </summary>
		/// <param name="PDOItems">The PDO items.</param>
		/// <param name="item">The item.</param>
		/// <param name="con">The connector.</param>
		public void DeletePDOItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			// Dispatches on direction. The ETC_NORXPDO or ETC_NOTXPDO count parameter must exist,
			// because the helpers read it without checking.
			if (con == null)
			{
				return;
			}

			if ((item.Type == PDOTYPE.RX))
			{
				DeleteRxPdoItem(PDOItems, item, con);
			}

			if (item.Type == PDOTYPE.TX)
			{
				DeleteTxPdoItem(PDOItems, item, con);
			}
		}

		/// <summary>
		/// Deleting the last TX PDO removes it directly and decrements the count. Any other
		/// position removes all TX PDOs, resets the count to 0 and re-adds every other TX item in
		/// list order, which renumbers them. Example: count 3, delete index 1: items 0 and 2 come
		/// back as 0 and 1.
		/// </summary>
		private void DeleteTxPdoItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			int iNoTXPDO;
			int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out iNoTXPDO);
			int i = item.iConfigIndex;

			if (i + 1 == iNoTXPDO)
			{
				con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + (i * ETCConstants.ETX_RXPDO_INCREMENT));
				DeleteExcludes(item.Type, i, con);
				if (item.iPdoEntryCount > 0)
				{
					DeleteAllEntries(PDOItems, item, con, true);
				}

				iNoTXPDO--;
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = iNoTXPDO.ToString();
			}
			else
			{
				DeleteAllTxPdoItem(PDOItems, item, con, iNoTXPDO);

				int j = 0;

				con.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value = j.ToString();
				foreach (PDOITEM Item in PDOItems)
				{
					if (Item.Type == PDOTYPE.TX)
					{
						if (Item.iConfigIndex != i)
						{
							AddPDOItem(PDOItems, Item, con);
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes each stored TX PDO and its excludes. It also walks PDOItems to the next TX item
		/// and deletes that item's entry parameters while keeping its entry list, so the item can
		/// be re-added afterwards.
		/// </summary>
		private void DeleteAllTxPdoItem(ArrayList PDOItems, PDOITEM item, IConnector con, int iNumberofTXPDO)
		{
			int i;
			int iPDO = 0;
			for (i = 0; i < iNumberofTXPDO; i++)
			{
				con.HostParameterSet.RemoveParameter(ETCConstants.ETC_TXPDO_ENTRIES + (i * ETCConstants.ETX_RXPDO_INCREMENT));
				DeleteExcludes(item.Type, i, con);

				if (iPDO < PDOItems.Count)
				{
					PDOITEM tmpItem = (PDOITEM)PDOItems[iPDO];
					while (tmpItem.Type != PDOTYPE.TX && iPDO < PDOItems.Count)
					{
						iPDO++;
						if (iPDO < PDOItems.Count)
						{
							tmpItem = (PDOITEM)PDOItems[iPDO];
						}
					}
					if (tmpItem.iPdoEntryCount > 0 && tmpItem.Type == PDOTYPE.TX)
					{
						DeleteAllEntries(PDOItems, tmpItem, con, false);
						iPDO++;
					}
				}
			}
		}

		/// <summary>
		/// RX counterpart of DeleteTxPdoItem: the last PDO is removed directly, and any other is
		/// removed by clearing all RX PDOs and re-adding the rest.
		/// </summary>
		private void DeleteRxPdoItem(ArrayList PDOItems, PDOITEM item, IConnector con)
		{
			int iNoRXPDO;
			int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out iNoRXPDO);
			int i = item.iConfigIndex;

			if (i + 1 == iNoRXPDO)
			{
				con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (i * ETCConstants.ETX_RXPDO_INCREMENT));
				DeleteExcludes(item.Type, i, con);
				if (item.iPdoEntryCount > 0)
				{
					DeleteAllEntries(PDOItems, item, con, true);
				}

				iNoRXPDO--;
				con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = iNoRXPDO.ToString();
			}
			else
			{
				DeleteAllRxPdoItem(PDOItems, item, con, iNoRXPDO);

				int j = 0;

				con.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value = j.ToString();

				foreach (PDOITEM Item in PDOItems)
				{
					if (Item.Type == PDOTYPE.RX)
					{
						if (Item.iConfigIndex != i)
						{
							AddPDOItem(PDOItems, Item, con);
						}
					}
				}
			}
		}

		/// <summary>
		/// RX counterpart of DeleteAllTxPdoItem, matching stored RX PDOs to RX items in list order.
		/// </summary>
		private void DeleteAllRxPdoItem(ArrayList PDOItems, PDOITEM item, IConnector con, int iNumberofRXPDO)
		{
			int i;
			int iPDO = 0;
			for (i = 0; i < iNumberofRXPDO; i++)
			{
				con.HostParameterSet.RemoveParameter(ETCConstants.ETC_RXPDO_ENTRIES + (i * ETCConstants.ETX_RXPDO_INCREMENT));
				DeleteExcludes(item.Type, i, con);

				if (iPDO < PDOItems.Count)
				{
					PDOITEM tmpItem = (PDOITEM)PDOItems[iPDO];
					while (tmpItem.Type != PDOTYPE.RX && iPDO < PDOItems.Count)
					{
						iPDO++;
						if (iPDO < PDOItems.Count)
						{
							tmpItem = (PDOITEM)PDOItems[iPDO];
						}
					}
					if (tmpItem.iPdoEntryCount > 0 && (tmpItem.Type == PDOTYPE.RX))
					{
						DeleteAllEntries(PDOItems, tmpItem, con, false);
						iPDO++;
					}
				}
			}
		}
	}
}

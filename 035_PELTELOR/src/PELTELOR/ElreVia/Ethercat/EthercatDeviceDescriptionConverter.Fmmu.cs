/*
 * Builds the FMMU parameter section of a device description from a parsed EtherCAT device.
 * CreateFMMU declares an FMMU struct type and adds a count parameter. It then sorts the sync
 * managers into output and input lists and, for each FMMU entry, picks a matching sync manager and
 * adds FMMU struct parameters with consecutive ids. Mapped lengths come from SumPdoEntrySizes when
 * the FMMU names an Sm or Su. Otherwise they come from CalcFmmuLength, which falls back to
 * CalcFmmuFromPdo for sync managers without a default size, or from the device's default bit
 * sizes.
 */
using System;
using System.Collections;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
	{
		/// <summary>
		/// On return stSm and stSu hold the last FMMU's Sm and Su strings, or empty when the device
		/// has no FMMU entries; iSmOutputs and iSmInputs count the sync managers whose type ends
		/// with OUTPUTS or INPUTS.
		/// </summary>
		internal void CreateFMMU(IBuilder3 builder, IBuilderConnector2 connector, IBuilderParameterSection Generalsection, ETCDevice dev, out string stSm, out string stSu, out int iSmOutputs, out int iSmInputs)
		{
			stSm = string.Empty;
			stSu = string.Empty;
			iSmOutputs = 0;
			iSmInputs = 0;

			// These string refs are created once and reused by every struct component and every
			// FMMU parameter added below.
			IBuilderStringRef sectionName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_FMMU, ETCConstants.ETC_PARAMETERSECTION_FMMU);
			IBuilderParameterSection fmmuSection = connector.AddParameterSection(sectionName);
			IBuilderStringRef fmmuName = builder.AddStringRef(ETCConstants.LANG_E, "FMMU", "FMMU ");
			IBuilderStringRef globStartAdrName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, ETCConstants.ETC_NAME_MMU_GLOBSTARTADR);
			IBuilderStringRef lengthName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_LENGTH, ETCConstants.ETC_NAME_MMU_LENGTH);
			IBuilderStringRef startBitName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_STARTBIT, ETCConstants.ETC_NAME_MMU_STARTBIT);
			IBuilderStringRef endBitName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_ENDBIT, ETCConstants.ETC_NAME_MMU_ENDBIT);
			IBuilderStringRef physStartAdrName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, ETCConstants.ETC_NAME_MMU_PHYSSTARTADR);
			IBuilderStringRef logicalStartBitName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, ETCConstants.ETC_NAME_MMU_LOGICALSTARTBIT);
			IBuilderStringRef accessName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_ACCESS, ETCConstants.ETC_NAME_MMU_ACCESS);
			IBuilderStringRef flagsName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MMU_FLAGS, ETCConstants.ETC_NAME_MMU_FLAGS);

			// Element values added later with AddElementValue use these eight component names, so
			// the two lists must stay in step.
			IBuilderStructType fmmuStruct = builder.AddStructType("FMMU");
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, PREFIX_STD_DWORD, (IBuilderValueType)null, globStartAdrName).SetDescription(globStartAdrName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_LENGTH, PREFIX_STD_UINT, (IBuilderValueType)null, lengthName).SetDescription(lengthName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, PREFIX_STD_BYTE, (IBuilderValueType)null, startBitName).SetDescription(startBitName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, PREFIX_STD_BYTE, (IBuilderValueType)null, endBitName).SetDescription(endBitName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, PREFIX_STD_UINT, (IBuilderValueType)null, physStartAdrName).SetDescription(physStartAdrName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, PREFIX_STD_BYTE, (IBuilderValueType)null, logicalStartBitName).SetDescription(logicalStartBitName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_ACCESS, PREFIX_STD_BYTE, (IBuilderValueType)null, accessName).SetDescription(accessName);
			fmmuStruct.AddComponent(ETCConstants.ETC_PARAMETER_MMU_FLAGS, PREFIX_STD_DWORD, (IBuilderValueType)null, flagsName).SetDescription(flagsName);

			// paramId is incremented before each FMMU parameter, so FMMU parameters take the ids
			// that follow the count parameter in the order they are emitted, with no gaps for
			// FMMUs that emit nothing.
			uint paramId = ETCConstants.ETC_FMMUPARAADR;
			IBuilderStringRef fmmuCountName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_FMMUPARAADR, ETCConstants.ETC_NAME_FMMUPARAADR);
			IBuilderValueType valueType = builder.CreateValueType(PREFIX_STD_DWORD);
			// The default is the FMMU count declared by the device, not the number of FMMU
			// parameters actually emitted below.
			valueType.SetDefaultValue(dev.nNumberofFMMUs.ToString());
			IBuilderParameter fmmuCountParam = fmmuSection.AddParameter((int)ETCConstants.ETC_FMMUPARAADR, PREFIX_STD_DWORD, fmmuCountName, valueType);
			fmmuCountParam.SetAttributeDownload(true);
			fmmuCountParam.SetDescription(fmmuCountName);

			LList<ETCSM> inputSms = new LList<ETCSM>();
			LList<ETCSM> outputSms = new LList<ETCSM>();
			// Classification ignores case and looks only at the suffix, so a type such as
			// DynamicOutputs also counts as an output; these counts steer both matching and length
			// calculation.
			foreach (ETCSM sm in dev.sm)
			{
				if (sm.sType.ToUpperInvariant().EndsWith("OUTPUTS"))
				{
					outputSms.Add(sm);
					iSmOutputs++;
				}
				if (sm.sType.ToUpperInvariant().EndsWith("INPUTS"))
				{
					inputSms.Add(sm);
					iSmInputs++;
				}
			}

			foreach (ETCFMMU fmmu in dev.fmmu)
			{
				ETCSM matchingSm = null;
				// Reset on each pass so that an Sm or Su given on one FMMU does not carry over to
				// the next.
				stSm = string.Empty;
				stSu = string.Empty;
				if (!string.IsNullOrEmpty(fmmu.sSm))
					stSm = fmmu.sSm;
				if (!string.IsNullOrEmpty(fmmu.sSu))
					stSu = fmmu.sSu;

				// smIndex is the position in dev.sm; it is compared as a decimal string with
				// fmmu.sSm and with PDO entry sDefault values.
				int smIndex = 0;
				foreach (ETCSM sm in dev.sm)
				{
					// Stays false unless one of the rules below sets it; a type string shorter
					// than two characters can only match on the whole type.
					bool matches = false;
					if (!string.IsNullOrEmpty(fmmu.sType))
					{
						// An SM is a candidate when its type equals the FMMU type ignoring case,
						// or when their first two letters agree and the SM type does not start
						// with DYNAMIC. For example, an FMMU of type Outputs reaches
						// DynamicOutputs only through exact equality.
						if (sm.sType.ToUpperInvariant() == fmmu.sType.ToUpperInvariant()
							|| sm.sType.Length >= 2 && fmmu.sType.Length >= 2 && sm.sType.ToUpperInvariant().Substring(0, 2) == fmmu.sType.ToUpperInvariant().Substring(0, 2) && !sm.sType.ToUpperInvariant().StartsWith("DYNAMIC"))
						{
							// The next branches cover three cases: Su given without Sm, where PDO
							// assignments decide; neither given, where any candidate matches; and
							// Sm given, where the SM index must equal it.
							if (string.IsNullOrEmpty(stSm))
							{
								if (!string.IsNullOrEmpty(stSu))
								{
									int controlByte;
									// The hex control byte parses to 0 on failure; its 0x04 bit
									// chooses whether the rxpdo or the txpdo list is searched.
									int.TryParse(sm.sControlByte, NumberStyles.HexNumber, null, out controlByte);
									if ((controlByte & 4) != 0)
									{
										foreach (RXTXPDO pdo in dev.rxpdo)
										{
											foreach (XMLPDOENTRY entry in pdo.Entry)
											{
												// A match needs an entry with this Su whose sDefault
												// names this SM index. When the searched PDO list is
												// empty, the type match alone is enough.
												if (entry.sSU == stSu && entry.sDefault == smIndex.ToString())
													matches = true;
											}
										}
										if (!matches && dev.rxpdo.Count == 0)
											matches = true;
									}
									else
									{
										foreach (RXTXPDO pdo in dev.txpdo)
										{
											foreach (XMLPDOENTRY entry in pdo.Entry)
											{
												if (entry.sSU == stSu && entry.sDefault == smIndex.ToString())
													matches = true;
											}
										}
										if (!matches && dev.txpdo.Count == 0)
											matches = true;
									}
								}
								else
								{
									// With several FMMUs and several SMs of that direction, a
									// preselection scans dev.sm from the FMMU's own position for
									// an exact type match. For example, FMMU 1 Outputs with SMs
									// MBoxOut, MBoxIn, Outputs, Inputs scans positions 1 and 2 and
									// picks SM 2.
									if (dev.fmmu.Count > 1)
									{
										if (iSmOutputs > 1 && (fmmu.sType.ToUpperInvariant().EndsWith("OUTPUTS") || fmmu.sType.ToUpperInvariant().StartsWith("OUT"))
											|| iSmInputs > 1 && (fmmu.sType.ToUpperInvariant().EndsWith("INPUTS") || fmmu.sType.ToUpperInvariant().StartsWith("IN")))
										{
											for (int index = dev.fmmu.IndexOf(fmmu); index >= 0 && index < dev.sm.Count; index++)
											{
												if (fmmu.sType.Equals((dev.sm[index] as ETCSM).sType, StringComparison.CurrentCultureIgnoreCase))
												{
													matchingSm = dev.sm[index] as ETCSM;
													break;
												}
											}
										}
									}
									matches = true;
								}
							}
							else if (stSm == smIndex.ToString())
							{
								matches = true;
							}
						}
					}

					if (matches)
					{
						// Among several matching SMs, the one with the lower hex start address
						// wins. For example, a pick at 0x1100 is replaced by a candidate at
						// 0x1000, while equal addresses keep the earlier pick.
						if (matchingSm != null)
						{
							int currentAddress;
							int.TryParse(matchingSm.sStartAddress, NumberStyles.HexNumber, null, out currentAddress);
							int candidateAddress;
							int.TryParse(sm.sStartAddress, NumberStyles.HexNumber, null, out candidateAddress);
							if (currentAddress > candidateAddress)
								matchingSm = sm;
						}
						else
						{
							matchingSm = sm;
						}
					}
					// This increments for every SM, matched or not, so it stays equal to the SM's
					// position in dev.sm.
					smIndex++;
				}

				// With the mailbox-state flag, an MBOXSTATE FMMU gets an entry with fixed values,
				// independent of any matched SM.
				if (dev.bhasMailboxState && fmmu.sType.ToUpperInvariant() == "MBOXSTATE")
				{
					paramId++;
					valueType = builder.CreateValueType("FMMU");
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(524288));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(1));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString(1));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, Convert.ToString(0));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, Convert.ToString(0));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, Convert.ToString(2061));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, Convert.ToString(0));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS, Convert.ToString(1));
					fmmuSection.AddParameter((int)paramId, "FMMU", fmmuName, valueType);
				}

				// SMs whose type is none of the listed mailbox or process-data types get a
				// byte-granular entry whose length is the SM's sDefaultSize string as given.
				if (matchingSm != null
					&& matchingSm.sType.ToUpperInvariant() != "MBOXSTATE"
					&& matchingSm.sType.ToUpperInvariant() != "OUTPUTS"
					&& matchingSm.sType.ToUpperInvariant() != "INPUTS"
					&& matchingSm.sType.ToUpperInvariant() != "DYNAMICOUTPUTS"
					&& matchingSm.sType.ToUpperInvariant() != "DYNAMICINPUTS"
					&& matchingSm.sType.ToUpperInvariant() != "MBOXIN"
					&& matchingSm.sType.ToUpperInvariant() != "MBOXOUT")
				{
					paramId++;
					valueType = builder.CreateValueType("FMMU");
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(0));
					byte controlByte = 0;
					byte.TryParse(matchingSm.sControlByte, NumberStyles.HexNumber, null, out controlByte);
					// Access is 1 when control byte bits 0x0C are both clear, otherwise 2; an
					// unparsable control byte counts as 0.
					if ((controlByte & 12) == 0)
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(1));
					else
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(2));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, matchingSm.sDefaultSize);
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, Convert.ToString(0));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, Convert.ToString(7));
					int startAddress;
					int.TryParse(matchingSm.sStartAddress, NumberStyles.HexNumber, null, out startAddress);
					// The hex start address is stored in decimal; for example, "1800" becomes
					// "6144", and an unparsable value becomes 0.
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, Convert.ToString(startAddress));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, Convert.ToString(0));
					valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS, Convert.ToString(1));
					fmmuSection.AddParameter((int)paramId, "FMMU", fmmuName, valueType);
				}

				if (matchingSm != null)
				{
					if (matchingSm.sStartAddress != null && matchingSm.sType.ToUpperInvariant().EndsWith("OUTPUTS") || matchingSm.sType.ToUpperInvariant().EndsWith("INPUTS"))
					{
						paramId++;
						valueType = builder.CreateValueType("FMMU");
						// matchingSm refers to the same object held in dev.sm, so the OpOnly flag
						// stays set on the device's SM after this method.
						if (fmmu.bOpOnly)
							matchingSm.bOpOnly = true;

						int bitLength = 0;
						if (matchingSm.sType.ToUpperInvariant().EndsWith("OUTPUTS"))
						{
							valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(33554432));
							valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(2));
							// An explicit Sm or Su sums the matching PDO entries. Otherwise
							// several SMs of this direction use CalcFmmuLength, and a single SM
							// uses the device default bit size.
							if (!string.IsNullOrEmpty(stSm) || !string.IsNullOrEmpty(stSu))
								bitLength += SumPdoEntrySizes(dev.rxpdo, stSm, stSu);
							else if (outputSms.Count > 1)
								bitLength = CalcFmmuLength(dev, dev.rxpdo, matchingSm, outputSms);
							else
								bitLength = (int)dev.uidefaultOutputBitsize;
							// Bits are rounded up to whole bytes: 12 bits give (12+7)/8 = 2, and 0
							// bits give 0.
							valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString((bitLength + 7) / 8));
						}
						else
						{
							valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR, Convert.ToString(16777216));
							valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ACCESS, Convert.ToString(1));
							if (!string.IsNullOrEmpty(stSm) || !string.IsNullOrEmpty(stSu))
								bitLength += SumPdoEntrySizes(dev.txpdo, stSm, stSu);
							else if (inputSms.Count > 1)
								bitLength = CalcFmmuLength(dev, dev.txpdo, matchingSm, inputSms);
							else
								bitLength = (int)dev.uidefaultInputBitsize;
							valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LENGTH, Convert.ToString((bitLength + 7) / 8));
						}

						int physStartAddress;
						int.TryParse(matchingSm.sStartAddress, NumberStyles.HexNumber, null, out physStartAddress);
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_STARTBIT, Convert.ToString(0));
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_ENDBIT, Convert.ToString(7));
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR, Convert.ToString(physStartAddress));
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT, Convert.ToString(0));
						// Flags are 1 only when some bits are mapped; an entry with zero length is
						// still emitted, with flags 0.
						valueType.AddElementValue(ETCConstants.ETC_PARAMETER_MMU_FLAGS, Convert.ToString(bitLength > 0 ? 1 : 0));
						fmmuSection.AddParameter((int)paramId, "FMMU", fmmuName, valueType);
					}
				}
			}

			// The parameter is only added when the flag is true, so its default is always "TRUE".
			// It is readable offline and is not downloaded.
			if (dev.xSeparateSu)
			{
				IBuilderStringRef separateSuName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SEPARATESU, ETCConstants.ETC_NAME_SEPARATESU);
				valueType = builder.CreateValueType(PREFIX_STD_BOOL);
				valueType.SetDefaultValue(Convert.ToString(dev.xSeparateSu).ToUpperInvariant());
				IBuilderParameter separateSuParam = Generalsection.AddParameter((int)ETCConstants.ETC_SEPARATESU, PREFIX_STD_BOOL, separateSuName, valueType);
				separateSuParam.SetAttributeOfflineAccess(AccessRight.Read);
				separateSuParam.SetAttributeDownload(false);
			}
		}

		/// <summary>
		/// Sums sSize over entries whose sDefault equals stSm, or, when stSm is empty, over entries
		/// with the given Su and a non-empty sDefault; an unparsable size adds 0.
		/// </summary>
		private static int SumPdoEntrySizes(ArrayList arPdo, string stSm, string stSu)
		{
			int bitLength = 0;
			foreach (RXTXPDO pdo in arPdo)
			{
				foreach (XMLPDOENTRY entry in pdo.Entry)
				{
					if (entry.sDefault == stSm || string.IsNullOrEmpty(stSm) && entry.sSU == stSu && !string.IsNullOrEmpty(entry.sDefault))
					{
						int size;
						int.TryParse(entry.sSize, out size);
						bitLength += size;
					}
				}
			}
			return bitLength;
		}

		/// <summary>
		/// With a single FMMU and several SMs of this direction, every SM in liSm contributes;
		/// otherwise only tempSm does. For example, one FMMU with two output SMs sized "4" and "2"
		/// yields 48 bits.
		/// </summary>
		private static int CalcFmmuLength(ETCDevice dev, ArrayList arPdo, ETCSM tempSm, LList<ETCSM> liSm)
		{
			int fmmuLength = 0;
			LList<ETCSM> sms = new LList<ETCSM>();
			if (dev.fmmu.Count == 1 && liSm.Count > 1)
				sms.AddRange(liSm);
			else
				sms.Add(tempSm);

			foreach (ETCSM sm in sms)
			{
				// A default size is in bytes and is converted to bits. Without one, the SM's PDO
				// entries are summed by position in dev.sm.
				if (sm.sDefaultSize != null)
				{
					int defaultSize;
					int.TryParse(sm.sDefaultSize, out defaultSize);
					fmmuLength += defaultSize * 8;
				}
				else
				{
					int smIndex = dev.sm.IndexOf(sm);
					CalcFmmuFromPdo(arPdo, ref fmmuLength, smIndex);
				}
			}
			return fmmuLength;
		}

		/// <summary>
		/// Adds to iFMMULength, in bits, the sizes of entries in PDOs assigned to iSmIndex whose
		/// sDefault also names that index; an unparsable size adds 0.
		/// </summary>
		private static void CalcFmmuFromPdo(ArrayList arPdo, ref int iFMMULength, int iSmIndex)
		{
			foreach (RXTXPDO pdo in arPdo)
			{
				if (pdo.iSm == iSmIndex)
				{
					foreach (XMLPDOENTRY entry in pdo.Entry)
					{
						if (entry.sDefault == pdo.iSm.ToString())
						{
							int size;
							int.TryParse(entry.sSize, out size);
							iFMMULength += size;
						}
					}
				}
			}
		}
	}
}

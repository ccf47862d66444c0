/*
 * Builds the EtherCAT PDO and SDO layout for a modular IO-Link master from its configured port
 * modules. CreateProfile reads the product code and module GUIDs from the device's connectors. It
 * then adds the status, qualifier, diagnosis and timestamp TxPDOs, and adds the power-supply PDOs
 * only for product codes in range. Next it walks each port module to size its process-data PDOs
 * and emit per-port SDOs. One instance acts as both factory and profile: results go into two lists
 * that each call clears and refills, and PDOList and SDOList return those same lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	[TypeGuid("{A08D4123-C7F3-4938-BFE0-86DDF3283539}")]
	internal class ZennetraAl1X3X : IModularDeviceProfileFactory, IModularDeviceProfile
	{
		/// <summary>
		/// Returns this on every path, including a null device or a caught exception; callers then
		/// read PDOList and SDOList. Both lists are cleared first, so results never build up across
		/// calls.
		/// </summary>
		public IModularDeviceProfile CreateProfile(IDeviceObject device)
		{
			try
			{
				_liPDOs.Clear();
				_liSDOs.Clear();

				// A null device or meta object yields the profile with both lists empty.
				if (device == null || device.MetaObject == null)
				{
					return this;
				}

				bool ioTypeSupported = false;
				// The array stays empty if no non-child connector has adapters. In that case no
				// per-port entries, PDOs or SDOs are generated, and only the fixed PDOs remain.
				Guid[] modules = new Guid[] { };

				foreach (IConnector connector in device.Connectors)
				{
					IParameter parameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE);
					uint productCode;
					// Each connector whose product code parses overwrites the flag, so the last
					// such connector decides. A missing or non-numeric code leaves the earlier
					// value in place.
					if (!string.IsNullOrEmpty(parameter?.Value) && uint.TryParse(parameter.Value, out productCode))
					{
						ioTypeSupported = (productCode >= 5168 && productCode <= 5171); // AL1322, AL1343, AL1352, AL1353
					}

					if (connector.ConnectorRole != ConnectorRole.Child)
					{
						foreach (IAdapter adapter in connector.Adapters)
						{
							// Each adapter replaces the array rather than appending to it, so the
							// last adapter of the last non-child connector supplies the module
							// GUIDs. Their count drives every per-port loop below.
							modules = adapter.Modules;
						}
					}
				}

				// TxPDO Status IO-Link Device
				PDO PWLinkDeviceStatus = new PDO();
				PWLinkDeviceStatus.Index = 0x1A81;
				PWLinkDeviceStatus.SubIndex = 0;
				PWLinkDeviceStatus.Name = "TxPDO IO-Link Device Status";
				PWLinkDeviceStatus.IOType = EthercatPDOType.TxPdo;
				PWLinkDeviceStatus.IsMandatory = true;
				PWLinkDeviceStatus.IsFixed = true;
				PWLinkDeviceStatus.IsMappingVisible = true;

				// Subindices are 1-based, with one USINT per module; three modules give 0xF100
				// subindices 1, 2 and 3.
				for (int portnr = 1; portnr <= modules.Length; portnr++)
				{
					DictionaryObject portStatusEntry = new DictionaryObject()
					{
						Index = 0xF100,
						SubIndex = (UInt16)portnr,
						Name = "State of IO-Link Ch." + portnr.ToString(),
						BitSize = 8,
						Type = EthercatType.USINT
					};
					PWLinkDeviceStatus.Entries.Add(portStatusEntry);
				}

				_liPDOs.Add(PWLinkDeviceStatus);

				// TxPDO Qualifiers
				PDO PWLinkPortQualifier = new PDO()
				{
					Index = 0x1A82,
					SubIndex = 0,
					Name = "TxPDO IO_Link Port Qualifier",
					IOType = EthercatPDOType.TxPdo,
					IsMandatory = true,
					IsFixed = true,
					IsMappingVisible = true
				};

				// Mirrors the status loop with object 0xF101, giving one qualifier byte per
				// module.
				for (int portnr = 1; portnr <= modules.Length; portnr++)
				{
					DictionaryObject portQualifierEntry = new DictionaryObject()
					{
						Index = 0xF101,
						SubIndex = (UInt16)portnr,
						Name = "Qualifier of IO-Link Ch." + portnr.ToString(),
						BitSize = 8,
						Type = EthercatType.USINT
					};
					PWLinkPortQualifier.Entries.Add(portQualifierEntry);
				}

				_liPDOs.Add(PWLinkPortQualifier);

				// TxPDO Diag Flags
				PDO PWStandardDiagFlags = new PDO()
				{
					Index = 0x1A08,
					SubIndex = 0,
					Name = "TxPDO New Diagnosis Message available",
					IOType = EthercatPDOType.TxPdo,
					IsMandatory = true,
					IsFixed = true,
					IsMappingVisible = true
				};

				DictionaryObject newMessageAvailable = new DictionaryObject()
				{
					Index = 0x10F3,
					SubIndex = 4,
					Name = "New Message Available Flag",
					BitSize = 1,
					Type = EthercatType.BOOL
				};
				PWStandardDiagFlags.Entries.Add(newMessageAvailable);

				// The flag is 1 bit, and these three unnamed index-0 entries add 7, 8 and 16 bits,
				// so the PDO spans 32 bits in total.
				DictionaryObject stuffinB1 = new DictionaryObject()
				{
					Index = 0x00,
					SubIndex = 0,
					Name = string.Empty,
					BitSize = 7,
					Type = EthercatType.BOOL
				};
				PWStandardDiagFlags.Entries.Add(stuffinB1);

				DictionaryObject stuffinB2 = new DictionaryObject()
				{
					Index = 0x00,
					SubIndex = 0,
					Name = string.Empty,
					BitSize = 8,
					Type = EthercatType.BOOL
				};
				PWStandardDiagFlags.Entries.Add(stuffinB2);

				DictionaryObject stuffinW = new DictionaryObject()
				{
					Index = 0x00,
					SubIndex = 0,
					Name = string.Empty,
					BitSize = 16,
					Type = EthercatType.BOOL
				};
				PWStandardDiagFlags.Entries.Add(stuffinW);

				_liPDOs.Add(PWStandardDiagFlags);

				// TxPDO Timestamp
				PDO PWTimestamp = new PDO()
				{
					Index = 0x1A09,
					SubIndex = 0,
					Name = "TxPDO Timestamp",
					IOType = EthercatPDOType.TxPdo,
					IsMandatory = true,
					IsFixed = true,
					IsMappingVisible = true
				};

				DictionaryObject timestamp = new DictionaryObject()
				{
					Index = 0x10F8,
					SubIndex = 0,
					Name = "Timestamp",
					BitSize = 64,
					Type = EthercatType.LINT
				};
				PWTimestamp.Entries.Add(timestamp);

				_liPDOs.Add(PWTimestamp);

				if (ioTypeSupported)
				{
					// TxPDO Power Supply Status
					PDO powerSupply = new PDO()
					{
						Index = 0x1A0A,
						SubIndex = 0,
						Name = "TxPDO Power Supply Status",
						IOType = EthercatPDOType.TxPdo,
						IsMandatory = true,
						IsFixed = true,
						IsMappingVisible = true
					};

					DictionaryObject portState = new DictionaryObject()
					{
						Index = 0xF102,
						SubIndex = 1,
						Name = "Per port status UA/US",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					powerSupply.Entries.Add(portState);

					DictionaryObject globalState = new DictionaryObject()
					{
						Index = 0xF102,
						SubIndex = 2,
						Name = "Global status UA/US",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					powerSupply.Entries.Add(globalState);

					DictionaryObject globalVoltUA = new DictionaryObject()
					{
						Index = 0xF102,
						SubIndex = 3,
						Name = "Global voltage UA",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					powerSupply.Entries.Add(globalVoltUA);

					DictionaryObject globalCurrentUA = new DictionaryObject()
					{
						Index = 0xF102,
						SubIndex = 4,
						Name = "Global current UA",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					powerSupply.Entries.Add(globalCurrentUA);

					DictionaryObject globalVoltUS = new DictionaryObject()
					{
						Index = 0xF102,
						SubIndex = 5,
						Name = "Global voltage US",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					powerSupply.Entries.Add(globalVoltUS);

					DictionaryObject globalCurrentUS = new DictionaryObject()
					{
						Index = 0xF102,
						SubIndex = 6,
						Name = "Global current US",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					powerSupply.Entries.Add(globalCurrentUS);

					_liPDOs.Add(powerSupply);

					// TxPDO Power Supply Status per port
					for (int portnr = 0; portnr < modules.Length; portnr++)
					{
						// portnr is 0-based here: the second port (portnr 1) gets PDO 0x1A11 and
						// object 0x9018, which holds the UA and US currents as subindices 1 and 2.
						PDO txPDO = new PDO()
						{
							Index = (UInt32)(0x1A10 + portnr),
							SubIndex = 0,
							Name = "TxPDO Vendor Specific",
							IOType = EthercatPDOType.TxPdo,
							IsMandatory = true,
							IsFixed = true,
							IsMappingVisible = true
						};

						DictionaryObject portCurrentUA = new DictionaryObject()
						{
							Index = (UInt32)(0x9008 + portnr * 0x10),
							SubIndex = 1,
							Name = "Current UA Ch." + (portnr + 1).ToString(),
							BitSize = 16,
							Type = EthercatType.WORD
						};
						txPDO.Entries.Add(portCurrentUA);

						DictionaryObject portCurrentUS = new DictionaryObject()
						{
							Index = (UInt32)(0x9008 + portnr * 0x10),
							SubIndex = 2,
							Name = "Current US Ch." + (portnr + 1).ToString(),
							BitSize = 16,
							Type = EthercatType.WORD
						};
						txPDO.Entries.Add(portCurrentUS);

						_liPDOs.Add(txPDO);
					}

					// RxPDO Digital Output Control (PIN2)
					PDO PIN2Output = new PDO()
					{
						Index = 0x1610,
						SubIndex = 0,
						Name = "RxPDO Mapping of PIN 2 Outputs",
						IOType = EthercatPDOType.RxPdo,
						IsMandatory = true,
						IsFixed = true,
						IsMappingVisible = true
					};

					DictionaryObject controlPin2 = new DictionaryObject()
					{
						Index = 0xF200,
						SubIndex = 0,
						Name = "PIN 2 Digital Output Control",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					PIN2Output.Entries.Add(controlPin2);

					// The 16-bit control word plus this 16-bit filler entry give a 32-bit PDO.
					DictionaryObject stuffinWord = new DictionaryObject()
					{
						Index = 0x0,
						SubIndex = 0,
						Name = "---",
						BitSize = 16,
						Type = EthercatType.WORD
					};
					PIN2Output.Entries.Add(stuffinWord);

					_liPDOs.Add(PIN2Output);
				}

				foreach (Guid moduleGuid in modules)
				{
					// A GUID that no longer exists in the project, or whose object is not a
					// device, is skipped, and no PDOs or SDOs are added for that port.
					if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, moduleGuid))
					{
						IMetaObject moduleMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, moduleGuid);
						IDeviceObject portAdapter = moduleMetaObject?.Object as IDeviceObject;

						if (portAdapter != null)
						{
							// The module's Index is the 0-based port number that offsets every
							// per-port index. For example, Index 2 maps to PDOs 0x1A02/0x1602,
							// objects 0x6020/0x7020 and SDO base 0x8020, and is named Port3.
							int portIndex = moduleMetaObject.Index;

							UInt32 inputLength = 0;
							UInt32 outputLength = 0;
							UInt32 deviceId = 0;
							UInt32 vendorId = 0;
							Byte ioLinkRev = 0;
							bool sioMode = false;
							SDO SDO = null;

							// The lengths and IDs are declared outside this loop, so each
							// connector's values add to or overwrite what earlier connectors set.
							// Process-data PDOs are added once for each connector that sees a
							// nonzero length.
							foreach (IConnector childConnector in portAdapter.Connectors)
							{
								if (childConnector.HostParameterSet.Contains(1011))
								{
									// uint.TryParse sets the target to 0 when parsing fails, so a
									// bad value clears the length instead of keeping an earlier
									// one.
									UInt32.TryParse(childConnector.HostParameterSet.GetParameter(1011).Value, out inputLength);
								}
								if (childConnector.HostParameterSet.Contains(1012))
								{
									UInt32.TryParse(childConnector.HostParameterSet.GetParameter(1012).Value, out outputLength);
								}

								// IO-Link Device Parameters
								if (childConnector.HostParameterSet.Contains(1003))
								{
									IParameter deviceParamter = childConnector.HostParameterSet.GetParameter(1003);

									if (deviceParamter.SubElements.Contains("VendorID"))
									{
										UInt32.TryParse(deviceParamter.SubElements["VendorID"].Value, out vendorId);
									}

									if (deviceParamter.SubElements.Contains("DeviceID"))
									{
										UInt32.TryParse(deviceParamter.SubElements["DeviceID"].Value, out deviceId);
									}

									if (deviceParamter.SubElements.Contains("SioSupported"))
									{
										bool.TryParse(deviceParamter.SubElements["SioSupported"].Value, out sioMode);
									}

									// ModuleType picks the revision byte written to SDO subindex
									// 0x20. Any other type leaves ioLinkRev at 0, which later
									// selects the standard-IO coding.
									if (childConnector.ModuleType == (uint)0xA2)
									{
										ioLinkRev = 0x10;
									}

									if (childConnector.ModuleType == (uint)0xA3)
									{
										ioLinkRev = 0x11;
									}
								}

								// add data for standard IOs
								if (inputLength == 0 && outputLength == 0)
								{
									// Runs only when parameters 1011 and 1012 gave no length. Each
									// channel's bitLength comes from the parameter whose Id is one
									// higher and counts as input or output by ChannelType; a
									// failed parse adds 0.
									foreach (IParameter parameter in childConnector.HostParameterSet)
									{
										if (parameter.ChannelType != ChannelType.None)
										{
											UInt32 bitLength = 0;
											UInt32 bitoffset = 0;

											IParameter subParameter = childConnector.HostParameterSet.GetParameter(parameter.Id + 1);
											if (subParameter != null)
											{
												IDataElement bitLengthElement = subParameter.SubElements["bitLength"];
												if (bitLengthElement != null)
												{
													UInt32.TryParse(bitLengthElement.Value, out bitLength);
												}

												IDataElement bitOffsetElement = subParameter.SubElements["bitOffset"];
												if (bitOffsetElement != null)
												{
													UInt32.TryParse(bitOffsetElement.Value, out bitoffset);
												}
											}

											if (parameter.ChannelType == ChannelType.Input)
											{
												inputLength += bitLength;
											}

											if (parameter.ChannelType == ChannelType.Output)
											{
												outputLength += bitLength;
											}
										}
									}
								}

								// TxPDO IO-Link Ports
								if (inputLength > 0)
								{
									PDO ioLinkport = new PDO()
									{
										Index = (UInt32)(0x1A00 + portIndex),
										SubIndex = 0,
										Name = "TxPDO IO-Link Port" + (portIndex + 1).ToString(),
										IOType = EthercatPDOType.TxPdo,
										IsFixed = false,
										IsMandatory = true
									};
									_liPDOs.Add(ioLinkport);

									// Adds one USINT entry per started byte. For example, 12 bits
									// run 12, 4, -4, which gives subindices 1 and 2 of 0x6000 +
									// portIndex*0x10.
									int bitsLeft = (int)inputLength;
									UInt16 dataIndex = 1;

									while (bitsLeft > 0)
									{
										DictionaryObject processIn = new DictionaryObject()
										{
											Index = (UInt32)(0x6000 + portIndex * 0x10),
											SubIndex = dataIndex,
											Name = "Process data",
											BitSize = 8,
											Type = EthercatType.USINT
										};
										ioLinkport.Entries.Add(processIn);

										bitsLeft -= 8;
										dataIndex++;
									}
								}

								// RxPDO IO-Link Ports
								if (outputLength > 0)
								{
									PDO ioLinkport = new PDO()
									{
										Index = (UInt32)(0x1600 + portIndex),
										SubIndex = 0,
										Name = "RxPDO IO-Link Port" + (portIndex + 1).ToString(),
										IOType = EthercatPDOType.RxPdo,
										IsFixed = false,
										IsMandatory = true
									};
									_liPDOs.Add(ioLinkport);

									// Uses the same rounding as the input side, with object 0x7000
									// + portIndex*0x10; 17 bits run 17, 9, 1, which gives three
									// entries.
									int bitsLeft = (int)outputLength;
									UInt16 dataIndex = 1;

									while (bitsLeft > 0)
									{
										DictionaryObject processOut = new DictionaryObject()
										{
											Index = (UInt32)(0x7000 + portIndex * 0x10),
											SubIndex = dataIndex,
											Name = "Process data",
											BitSize = 8,
											Type = EthercatType.USINT
										};
										ioLinkport.Entries.Add(processOut);

										bitsLeft -= 8;
										dataIndex++;
									}
								}
							}

							// SDO
							SDO = null;

							// Device and vendor IDs are written for every port module found, as 0
							// if parameter 1003 or its subelements were absent.
							SDO = new SDO()
							{
								Index = (UInt32)(0x8000 + portIndex * 0x10),
								SubIndex = 0x4,
								Name = "Device ID",
								BitSize = 32,
								Type = EthercatType.DINT,
								Data = deviceId
							};
							_liSDOs.Add(SDO);

							SDO = new SDO()
							{
								Index = (UInt32)(0x8000 + portIndex * 0x10),
								SubIndex = 0x5,
								Name = "Vendor ID",
								BitSize = 32,
								Type = EthercatType.DINT,
								Data = vendorId
							};
							_liSDOs.Add(SDO);

							// IO Link Revision
							if (ioLinkRev > 0)
							{
								SDO = new SDO()
								{
									Index = (UInt32)(0x8000 + portIndex * 0x10),
									SubIndex = 0x20,
									Name = "IO-Link Revision",
									BitSize = 8,
									Type = EthercatType.USINT,
									Data = ioLinkRev
								};
								_liSDOs.Add(SDO);
							}

							// Process data lenghts and index
							Byte inLength = 0x9F;
							Byte outLength = 0x9F;
							UInt16 mode = 0x3;

							if (ioLinkRev > 0)
							{
								inLength = 0;
								outLength = 0;

								if (inputLength > 0)
								{
									// Lengths above 31 bits, or whole-byte lengths above 16, are
									// coded as 0x80 plus the byte count minus one; other lengths
									// are coded as the raw bit count. For example, 32 bits give
									// 0x83, 24 give 0x82, 16 give 0x10 and 12 give 0x0C.
									if (inputLength > 31 || (inputLength % 8 == 0 && inputLength > 16))
									{
										inLength = (Byte)(0x80 + (((inputLength + 7) / 8 - 1) & 0x1F));
									}
									else
									{
										inLength = (Byte)(inputLength & 0x1F);
									}
								}
								if (outputLength > 0)
								{
									if (outputLength > 31 || (outputLength % 8 == 0 && outputLength > 16))
									{
										outLength = (Byte)(0x80 + (((outputLength + 7) / 8 - 1) & 0x1F));
									}
									else
									{
										outLength = (Byte)(outputLength & 0x1F);
									}
								}

								mode = 3;
							}
							else
							{
								// For standard IO the output check runs second, so a port with
								// both input and output bits ends up with mode 2, inLength 0 and
								// only its output length. Lengths are masked to 5 bits, so 40 bits
								// becomes 8.
								if (inputLength > 0)
								{
									inLength = (byte)(inputLength & 0x1F);
									outLength = 0;
									mode = 1;
								}
								if (outputLength > 0)
								{
									inLength = 0;
									outLength = (byte)(outputLength & 0x1F);
									mode = 2;
								}
							}

							// cycletime for IO-Link&standard IO
							if (ioTypeSupported)
							{
								// Applies only to the in-range product codes. Standard-IO ports
								// get Cycle Time 0, IO-Link ports with portIndex 0 to 3 get Mode
								// UA 1 at 0x8008 + portIndex*0x10, and higher ports get neither.
								if (ioLinkRev == 0)
								{
									SDO = new SDO()
									{
										Index = (UInt32)(0x8000 + portIndex * 0x10),
										SubIndex = 0x22,
										Name = "Cycle Time",
										BitSize = 8,
										Type = EthercatType.USINT,
										Data = 0
									};
									_liSDOs.Add(SDO);
								}
								else
								{
									if (portIndex < 4)
									{
										SDO = new SDO()
										{
											Index = (UInt32)(0x8008 + portIndex * 0x10),
											SubIndex = 0x4,
											Name = "Mode UA",
											BitSize = 8,
											Type = EthercatType.USINT,
											Data = 1
										};
										_liSDOs.Add(SDO);
									}
								}
							}

							SDO = new SDO()
							{
								Index = (UInt32)(0x8000 + portIndex * 0x10),
								SubIndex = 0x24,
								Name = "Process data in length",				// Data in from master's context, eg. OUT port on privalix's bk9103  
								BitSize = 8,
								Type = EthercatType.USINT,
								Data = inLength
							};
							_liSDOs.Add(SDO);

							SDO = new SDO()
							{
								Index = (UInt32)(0x8000 + portIndex * 0x10),
								SubIndex = 0x25,
								Name = "Process data out length",				// Data out from master's context, eg. IN port on privalix's bk9103  
								BitSize = 8,
								Type = EthercatType.USINT,
								Data = outLength
							};
							_liSDOs.Add(SDO);

							SDO = new SDO()
							{
								Index = (UInt32)(0x8000 + portIndex * 0x10),
								SubIndex = 0x28,
								Name = "Master control",
								BitSize = 16,
								Type = EthercatType.WORD,
								Data = mode
							};
							_liSDOs.Add(SDO);

							if (mode == 3)
							{
								// Revision 0x11 gives 2 and any other revision gives 1. The value
								// written is 0 when both the device ID and the vendor ID are 0.
								int validationId = (ioLinkRev == (uint)0x11) ? 0x2 : 0x1;
								SDO = new SDO()
								{
									Index = (UInt32)(0x8008 + portIndex * 0x10),
									SubIndex = 0x1,
									Name = "Validation ID",
									BitSize = 8,
									Type = EthercatType.USINT,
									Data = ((deviceId != 0 || vendorId != 0) ? validationId : 0)
								};
								_liSDOs.Add(SDO);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is traced by its message only. The method still returns this, so
				// the lists hold whatever was added before the failure.
				Trace.TraceError(ex.Message);
			}
			return this;
		}

		public List<IPDO> PDOList
		{
			get
			{
				return _liPDOs;
			}
		}

		public List<ISDO> SDOList
		{
			get
			{
				return _liSDOs;
			}
		}

		/// <summary>
		/// readonly keeps these list instances fixed. CreateProfile clears them in place, and both
		/// properties hand out these same instances, so a later call changes what earlier callers
		/// hold.
		/// </summary>
		private readonly List<IPDO> _liPDOs = new List<IPDO>();
		private readonly List<ISDO> _liSDOs = new List<ISDO>();
	}
}

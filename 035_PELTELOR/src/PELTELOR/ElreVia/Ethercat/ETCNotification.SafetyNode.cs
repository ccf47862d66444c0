/*
 * Recomputes the safety PDO layout and the FSoE copy table of one device in a project, and writes
 * them back only when they differ from what the device already stores. Connector module types and
 * the slave product code choose the path. A device with a 1067 connector collects connections to
 * mapped devices, taken from a safety application under a PLC logic object or else from the shared
 * _logicalDeviceBuffer, and rewrites those devices' safety PDOs with their direction swapped. Any
 * other device builds byte-array PDOs from a list parameter on each buffered logical device. Both
 * paths can add to copyDataList and alUpdatedPDOs and add static or fixed PDOs; after that, PDOs
 * kept from the device's 0x41 connector are merged in. The result is compared with the stored PDOs
 * and copy parameter before the object is changed between GetObjectToModify and SetObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ControlsContributions;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class ETCNotification : IETCNotification4
	{
		#region private functions

		/// <summary>
		/// Works on the object objectGuid in project nProjectHandle and does nothing unless that
		/// object is a device and _logicalDeviceBuffer is set. All results stay in local lists
		/// until the end, where the device's 0x41 connector is rewritten in a single
		/// modify/SetObject pair.
		/// </summary>
		internal void CalcSafetyNode(int nProjectHandle, Guid objectGuid)
		{
			// Sync manager numbers given to generated PDOs: in both branches, items typed RX go on
			// 2 and items typed TX go on 3.
			int iTxIndex = 2;
			int iRxIndex = 3;

			// Object directories parsed from the device description XML, cached per device
			// identification for this call so that several connected devices of the same type are
			// parsed once.
			LDictionary<IDeviceIdentification, LDictionary<uint, LList<SDOITEM>>> dicDevDescriptions = new LDictionary<IDeviceIdentification, LDictionary<uint, LList<SDOITEM>>>();

			IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType) && mosDevice != null)
			{
				if (_logicalDeviceBuffer != null)
				{
					uint uiRxInstance;
					// Instance of this device's own 0x41 connector, read below; it stays 0 when no
					// such connector carries the product-code parameter, and every copy entry uses
					// it as the source or destination on this device's side.
					uint uiTxInstance = 0;
					// Copy instructions in build order; that order is written into the array
					// parameter and compared element by element with the stored one.
					List<CopyFSoEData> copyDataList = new List<CopyFSoEData>();
					// New PDO set, compared near the end with the PDOs loaded from the device to
					// decide whether anything is rewritten.
					ArrayList alUpdatedPDOs = new ArrayList();
					// Bit sizes of input and output channels of logical I/Os mapped to GVL
					// objects; each size becomes one entry of a static PDO built further down.
					LList<long> listInSizes = new LList<long>();
					LList<long> listOutSizes = new LList<long>();
					// Running offsets of safety data in this device's own process image; they
					// count bits in the bIsEL69 branch and bytes in the other branch.
					uint uiStandardRxOffset = 0;
					uint uiStandardTxOffset = 0;
					bool bIsEL69 = false;

					// Stays EL6900 when no product code matches; when several connectors carry a
					// matching code, the last one wins.
					EL69xx eTERMType = EL69xx.EL6900;
					IMetaObject metaDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
					IDeviceObject ethDevice = (IDeviceObject)metaDevice.Object;
					foreach (IConnector hostProvider in ethDevice.Connectors)
					{
						// A single connector of this module type is enough to select the
						// connection-based branch below; otherwise the parameter-based branch
						// runs.
						if (hostProvider.ModuleType == 1067)
						{
							bIsEL69 = true;
						}

						if (hostProvider.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
						{
							// Only a 0x41 connector supplies the instance, and its second out
							// value is kept as uiTxInstance.
							if (hostProvider.ModuleType == 0x41)
							{
								(hostProvider as IIoProvider).GetModuleAddress(out uiRxInstance, out uiTxInstance);
							}

							IParameter parameterProductCode = hostProvider.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE);
							uint uiProductCode;
							// An empty or non-numeric product code leaves eTERMType as it was.
							if (!string.IsNullOrEmpty(parameterProductCode.Value) && uint.TryParse(parameterProductCode.Value, out uiProductCode))
							{
								// Only the upper 16 bits are compared: for example 6910 * 65536 +
								// 82 = 452853842, and shifting that right by 16 gives 6910.
								if ((uiProductCode >> 16) == 6910)
								{
									eTERMType = EL69xx.EL6910;
								}
								if ((uiProductCode >> 16) == 1960 || (uiProductCode >> 16) == 2911 || (uiProductCode >> 16) == 2912 || (uiProductCode >> 16) == 1918)
								{
									eTERMType = EL69xx.EK1960;
								}
								if ((uiProductCode >> 16) == 6900)
								{
									eTERMType = EL69xx.EL6900;
								}
							}

						}
					}

					if (bIsEL69 == true)
					{
						// Maps each logical I/O guid to the guid of the device it is mapped to;
						// the PDO rebuild below walks these pairs.
						Dictionary<Guid, Guid> dicSafetyConnections = new Dictionary<Guid, Guid>();
						// check for connections in EtherCAT safety application
						bool bNewFSoEConfig = false;
						// Walks device, then PLC logic object, then safety application, then its
						// logical I/Os, then their mapped objects.
						foreach (Guid subObjectGuid in metaDevice.SubObjectGuids)
						{
							IMetaObjectStub mosPlc = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle,
								subObjectGuid);
							if (typeof(IPlcLogicObject).IsAssignableFrom(mosPlc.ObjectType))
							{
								foreach (Guid subPlcObjectGuid in mosPlc.SubObjectGuids)
								{
									IMetaObjectStub mosSafetyApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle,
										subPlcObjectGuid);
									if (typeof(IEtherCATSafetyApplication).IsAssignableFrom(mosSafetyApp.ObjectType))
									{
										// Set as soon as a safety application exists, even one
										// with no logical I/Os, and that disables the buffer-based
										// scan below.
										bNewFSoEConfig = true;
										Guid[] logicalIOs = ((IEtherCATSafetyApplication)APEnvironment.ObjectMgr.GetObjectToRead(
										nProjectHandle, subPlcObjectGuid).Object).GetLogicalIOs();
										if (logicalIOs != null && logicalIOs.Length > 0)
										{
											foreach (Guid logicalIOGuid in logicalIOs)
											{
												IMetaObject moLogicalIO = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle,
													logicalIOGuid);
												if (moLogicalIO.Object is ILogicalDevice)
												{
													ILogicalDevice ldLogicalIO = moLogicalIO.Object as ILogicalDevice;
													if (ldLogicalIO.MappedDevices != null)
													{
														foreach (IMappedDevice mappedDevice in ldLogicalIO.MappedDevices)
														{
															if (mappedDevice.IsMapped)
															{
																IMetaObject moMappedObject = APEnvironment.ObjectMgr.GetObjectToRead(
																	nProjectHandle, mappedDevice.GetMappedDevice);
																if (moMappedObject.Object is IDeviceObject)
																{
																	dicSafetyConnections.Add(logicalIOGuid, moMappedObject.ObjectGuid);
																}
																// A mapping to a GVL object creates no connection.
																// Instead, every input and output channel of the
																// logical I/O adds its bit size for the static PDOs,
																// in connector and parameter order.
																if (moMappedObject.Object is ILogicalGVLObject)
																{
																	foreach (IConnector connector in ((IDeviceObject)moLogicalIO.Object).Connectors)
																	{
																		foreach (IParameter5 param in connector.HostParameterSet)
																		{
																			if (param.ChannelType == ChannelType.Input)
																			{
																				listInSizes.Add(param.GetBitSize());
																			}
																			if (param.ChannelType == ChannelType.Output ||
																				param.ChannelType == ChannelType.OutputReadOnly)
																			{
																				listOutSizes.Add(param.GetBitSize());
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
							}
						}

						// Without a safety application, logical devices come from
						// _logicalDeviceBuffer, and one counts only when GetMosEL6900 resolves it
						// to this device.
						if (bNewFSoEConfig == false)
						{
							foreach (Guid item in _logicalDeviceBuffer.DeviceGuids)
							{
								IMetaObjectStub value = GetMosEL6900(nProjectHandle, item);
								if (value != null && value.ObjectGuid == mosDevice.ObjectGuid)
								{
									IMetaObject temp = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, item);
									if (temp.Object is ILogicalDevice)
									{
										ILogicalDevice ldLogicalIO = temp.Object as ILogicalDevice;
										if (ldLogicalIO.MappedDevices != null)
										{
											foreach (IMappedDevice mappedDevice in ldLogicalIO.MappedDevices)
											{
												if (mappedDevice.IsMapped)
												{
													IMetaObject moMappedObject = APEnvironment.ObjectMgr.GetObjectToRead(
														nProjectHandle, mappedDevice.GetMappedDevice);
													if (moMappedObject.Object is IDeviceObject)
													{
														foreach (IConnector connector in (moMappedObject.Object as IDeviceObject).Connectors)
														{
															if (connector.ConnectorRole == ConnectorRole.Child)
															{
																// Set once per child connector, so a mapped device
																// with more than one child connector keeps a
																// single entry for this logical I/O.
																dicSafetyConnections[item] = moMappedObject.ObjectGuid;
															}
														}
													}
													// Same size collection as on the safety-application
													// path, read from the logical device's own
													// connectors.
													if (moMappedObject.Object is ILogicalGVLObject)
													{
														foreach (IConnector connector in (temp.Object as IDeviceObject).Connectors)
														{
															foreach (IParameter5 param in connector.HostParameterSet)
															{
																if (param.ChannelType == ChannelType.Input)
																{
																	listInSizes.Add(param.GetBitSize());
																}
																if (param.ChannelType == ChannelType.Output ||
																	param.ChannelType == ChannelType.OutputReadOnly)
																{
																	listOutSizes.Add(param.GetBitSize());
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


						// For each connection, first find its position, then rewrite the connected
						// device's safety PDOs into this device's layout.
						if (dicSafetyConnections.Count > 0)
						{
							// Counts of safety RxPDOs and TxPDOs taken so far across all
							// connections; they supply the number in each new name, the low bits
							// of each new PDO index and the 0x10 step of the entry indices.
							uint uiRxConnection = 0;
							uint uiTxConnection = 0;
							foreach (KeyValuePair<Guid, Guid> connection in dicSafetyConnections)
							{
								// The value is the mapped device, and only mapped devices that are
								// logical devices are processed.
								IMetaObject moConnection = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, connection.Value);
								if (moConnection.Object is ILogicalDevice)
								{
									// position of the connection within the device
									uint uiConnectionIndex = 0;
									ILogicalDevice logicalDevice = moConnection.Object as ILogicalDevice;
									if (logicalDevice.MappedDevices.Count > 0)
									{
										// For this identification type with an existing parent,
										// the position is counted among sibling modules, and
										// moConnection switches to the parent so that the parent's
										// connectors supply the PDOs.
										if ((moConnection.Object as IDeviceObject).DeviceIdentification.Type == 68 &&
											APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, moConnection.ParentObjectGuid) == true)
										{
											moConnection = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, moConnection.ParentObjectGuid);
											IDeviceObject parentDevice = moConnection.Object as IDeviceObject;
											bool bFound = false;
											foreach (IConnector connector in parentDevice.Connectors)
											{
												if (connector.ConnectorRole != ConnectorRole.Child)
												{
													foreach (IAdapter adapter in connector.Adapters)
													{
														foreach (Guid moduleGuid in adapter.Modules)
														{
															if (moduleGuid == connection.Value)
															{
																bFound = true;
																break;
															}
															// A module before this one counts when it is built,
															// logical and mapped; two such siblings ahead of it
															// give uiConnectionIndex 2.
															IMetaObject moModule = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, moduleGuid);
															if (!IsExcludedFromBuild(moModule) && moModule.Object is ILogicalDevice &&
																(moModule.Object as ILogicalDevice).MappedDevices.Count > 0)
															{
																uiConnectionIndex++;
															}
														}
														if (bFound)
														{
															break;
														}
													}
													if (bFound)
													{
														break;
													}
												}
											}
										}
										else
										{
											// Otherwise the position is the index of the logical
											// I/O in the mapped device's MappedDevices list, and
											// it stays 0 when the logical I/O is not found.
											for (uint uiMapped = 0; uiMapped < logicalDevice.MappedDevices.Count; uiMapped++)
											{
												if (logicalDevice.MappedDevices[(int)uiMapped].GetMappedDevice == connection.Key)
												{
													uiConnectionIndex = uiMapped;
													break;
												}
											}
										}
									}

									foreach (IConnector connector in (moConnection.Object as IDeviceObject).Connectors)
									{
										// Bit and PDO counters restart for each connector, so the
										// offsets below are relative to that connector's own
										// image.
										uint uiTxBits = 0;
										uint uiRxBits = 0;
										uint uiRxPdoCount = 0;
										uint uiTxPdoCount = 0;
										// Connectors of an excluded object, and connectors without
										// host parameters, contribute nothing.
										if (!IsExcludedFromBuild(moConnection) && connector.HostParameterSet.Count != 0)
										{
											uint uiIORxInstance;
											uint uiIOTxInstance;
											// A connector that is not an IIoProvider makes the as
											// cast yield null, so the call throws; the catch then
											// skips that connector.
											try
											{
												(connector as IIoProvider).GetModuleAddress(out uiIORxInstance, out uiIOTxInstance);
											}
											catch
											{
												continue;
											}

											LoadSavePDOData loadSave = new LoadSavePDOData();
											ArrayList alConnectionPDOs = new ArrayList();
											// Loads this connector's configured PDOs, which are
											// edited in place below.
											loadSave.LoadDataFromConfig(alConnectionPDOs, connector);
											LDictionary<uint, LList<SDOITEM>> dicObjectDirectory = null;

											// order the PDOs by sync manager
											SortedList<uint, PDOITEM> sortedPDOs = new SortedList<uint, PDOITEM>();
											uint uiPdoCounter = 0;
											foreach (PDOITEM pdo in alConnectionPDOs)
											{
												// The key holds the sync manager in the upper 16
												// bits and the load order in the lower bits. For
												// example, iSm 2 on the eleventh PDO gives 0x2000A,
												// and iSm -1 becomes 0xFFFF0000 after the cast, so
												// it sorts last.
												sortedPDOs.Add((uint)(pdo.iSm << 16) | uiPdoCounter++, pdo);
												pdo.bOverwrittenByModule = false;
												pdo.bOverwrittenByModuleDefined = false;
											}

											foreach (PDOITEM pdo in sortedPDOs.Values)
											{
												// PDOs without a sync manager are ignored and add no
												// bits.
												if (pdo.iSm != -1)
												{
													uint uiPdoBits = 0;
													foreach (PDOITEMENTRY entry in pdo.Entry)
													{
														// Padding entries with index 0 keep their index but
														// still add their size to uiPdoBits.
														if (entry.uiIndex != 0)
														{
															// Entry indices move between the 0x6000 and 0x7000
															// areas and shift per connection, for every PDO
															// whether or not it matches below. For example,
															// 0x6003 on an RxPDO with uiRxConnection 1 is masked
															// to 0x6000, becomes 0x7000, and adding 0x10 gives
															// 0x7010.
															entry.uiIndex &= 0xFE00;
															if ((entry.uiIndex & 0xF000) == 0x6000)
															{
																entry.uiIndex = (entry.uiIndex & 0x0FFF) | 0x7000;
															}
															else
															{
																entry.uiIndex = (entry.uiIndex & 0x0FFF) | 0x6000;
															}
															if (pdo.Type == PDOTYPE.RX)
															{
																entry.uiIndex += uiRxConnection * 0x10;
															}
															else
															{
																entry.uiIndex += uiTxConnection * 0x10;
															}
														}
														uiPdoBits += entry.uiSize;
													}

													// standard data stays in the physical layout
													if (!pdo.sName.ToLowerInvariant().Contains("fsoe") && !pdo.sName.ToLowerInvariant().Contains("tsc"))
													{
														bool bIsSafety = false;
														foreach (PDOITEMENTRY entry in pdo.Entry)
														{
															if (entry.sName.ToLowerInvariant().Contains("fsoe") || entry.sName.ToLowerInvariant().Contains("tsc"))
															{
																bIsSafety = true;
																break;
															}
														}

														if (!bIsSafety)
														{
															// The object directory is loaded at most once per
															// connector and is shared through dicDevDescriptions
															// with other devices of the same identification.
															if (dicObjectDirectory == null)
															{
																IDeviceObject5 device5 = moConnection.Object as IDeviceObject5;
																if (!dicDevDescriptions.TryGetValue(device5.DeviceIdentificationNoSimulation, out dicObjectDirectory))
																{
																	XMLFileHelper xmlHelper = new XMLFileHelper(moConnection.Object as IDeviceObject);
																	dicObjectDirectory = xmlHelper.CreateObjectDirectoryFromXML();
																	dicDevDescriptions[device5.DeviceIdentificationNoSimulation] = dicObjectDirectory;
																}
															}

															if (dicObjectDirectory != null)
															{
																foreach (LList<SDOITEM> sdoList in dicObjectDirectory.Values)
																{
																	foreach (SDOITEM sdo in sdoList)
																	{
																		if (pdo.uiIndex == sdo.uiIndex)
																		{
																			if (sdo.sName.ToLowerInvariant().Contains("fsoe") || sdo.sName.ToLowerInvariant().Contains("tsc"))
																			{
																				bIsSafety = true;
																				break;
																			}
																		}
																	}
																	if (bIsSafety)
																	{
																		break;
																	}
																}
															}
														}

														// Standard PDOs are not added to the new set; they
														// only move later safety data further into the
														// device image through uiRxBits or uiTxBits.
														if (!bIsSafety)
														{
															if ((pdo.uiIndex & 0xFE00) == 0x1600)
															{
																uiRxBits += uiPdoBits;
															}
															if ((pdo.uiIndex & 0xFE00) == 0x1A00)
															{
																uiTxBits += uiPdoBits;
															}
															continue;
														}
													}

													pdo.bFixed = true;
													pdo.bMandatory = true;

													// Picks the safety RxPDO at position
													// uiConnectionIndex among this connector's safety
													// RxPDOs. With index 1, the first one tests 0x1600 +
													// 0 and is passed over, and the second tests 0x1600
													// + 1 = 0x1601 and matches. Safety PDOs that don't
													// match are only counted and swapped below.
													if ((pdo.uiIndex & 0xFE00) + uiRxPdoCount == 0x1600 + uiConnectionIndex)
													{
														pdo.sName = string.Format("FSoE Connection {0} RxPDO", (uiRxConnection + 1).ToString());
														// The renamed PDO keeps the 0x1600 base, so the
														// TxPDO test below fails for it, and the swap below
														// turns it into 0x1A00 | connection.
														pdo.uiIndex = (pdo.uiIndex & 0xFE00) | uiRxConnection;
														alUpdatedPDOs.Add(pdo);
														pdo.bIsLogicalParameter = true;
														pdo.iSm = iRxIndex;
														pdo.Type = PDOTYPE.TX;
														CopyFSoEData copyData = new CopyFSoEData();
														copyData.uiSrcInstance = uiTxInstance;
														// Offsets and lengths are bit counts rounded up to
														// bytes: 20 bits before this PDO give destination
														// offset 3, and a 48-bit PDO gives length 6.
														// uiStandardRxOffset then grows by the PDO's bits.
														copyData.uiSrcOffset = (uiStandardRxOffset + 7) / 8;
														copyData.uiDstOffset = (uiRxBits + 7) / 8;
														copyData.uiDstInstance = uiIOTxInstance;
														copyData.uiByteLength = (uiPdoBits + 7) / 8;
														copyDataList.Add(copyData);
														uiStandardRxOffset += uiPdoBits;
														uiRxConnection++;
													}

													// Same test for safety TxPDOs against 0x1A00 +
													// uiConnectionIndex; this copy entry runs the other
													// way, from the device's instance into this device
													// at uiStandardTxOffset.
													if ((pdo.uiIndex & 0xFE00) + uiTxPdoCount == 0x1A00 + uiConnectionIndex)
													{
														pdo.sName = string.Format("FSoE Connection {0} TxPDO", (uiTxConnection + 1).ToString());
														pdo.uiIndex = (pdo.uiIndex & 0xFE00) | uiTxConnection;
														pdo.iSm = iTxIndex;
														pdo.Type = PDOTYPE.RX;
														pdo.bIsLogicalParameter = true;
														alUpdatedPDOs.Add(pdo);
														CopyFSoEData copyData = new CopyFSoEData();
														copyData.uiSrcInstance = uiIOTxInstance;
														copyData.uiSrcOffset = (uiTxBits + 7) / 8;
														copyData.uiDstOffset = (uiStandardTxOffset + 7) / 8;
														copyData.uiDstInstance = uiTxInstance;
														copyData.uiByteLength = (uiPdoBits + 7) / 8;
														copyDataList.Add(copyData);
														uiStandardTxOffset += uiPdoBits;
														uiTxConnection++;
													}

													// swap the direction of the PDO
													if ((pdo.uiIndex & 0xFE00) == 0x1600)
													{
														uiRxBits += uiPdoBits;
														uiRxPdoCount++;
														pdo.uiIndex = (pdo.uiIndex & 0x01FF) | 0x1A00;
													}
													else if ((pdo.uiIndex & 0xFE00) == 0x1A00)
													{
														uiTxBits += uiPdoBits;
														uiTxPdoCount++;
														pdo.uiIndex = (pdo.uiIndex & 0x01FF) | 0x1600;
													}
												}
											}
										}
									}
								}
							}
						}

						// add static data to PDOs
						if (listInSizes.Count > 0)
						{
							// Builds one TxPDO at 0x1BF0 from the collected input-channel sizes,
							// keeping their collection order.
							uint uiTotalInSizeOUT = 0;
							PDOITEM item = new PDOITEM
							{
								bIsLogicalParameter = true,
								uiIndex = 0x1BF0,
								bFixed = true,
								bMandatory = true,
								sName = "Standard Out Vars TxPDO",
								iSm = iRxIndex,
								Type = PDOTYPE.TX,
							};
							PDOITEMENTRY item1;

							for (uint i = 0; i < listInSizes.Count; i++)
							{
								uint uiSize = (uint)listInSizes[(int)i];
								item1 = new PDOITEMENTRY();
								// NOTE: subindex is used for temporary ordering since the child elements of the safety channel are arranged in alphabetic order
								item1.uiIndex = (uint)0xF101;
								item1.usSubIndex = (ushort)i;
								item1.uiSize = uiSize;

								// Sizes other than 1, 8, 16 or 32 bits leave sDataType unassigned
								// here.
								switch (uiSize)
								{
									case 1:
										item1.sDataType = "BOOL";
										break;
									case 8:
										item1.sDataType = "BYTE";
										break;
									case 16:
										item1.sDataType = "WORD";
										break;
									case 32:
										item1.sDataType = "DWORD";
										break;
								}

								item1.sName = string.Format("Standard Out Var {0}", (i + 1));
								item.Entry.Add(item1);
								uiTotalInSizeOUT += uiSize;
							}

							// Pads the PDO to a whole byte with a nameless entry; for example, 1 +
							// 1 + 8 = 10 bits gets a 6-bit "---" entry.
							if (uiTotalInSizeOUT % 8 != 0)
							{
								item1 = new PDOITEMENTRY();
								item1.uiIndex = 0;
								item1.usSubIndex = 0;
								item1.uiSize = 8 - (uiTotalInSizeOUT % 8);
								item1.sDataType = "";
								item1.sName = "---";
								item.Entry.Add(item1);
							}

							item.iPdoEntryCount = item.Entry.Count;
							alUpdatedPDOs.Add(item);
						}

						// Mirror image for output-channel sizes: one RxPDO at 0x17F0 on sync
						// manager 2, entries at index 0xF201, padded the same way.
						if (listOutSizes.Count > 0)
						{
							uint uiTotalOutSizeIN = 0;
							PDOITEM item = new PDOITEM
							{
								bIsLogicalParameter = true,
								uiIndex = 0x17F0,
								bFixed = true,
								bMandatory = true,
								sName = "Standard In Vars RxPDO",
								iSm = iTxIndex,
								Type = PDOTYPE.RX,
							};
							PDOITEMENTRY item1;

							for (uint i = 0; i < listOutSizes.Count; i++)
							{
								uint uiSize = (uint)listOutSizes[(int)i];
								item1 = new PDOITEMENTRY();
								// NOTE: subindex is used for temporary ordering since the child elements of the safety channel are arranged in alphabetic order
								item1.uiIndex = 0xF201;
								item1.usSubIndex = (ushort)i;
								item1.uiSize = uiSize;

								switch (uiSize)
								{
									case 1:
										item1.sDataType = "BOOL";
										break;
									case 8:
										item1.sDataType = "BYTE";
										break;
									case 16:
										item1.sDataType = "WORD";
										break;
									case 32:
										item1.sDataType = "DWORD";
										break;
								}

								item1.sName = string.Format("Standard In Var {0}", (i));
								item.Entry.Add(item1);
								uiTotalOutSizeIN += uiSize;
							}

							if (uiTotalOutSizeIN % 8 != 0)
							{
								item1 = new PDOITEMENTRY();
								item1.uiIndex = 0;
								item1.usSubIndex = 0;
								item1.uiSize = 8 - (uiTotalOutSizeIN % 8);
								item1.sDataType = "";
								item1.sName = "---";
								item.Entry.Add(item1);
							}

							item.iPdoEntryCount = item.Entry.Count;
							alUpdatedPDOs.Add(item);
						}

						// EL6900 also gets a fixed 16-bit control RxPDO at 0x17FF and a status
						// TxPDO at 0x1BFF.
						if (eTERMType == EL69xx.EL6900)
						{
							// ETC_DEVICECONTROLPDO
							PDOITEM item = new PDOITEM();
							item.uiIndex = 0x17ff;
							item.bFixed = true;
							item.bMandatory = true;
							item.sName = "DEVICE Outputs";
							item.iSm = iTxIndex;
							item.Type = PDOTYPE.RX;
							PDOITEMENTRY item1 = new PDOITEMENTRY();
							item1.uiIndex = 0xF201;
							item1.usSubIndex = 0x01;
							item1.uiSize = 16;
							item1.sDataType = "UINT";
							item1.sName = "Control";
							item.Entry.Add(item1);
							item.iPdoEntryCount = item.Entry.Count;
							alUpdatedPDOs.Add(item);

							// ETC_DEVICESTATUSPDO
							item = new PDOITEM();
							item.uiIndex = 0x1BFF;
							item.bFixed = true;
							item.bMandatory = true;
							item.sName = "DEVICE Inputs";
							item.iSm = iRxIndex;
							item.Type = PDOTYPE.TX;
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0xF100;
							item1.usSubIndex = 0x01;
							// The status entries fill exactly 16 bits: 3 + 4 + 1 + 1 + 1 + 4 + 1 +
							// 1 = 16, including two 4-bit "---" gaps.
							item1.uiSize = 3;
							item1.sDataType = "BOOL";
							item1.sName = "Safety Project State";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0x00;
							item1.usSubIndex = 0x00;
							item1.uiSize = 4;
							item1.sDataType = "";
							item1.sName = "---";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0xF100;
							item1.usSubIndex = 0x08;
							item1.uiSize = 1;
							item1.sDataType = "BOOL";
							item1.sName = "Login State";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0xF100;
							item1.usSubIndex = 0x09;
							item1.uiSize = 1;
							item1.sDataType = "BOOL";
							item1.sName = "Input Size Mismatch";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0xF100;
							item1.usSubIndex = 0x0A;
							item1.uiSize = 1;
							item1.sDataType = "BOOL";
							item1.sName = "Output Size Mismatch";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0x00;
							item1.usSubIndex = 0x00;
							item1.uiSize = 4;
							item1.sDataType = "";
							item1.sName = "---";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0x1800;
							item1.usSubIndex = 0x07;
							item1.uiSize = 1;
							item1.sDataType = "BOOL";
							item1.sName = "TxPDO Toggle";
							item.Entry.Add(item1);
							item1 = new PDOITEMENTRY();
							item1.uiIndex = 0x1800;
							item1.usSubIndex = 0x09;
							item1.uiSize = 1;
							item1.sDataType = "BOOL";
							item1.sName = "TxPDO State";
							item.Entry.Add(item1);
							item.iPdoEntryCount = item.Entry.Count;
							alUpdatedPDOs.Add(item);
						}
					}
					else
					{
						// Keyed by the first number of each list parameter, so PDOs and copy
						// entries follow that number rather than the buffer order.
						SortedDictionary<uint, KeyValuePair<Guid, List<uint>>> dicEL6900Data =
							new SortedDictionary<uint, KeyValuePair<Guid, List<uint>>>();

						foreach (Guid item in _logicalDeviceBuffer.DeviceGuids)
						{
							IMetaObjectStub value = GetMosEL6900(nProjectHandle, item);
							if (value != null && value.ObjectGuid == mosDevice.ObjectGuid)
							{
								IMetaObject temp = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, item);
								if (temp.Object is ILogicalDevice)
								{
									ILogicalDevice ldLogicalIO = temp.Object as ILogicalDevice;
									if (ldLogicalIO.MappedDevices != null)
									{
										foreach (IMappedDevice mappedDevice in ldLogicalIO.MappedDevices)
										{
											if (mappedDevice.IsMapped)
											{
												foreach (IConnector connector in (temp.Object as IDeviceObject).Connectors)
												{
													IParameter par = connector.HostParameterSet.GetParameter(0x70000018);
													if (par != null)
													{
														// Brackets are stripped and the value is split on
														// commas; for example, "[3,7,16,8]" becomes 3, 7, 16
														// and 8. Non-numeric parts are dropped, which shifts
														// later positions, and the first number must be
														// unique because SortedDictionary.Add rejects
														// duplicate keys.
														string[] words = par.Value.Replace("[", "").Replace("]", "").Split(',');
														if (words.Length > 0)
														{
															List<uint> intValues = new List<uint>();
															foreach (string word in words)
															{
																uint uiValue;
																if (uint.TryParse(word, out uiValue))
																{
																	intValues.Add(uiValue);
																}
															}

															dicEL6900Data.Add(intValues[0], new KeyValuePair<Guid, List<uint>>(
																mappedDevice.GetMappedDevice, intValues));
														}
													}
												}
											}
										}
									}
								}
							}
						}

						// uiIOTxBitIndex and uiIORxBitIndex number the generated RxPDOs and TxPDOs
						// separately, and dicArrayOffsets records, per parent object, how far that
						// parent's channels are already claimed.
						if (dicEL6900Data.Count > 0)
						{
							uint uiIORxBitIndex = 0;
							uint uiIOTxBitIndex = 0;
							LDictionary<Guid, long[]> dicArrayOffsets = new LDictionary<Guid, long[]>();
							foreach (KeyValuePair<Guid, List<uint>> item in dicEL6900Data.Values)
							{
								// An entry whose second value lies from 0x101 to 0x103 is skipped
								// entirely: no PDO, no copy data and no offset advance.
								if (item.Value[1] >= 0x101 && item.Value[1] <= 0x103)
								{
									continue;
								}

								IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, item.Key);
								bool bIsDevice = mo.Object is IDeviceObject;
								uint uiArrayOffsetIn = 0;
								uint uiArrayOffsetOut = 0;

								// Values 2 and 3 are input and output bit sizes rounded up to
								// bytes, so 12 bits give 2. With fewer than four values both stay
								// 0 and no PDO is made.
								if (item.Value.Count >= 4)
								{
									uiArrayOffsetIn = (item.Value[2] + 7) / 8;
									uiArrayOffsetOut = (item.Value[3] + 7) / 8;
								}

								//	ETC_SAFETYDEVICE
								if (bIsDevice)
								{
									uint uiIORxInstance = 0;
									uint uiIOTxInstance = 0;
									uint uiIOTxOffset = 0;

									bool bFound = false;
									IMetaObject moConn = mo;

									// The device instance comes from the device's own child 0x41
									// connector (its second out value), otherwise from the
									// parent's, and it stays 0 when neither exists.
									foreach (IConnector connector in (mo.Object as IDeviceObject).Connectors)
									{
										if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == 0x41)
										{
											uint uiInstance;
											(connector as IIoProvider).GetModuleAddress(out uiInstance, out uiIORxInstance);
											bFound = true;
										}
									}

									if (bFound == false)
									{
										if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, mo.ParentObjectGuid) == true)
										{
											moConn = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mo.ParentObjectGuid);
											if (moConn.Object is IDeviceObject)
											{
												foreach (IConnector connector in (moConn.Object as IDeviceObject).Connectors)
												{
													if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == 0x41)
													{
														uint uiInstance;
														(connector as IIoProvider).GetModuleAddress(out uiInstance, out uiIORxInstance);
													}
												}
											}
										}
									}

									// With at least six values, values 4 and 5 give the input and
									// output byte offsets directly; for example, 64 gives 8.
									if (item.Value.Count >= 6)
									{
										uiIOTxOffset = item.Value[4] / 8;
										uiIOTxInstance = item.Value[5] / 8;
									}
									else
									{
										// Otherwise the offsets come from the connectors of
										// moConn, which is the parent when the instance was found
										// there.
										foreach (IConnector connector in (moConn.Object as IDeviceObject).Connectors)
										{
											if (connector.HostParameterSet.Count > 0)
											{
												LList<uint> listParamOffset = null;
												LList<uint> listOutParamOffset = null;

												if (connector.HostParameterSet.Contains(ETCConstants.ETC_MDPINPUTSOFFSET))
												{
													listParamOffset = ConvertHelper.ConvertStringArray(connector.HostParameterSet.GetParameter(
														ETCConstants.ETC_MDPINPUTSOFFSET).Value);
												}
												if (connector.HostParameterSet.Contains(ETCConstants.ETC_MDPOUTPUTSOFFSET))
												{
													listOutParamOffset = ConvertHelper.ConvertStringArray(connector.HostParameterSet.GetParameter(
														ETCConstants.ETC_MDPOUTPUTSOFFSET).Value);
												}

												if (listParamOffset != null && listOutParamOffset != null)
												{
													// The device's Index plus one selects the list
													// element, so Index 0 reads element 1, and an
													// out-of-range list leaves that offset 0. Only the
													// first connector that has both lists is used.
													int iParamTxIndex = mo.Index + 1;
													if (iParamTxIndex >= 0 && listParamOffset.Count > iParamTxIndex)
													{
														uiIOTxOffset = listParamOffset[iParamTxIndex] / 8;
													}
													if (iParamTxIndex >= 0 && listOutParamOffset.Count > iParamTxIndex)
													{
														uiIOTxInstance = listOutParamOffset[iParamTxIndex] / 8;
													}

													break;
												}
												else
												{
													long[] layout;
													if (dicArrayOffsets.TryGetValue(moConn.ObjectGuid, out layout) == false)
													{
														layout = new long[2];
													}

													// Without offset lists, channels are walked in
													// order, and the first safety or logical channel at
													// or after the bit position stored for this parent
													// marks the start; a parent not yet stored starts at
													// [0, 0].
													long lLayoutInBits = 0;
													long lLayoutOutBits = 0;

													long lBeginOfNewDataIn = -1;
													long lBeginOfNewDataOut = -1;

													foreach (IParameter9 channelParam in connector.HostParameterSet)
													{
														switch (channelParam.ChannelType)
														{
															case ChannelType.Input:

																long lInSizeBits = channelParam.GetBitSize();

																if (lLayoutInBits >= layout[0])
																{
																	if (LoadSavePDOData.GetSafetyChannel(channelParam) == true ||
																		channelParam.LogicalParameter == true)
																	{
																		if (lBeginOfNewDataIn < 0)
																			lBeginOfNewDataIn = lLayoutInBits;
																	}
																}

																lLayoutInBits += lInSizeBits;
																break;

															case ChannelType.Output:
															case ChannelType.OutputReadOnly:

																long lOutSizeBits = channelParam.GetBitSize();

																if (lLayoutOutBits >= layout[1])
																{
																	if (LoadSavePDOData.GetSafetyChannel(channelParam) == true ||
																		channelParam.LogicalParameter == true)
																	{
																		if (lBeginOfNewDataOut < 0)
																			lBeginOfNewDataOut = lLayoutOutBits;
																	}
																}

																lLayoutOutBits += lOutSizeBits;
																break;
														}
													}

													// A start at bit 0 counts as found; when neither
													// is found nothing is stored and the offsets stay 0.
													if (lBeginOfNewDataIn >= 0 || lBeginOfNewDataOut >= 0)
													{
														// Stores the start plus this item's size in bits, so
														// the next item under the same parent searches past
														// this one; for example, start 16 with 4 bytes
														// stores 48. A side that was not found keeps -1, and
														// -1 / 8 truncates to 0 for its offset.
														dicArrayOffsets[moConn.ObjectGuid] = new long[] {
															lBeginOfNewDataIn + uiArrayOffsetIn * 8,
															lBeginOfNewDataOut + uiArrayOffsetOut * 8 };

														uiIOTxOffset = (uint)(lBeginOfNewDataIn / 8);
														uiIOTxInstance = (uint)(lBeginOfNewDataOut / 8);

														break;
													}
												}
											}
										}
									}

									// Two copy entries per device: outputs go from this device's
									// uiTxInstance at uiStandardRxOffset into the device, and
									// inputs come back from the device to uiStandardTxOffset.
									// Lengths are the byte sizes taken from the parameter.
									CopyFSoEData copyData = new CopyFSoEData();
									copyData.uiSrcInstance = uiTxInstance;
									copyData.uiSrcOffset = uiStandardRxOffset;
									copyData.uiDstOffset = uiIOTxInstance;
									copyData.uiDstInstance = uiIORxInstance;
									copyData.uiByteLength = uiArrayOffsetOut;
									copyDataList.Add(copyData);
									copyData = new CopyFSoEData();
									copyData.uiSrcInstance = uiIORxInstance;
									copyData.uiSrcOffset = uiIOTxOffset;
									copyData.uiDstOffset = uiStandardTxOffset;
									copyData.uiDstInstance = uiTxInstance;
									copyData.uiByteLength = uiArrayOffsetIn;
									copyDataList.Add(copyData);
								}

								// increment physical offset
								uiStandardRxOffset += uiArrayOffsetOut;
								// Offsets advance for non-device entries too, so later devices'
								// copy positions land after this block; in this branch they count
								// bytes.
								uiStandardTxOffset += uiArrayOffsetIn;

								// add RxPDO entry
								if (uiArrayOffsetIn > 0)
								{
									// The input size becomes an RxPDO with one byte-array entry; 4
									// bytes give index 0x1600 + n, entry 0x7000 + n * 0x10, 32
									// bits and type ARRAY [0..3] OF BYTE.
									PDOITEM item3 = new PDOITEM();
									item3.bIsLogicalParameter = true;
									item3.uiIndex = (uint)(0x1600 + uiIOTxBitIndex);
									item3.bFixed = true;
									item3.bMandatory = true;
									item3.sName = "RxPDO " + mo.Name;
									item3.iSm = iTxIndex;
									item3.Type = PDOTYPE.RX;
									PDOITEMENTRY item6 = new PDOITEMENTRY();
									item6.uiIndex = (uint)(0x7000 + uiIOTxBitIndex * 0x10);
									item6.usSubIndex = 0x00;
									item6.uiSize = uiArrayOffsetIn * 8;
									item6.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", (uiArrayOffsetIn - 1));
									item6.sName = string.Format("Var Rx {0}", (uiIOTxBitIndex + 1));
									item3.Entry.Add(item6);
									item3.iPdoEntryCount = item3.Entry.Count;
									alUpdatedPDOs.Add(item3);
									uiIOTxBitIndex++;
								}

								// add TxPDO entry
								if (uiArrayOffsetOut > 0)
								{
									// The output size likewise becomes a TxPDO at 0x1A00 + n with
									// its entry at 0x6000 + n * 0x10.
									PDOITEM item4 = new PDOITEM();
									item4.bIsLogicalParameter = true;
									item4.uiIndex = (uint)(0x1A00 + uiIORxBitIndex);
									item4.bFixed = true;
									item4.bMandatory = true;
									item4.sName = "TxPDO " + mo.Name;
									item4.iSm = iRxIndex;
									item4.Type = PDOTYPE.TX;
									PDOITEMENTRY item7 = new PDOITEMENTRY();
									item7.uiIndex = (uint)(0x6000 + uiIORxBitIndex * 0x10);
									item7.usSubIndex = 0x00;
									item7.uiSize = uiArrayOffsetOut * 8;
									item7.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", (uiArrayOffsetOut - 1));
									item7.sName = string.Format("Var Tx {0}", (uiIORxBitIndex + 1));
									item4.Entry.Add(item7);
									item4.iPdoEntryCount = item4.Entry.Count;
									alUpdatedPDOs.Add(item4);
									uiIORxBitIndex++;
								}
							}
						}
					}

					// update copy data
					LoadSavePDOData loadSavePDO = new LoadSavePDOData();

					#region apply copy FSoE data

					// Receives the PDOs currently stored on the 0x41 connector; they are compared
					// with the new set and, depending on the type, partly merged into it.
					ArrayList alOldPDOs = new ArrayList();
					bool bCopyDataChanged = false;
					foreach (IConnector connector in (metaDevice.Object as IDeviceObject).Connectors)
					{
						if (connector.ModuleType == 0x41)
						{
							loadSavePDO.LoadDataFromConfig(alOldPDOs, connector);
							if (connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_COPYDATA))
							{
								IParameter parCopyData = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_COPYDATA);
								if (parCopyData != null)
								{
									// Stored copy data counts as unchanged only when it has the
									// same number of elements and every field equals the new value
									// as a decimal string, in the same order.
									if (parCopyData.SubElements.Count == copyDataList.Count)
									{
										for (int i = 0; i < copyDataList.Count; i++)
										{
											CopyFSoEData item = copyDataList[i];
											IDataElement array = parCopyData.SubElements[i];
											if (array.SubElements["SrcInstance"].Value != item.uiSrcInstance.ToString() ||
												array.SubElements["DstInstance"].Value != item.uiDstInstance.ToString() ||
												array.SubElements["SrcOffset"].Value != item.uiSrcOffset.ToString() ||
												array.SubElements["DstOffset"].Value != item.uiDstOffset.ToString() ||
												array.SubElements["Length"].Value != item.uiByteLength.ToString())
											{
												bCopyDataChanged = true;
											}
										}
									}
									else
									{
										bCopyDataChanged = true;
									}
								}
							}
							else if (copyDataList.Count > 0)
							{
								// No stored parameter together with nothing to store counts as
								// unchanged.
								bCopyDataChanged = true;
							}

							// For EK1960, old PDOs at the listed indices are kept unless their
							// name contains "fsoe", and the break ends the connector loop once old
							// PDOs were found.
							if (eTERMType == EL69xx.EK1960)
							{
								if (alOldPDOs.Count > 0)
								{
									// add logical I/O to existing physical PDOS
									foreach (PDOITEM item in alOldPDOs)
									{
										switch (item.uiIndex)
										{
											case 0x1601:
											case 0x17FE:
											case 0x17FF:
											case 0x1BFE:
											case 0x1BFF:
												if (item.sName.ToLowerInvariant().Contains("fsoe") == false)
												{
													alUpdatedPDOs.Add(item);
												}
												break;
											default:
												break;
										}
									}
									break;
								}
							}
							else
							{
								// For the other types, the last NORxPDO and NOTxPDO logical PDOs
								// of the old set are appended again, and the break after this
								// block ends the loop at this first 0x41 connector.
								if (alOldPDOs.Count > 0)
								{
									// read NORxPDO
									if (connector.HostParameterSet.Contains(ETCConstants.ETC_NORXPDO))
									{
										int nNoOfLogicalRxPDOs;
										// The count is read from DefaultValue; a failed parse
										// gives 0, which skips this step.
										int.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).DefaultValue, out nNoOfLogicalRxPDOs);
										if (nNoOfLogicalRxPDOs > 0)
										{
											ArrayList alLogicalRxPDOs = new ArrayList();
											uint uiRxLogicalPosition = 0;
											foreach (PDOITEM item in alOldPDOs)
											{
												if (item.Type == PDOTYPE.RX)
												{
													alLogicalRxPDOs.Add(item);
												}
											}

											foreach (PDOITEM item in alUpdatedPDOs)
											{
												if (item.Type == PDOTYPE.RX)
												{
													// Numbering starts after the RX PDOs already in the
													// new set.
													uiRxLogicalPosition++;
												}
											}

											if (alLogicalRxPDOs.Count > 0)
											{
												// read last n - nNoOfRxPDOs
												for (int i = 0; i < nNoOfLogicalRxPDOs; i++)
												{
													// replace PDO and position of the index
													PDOITEM newPDOItem = alLogicalRxPDOs[(alLogicalRxPDOs.Count - nNoOfLogicalRxPDOs) + i] as PDOITEM;
													newPDOItem.uiIndex &= 0xFE00;
													newPDOItem.uiIndex += uiRxLogicalPosition++;

													foreach (PDOITEMENTRY entry in newPDOItem.Entry)
													{
														if (entry.uiIndex != 0)
														{
															entry.uiIndex &= 0xFE00;
															entry.uiIndex += (uiRxLogicalPosition * 0x10);
														}
													}
													alUpdatedPDOs.Add(newPDOItem);
												}
											}
										}
									}

									// read NOTxPDO
									if (connector.HostParameterSet.Contains(ETCConstants.ETC_NOTXPDO))
									{
										int nNoOfLogicalTxPDOs;
										int.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).DefaultValue, out nNoOfLogicalTxPDOs);
										// Same procedure for TX PDOs, counted against the TX items
										// already in the new set.
										if (nNoOfLogicalTxPDOs > 0)
										{
											ArrayList alLogicalTxPDOs = new ArrayList();
											uint uiTxLogicalPosition = 0;
											foreach (PDOITEM item in alOldPDOs)
											{
												if (item.Type == PDOTYPE.TX)
												{
													alLogicalTxPDOs.Add(item);
												}
											}

											foreach (PDOITEM item in alUpdatedPDOs)
											{
												if (item.Type == PDOTYPE.TX)
												{
													uiTxLogicalPosition++;
												}
											}

											if (alLogicalTxPDOs.Count > 0)
											{
												// read last n - nNoOfTxPDOs
												for (int i = 0; i < nNoOfLogicalTxPDOs; i++)
												{
													// replace PDO and position of the index
													PDOITEM newPDOItem = alLogicalTxPDOs[(alLogicalTxPDOs.Count - nNoOfLogicalTxPDOs) + i] as PDOITEM;
													newPDOItem.uiIndex &= 0xFE00;
													newPDOItem.uiIndex += uiTxLogicalPosition++;

													foreach (PDOITEMENTRY entry in newPDOItem.Entry)
													{
														if (entry.uiIndex != 0)
														{
															entry.uiIndex &= 0xFE00;
															entry.uiIndex += (uiTxLogicalPosition * 0x10);
														}
													}
													alUpdatedPDOs.Add(newPDOItem);
												}
											}
										}
									}
								}
								break;
							}
						}
					}

					// compare safety pdos
					bool bSafetyPDOsChanged = false;
					// A different count means changed. With equal counts, both sets are sorted by
					// uiIndex, where a repeated index keeps the last item, and compared pair by
					// pair.
					if (alOldPDOs.Count == alUpdatedPDOs.Count)
					{
						SortedList<uint, PDOITEM> sortedArrayOld = new SortedList<uint, PDOITEM>();
						SortedList<uint, PDOITEM> sortedArrayNew = new SortedList<uint, PDOITEM>();

						foreach (PDOITEM item in alOldPDOs)
						{
							sortedArrayOld[item.uiIndex] = item;
							item.iConfigIndex = 0;
						}

						foreach (PDOITEM item in alUpdatedPDOs)
						{
							sortedArrayNew[item.uiIndex] = item;
							item.iConfigIndex = 0;
						}

						for (int i = 0; i < sortedArrayOld.Count && i < sortedArrayNew.Count; i++)
						{
							// A single differing pair is enough to mark the PDOs as changed.
							if (!sortedArrayOld.Values[i].IsEqual(sortedArrayNew.Values[i], false, false, false, true))
							{
								bSafetyPDOsChanged = true;
							}
						}
					}
					else
					{
						bSafetyPDOsChanged = true;
					}
					#endregion

					// The device is opened for modification only when the PDOs or the copy data
					// differ.
					if (bSafetyPDOsChanged || bCopyDataChanged)
					{
						bool bModify = true;
						IMetaObject metaModule = null;
						try
						{
							//Modify Object
							metaModule = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, mosDevice.ObjectGuid);

							if (null != metaModule)
							{
								IDeviceObject ioModule = (IDeviceObject)metaModule.Object;
								foreach (IConnector connector in ioModule.Connectors)
								{
									if (connector.HostParameterSet.Count > 0 && connector.ModuleType == 0x41)
									{
										// The old array is removed first, and a new one is added
										// only when there are entries, so an empty list leaves no
										// copy parameter.
										if (connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_COPYDATA))
										{
											connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_FSOE_COPYDATA);
										}

										try
										{
											if (copyDataList.Count > 0)
											{
												IParameterSection2 section = null;
												IParameterSet2 hostParams = null;
												IStringTable stringTable = null;
												try
												{
													hostParams = (IParameterSet2)connector.HostParameterSet;
													stringTable = hostParams.StringTable;
												}
												catch
												{
													// bModify false is passed on to SetObject in the
													// finally block.
													bModify = false;
												}
												// The copy parameter lives in the "FSoE" section,
												// which is created when missing.
												section = SectionHelper.GetOrCreateSection(hostParams, null, "FSoE");
												if (null != section)
												{
													IStringRef sNotFromDevDesc = stringTable.CreateStringRef("", "", "");
													//--Create IStringRef object for displayed name in ParameterDialog---
													IStringRef displName = stringTable.CreateStringRef("", "", "CopyData");
													//--Create type string---
													//array
													string strType;
													// The array length follows the list, so three
													// entries give ARRAY[0..2] OF CopyData; each
													// element's five fields are then filled as decimal
													// strings.
													strType = "localTypes:ARRAY[0.." + (copyDataList.Count - 1) + "] OF CopyData";
													//--Create array parameter with subelements---
													IParameter parCopyData = hostParams.AddParameter((long)ETCConstants.ETC_FSOE_COPYDATA, displName, sNotFromDevDesc,
																	AccessRight.Read, AccessRight.Read, ChannelType.None, strType, section);
													if (null != parCopyData)
													{
														//fill in already given copy information //
														for (int i = 0; i < copyDataList.Count; i++)
														{
															CopyFSoEData copyData = copyDataList[i];
															IDataElement item = parCopyData.SubElements[i];
															item.SubElements["SrcInstance"].Value = copyData.uiSrcInstance.ToString();
															item.SubElements["DstInstance"].Value = copyData.uiDstInstance.ToString();
															item.SubElements["SrcOffset"].Value = copyData.uiSrcOffset.ToString();
															item.SubElements["DstOffset"].Value = copyData.uiDstOffset.ToString();
															item.SubElements["Length"].Value = copyData.uiByteLength.ToString();
														}
													}
												}
											}
										}
										catch
										{
											bModify = false;
										}

										if (bSafetyPDOsChanged == true)
										{
											// Stored PDOs are replaced by the whole new set, and
											// then UpdateModularDeviceData refreshes the module
											// data.
											loadSavePDO.DeleteAllPdos(connector, alOldPDOs);

											foreach (PDOITEM item in alUpdatedPDOs)
											{
												loadSavePDO.AddPDOItem(alUpdatedPDOs, item, connector);
											}

											// update module data
											UpdateModularDeviceData(ioModule, true, true, false, true, false);
										}
									}
								}
							}
						}
						catch
						{
							// Any exception ends the update without a message, and the finally
							// block still runs.
							return;
						}
						finally
						{
							// Restore modified object 
							if (null != metaModule && metaModule.IsToModify)
							{
								// Hands the object back with bModify, which is false after a
								// failed copy-parameter step.
								APEnvironment.ObjectMgr.SetObject(metaModule, bModify, null);
							}
						}
					}
				}
			}
		}
		#endregion
	}
}

/*
 * Builds the EtherCAT master configuration from the slave records in _arrSlaveData: cyclic task
 * entries with their frame commands, the process image layout, per-slave entries, and the
 * distributed-clock reference. ExportAllSlaves first groups each slave's cyclic process-data
 * commands into frames per task and emits them from image offset 0. It then appends further
 * commands at a running byte offset: extra slave commands, cross-slave LRW commands from ConfigCC,
 * a status read, DC commands, a mailbox read and a sync window read. ConfigCC, AddCCData and
 * AddCCFillCycle share that offset through ref parameters. The final offset plus a 10-byte reserve
 * becomes the process image size.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EtherCATExportXML
	{
		/// <summary>
		/// Fills config.Cyclic, config.ProcessImage and config.Slave, and returns the slave entries
		/// keyed by each slave's objectGuid. The process-data pass changes bit offsets stored in
		/// the slave data itself, so it acts on the stored values each time this runs.
		/// </summary>
		private Utilities.LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> ExportAllSlaves(EtherCATConfigClass.EtherCATConfigConfig config)
		{
			Utilities.LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> result = new Utilities.LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave>();
			// The array is sized to the slave count but filled by each slave's nIndex in the last
			// loop, so nIndex values must be distinct and lie in 0..Count-1.
			config.Slave = new EtherCATConfigClass.EtherCATConfigConfigSlave[this._arrSlaveData.Count];
			// These totals size the process image variable arrays, which are then filled in
			// _arrSlaveData order by the last loop.
			int iInputCount = 0;
			int iOutputCount = 0;
			for (int i = 0; i < this._arrSlaveData.Count; i++)
			{
				EthercatSlaveData slaveData = (EthercatSlaveData)this._arrSlaveData[i];
				iInputCount += slaveData.Inputs.Count;
				iOutputCount += slaveData.Outputs.Count;
			}
			// Added to both image byte sizes at the end, after every command has advanced
			// iImageOffset.
			int iImageReserve = 10;
			if (this._arrSlaveData.Count > 0)
			{
				int iImageOffset = 0;
				// Both maps are keyed by task. dictCyclicFrames collects the working frames and
				// dictFrames the finished commands. Keys are added in the same order as
				// config.Cyclic entries, because the frame lists are later matched to those
				// entries by position.
				Dictionary<Guid, List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>> dictFrames = new Dictionary<Guid, List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>>();
				Dictionary<Guid, List<EthercatCyclicFrame>> dictCyclicFrames = new Dictionary<Guid, List<EthercatCyclicFrame>>();
				if (this._bUseCycleTimes)
				{
					// Tasks come from _dictTasks when cycle times are in the parameters. Otherwise
					// they are the distinct tasks found in the slaves' cyclic FMMU maps.
					if (this._bCycleTimesInParams && this._bUseCycleTimes)
					{
						if (this._guidBusTask == Guid.Empty)
						{
							throw new ArgumentException("no bus task specified");
						}
						if (!this._dictTasks.ContainsKey(this._guidBusTask))
						{
							// Adds the bus task to the _dictTasks field itself, using the master
							// cycle time. Later calls therefore find it already present.
							this._dictTasks.Add(this._guidBusTask, (int)this._lMasterCycleTime);
						}
						config.Cyclic = new EtherCATConfigClass.EtherCATConfigConfigCyclic[this._dictTasks.Count];
						int iCyclicIndex = 0;
						foreach (KeyValuePair<Guid, int> task in this._dictTasks)
						{
							config.Cyclic[iCyclicIndex] = new EtherCATConfigClass.EtherCATConfigConfigCyclic
							{
								CycleTimeSpecified = true,
								CycleTime = task.Value
							};
							dictCyclicFrames.Add(task.Key, new List<EthercatCyclicFrame>());
							dictFrames.Add(task.Key, new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>());
							iCyclicIndex++;
						}
					}
					else
					{
						// Task GUIDs are kept in first-seen order across slaves. The bus task is
						// appended last only if it is set and not yet listed.
						List<Guid> liTaskGuids = new List<Guid>();
						for (int j = 0; j < this._arrSlaveData.Count; j++)
						{
							EthercatSlaveData slaveData = (EthercatSlaveData)this._arrSlaveData[j];
							foreach (Guid taskGuid in slaveData.dictCyclicFmmu.Keys)
							{
								if (!liTaskGuids.Contains(taskGuid))
								{
									liTaskGuids.Add(taskGuid);
								}
							}
						}
						if (this._guidBusTask != Guid.Empty && !liTaskGuids.Contains(this._guidBusTask))
						{
							liTaskGuids.Add(this._guidBusTask);
						}
						config.Cyclic = new EtherCATConfigClass.EtherCATConfigConfigCyclic[liTaskGuids.Count];
						int iCyclicIndex = 0;
						foreach (Guid taskGuid in liTaskGuids)
						{
							config.Cyclic[iCyclicIndex] = new EtherCATConfigClass.EtherCATConfigConfigCyclic();
							TaskConfig.KindOfTask kindOfTask;
							long lCycleTime;
							uint uiPriority;
							// If the lookup fails, the entry keeps neither priority nor cycle
							// time. On success the priority is stored one higher, so 0 becomes 1.
							if (EtherCATExportXML.GetTaskCycleTime(taskGuid, out kindOfTask, out lCycleTime, out uiPriority))
							{
								config.Cyclic[iCyclicIndex].PrioritySpecified = true;
								config.Cyclic[iCyclicIndex].Priority = (int)(uiPriority + 1u);
								config.Cyclic[iCyclicIndex].CycleTimeSpecified = true;
								config.Cyclic[iCyclicIndex].CycleTime = (int)lCycleTime;
							}
							dictCyclicFrames.Add(taskGuid, new List<EthercatCyclicFrame>());
							dictFrames.Add(taskGuid, new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>());
							iCyclicIndex++;
						}
					}
				}
				else
				{
					// Without cycle times there is one cyclic entry without a cycle time, and
					// every frame goes to the bus task key.
					config.Cyclic = new EtherCATConfigClass.EtherCATConfigConfigCyclic[1];
					config.Cyclic[0] = new EtherCATConfigClass.EtherCATConfigConfigCyclic();
					dictCyclicFrames.Add(this._guidBusTask, new List<EthercatCyclicFrame>());
					dictFrames.Add(this._guidBusTask, new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>());
				}
				// Process-data commands run in OP and SAFEOP only. The status, DC and mailbox
				// commands further down use stateAll, which adds PREOP.
				List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> state = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState>
				{
					EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.OP,
					EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.SAFEOP
				};
				config.ProcessImage = new EtherCATConfigClass.EtherCATConfigConfigProcessImage();
				if (iInputCount > 0)
				{
					config.ProcessImage.Inputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageInputs
					{
						Variable = new EtherCATConfigClass.VariableType[iInputCount]
					};
				}
				else
				{
					config.ProcessImage.Inputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageInputs();
				}
				if (iOutputCount > 0)
				{
					config.ProcessImage.Outputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageOutputs
					{
						Variable = new EtherCATConfigClass.VariableType[iOutputCount]
					};
				}
				else
				{
					config.ProcessImage.Outputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageOutputs();
				}
				if (iInputCount > 0 || iOutputCount > 0)
				{
					for (int k = 0; k < this._arrSlaveData.Count; k++)
					{
						EthercatSlaveData slaveData = (EthercatSlaveData)this._arrSlaveData[k];
						// The lists placed here are the same objects as in dictCyclicFrames.
						// Frames added through this map are therefore emitted by the loop after
						// all slaves.
						Dictionary<Guid, List<EthercatCyclicFrame>> dictSlaveFrames = new Dictionary<Guid, List<EthercatCyclicFrame>>();
						foreach (Guid taskGuid in slaveData.dictCyclicFmmu.Keys)
						{
							List<EthercatCyclicFrame> liFrames;
							if (dictCyclicFrames.TryGetValue(taskGuid, out liFrames))
							{
								dictSlaveFrames.Add(taskGuid, liFrames);
							}
						}
						// A slave with no cyclic FMMU tasks, or none matching a known task, has
						// its frames placed with the bus task.
						if (slaveData.dictCyclicFmmu.Count == 0 || dictSlaveFrames.Count == 0)
						{
							List<EthercatCyclicFrame> liBusFrames;
							if (dictCyclicFrames.TryGetValue(this._guidBusTask, out liBusFrames))
							{
								dictSlaveFrames.Add(this._guidBusTask, liBusFrames);
							}
						}
						// The 80-bit shift equals the 10 bytes added to copy-info offsets below.
						// It leaves room at the start of the image in the non-custom layout.
						if (!this._bCustomENIExport)
						{
							if (slaveData.iInputBitSize > 0)
							{
								foreach (EthercatInOutput input in slaveData.Inputs.Values)
								{
									input.iBitOffs += 80;
								}
								if (slaveData.processdata.Recv.Length != 0)
								{
									foreach (EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataRecv recvData in slaveData.processdata.Recv)
									{
										recvData.BitStart += 80;
									}
								}
							}
							if (slaveData.iOutputBitSize > 0)
							{
								foreach (EthercatInOutput output in slaveData.Outputs.Values)
								{
									output.iBitOffs += 80;
								}
								if (slaveData.processdata.Send.Length != 0)
								{
									foreach (EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend sendData in slaveData.processdata.Send)
									{
										sendData.BitStart += 80;
									}
								}
							}
						}
						foreach (KeyValuePair<Guid, List<EthercatCyclicFrame>> slaveFrames in dictSlaveFrames)
						{
							foreach (KeyValuePair<Guid, List<EthercatCyclicData>> cyclicCmds in slaveData.dictCyclicCmds)
							{
								if (!(cyclicCmds.Key != slaveFrames.Key))
								{
									foreach (EthercatCyclicData cyclicData in cyclicCmds.Value)
									{
										if (cyclicData.bHasInputs || cyclicData.bHasOutputs)
										{
											EthercatCyclicFrame cyclicFrame = null;
											// There is no break, so the last frame of the same
											// command type that reaches this data's start address
											// and offset is the one reused.
											foreach (EthercatCyclicFrame existingFrame in dictSlaveFrames[cyclicCmds.Key])
											{
												if (existingFrame.cmdType == cyclicData.cmdType && existingFrame.uiStartAddress + existingFrame.uiByteSize >= cyclicData.uiStartAddress && existingFrame.uiOffset + existingFrame.uiByteSize >= cyclicData.uiStartOffset)
												{
													cyclicFrame = existingFrame;
												}
											}
											// With sync units enabled, data from a different sync
											// unit than the frame's last one always opens a new
											// frame.
											if (this._bUseSyncUnits && cyclicFrame != null && slaveData.iSyncUnit != cyclicFrame.iLastSyncUnit)
											{
												cyclicFrame = null;
											}
											if (cyclicFrame == null)
											{
												cyclicFrame = new EthercatCyclicFrame
												{
													iLastSyncUnit = slaveData.iSyncUnit,
													cmdType = cyclicData.cmdType
												};
												dictSlaveFrames[cyclicCmds.Key].Add(cyclicFrame);
											}
											// A start address of zero marks a frame not yet
											// positioned, so it takes this data's address and
											// offset.
											if (cyclicFrame.uiStartAddress == 0u)
											{
												cyclicFrame.uiStartAddress = cyclicData.uiStartAddress;
												cyclicFrame.uiOffset = cyclicData.uiStartOffset;
											}
											uint uiFrameEnd = cyclicFrame.uiStartAddress + cyclicFrame.uiByteSize;
											// This is unsigned arithmetic: an offset below the
											// frame's start wraps to a huge value and forces a new
											// frame. Example: frame start address 4096, size 8,
											// offset 0; data start address 4100, offset 12.
											// relOffset is 12, which is within 1486, and 4104+1 is
											// at least 4100, so the frame grows to 12 bytes.
											uint uiRelOffset = cyclicData.uiOffset - cyclicFrame.uiOffset;
											if (uiRelOffset > 1486u || uiFrameEnd + 1u < cyclicData.uiStartAddress)
											{
												cyclicFrame = new EthercatCyclicFrame
												{
													iLastSyncUnit = slaveData.iSyncUnit,
													cmdType = cyclicData.cmdType
												};
												dictSlaveFrames[cyclicCmds.Key].Add(cyclicFrame);
												cyclicFrame.uiStartAddress = cyclicData.uiStartAddress;
												cyclicFrame.uiOffset = cyclicData.uiStartOffset;
												cyclicFrame.uiByteSize = cyclicData.uiOffset - cyclicFrame.uiOffset;
											}
											else if (uiRelOffset > cyclicFrame.uiByteSize)
											{
												cyclicFrame.uiByteSize = uiRelOffset;
											}
											// Example: an LRW carrying both outputs and inputs
											// adds 3 to the expected working counter. An LRD or
											// LWR adds 1 per data block.
											if (cyclicFrame.cmdType == CyclicDataCmdType.CmdTypeLRW)
											{
												if (cyclicData.bHasOutputs)
												{
													cyclicFrame.uiExpectedWorkingCounter += 2u;
												}
												if (cyclicData.bHasInputs)
												{
													cyclicFrame.uiExpectedWorkingCounter += 1u;
												}
											}
											else
											{
												cyclicFrame.uiExpectedWorkingCounter += 1u;
											}
											if (cyclicData.liCopyInfos.Count > 0)
											{
												foreach (EthercatCopyInfo info in cyclicData.liCopyInfos)
												{
													bool bMerged = false;
													foreach (EthercatCopyInfo frameInfo in cyclicFrame.liCopyInfos)
													{
														// Stored entries were shifted by 10 bytes in the
														// non-custom layout, so their ends are shifted back
														// before comparing. Example: stored dst 12, src 30,
														// 16 bits gives ends 4 and 22. An incoming entry at
														// dst 4, src 22 then extends the stored one.
														uint uiDstEnd = frameInfo.uiDstOffset + frameInfo.uiBitSize / 8u;
														uint uiSrcEnd = frameInfo.uiSrcOffset + frameInfo.uiBitSize / 8u;
														if (!this._bCustomENIExport)
														{
															uiDstEnd -= 10u;
															uiSrcEnd -= 10u;
														}
														// There is no break, so one incoming entry can
														// extend every stored entry whose ends match.
														if (info.uiDstOffset == uiDstEnd && info.uiSrcOffset == uiSrcEnd)
														{
															frameInfo.uiBitSize += info.uiBitSize;
															bMerged = true;
														}
													}
													if (!bMerged)
													{
														EthercatCopyInfo newInfo = new EthercatCopyInfo
														{
															uiBitSize = info.uiBitSize,
															uiDstOffset = info.uiDstOffset,
															uiSrcOffset = info.uiSrcOffset
														};
														if (!this._bCustomENIExport)
														{
															newInfo.uiDstOffset += 10u;
															newInfo.uiSrcOffset += 10u;
														}
														cyclicFrame.liCopyInfos.Add(newInfo);
													}
												}
											}
										}
									}
								}
							}
						}
					}
					int iMaxEnd = 0;
					foreach (KeyValuePair<Guid, List<EthercatCyclicFrame>> taskFrames in dictCyclicFrames)
					{
						foreach (EthercatCyclicFrame cyclicFrame in taskFrames.Value)
						{
							// Any frame type other than LRD, LRW or LWR is emitted as CMD_NOP.
							EtherCATExportXML.ECatCommands ecatcmd = EtherCATExportXML.ECatCommands.CMD_NOP;
							CyclicDataCmdType cyclicDataCmdType = cyclicFrame.cmdType;
							if (cyclicDataCmdType != CyclicDataCmdType.CmdTypeLRD)
							{
								if (cyclicDataCmdType != CyclicDataCmdType.CmdTypeLRW)
								{
									if (cyclicDataCmdType == CyclicDataCmdType.CmdTypeLWR)
									{
										ecatcmd = EtherCATExportXML.ECatCommands.CMD_LWR;
									}
								}
								else
								{
									ecatcmd = EtherCATExportXML.ECatCommands.CMD_LRW;
								}
							}
							else
							{
								ecatcmd = EtherCATExportXML.ECatCommands.CMD_LRD;
							}
							// iImageOffset is still 0 here. The frame offset is used as both the
							// input and the output image position.
							int iOffset = iImageOffset + (int)cyclicFrame.uiOffset;
							EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd frame = this.FillCycleFrameCmd(state, ecatcmd, cyclicFrame.uiStartAddress, (int)cyclicFrame.uiByteSize, "cyclic cmd", (int)cyclicFrame.uiExpectedWorkingCounter, iOffset, iOffset, cyclicFrame.liCopyInfos);
							this.AddCyclicCmd(frame, dictFrames[taskFrames.Key]);
							// The end is compared in long arithmetic. The furthest frame end
							// becomes the start of the commands that follow.
							if ((long)iOffset + (long)((ulong)cyclicFrame.uiByteSize) > (long)iMaxEnd)
							{
								iMaxEnd = iOffset + (int)cyclicFrame.uiByteSize;
							}
						}
					}
					iImageOffset += iMaxEnd;
				}
				for (int l = 0; l < this._arrSlaveData.Count; l++)
				{
					EthercatSlaveData slaveData = (EthercatSlaveData)this._arrSlaveData[l];
					if (slaveData.liAdditionalCyclicCmds.Count > 0)
					{
						foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd additionalCmd in slaveData.liAdditionalCyclicCmds)
						{
							// Extra commands from every slave go to the bus task, so dictFrames
							// must hold a list for _guidBusTask.
							this.AddCyclicCmd(additionalCmd, dictFrames[this._guidBusTask]);
						}
					}
				}
				int iByteSize = 0;
				// Adds LRW commands for FMMU areas shared between slaves, advancing iImageOffset
				// by each area's length. The accumulated iByteSize is not used afterwards.
				this.ConfigCC(true, dictFrames[this._guidBusTask], ref iImageOffset, ref iByteSize);
				List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> stateAll = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState>
				{
					EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.OP,
					EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.SAFEOP,
					EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.PREOP
				};
				// Reads 2 bytes at 304 from all slaves in every state. The slave count goes where
				// process-data commands pass their expected working counter.
				EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd frameCmd = this.FillCycleFrameCmd(stateAll, EtherCATExportXML.ECatCommands.CMD_BRD, 0, 304, 2, "cyclic cmd", this._arrSlaveData.Count, iImageOffset, iImageOffset);
				this.AddCyclicCmd(frameCmd, dictFrames[this._guidBusTask]);
				iImageOffset += 2;
				if (this._bDCEnable)
				{
					// With DC enabled, this reserves 4 bytes at 2304 and then 8 bytes at 2320,
					// addressed to the first DC-enabled slave found.
					frameCmd = this.FillCycleFrameCmd(stateAll, EtherCATExportXML.ECatCommands.CMD_NOP, 0, 2304, 4, "cyclic cmd", iImageOffset, iImageOffset);
					this.AddCyclicCmd(frameCmd, dictFrames[this._guidBusTask]);
					iImageOffset += 4;
					int iDCAddress = 0;
					for (int m = 0; m < this._arrSlaveData.Count; m++)
					{
						EthercatSlaveData slaveData = (EthercatSlaveData)this._arrSlaveData[m];
						if (slaveData.bDCEnable)
						{
							// Negative auto-increment addresses are turned into 16-bit values, so
							// -1 becomes 65535. If no slave has DC enabled, the address stays 0.
							if (slaveData.iAutoIncAddr < 0)
							{
								iDCAddress = 65536 + slaveData.iAutoIncAddr;
							}
							else
							{
								iDCAddress = slaveData.iAutoIncAddr;
							}
							break;
						}
					}
					frameCmd = this.FillCycleFrameCmd(stateAll, EtherCATExportXML.ECatCommands.CMD_ARMW, iDCAddress, 2320, 8, "cyclic cmd", iImageOffset, iImageOffset);
					this.AddCyclicCmd(frameCmd, dictFrames[this._guidBusTask]);
					iImageOffset += 8;
					// External sync mode adds a write of the same 8 bytes at 2320 after the read.
					if (this._bExternalSyncMode)
					{
						frameCmd = this.FillCycleFrameCmd(stateAll, EtherCATExportXML.ECatCommands.CMD_APWR, iDCAddress, 2320, 8, "cyclic cmd", iImageOffset, iImageOffset);
						this.AddCyclicCmd(frameCmd, dictFrames[this._guidBusTask]);
						iImageOffset += 8;
					}
				}
				if (this._iMailboxOffset > 0)
				{
					// Bit count rounded up to bytes. Example: 20 bits gives 27/8 = 3 bytes, and
					// the offset advances by the same amount.
					frameCmd = this.FillCycleFrameCmd(stateAll, EtherCATExportXML.ECatCommands.CMD_LRD, this._uiImageMailboxStartAddress, (this._iMailboxOffset + 7) / 8, "cyclic cmd", this._iNumberMailboxFMMUSlaves, iImageOffset, iImageOffset, (List<EthercatCopyInfo>)null);
					this.AddCyclicCmd(frameCmd, dictFrames[this._guidBusTask]);
					iImageOffset += (this._iMailboxOffset + 7) / 8;
				}
				if (this._uiSyncWindowMonitoring > 0u)
				{
					// Sync window monitoring reads 4 bytes at 2348 from all slaves, but only in OP
					// and SAFEOP.
					frameCmd = this.FillCycleFrameCmd(state, EtherCATExportXML.ECatCommands.CMD_BRD, 0, 2348, 4, "cyclic cmd", iImageOffset, iImageOffset);
					this.AddCyclicCmd(frameCmd, dictFrames[this._guidBusTask]);
					iImageOffset += 4;
				}
				int iFrameListIndex = 0;
				// Relies on dictFrames listing tasks in the order config.Cyclic was filled.
				foreach (List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> frameList in dictFrames.Values)
				{
					config.Cyclic[iFrameListIndex].Frame = new EtherCATConfigClass.EtherCATConfigConfigCyclicFrame[frameList.Count];
					for (int n = 0; n < frameList.Count; n++)
					{
						config.Cyclic[iFrameListIndex].Frame[n] = frameList[n];
					}
					iFrameListIndex++;
				}
				// Inputs and outputs get the same size: the last command end plus the 10-byte
				// reserve.
				config.ProcessImage.Inputs.ByteSize = iImageOffset + iImageReserve;
				config.ProcessImage.Outputs.ByteSize = iImageOffset + iImageReserve;
			}
			int iInputIndex = 0;
			int iOutputIndex = 0;
			int iBitShift = 0;
			for (int i = 0; i < this._arrSlaveData.Count; i++)
			{
				EthercatSlaveData slaveData = (EthercatSlaveData)this._arrSlaveData[i];
				config.Slave[slaveData.nIndex] = new EtherCATConfigClass.EtherCATConfigConfigSlave();
				EtherCATConfigClass.EtherCATConfigConfigSlave slave = config.Slave[slaveData.nIndex];
				// Uses the indexer, so a repeated objectGuid replaces the earlier entry in the
				// result.
				result[slaveData.objectGuid] = config.Slave[slaveData.nIndex];
				slave.Info = new EtherCATConfigClass.EtherCATConfigConfigSlaveInfo
				{
					Name = slaveData.stName,
					VendorId = (int)slaveData.uiVendorID,
					ProductCode = (int)slaveData.uiProductCode,
					RevisionNo = (int)slaveData.uiRevisionNo,
					SerialNo = (int)slaveData.uiSerialNo,
					PhysAddr = slaveData.iPhysAddr
				};
				int iAutoIncAddr = slaveData.iAutoIncAddr;
				// Example: -2 becomes 65534. Non-negative values are kept as they are.
				if (iAutoIncAddr < 0)
				{
					iAutoIncAddr = 65536 + iAutoIncAddr;
				}
				slave.Info.AutoIncAddr = iAutoIncAddr;
				if (slaveData.IdentificationMode != ETCConstants.ETC_IDENTIFICATION.None)
				{
					slave.Info.Identification = new EtherCATConfigClass.EtherCATConfigConfigSlaveInfoIdentification
					{
						Value = slaveData.uiDeviceIdentication.ToString()
					};
					// Only three modes set Ado. Any other non-None mode keeps the identification
					// value without it.
					switch (slaveData.IdentificationMode)
					{
					case ETCConstants.ETC_IDENTIFICATION.StationAlias:
						slave.Info.Identification.Ado = "#x0012";
						break;
					case ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification:
						// Hex of the configured address padded to four digits. Example: 300 gives
						// "#x012C".
						slave.Info.Identification.Ado = "#x" + slaveData.uiIdentifcationAdo.ToString("X").PadLeft(4, '0');
						break;
					case ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification:
						slave.Info.Identification.Ado = "#x0134";
						break;
					}
				}
				slave.Info.Physics = slaveData.stPhysics;
				if (slaveData.processdata != null)
				{
					// The slave entry shares the process data object, so the BitStart changes here
					// and above appear in the exported entry.
					slave.ProcessData = slaveData.processdata;
					if (slaveData.processdata.Send != null)
					{
						foreach (EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend sendData in slaveData.processdata.Send)
						{
							sendData.BitStart += iBitShift;
						}
					}
				}
				if (slaveData.mailbox != null)
				{
					slave.Mailbox = slaveData.mailbox;
				}
				// iInputIndex and iOutputIndex continue across slaves. The arrays sized from the
				// earlier totals are filled in the same slave order.
				if (slaveData.Inputs.Count > 0)
				{
					foreach (EthercatInOutput input in slaveData.Inputs.Values)
					{
						config.ProcessImage.Inputs.Variable[iInputIndex] = new EtherCATConfigClass.VariableType
						{
							Name = input.stName
						};
						if (!string.IsNullOrEmpty(input.stComment))
						{
							config.ProcessImage.Inputs.Variable[iInputIndex].Comment = input.stComment;
						}
						config.ProcessImage.Inputs.Variable[iInputIndex].DataType = input.stDataType;
						// In the non-custom layout this offset already includes the 80-bit shift
						// applied above.
						config.ProcessImage.Inputs.Variable[iInputIndex].BitOffs = input.iBitOffs;
						config.ProcessImage.Inputs.Variable[iInputIndex].BitSize = input.iBitSize;
						iInputIndex++;
					}
				}
				if (slaveData.Outputs.Count > 0)
				{
					foreach (EthercatInOutput output in slaveData.Outputs.Values)
					{
						config.ProcessImage.Outputs.Variable[iOutputIndex] = new EtherCATConfigClass.VariableType
						{
							Name = output.stName
						};
						if (!string.IsNullOrEmpty(output.stComment))
						{
							config.ProcessImage.Outputs.Variable[iOutputIndex].Comment = output.stComment;
						}
						config.ProcessImage.Outputs.Variable[iOutputIndex].DataType = output.stDataType;
						// iBitShift is added to output offsets and Send entries only, never to
						// inputs.
						config.ProcessImage.Outputs.Variable[iOutputIndex].BitOffs = output.iBitOffs + iBitShift;
						config.ProcessImage.Outputs.Variable[iOutputIndex].BitSize = output.iBitSize;
						iOutputIndex++;
					}
				}
				if (slaveData.initcommands.Count > 0)
				{
					slave.InitCmds = new EtherCATConfigClass.ECatCmdType[slaveData.initcommands.Count];
					for (int iCmd = 0; iCmd < slaveData.initcommands.Count; iCmd++)
					{
						slave.InitCmds[iCmd] = slaveData.initcommands[iCmd];
					}
				}
				if (slaveData.bDCEnable)
				{
					// The configured shift is scaled by 1000. Then the input-based or the output
					// shift is added, depending on the slave's flag.
					slave.DC = new EtherCATConfigClass.EtherCATConfigConfigSlaveDC
					{
						CycleTime0 = slaveData.iSync0CycleTime,
						CycleTime0Specified = true,
						CycleTime1 = slaveData.iCalculatedSync1CycleTime,
						CycleTime1Specified = true,
						ShiftTime = slaveData.iSync0ShiftTime * 1000
					};
					if (slaveData.bSync0ShiftInputBased)
					{
						slave.DC.ShiftTime += (int)this._lSync0ShiftInputBased;
					}
					else
					{
						slave.DC.ShiftTime += (int)this._lSync0ShiftOutputs;
					}
					slave.DC.ShiftTimeSpecified = true;
				}
				if (slaveData.iLastSlave >= 0)
				{
					int iPrevPhysAddr = -1;
					EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.B;
					// The first physics character picks the matching port on the previous slave,
					// so stPhysics must not be empty.
					string stFirstPhysics = slaveData.stPhysics.Substring(0, 1);
					// An out-of-range iLastSlave leaves iPrevPhysAddr at -1, and no PreviousPort
					// is written.
					if (slaveData.iLastSlave >= 0 && slaveData.iLastSlave < this._arrSlaveData.Count)
					{
						EthercatSlaveData prevSlave = (EthercatSlaveData)this._arrSlaveData[slaveData.iLastSlave];
						iPrevPhysAddr = prevSlave.iPhysAddr;
						if (slaveData.iLastSlavePort >= 0)
						{
							// Port values other than 2, 3 or 4 keep the default B.
							switch (slaveData.iLastSlavePort)
							{
							case 2:
								port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.B;
								break;
							case 3:
								port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.C;
								break;
							case 4:
								port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.D;
								break;
							}
						}
						else
						{
							string stPhysics = prevSlave.stPhysics;
							// The search starts at index 1. When the first physics is "Y" or "H",
							// ports already listed in liPorts are skipped. Example: previous
							// "YYYY" with liPorts holding 2 skips index 1 and matches index 2,
							// giving port C. With no match the default B is kept.
							for (int j = 1; j < stPhysics.Length; j++)
							{
								if (prevSlave.liPorts.Contains(j + 1) && (stFirstPhysics == "Y" || stFirstPhysics == "H"))
								{
									continue;
								}
								if (stPhysics.Substring(j, 1) == stFirstPhysics)
								{
									iPrevPhysAddr = prevSlave.iPhysAddr;
									switch (j)
									{
									case 1:
										port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.B;
										break;
									case 2:
										port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.C;
										break;
									case 3:
										port = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.D;
										break;
									}
									break;
								}
							}
						}
					}
					if (iPrevPhysAddr != -1)
					{
						slave.PreviousPort = new EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPort[1];
						slave.PreviousPort[0] = new EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPort
						{
							Port = port,
							Selected = "1",
							PhysAddr = iPrevPhysAddr,
							PhysAddrSpecified = true
						};
					}
				}
			}
			EtherCATConfigClass.EtherCATConfigConfigSlave referenceSlave = null;
			// Among DC slaves the lowest PhysAddr wins. On a tie, the first one met in the
			// result's enumeration stays chosen.
			foreach (EtherCATConfigClass.EtherCATConfigConfigSlave slaveEntry in result.Values)
			{
				if (slaveEntry.DC != null)
				{
					if (referenceSlave == null || referenceSlave.Info.PhysAddr > slaveEntry.Info.PhysAddr)
					{
						referenceSlave = slaveEntry;
					}
				}
			}
			if (referenceSlave != null)
			{
				referenceSlave.DC.ReferenceClock = true;
				referenceSlave.DC.ReferenceClockSpecified = true;
			}
			return result;
		}

		/// <summary>
		/// Compares every ordered pair of slaves (i before j) and every FMMU pair between them.
		/// Nothing happens when auto-config is on.
		/// </summary>
		void ConfigCC(bool bFillCyclicCmd, List<PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> frames, ref int iOffset, ref int iByteSize) {
			if (this._bAutoConfig) {
				return;
			}
			uint uiLastGlobStartAdr = 0u;
			for (int i = 0; i < this._arrSlaveData.Count; i++) {
				EthercatSlaveData firstSlave = (EthercatSlaveData)this._arrSlaveData[i];
				for (int j = i + 1; j < this._arrSlaveData.Count; j++) {
					EthercatSlaveData secondSlave = (EthercatSlaveData)this._arrSlaveData[j];
					foreach (ETCStructMMUChannel fmmu1 in firstSlave.liFMMUS) {
						foreach (ETCStructMMUChannel fmmu2 in secondSlave.liFMMUS) {
							this.AddCCData(bFillCyclicCmd, frames, ref iOffset, ref iByteSize, ref uiLastGlobStartAdr, fmmu1, fmmu2);
						}
					}
				}
			}
		}
		void AddCCData(bool bFillCyclicCmd, List<PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> frames, ref int iOffset, ref int iByteSize, ref uint uiLastGlobStartAdr, ETCStructMMUChannel fmmu1, ETCStructMMUChannel fmmu2) {
			// A match needs the same global address and length, access value 1 on the earlier
			// slave and 2 on the later, and an address different from the last one added. The last
			// check only suppresses repeats of the same address back to back.
			if (fmmu1.dwGlobStartAdr == fmmu2.dwGlobStartAdr && fmmu1.uiLength == fmmu2.uiLength && fmmu1.dwGlobStartAdr != uiLastGlobStartAdr && fmmu1.byAccess == 1 && fmmu2.byAccess == 2) {
				if (bFillCyclicCmd) {
					uiLastGlobStartAdr = this.AddCCFillCycle(frames, ref iOffset, fmmu1);
					return;
				}
				// The byte count is summed only when not filling, and uiLastGlobStartAdr is then
				// not updated.
				iByteSize += (int)fmmu1.uiLength;
			}
		}
		/// <summary>
		/// Builds an LRW command in OP and SAFEOP over the FMMU's global area at the current
		/// offset. It adds the command unless an equal one already exists in any frame, and returns
		/// the area's global address.
		/// </summary>
		uint AddCCFillCycle(List<PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> frames, ref int iOffset, ETCStructMMUChannel fmmu1) {
			List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> list = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState>
			{
				EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.OP,
				EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.SAFEOP
			};
			PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd newCmd = this.FillCycleFrameCmd(list, PELTELOR.ElreVia.Ethercat.EtherCATExportXML.ECatCommands.CMD_LRW, fmmu1.dwGlobStartAdr, (int)fmmu1.uiLength, "cyclic cmd", iOffset, iOffset);
			bool flag = false;
			foreach (PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrame frame in frames) {
				PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd[] cmd = frame.Cmd;
				for (int i = 0; i < cmd.Length; i++) {
					PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd existingCmd = cmd[i];
					// A duplicate needs the same command, a non-empty Items of equal length with
					// an equal first entry, and an equal Item.
					if (existingCmd.Cmd == newCmd.Cmd && existingCmd.Items.Length == newCmd.Items.Length && existingCmd.Items.Length > 0 && existingCmd.Items[0] == newCmd.Items[0] && existingCmd.Item.Equals(newCmd.Item)) {
						flag = true;
						break;
					}
				}
			}
			if (!flag) {
				this.AddCyclicCmd(newCmd, frames);
			}
			// The offset advances even when the command was a duplicate and was not added.
			iOffset += (int)fmmu1.uiLength;
			return fmmu1.dwGlobStartAdr;
		}
	}
}

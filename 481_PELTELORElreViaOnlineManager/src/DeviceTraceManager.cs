/*
 * Drives trace packets on an online device through a tagged request and reply protocol: each
 * operation builds a request with CreateService, adds data and complex tags, runs it on
 * _onlineDevice and walks the reply tags, handing any non-Ok error tag to
 * OnlineUtility.ThrowResultException. A packet is created in three steps: CreatePacket, then
 * AddVariable for each enabled variable, then CompletePacket. Start, stop, reset, store, delete
 * and config reads then use the handle that this sequence yields. Recorded samples are fetched in
 * repeated requests, either synchronously in ReadPacket3 or through BeginReadPacket, its callback
 * and EndReadPacket. Each request passes back the record handle and last timestamp of the previous
 * reply until no continuation is signalled, and the samples are decoded into each variable's
 * timestamp and value buffers by per-type readers over a Stream view of the reply tag.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ProjectStructure;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.ApplicationCommon;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceObject;
using TH = ELREVIA.TraceOnlineCommunication.TypeHelper;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// One class serves both IDeviceTraceManager6 and IOfflineDeviceTraceManager, and its
	/// per-instance state is just four fields: the device, the factory, the 64-bit flag and the
	/// last command sent.
	/// </summary>
	[TypeGuid("{4611170C-E69B-434C-A029-1ACD3B5B31AB}")]
	public class DeviceTraceManager : IDeviceTraceManager6, IOfflineDeviceTraceManager
	{
		/// <summary>
		/// Device that every request is created on and executed against; only the two-argument
		/// constructor sets it.
		/// </summary>
		readonly IOnlineDevice _onlineDevice;
		/// <summary>
		/// Creates the packet and variable objects that are filled in when a configuration is read
		/// back from the device or from a file.
		/// </summary>
		readonly ITraceObjectFactory _traceObjectFactory;
		/// <summary>
		/// True when the target settings enable LINT types and do not map 64-bit integers to 32
		/// bits; ReadStatus then reads both timestamp tags as 8-byte values instead of 4-byte ones.
		/// </summary>
		readonly bool _bTargetSupports64Bit;

		/// <summary>
		/// Leaves every field at its default, so _onlineDevice is null and the 64-bit flag is
		/// false; members that call _onlineDevice need the other constructor.
		/// </summary>
		public DeviceTraceManager()
		{
		}

		/// <summary>
		/// Rejects null arguments first, then reads the device's target settings once, which fixes
		/// the status timestamp width for this instance's lifetime.
		/// </summary>
		public DeviceTraceManager(IOnlineDevice onlineDevice, ITraceObjectFactory traceObjectFactory)
		{
			if (onlineDevice == null)
			{
				throw new ArgumentNullException("onlineDevice");
			}

			if (traceObjectFactory == null)
			{
				throw new ArgumentNullException("traceObjectFactory");
			}

			_onlineDevice = onlineDevice;
			_traceObjectFactory = traceObjectFactory;

			// The device must also implement IOnlineDevice10 or this cast throws
			// InvalidCastException; its DeviceObjectGuid selects the target settings.
			var targetSettings = TMH.GetTargetSettings(((IOnlineDevice10)onlineDevice).DeviceObjectGuid);
			// Example: LintDataTypes true and Int64AsInt32 false give true; if either setting is
			// the other way round the flag is false and timestamps are read as 32-bit values.
			_bTargetSupports64Bit = LocalTargetSettings.LintDataTypes.GetBoolValue(targetSettings) && !LocalTargetSettings.Int64AsInt32.GetBoolValue(targetSettings);
		}

		/// <summary>
		/// Writes one variable's location and type into writer as data tags. The address flags pick
		/// one address layout, tested in order, so a value that matches an earlier branch never
		/// reaches a later one, and a value that matches none writes no address tags. The name,
		/// type class and size tags follow in every case, and ReadVariable and ReadVariableInfo
		/// decode the same tag numbers.
		/// </summary>
		private void AddVariableInfo(IComplexNodeWriter writer, string stName, ITraceMgrInfo tmi)
		{
			writer.AddDataTag(33, ContentAlignment.Align40).Write((uint)tmi.afAddressFlags);

			// Both the area and the offset bits must be set, and other bits may be present too;
			// the module and area-variable branches below instead compare the whole flag value for
			// equality.
			if ((tmi.afAddressFlags & AddressFlags.AF_Area) != 0 && (tmi.afAddressFlags & AddressFlags.AF_Offset) != 0)
			{
				var dnwArea = writer.AddDataTag(35, ContentAlignment.Align40);
				dnwArea.Write(tmi.usArea);
				// The 16-bit area is padded with zero bytes to the tag alignment; the same padding
				// follows every narrower value and every string written in this class.
				dnwArea.AlignWithFillByte(0x00);
				writer.AddDataTag(36, ContentAlignment.Align40).Write(tmi.uiOffset);
			}

			else if (tmi.afAddressFlags == AddressFlags.AF_Address)
			{
				writer.AddDataTag(34, ContentAlignment.Align40).Write(tmi.uiAddress);
			}

			else if (tmi.afAddressFlags == AddressFlags.AF_ModuleInfo || tmi.afAddressFlags == AddressFlags.AF_ModuleOffset)
			{
				writer.AddDataTag(41, ContentAlignment.Align40).Write(tmi.uiParameterId);
				writer.AddDataTag(48, ContentAlignment.Align40).Write(tmi.uiModuleType);
				writer.AddDataTag(49, ContentAlignment.Align40).Write(tmi.uiInstance);
				writer.AddDataTag(36, ContentAlignment.Align40).Write(tmi.uiOffset);
			}

			else if (tmi.afAddressFlags == AddressFlags.AF_AreaVariable)
			{
				var dnwArea = writer.AddDataTag(67, ContentAlignment.Align40);
				dnwArea.Write(tmi.usArea);
				dnwArea.AlignWithFillByte(0x00);
				writer.AddDataTag(68, ContentAlignment.Align40).Write(tmi.uiInstance);
				var dnwDextor = writer.AddDataTag(69, ContentAlignment.Align40);
				// The address is cut to 16 bits here, and ReadVariable reads tag 69 back with
				// ReadUShort, so only addresses up to 65535 survive the round trip.
				dnwDextor.Write((ushort)tmi.uiAddress);
				dnwDextor.AlignWithFillByte(0x00);
				writer.AddDataTag(70, ContentAlignment.Align40).Write(tmi.uiOffset);
			}

			else if ((tmi.afAddressFlags & AddressFlags.AF_AreaExpression) != 0 && (tmi.afAddressFlags & AddressFlags.AF_MonitoringService) != 0)
			{
				// The cast throws InvalidCastException unless tmi implements ITraceMgrInfo2, so an
				// info object carrying these flags must be of that kind.
				var traceMgrInfo2 = (ITraceMgrInfo2)tmi;
				writer.AddDataTag(75, ContentAlignment.Align40).Write(traceMgrInfo2.MonitoringService);
			}

			else if (((tmi.afAddressFlags & AddressFlags.AF_AreaExpression) != 0) && ((tmi.afAddressFlags & AddressFlags.AF_MonitorByteCode) != 0))
			{
				var traceMgrInfo3 = (ITraceMgrInfo3)tmi;
				// Length tag 78 is written before byte tag 77 because both readers keep the length
				// from 78 and read the bytes of 77 only when that length is non-zero.
				var raw = traceMgrInfo3.Monitoring2ByteCode.ToArr();
				writer.AddDataTag(78, ContentAlignment.Align40).Write((uint)raw.Length);
				var dnWriter = writer.AddDataTag(77, ContentAlignment.Align40);
				dnWriter.Write(raw);
				dnWriter.AlignWithFillByte(0x00);
			}

			// The name is encoded with Encoding.ASCII, so non-ASCII characters arrive as '?'; the
			// name, type class and size are written for every layout.
			var dnwName = writer.AddDataTag(32, ContentAlignment.Align40);
			dnwName.Write(stName, Encoding.ASCII);
			dnwName.AlignWithFillByte(0x00);
			writer.AddDataTag(37, ContentAlignment.Align40).Write((uint)tmi.tcTypeClass);
			writer.AddDataTag(38, ContentAlignment.Align40).Write(tmi.uiSize);
		}

		/// <summary>
		/// Adds the trigger description to sw as complex tag 0x86, but only when the enable flag is
		/// set; with the flag clear nothing is written and the request carries no trigger tag.
		/// </summary>
		public void AddTrigger(ITaggedServiceWriter sw, ITraceMgrPacket tracePacket)
		{
			if ((tracePacket.tfTriggerFlags & TriggerFlags.TF_Enabled) == 0)
			{
				return;
			}
			var complexTag = sw.AddComplexTag(0x86);
			var t = tracePacket as ITraceMgrPacket3;
			// A trigger level is sent only when the packet implements ITraceMgrPacket3 with a
			// non-blank level and the device implements IOnlineDevice10; in every other case tag
			// 0x30 is left out.
			if (t != null && t.TriggerLevel.Trim() != string.Empty)
			{
				var onlineDevice10 = _onlineDevice as IOnlineDevice10;
				if (onlineDevice10 != null)
				{
					// The literal is converted in the context of the named application, so a name
					// that resolves to Guid.Empty aborts the request before anything is sent.
					var gdApp = TMH.GetApplicationGuid(onlineDevice10.DeviceObjectGuid, t.stApplicationName);
					if (gdApp == Guid.Empty)
					{
						throw new OnlineManagerException(string.Format(Strings.ErrInvalidAppName_1, t.stApplicationName));
					}

					// A null result means the literal could not be converted for the trigger
					// variable's type class, which is the same test IsTriggerLevelValid applies.
					var raw = TMH.ConvertLiteralToRaw(t.TriggerLevel, t.tmiTrigger.tcTypeClass, gdApp);
					if (raw == null)
					{
						throw new OnlineManagerException(string.Format(Strings.ErrInvalidTriggerLevel_1, t.TriggerLevel));
					}

					var dnwTriggerValue = complexTag.AddDataTag(0x30, ContentAlignment.Align40);
					dnwTriggerValue.Write(raw);
					dnwTriggerValue.AlignWithFillByte(0x00);
				}
			}

			var dnwEdge = complexTag.AddDataTag(0x31, ContentAlignment.Align40);
			dnwEdge.Write((byte)tracePacket.teTriggerEdge);
			dnwEdge.AlignWithFillByte(0x00);
			// Without the block-trigger flag the one-byte trigger position is sent. With it, the
			// post-trigger sample count is sent instead, but only for an ITraceMgrPacket3, so a
			// plain packet then sends neither.
			if ((tracePacket.tfTriggerFlags & TriggerFlags.TF_BlockTrigger) == 0)
			{
				var dnWriter = complexTag.AddDataTag(0x32, ContentAlignment.Align40);
				dnWriter.Write(tracePacket.byTriggerPosition);
				dnWriter.AlignWithFillByte(0x00);
			}
			else if (t != null)
			{
				complexTag.AddDataTag(0x34, ContentAlignment.Align40).Write(t.uiPostTriggerSamples);
			}


			complexTag.AddDataTag(0x33, ContentAlignment.Align40).Write((uint)tracePacket.tfTriggerFlags);
			// The trigger variable goes into nested complex tag 0x83 with the same layout as any
			// other variable.
			var writer = complexTag.AddComplexTag(0x83);
			AddVariableInfo(writer, tracePacket.stTriggerVariable, tracePacket.tmiTrigger);
		}

		/// <summary>
		/// Creates the packet on the device and, on success, adds each enabled variable and
		/// completes the packet, so after a normal return nPacketHandle holds the device handle.
		/// The handle is reset to -1 first so that a failure leaves no stale value behind.
		/// </summary>
		public void CreatePacket(ITraceMgrPacket tracePacket)
		{
			tracePacket.nPacketHandle = -1;
			var serviceWriter = CreateService(2);
			var stwPacketName = serviceWriter.AddDataTag(0x10, ContentAlignment.Align40);
			stwPacketName.Write(tracePacket.stPacketName, Encoding.ASCII);
			stwPacketName.AlignWithFillByte(0x00);

			var dnwComment = serviceWriter.AddDataTag(0x16, ContentAlignment.Align40);
			dnwComment.Write(tracePacket.stComment, Encoding.ASCII);
			dnwComment.AlignWithFillByte(0x00);

			var dnwAppName = serviceWriter.AddDataTag(0x11, ContentAlignment.Align40);
			dnwAppName.Write(tracePacket.stApplicationName, Encoding.ASCII);
			dnwAppName.AlignWithFillByte(0x00);

			var dnwTaskName = serviceWriter.AddDataTag(0x12, ContentAlignment.Align40);
			dnwTaskName.Write(tracePacket.stTaskName, Encoding.ASCII);
			dnwTaskName.AlignWithFillByte(0x00);

			serviceWriter.AddDataTag(0x13, ContentAlignment.Align40).Write(tracePacket.uiEveryNCycles);
			serviceWriter.AddDataTag(0x14, ContentAlignment.Align40).Write(tracePacket.uiBufferEntries);
			serviceWriter.AddDataTag(0x15, ContentAlignment.Align40).Write((uint)tracePacket.pfPacketFlags);
			// The trigger tag follows the flags; the condition variable is added in complex tag
			// 0x85, and only when PF_UseCondition is set.
			AddTrigger(serviceWriter, tracePacket);
			if ((tracePacket.pfPacketFlags & PacketFlags.PF_UseCondition) != 0)
			{
				var writer = serviceWriter.AddComplexTag(0x85);
				AddVariableInfo(writer, tracePacket.stCondition, tracePacket.tmiCondition);
			}

			// The reply is scanned for the handle tag; an error tag carrying Ok is ignored and the
			// scan goes on.
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				var tagId = tagParam.TagId;
				switch (tagId)
				{
					case 0x40:
						tracePacket.nPacketHandle = tagParam.ReadInt();
						// A variable whose object does not implement ITraceMgrVariable4 counts as
						// enabled; disabled variables are not sent and keep whatever handle they
						// already had.
						foreach (var traceVariable in tracePacket.Variables)
						{
							var varEnabled = true;
							var tv4 = traceVariable as ITraceMgrVariable4;
							if (tv4 != null)
							{
								varEnabled = tv4.Enabled;
							}

							if (varEnabled)
							{
								AddVariable(tracePacket.nPacketHandle, traceVariable);
							}
						}
						// The packet is completed only after every enabled variable has been
						// added. Each step is a separate request, and an error in any of them is
						// handed to OnlineUtility.ThrowResultException.
						CompletePacket(tracePacket.nPacketHandle);
						return;

					case 0xFF7F:
						var errorResult = (ERROR)tagParam.ReadShort();
						if (errorResult != ERROR.Ok)
						{
							OnlineUtility.ThrowResultException(errorResult);
						}
						break;
				}
			}
			// Reached when the reply has no handle tag at all, for example when it holds only an
			// Ok error tag; this is reported as Failed.
			OnlineUtility.ThrowResultException(ERROR.Failed);
		}

		/// <summary>
		/// Registers one variable with the packet given by nPacketHandle in its own request and
		/// stores the handle from reply tag 0x41. The handle stays -1 when an Ok error tag comes
		/// before any handle tag, or when the reply has neither tag.
		/// </summary>
		private void AddVariable(int nPacketHandle, ITraceMgrVariable traceVariable)
		{
			traceVariable.nHandle = -1;
			var serviceWriter = CreateService(13);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var writer = serviceWriter.AddComplexTag(0x84);
			AddVariableInfo(writer, traceVariable.stVariableName, traceVariable.tmiVariableInfo);
			writer.AddDataTag(0x27, ContentAlignment.Align40).Write(traceVariable.nGraphType);
			writer.AddDataTag(0x28, ContentAlignment.Align40).Write(traceVariable.nGraphColor);
			// Each warning switch goes out as one byte: 1 when enabled, 0 otherwise.
			byte byEnable = 0;
			if (traceVariable.bActivateMinWarning)
			{
				byEnable = 1;
			}
			var dnwMinEnable = writer.AddDataTag(0x32, ContentAlignment.Align40);
			dnwMinEnable.Write(byEnable);
			dnwMinEnable.AlignWithFillByte(0x00);
			byEnable = 0;
			if (traceVariable.bActivateMaxWarning)
			{
				byEnable = 1;
			}
			var dnwMaxEnable = writer.AddDataTag(0x35, ContentAlignment.Align40);
			dnwMaxEnable.Write(byEnable);
			dnwMaxEnable.AlignWithFillByte(0x00);
			var dnwYaxis = writer.AddDataTag(0x38, ContentAlignment.Align40);
			dnwYaxis.Write((byte)traceVariable.nYAxis);
			dnwYaxis.AlignWithFillByte(0x00);

			// Each warning limit is stored through Int64Union's m_float and sent as its m_uint0,
			// so the float travels as a 32-bit unsigned field; ReadVariable reverses this for tags
			// 51 and 54.
			var unMin = Int64Union.Empty();
			unMin.m_float = traceVariable.fMinWarningArea;
			writer.AddDataTag(0x33, ContentAlignment.Align40).Write(unMin.m_uint0);
			writer.AddDataTag(0x34, ContentAlignment.Align40).Write(traceVariable.nMinColor);

			var unMax = Int64Union.Empty();
			unMax.m_float = traceVariable.fMaxWarningArea;
			writer.AddDataTag(0x36, ContentAlignment.Align40).Write(unMax.m_uint0);
			writer.AddDataTag(0x37, ContentAlignment.Align40).Write(traceVariable.nMaxColor);

			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				var tagId = tagParam.TagId;
				switch (tagId)
				{
					case 0x41:
						traceVariable.nHandle = tagParam.ReadInt();
						return;

					case 0xFF7F:
						var errorResult = (ERROR)tagParam.ReadShort();
						if (errorResult == ERROR.Ok)
						{
							return;
						}

						OnlineUtility.ThrowResultException(errorResult);
						break;
				}
			}
		}

		/// <summary>
		/// Sends only the packet handle and returns at the first error tag carrying Ok; a reply
		/// with no error tag also returns without a report. StopPacket, CompletePacket,
		/// ResetTrigger and DeletePacket(int) follow the same pattern with other command numbers.
		/// </summary>
		public void StartPacket(int nPacketHandle)
		{
			var serviceWriter = CreateService(10);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}

					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		public void StopPacket(int nPacketHandle)
		{
			var serviceWriter = CreateService(11);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}

					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		/// <summary>
		/// Called by CreatePacket after every enabled variable has been added; because it is
		/// private, the three-step creation can only be finished by CreatePacket.
		/// </summary>
		private void CompletePacket(int nPacketHandle)
		{
			var serviceWriter = CreateService(4);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}

					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		/// <summary>
		/// Copies status child tags 80 to 84 into tms and ignores all other tags. Each tag present
		/// overwrites its field, so a field whose tag is absent keeps its previous value.
		/// </summary>
		private void ReadStatus(IServiceTagReader tagParam, ITraceMgrStatus tms)
		{
			foreach (var tagReader in tagParam)
			{
				var tagId = tagReader.TagId;
				switch (tagId)
				{
					case 80:
						tms.psPacketState = (PacketState)tagReader.ReadUInt();
						break;

					case 81:
						// The width follows _bTargetSupports64Bit, which the constructor fixes; a
						// 32-bit value is widened into the ulong field.
						if (_bTargetSupports64Bit)
						{
							tms.ulTraceStartTimeStamp = tagReader.ReadULong();
						}
						else
						{
							tms.ulTraceStartTimeStamp = tagReader.ReadUInt();

						}
						break;

					case 82:
						tms.tsTriggerState = (TriggerState)tagReader.ReadUInt();
						break;

					case 83:
						if (_bTargetSupports64Bit)
						{
							tms.ulTriggerTimeStamp = tagReader.ReadULong();
						}
						else
						{
							tms.ulTriggerTimeStamp = tagReader.ReadUInt();
						}
						break;

					case 84:
						// Tag 84 holds whole seconds since 1970-01-01 UTC, and one second is
						// 10,000,000 ticks. For example, 86400 becomes 864,000,000,000 ticks,
						// which is 1970-01-02 00:00 UTC; the long product cannot overflow for any
						// uint.
						var seconds = tagReader.ReadUInt();
						var time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
						time = time.Add(new TimeSpan(seconds * 1000L * 1000L * 10L));
						tms.dtTriggerStartDate = time;
						break;
				}
			}
		}

		/// <summary>
		/// Command number of the most recent request built by CreateService; ClosePacket reads it
		/// before building its own request.
		/// </summary>
		ushort _usLastSentCommand;

		/// <summary>
		/// Every request in this class is built here with service group 15 and the given command,
		/// and the command is remembered for ClosePacket.
		/// </summary>
		private ITaggedServiceWriter CreateService(ushort usCmd)
		{
			_usLastSentCommand = usCmd;
			return _onlineDevice.CreateService(15, usCmd);
		}

		/// <summary>
		/// Reads all samples and turns a false result from ReadPacket2 into a NotInitialized
		/// report.
		/// </summary>
		public void ReadPacket(ITraceMgrPacket tmp)
		{
			if (!ReadPacket2(tmp))
			{
				OnlineUtility.ThrowResultException(ERROR.NotInitialized);
			}
		}

		/// <summary>
		/// Same as ReadPacket3 with a packet timestamp of 0.
		/// </summary>
		public bool ReadPacket2(ITraceMgrPacket tmp)
		{
			return ReadPacket3(tmp, 0);
		}

		/// <summary>
		/// Clears every variable's buffers, then sends the first read request. Follow-up requests
		/// are sent while the last reply signalled continuation, each passing back that reply's
		/// record handle and last timestamp, and samples from all replies accumulate in the
		/// buffers. At most 1000 follow-ups are sent; if the last one still signals continuation,
		/// EvaluateReadPacketResult reports EntriesRemaining.
		/// </summary>
		public bool ReadPacket3(ITraceMgrPacket tmp, ulong ulPacketTimeStamp)
		{
			InitializePacketVariables(tmp);
			var readResult = ReadPacketInternal(tmp, ulPacketTimeStamp);

			for (int i = 1000; i != 0 && (readResult.result == ERROR.Ok || readResult.result == ERROR.EntriesRemaining) && readResult.bEntriesRemaining; --i)
			{
				readResult = ReadPacketInternal(tmp, ulPacketTimeStamp, readResult.uiLastTimeStamp, readResult.nRecordHandle);
			}

			return EvaluateReadPacketResult(readResult);
		}

		/// <summary>
		/// Asks the device to store the packet under stFilename, which is sent as ASCII in tag
		/// 0x4C; the method returns at an Ok error tag.
		/// </summary>
		public void StorePacket(int nPacketHandle, string stFilename)
		{
			var serviceWriter = CreateService(17);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var dnwFilepath = serviceWriter.AddDataTag(0x4C, ContentAlignment.Align40);
			dnwFilepath.Write(stFilename, Encoding.ASCII);
			dnwFilepath.AlignWithFillByte(0x00);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}
					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		/// <summary>
		/// Restores a packet from stFilename and returns the handle from reply tag 0x40. It returns
		/// 0 when the reply holds no handle tag, and a non-Ok error tag is reported even when a
		/// handle came before it.
		/// </summary>
		public int RestorePacket(string stFilename)
		{
			var serviceWriter = CreateService(18);
			var dnwFilepath = serviceWriter.AddDataTag(0x4C, ContentAlignment.Align40);
			dnwFilepath.Write(stFilename, Encoding.ASCII);
			dnwFilepath.AlignWithFillByte(0x00);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			var nPacketHandle = 0;
			foreach (var tagParam in serviceReader)
			{
				var tagId = tagParam.TagId;
				switch (tagId)
				{
					case 0x40:
						nPacketHandle = tagParam.ReadInt();
						break;

					case 0xFF7F:
						var errorResult = (ERROR)tagParam.ReadShort();
						if (errorResult != ERROR.Ok)
						{
							OnlineUtility.ThrowResultException(errorResult);
						}
						break;
				}
			}
			return nPacketHandle;
		}

		/// <summary>
		/// Reads a packet configuration from a file on the device. The reply is decoded by
		/// RetrievePacketConfig just as for ReadPacketConfig, but nPacketHandle of the result is
		/// not set here.
		/// </summary>
		public ITraceMgrPacket GetConfigFromFile(string stFilename)
		{
			var serviceWriter = CreateService(19);
			var dnwFilepath = serviceWriter.AddDataTag(0x4C, ContentAlignment.Align40);
			dnwFilepath.Write(stFilename, Encoding.ASCII);
			dnwFilepath.AlignWithFillByte(0x00);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			return RetrievePacketConfig(serviceReader);
		}

		/// <summary>
		/// Starts an asynchronous read that follows the same continuation scheme as ReadPacket3,
		/// after first clearing the buffers. The caller's callback runs once, after the final reply
		/// has been decoded, and EndReadPacket then evaluates the stored result.
		/// </summary>
		public IAsyncResult BeginReadPacket(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, AsyncCallback callback, object state)
		{
			InitializePacketVariables(tmp);

			// Created as already completed and without a wait handle; when the device is offline
			// the caller gets this object back unchanged and the callback is never invoked.
			var readPacketAsyncResult = new ReadPacketAsyncResult(state, ulPacketTimeStamp, null, true, true, null);

			if (!_onlineDevice.IsConnected)
			{
				// not connected: return fake asynchronous result, that is completed synchronously
				return readPacketAsyncResult;
			}
			var service = CreatePacketReadService(tmp, ulPacketTimeStamp, null, null);
			// The internal state links the packet, the caller's callback and state, and this
			// result object. It is passed as the state of every device request so the callback can
			// find them again.
			readPacketAsyncResult.InternalState = new ReadPacketInternalState(tmp, callback, state, readPacketAsyncResult);
			BeginReadPacketInternal(tmp, readPacketAsyncResult, service);
			return readPacketAsyncResult;
		}

		/// <summary>
		/// Starts one device request and copies its wait handle and completion flags onto the
		/// caller's result, so the caller always sees the values of the latest request in the
		/// chain.
		/// </summary>
		private void BeginReadPacketInternal(ITraceMgrPacket tmp, ReadPacketAsyncResult readPacketAsyncResult, ITaggedServiceWriter serviceWriter)
		{
			IAsyncResult startPacketResult = _onlineDevice.BeginExecuteService(serviceWriter, ReadPacketInternalCallback, readPacketAsyncResult.InternalState);
			readPacketAsyncResult.AsyncWaitHandle = startPacketResult.AsyncWaitHandle;
			readPacketAsyncResult.CompletedSynchronously = startPacketResult.CompletedSynchronously;
			readPacketAsyncResult.IsCompleted = startPacketResult.IsCompleted;
		}

		/// <summary>
		/// Runs when a device request finishes. It refreshes the caller's result from the finished
		/// request, then either sends the next follow-up with the record handle and last timestamp
		/// from this reply, or stores the final ReadResult and calls the caller's callback.
		/// </summary>
		private void ReadPacketInternalCallback(IAsyncResult asyncResult)
		{
			Debug.Assert(asyncResult.AsyncState is ReadPacketInternalState);
			ReadPacketInternalState readPacketInternalState = (ReadPacketInternalState)asyncResult.AsyncState;
			readPacketInternalState.InternalResult = asyncResult;
			ReadPacketAsyncResult readPacketAsyncResult = (ReadPacketAsyncResult)readPacketInternalState.ExternalResult;
			readPacketAsyncResult.AsyncState = readPacketInternalState.ExternalState;
			readPacketAsyncResult.AsyncWaitHandle = asyncResult.AsyncWaitHandle;
			readPacketAsyncResult.CompletedSynchronously = asyncResult.CompletedSynchronously;
			readPacketAsyncResult.IsCompleted = asyncResult.IsCompleted;
			readPacketAsyncResult.InternalState = readPacketInternalState;

			ReadResult readResult;
			// Test for the loop count (in case of a bug (wrongly returning "EntriesRemaining") to avoid infinity loop)
			if (GetReadResult(readPacketInternalState, out readResult))
			{
				ITaggedServiceWriter serviceWriter = CreatePacketReadService(readPacketInternalState.TraceManagerPacket, readPacketAsyncResult.PacketTimestamp, readResult.uiLastTimeStamp, readResult.nRecordHandle);
				BeginReadPacketInternal(readPacketInternalState.TraceManagerPacket, readPacketAsyncResult, serviceWriter);
			}
			else
			{
				readPacketAsyncResult.ReadResult = readResult;
				readPacketInternalState.ExternalCallback(readPacketAsyncResult);
			}
		}

		/// <summary>
		/// Ends the finished request and decodes its reply into the packet's buffers. Returns true
		/// only when Counter is still 0 or more and the reply signals continuation; Counter starts
		/// at 100 and drops by one per reply, so at most 101 follow-ups follow the first request.
		/// Any exception while ending or decoding becomes a Failed result and stops the chain.
		/// </summary>
		private bool GetReadResult(ReadPacketInternalState readPacketInternalState, out ReadResult readResult)
		{
			bool result = false;
			try
			{
				IServiceReader resultReader = _onlineDevice.EndExecuteService(readPacketInternalState.InternalResult);
				readResult = FillReadResultPacket(readPacketInternalState.TraceManagerPacket, resultReader);
				result = (readPacketInternalState.Counter >= 0 && (readResult.result == ERROR.Ok || readResult.result == ERROR.EntriesRemaining) && readResult.bEntriesRemaining);
				readPacketInternalState.Counter--;
			}
			catch
			{
				readResult = new ReadResult(ERROR.Failed);
			}

			return result;
		}

		/// <summary>
		/// Checks that asyncResult came from BeginReadPacket and evaluates the ReadResult the
		/// callback stored. It does not wait, so if it is called before the callback has stored a
		/// result, it evaluates the default ReadResult.
		/// </summary>
		public bool EndReadPacket(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}

			var readPacketAsyncResult = asyncResult as ReadPacketAsyncResult;
			if (readPacketAsyncResult == null)
			{
				throw new ArgumentException("Not of type ReadPacketAsyncResult", "asyncResult");
			}

			// Result was stored in the callback handler
			return EvaluateReadPacketResult(readPacketAsyncResult.ReadResult);
		}

		/// <summary>
		/// Performs one synchronous read request and decodes the reply into the packet's buffers;
		/// the record handle and last timestamp are sent only when given, which is the case for
		/// follow-up requests.
		/// </summary>
		private ReadResult ReadPacketInternal(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, uint? uiLastTimeStamp = null, int? nRecordHandle = null)
		{
			if (!_onlineDevice.IsConnected)
			{
				// not connected: return fake result
				return new ReadResult(ERROR.Ok);
			}
			var serviceWriter = CreatePacketReadService(tmp, ulPacketTimeStamp, uiLastTimeStamp, nRecordHandle);
			var resultReader = _onlineDevice.ExecuteService(serviceWriter);
			return FillReadResultPacket(tmp, resultReader);
		}

		/// <summary>
		/// Empties the timestamp and value buffers of every variable, enabled or not. Each variable
		/// must implement ITraceMgrVariable3, and its ValueBuffer must be a List&lt;object&gt;, or
		/// the casts throw InvalidCastException.
		/// </summary>
		private static void InitializePacketVariables(ITraceMgrPacket tmp)
		{
			foreach (var v in tmp.Variables)
			{
				var tv3 = (ITraceMgrVariable3)v;
				tv3.TimeStampBuffer.Clear();
				((List<object>)tv3.ValueBuffer).Clear();
			}
		}

		/// <summary>
		/// Builds a read request from the packet handle and packet timestamp, plus, for follow-ups,
		/// the record handle and last timestamp taken from the previous reply.
		/// </summary>
		private ITaggedServiceWriter CreatePacketReadService(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, uint? uiLastTimeStamp, int? nRecordHandle)
		{
			var service = CreateService(7);
			service.AddDataTag(0x40, ContentAlignment.Align40).Write(tmp.nPacketHandle);
			// Only the low 32 bits of the packet timestamp are sent; for example, 0x100000005 goes
			// out as 5.
			service.AddDataTag(0x4A, ContentAlignment.Align40).Write((uint)ulPacketTimeStamp);
			if (nRecordHandle != null)
			{
				service.AddDataTag(0x41, ContentAlignment.Align40).Write(nRecordHandle.Value);
			}
			if (uiLastTimeStamp != null)
			{
				service.AddDataTag(0x48, ContentAlignment.Align40).Write(uiLastTimeStamp.Value);
			}
			return service;
		}

		/// <summary>
		/// Decodes one read reply. Tag 0x41 names the record that the following 0x42 data belongs
		/// to, and 0x42 and 0x47 count as failures unless a record handle and a status tag 0x87
		/// came earlier. The scan stops at the first tag after which result is not Ok, so an
		/// EntriesRemaining error tag also ends it. Continuation is signalled only when tag 0x47
		/// carried 27 and result is Ok or EntriesRemaining.
		/// </summary>
		private ReadResult FillReadResultPacket(ITraceMgrPacket tmp, IServiceReader resultReader)
		{
			int fetchedRecordHandle = -1;
			var tsInit = false;
			var result = ERROR.Ok;
			var bRetrieveFinished = false;
			uint uiLastTimeStampFetched = 0;

			foreach (var tag in resultReader)
			{
				var tagId = tag.TagId;
				switch (tagId)
				{
					case 0xFF7F:
						result = (ERROR)tag.ReadShort();
						break;
					case 0x87:
						ReadStatus(tag, tmp.tmsStatus);
						tsInit = true;
						break;
					case 0x41:
						fetchedRecordHandle = tag.ReadInt();
						break;
					case 0x42:
						// The samples go to the first enabled variable whose handle equals the
						// current record handle; data for a record that no variable matches is
						// skipped.
						if (fetchedRecordHandle == -1 || !tsInit)
						{
							result = ERROR.Failed;
						}

						foreach (var variable in tmp.Variables)
						{
							var varEnabled = true;
							var tv4 = variable as ITraceMgrVariable4;
							if (tv4 != null)
							{
								varEnabled = tv4.Enabled;
							}
							if (varEnabled && variable.nHandle == fetchedRecordHandle)
							{
								var tv = (ITraceMgrVariable3)variable;
								ReadBuffer(tag, tv.tmiVariableInfo, tv.TimeStampBuffer, (List<object>)tv.ValueBuffer);
								int nrValues = tv.TimeStampBuffer.Count;
								if (nrValues > 0)
								{
									// The last timestamp in this variable's buffer is kept for the
									// follow-up request, so it reflects the data tag decoded last
									// in this reply.
									uiLastTimeStampFetched = (uint)tv.TimeStampBuffer[nrValues - 1];
								}
								break;
							}
						}
						break;
					case 0x47:
						if (fetchedRecordHandle == -1 || !tsInit)
						{
							result = ERROR.Failed;
						}
						else if (tag.ReadShort() == 27)
						{
							bRetrieveFinished = true;
						}
						break;
				}

				if (result != ERROR.Ok)
				{
					break;
				}
			}

			if ((result == ERROR.Ok || result == ERROR.EntriesRemaining) && bRetrieveFinished)
			{
				return new ReadResult(fetchedRecordHandle, uiLastTimeStampFetched);
			}

			else
			{
				return new ReadResult(result);
			}
		}

		/// <summary>
		/// Turns a final ReadResult into the public result. A continuation still pending is
		/// reported as EntriesRemaining, Ok gives true, NotInitialized gives false, and any other
		/// code is handed to OnlineUtility.ThrowResultException.
		/// </summary>
		private static bool EvaluateReadPacketResult(ReadResult readResult)
		{
			if (readResult.bEntriesRemaining)
			{
				OnlineUtility.ThrowResultException(ERROR.EntriesRemaining);
				return false;
			}

			if (readResult.result == ERROR.Ok)
			{
				return true;
			}

			if (readResult.result == ERROR.NotInitialized)
			{
				return false;
			}

			OnlineUtility.ThrowResultException(readResult.result);
			return false;
		}

		/// <summary>
		/// Appends the samples of one data tag to ts and vs; the two lists grow together by one
		/// entry per sample.
		/// </summary>
		private void ReadBuffer(IServiceTagReader tag, ITraceMgrInfo tmiVariableInfo, List<ulong> ts, List<object> vs)
		{
			// The reader is chosen from the variable's type class, size and bit offset; an
			// unsupported size yields null, which is reported as Failed.
			var valReader = CreateReader(tmiVariableInfo);
			if (valReader == null)
			{
				OnlineUtility.ThrowResultException(ERROR.Failed);
			}
			using (var ms = new TagReaderStream(tag))
			{
				using (var br = new System.IO.BinaryReader(ms))
				{
					// Each sample is a 4-byte timestamp followed by a value whose width comes from
					// the variable's type. Reading stops once fewer than 5 bytes remain unread. For
					// example, with ContentSize 24 and 4-byte values, three samples are read at
					// positions 0, 8 and 16, and the loop stops at position 24.
					while (ms.Position <= ms.Length - 5)
					{
						ts.Add(br.ReadUInt32());
						vs.Add(valReader.Read(br));
					}
				}
			}
		}

		/// <summary>
		/// Picks a value reader. PT_Real and PT_LReal get the float and double readers regardless
		/// of size or bit offset. All other types are read as signed or unsigned integers of 1, 2,
		/// 4 or 8 bytes, and any other size gives null. A non-negative bit offset makes an integer
		/// reader return one bit instead of the whole value.
		/// </summary>
		private IValReader CreateReader(ITraceMgrInfo tmiVariableInfo)
		{
			var tc = tmiVariableInfo.tcTypeClass;
			var size = tmiVariableInfo.uiSize;
			var bitOffset = tmiVariableInfo.nBitOffset;
			var bitAccess = tmiVariableInfo.nBitOffset < 0 ? false : true;

			// With byte-code monitoring, a variable that has a bit offset is read as one whole
			// unsigned or signed byte, and no bit is extracted.
			if (((tmiVariableInfo.afAddressFlags & AddressFlags.AF_MonitorByteCode) != 0) && bitAccess)
			{
				bitOffset = -1;
				bitAccess = false;
				size = 1;
			}

			if (tc == TypeClass.PT_Real)
			{
				return new FloatReader();
			}

			if (tc == TypeClass.PT_LReal)
			{
				return new DoubleReader();
			}

			if (TH.IsSignedInteger(tc))
			{
				switch (size)
				{
					case 1:
						return new SByteReader(bitAccess, bitOffset);
					case 2:
						return new ShortReader(bitAccess, bitOffset);
					case 4:
						return new IntReader(bitAccess, bitOffset);
					case 8:
						return new LongReader(bitAccess, bitOffset);
					default:
						return null;
				}
			}

			switch (size)
			{
				case 1:
					return new ByteReader(bitAccess, bitOffset);
				case 2:
					return new UShortReader(bitAccess, bitOffset);
				case 4:
					return new UIntReader(bitAccess, bitOffset);
				case 8:
					return new ULongReader(bitAccess, bitOffset);
				default:
					return null;
			}
		}

		/// <summary>
		/// Lists the packet names on the device: each child tag 1 inside reply tag 0x81 is one
		/// ASCII name. All other tags, including error tags, are ignored, so an error reply gives
		/// an empty list rather than a report.
		/// </summary>
		public List<string> ReadPacketList()
		{
			var stringList = new List<string>();
			var serviceWriter = CreateService(0x1);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0x81)
				{
					foreach (var tag in tagParam)
					{
						if (tag.TagId == 1)
						{
							var str = tag.ReadString(Encoding.ASCII);
							stringList.Add(str);
						}
					}
				}
			}
			return stringList;
		}

		/// <summary>
		/// Opens a packet by name and returns its handle. The handle is returned only when an Ok
		/// error tag follows the handle tag; a reply without an Ok error tag gives -1.
		/// </summary>
		private int OpenPacket(string stPacketName)
		{
			var sw = CreateService(5);
			var dnwPacketName = sw.AddDataTag(0x10, ContentAlignment.Align40);
			dnwPacketName.Write(stPacketName, Encoding.ASCII);
			dnwPacketName.AlignWithFillByte(0x00);
			var r = _onlineDevice.ExecuteService(sw);
			int nPacketHandle = -1;
			foreach (var tagParam in r)
			{
				var tagId = tagParam.TagId;
				switch (tagId)
				{
					case 0x40:
						nPacketHandle = tagParam.ReadInt();
						break;
					case 0xFF7F:
						var errorResult = (ERROR)tagParam.ReadShort();
						if (errorResult == ERROR.Ok)
						{
							return nPacketHandle;
						}
						OnlineUtility.ThrowResultException(errorResult);
						break;
				}
			}
			return -1;
		}

		/// <summary>
		/// Closes a handle from OpenPacket. The last command number is read before CreateService
		/// overwrites it. When that command was 3, the one DeletePacket(int) sends, a Parameter
		/// error is accepted, so closing right after a delete does not report.
		/// </summary>
		private void ClosePacket(int nPacketHandle)
		{
			var ushORG = _usLastSentCommand;
			var sw = CreateService(6);
			sw.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var r = _onlineDevice.ExecuteService(sw);
			foreach (var tagParam in r)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}
					if (ERROR.Parameter == errorResult && 3 == ushORG)
					{
						return;
					}

					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		public void ResetTrigger(int nPacketHandle)
		{
			var serviceWriter = CreateService(16);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}

					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		/// <summary>
		/// Deletes a packet by name by opening it, deleting by handle and closing it. ClosePacket
		/// runs in finally, so it is sent even when opening or deleting failed, with the handle
		/// still -1 if opening failed; an exception it raises replaces the earlier one.
		/// </summary>
		public void DeletePacket(string stPacketName)
		{
			var packetHandle = -1;
			try
			{
				packetHandle = OpenPacket(stPacketName);
				DeletePacket(packetHandle);
			}
			finally
			{
				ClosePacket(packetHandle);
			}
		}

		private void DeletePacket(int nPacketHandle)
		{
			var serviceWriter = CreateService(3);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			foreach (var tagParam in serviceReader)
			{
				if (tagParam.TagId == 0xFF7F)
				{
					var errorResult = (ERROR)tagParam.ReadShort();
					if (errorResult == ERROR.Ok)
					{
						return;
					}

					OnlineUtility.ThrowResultException(errorResult);
				}
			}
		}

		/// <summary>
		/// Returns null without a report when OpenPacket gives -1; otherwise it reads the
		/// configuration and closes the handle in finally.
		/// </summary>
		public ITraceMgrPacket ReadPacketConfig(string stPacketName)
		{
			var packetHandle = OpenPacket(stPacketName);
			if (packetHandle == -1)
			{
				return null;
			}
			ITraceMgrPacket traceMgrPacket = null;
			try
			{
				traceMgrPacket = ReadPacketConfig(packetHandle);
			}
			finally
			{
				ClosePacket(packetHandle);
			}
			return traceMgrPacket;
		}

		/// <summary>
		/// Reads the configuration of an already open packet and stamps nPacketHandle onto the
		/// result, because RetrievePacketConfig does not take it from the reply.
		/// </summary>
		public ITraceMgrPacket ReadPacketConfig(int nPacketHandle)
		{
			var serviceWriter = CreateService(9);
			serviceWriter.AddDataTag(0x40, ContentAlignment.Align40).Write(nPacketHandle);
			var serviceReader = _onlineDevice.ExecuteService(serviceWriter);
			var tracePacket = RetrievePacketConfig(serviceReader);
			tracePacket.nPacketHandle = nPacketHandle;
			return tracePacket;
		}

		/// <summary>
		/// Builds a packet from reply tags: packet fields come from simple tags, the trigger from
		/// tag 134, the condition from 133, and one variable from each tag 132, in reply order.
		/// Known tags end with continue, and only 132 leaves the switch to reach the variable code.
		/// The trigger level is converted after the scan because it needs the trigger type class
		/// that tag 134 supplies.
		/// </summary>
		private ITraceMgrPacket RetrievePacketConfig(IServiceReader resultReader)
		{
			var p = (_traceObjectFactory.CreateTraceMgrPacket());
			var list = new LList<ITraceMgrVariable>();
			var rawTriggerLevel = new byte[0];
			foreach (var tagParam in resultReader)
			{
				int tagId = tagParam.TagId;
				switch (tagId)
				{
					case 16:
						p.stPacketName = tagParam.ReadString(Encoding.ASCII);
						continue;
					case 17:
						p.stApplicationName = tagParam.ReadString(Encoding.ASCII);
						continue;
					case 18:
						p.stTaskName = tagParam.ReadString(Encoding.ASCII);
						continue;
					case 22:
						p.stComment = tagParam.ReadString(Encoding.ASCII);
						continue;
					case 19:
						p.uiEveryNCycles = tagParam.ReadUInt();
						continue;
					case 20:
						p.uiBufferEntries = tagParam.ReadUInt();
						continue;
					case 21:
						p.pfPacketFlags = (PacketFlags)tagParam.ReadUInt();
						continue;
					case 134:
						rawTriggerLevel = ReadTrigger(tagParam, p);
						continue;
					case 133:
						var v = ReadVariableInfo(tagParam, p.tmiCondition);
						p.stCondition = v;
						continue;
					case 132:
						break;
					default:
						// Unknown tags are skipped. The error tag 65407 (0xFF7F) throws unless it
						// is Ok.
						if (tagId != 65407)
						{ continue; }

						var errorResult = (ERROR)tagParam.ReadShort();
						if (errorResult == ERROR.Ok)
						{
							continue;
						}
						OnlineUtility.ThrowResultException(errorResult);
						continue;
				}
				// A variable tag that yields no object is reported as Failed; ReadVariable returns
				// the factory's object, so this happens only when the factory gives null.
				var traceVariable = ReadVariable(tagParam);
				if (traceVariable == null)
				{
					OnlineUtility.ThrowResultException(ERROR.Failed);
				}
				list.Add(traceVariable);
			}
			var t = p as ITraceMgrPacket2;
			if (p != null)
			{
				// Without IOnlineDevice10, the byte-order lookup in CvtTriggerLevel gets
				// Guid.Empty.
				Guid gdDevObj = (_onlineDevice is IOnlineDevice10) ?  (_onlineDevice as IOnlineDevice10).DeviceObjectGuid : Guid.Empty;
				t.TriggerLevel = CvtTriggerLevel(rawTriggerLevel, t.tmiTrigger.tcTypeClass, gdDevObj);
			}
			ITraceMgrVariable[] traceVariableArray = new ITraceMgrVariable[list.Count];
			list.CopyTo(traceVariableArray);
			p.Variables = traceVariableArray;
			return p;
		}

		/// <summary>
		/// Turns raw trigger-level bytes into decimal IEC literal text. Empty input, PT_Date and
		/// PT_DT, or a type class with no type give an empty string. A missing target byte order,
		/// or raw data shorter than the type size, throws OnlineManagerException. Only the first
		/// Size bytes are converted: 4 raw bytes for a 2-byte type use bytes 0 and 1.
		/// </summary>
		private static string CvtTriggerLevel(byte[] rawTriggerLevel, TypeClass tc, Guid gdDevObj)
		{
			if (rawTriggerLevel.Length == 0 || tc == TypeClass.PT_Date || tc == TypeClass.PT_DT)
			{
				return "";
			}

			var ct = TMH.GetTypeFromClass(tc);
			if (ct == null || ct.Class == TypeClass.PT_None)
			{
				return "";
			}

			var byteorder = TMH.GetTargetByteOrderOfDevice(gdDevObj);
			if (byteorder == null)
			{
				throw new OnlineManagerException(Strings.ErrNoTargetByteOrder);
			}

			int s = ct.Size(null);
			if (s > rawTriggerLevel.Length)
			{
				throw new OnlineManagerException(string.Format(Strings.ErrInvalidTriggerLevelSize_3, rawTriggerLevel.Length, s, ct));
			}

			var languageModelMgr = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
			var value = languageModelMgr.ConvertRaw(SubArray(rawTriggerLevel, 0, s), ct, Guid.Empty, (ByteOrder)byteorder);
			return languageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal).GetLiteralText(value, tc);
		}

		/// <summary>
		/// Copies iLen elements starting at iStart into a new array. A start at or past the end is
		/// rejected even when iLen is 0, so an empty array always throws here; CvtTriggerLevel
		/// returns before calling it for empty input.
		/// </summary>
		private static T[] SubArray<T>(T[] ts, int iStart, int iLen)
		{
			if (ts == null)
			{
				throw new ArgumentNullException("ts");
			}

			if (iStart < 0 || iStart >= ts.Length || iLen < 0 || iStart + iLen > ts.Length)
			{
				throw new ArgumentException("SubArray");
			}

			var tsResult = new T[iLen];
			for (int i = 0; i != iLen; ++i)
			{
				tsResult[i] = ts[i + iStart];
			}
			
			return tsResult;
		}

		/// <summary>
		/// Decodes one variable tag into a factory-made variable and skips unknown tags. Tags 67 to
		/// 70 fill the same fields as area tag 35, instance tag 49, address tag 34 and offset tag
		/// 36, matching the layouts AddVariableInfo writes. Byte-code length tag 78 must come
		/// before its data tag 77, or the bytes are not read.
		/// </summary>
		private ITraceMgrVariable ReadVariable(IServiceTagReader tagParam)
		{
			var unionTemp = Int64Union.Empty();
			var traceMgrVariable = _traceObjectFactory.CreateTraceMgrVariable();
			uint rawAttributesLength = 0;
			foreach (var tagReader in tagParam)
			{
				var tagId = tagReader.TagId;
				switch (tagId)
				{
					case 65:
						traceMgrVariable.nHandle = tagReader.ReadInt();
						break;
					case 32:
						traceMgrVariable.stVariableName = tagReader.ReadString(Encoding.ASCII);
						break;
					case 39:
						traceMgrVariable.nGraphType = tagReader.ReadInt();
						break;
					case 40:
						traceMgrVariable.nGraphColor = tagReader.ReadInt();
						break;
					case 50:
						// Any non-zero byte enables the warning.
						if (tagReader.ReadByte() != 0)
						{
							traceMgrVariable.bActivateMinWarning = true;
						}
						else
						{
							traceMgrVariable.bActivateMinWarning = false;
						}
						break;
					case 51:
						unionTemp.m_uint0 = tagReader.ReadUInt();
						traceMgrVariable.fMinWarningArea = unionTemp.m_float;
						break;
					case 52:
						traceMgrVariable.nMinColor = tagReader.ReadInt();
						break;
					case 53:
						if (tagReader.ReadByte() != 0)
						{
							traceMgrVariable.bActivateMaxWarning = true;
						}
						else
						{
							traceMgrVariable.bActivateMaxWarning = false;
						}
						break;
					case 54:
						unionTemp.m_uint0 = tagReader.ReadUInt();
						traceMgrVariable.fMaxWarningArea = unionTemp.m_float;
						break;
					case 55:
						traceMgrVariable.nMaxColor = tagReader.ReadInt();
						break;
					case 56:
						traceMgrVariable.nYAxis = tagReader.ReadByte();
						break;
					case 33:
						traceMgrVariable.tmiVariableInfo.afAddressFlags = (AddressFlags)tagReader.ReadUInt();
						break;
					case 34:
						traceMgrVariable.tmiVariableInfo.uiAddress = tagReader.ReadUInt();
						break;
					case 35:
						traceMgrVariable.tmiVariableInfo.usArea = tagReader.ReadUShort();
						break;
					case 36:
						traceMgrVariable.tmiVariableInfo.uiOffset = tagReader.ReadUInt();
						break;
					case 67:
						traceMgrVariable.tmiVariableInfo.usArea = tagReader.ReadUShort();
						break;
					case 68:
						traceMgrVariable.tmiVariableInfo.uiInstance = tagReader.ReadUInt();
						break;
					case 69:
						traceMgrVariable.tmiVariableInfo.uiAddress = tagReader.ReadUShort();
						break;
					case 70:
						traceMgrVariable.tmiVariableInfo.uiOffset = tagReader.ReadUInt();
						break;
					case 37:
						traceMgrVariable.tmiVariableInfo.tcTypeClass = (TypeClass)tagReader.ReadInt();
						break;
					case 38:
						traceMgrVariable.tmiVariableInfo.uiSize = tagReader.ReadUInt();
						break;
					case 41:
						traceMgrVariable.tmiVariableInfo.uiParameterId = tagReader.ReadUInt();
						break;
					case 48:
						traceMgrVariable.tmiVariableInfo.uiModuleType = tagReader.ReadUInt();
						break;
					case 49:
						traceMgrVariable.tmiVariableInfo.uiInstance = tagReader.ReadUInt();
						break;
					case 75:
						// The length and the bytes share this tag; the bytes are consumed only
						// when the info object implements ITraceMgrInfo2.
						int rawMonitoringServiceLength = (int)tagReader.ReadUInt();
						var traceMgrInfo2 = traceMgrVariable.tmiVariableInfo as ITraceMgrInfo2;
						if (traceMgrInfo2 != null)
						{
							traceMgrInfo2.MonitoringService = tagReader.ReadBytes(rawMonitoringServiceLength);
						}
						break;
					case 78:
						rawAttributesLength = tagReader.ReadUInt();
						break;
					case 77:
						var tm3 = traceMgrVariable.tmiVariableInfo as ITraceMgrInfo3;
						if (tm3 != null && rawAttributesLength != 0)
						{
							tm3.Monitoring2ByteCode = tagReader.ReadBytes((int)rawAttributesLength);
						}

						break;
				}
			}
			return traceMgrVariable;
		}

		/// <summary>
		/// Reads the trigger child tags into tracePacket. Tags 48 to 52 and 131 are the decimal
		/// forms of the 0x30 to 0x34 and 0x83 tags that AddTrigger writes. Returns the raw level
		/// bytes from tag 48, or an empty array when that tag is absent.
		/// </summary>
		private static byte[] ReadTrigger(IServiceTagReader tagParam, ITraceMgrPacket tracePacket)
		{
			var rawTriggerLevel = new byte[0];
			foreach (var tagReader in tagParam)
			{
				switch (tagReader.TagId)
				{
					case 48:
						rawTriggerLevel = tagReader.ReadBytes();
						break;
					case 49:
						tracePacket.teTriggerEdge = (TriggerEdge)tagReader.ReadByte();
						break;
					case 50:
						tracePacket.byTriggerPosition = tagReader.ReadByte();
						break;
					case 52:
						var uiPostTriggerSamples = tagReader.ReadUInt();
						var t = tracePacket as ITraceMgrPacket3;
						if (t != null)
						{
							t.uiPostTriggerSamples = uiPostTriggerSamples;
						}
						break;
					case 51:
						tracePacket.tfTriggerFlags = (TriggerFlags)tagReader.ReadUInt();
						break;
					case 131:
						var v = ReadVariableInfo(tagReader, tracePacket.tmiTrigger);
						tracePacket.stTriggerVariable = v;
						break;
				}
			}

			return rawTriggerLevel;
		}

		/// <summary>
		/// Decodes a nested variable-info tag into tmi and returns the variable name, which is
		/// empty if tag 32 is absent. Only the plain address, area and offset, type and expression
		/// tags are handled; the module tags 41, 48 and 49 and the area-variable tags 67 to 70 that
		/// AddVariableInfo can write are skipped here.
		/// </summary>
		private static string ReadVariableInfo(IServiceTagReader tagParam, ITraceMgrInfo tmi)
		{
			var stVariableName = string.Empty;
			uint rawAttributesLength = 0;
			foreach (var tagReader in tagParam)
			{
				switch (tagReader.TagId)
				{
					case 33:
						tmi.afAddressFlags = (AddressFlags)tagReader.ReadUInt();
						break;
					case 35:
						// The area is read as signed and cast back, which yields the same 16 bits
						// as ReadUShort would.
						tmi.usArea = (ushort)tagReader.ReadShort();
						break;
					case 36:
						tmi.uiOffset = tagReader.ReadUInt();
						break;
					case 34:
						tmi.uiAddress = tagReader.ReadUInt();
						break;
					case 32:
						stVariableName = tagReader.ReadString(Encoding.ASCII);
						break;
					case 37:
						tmi.tcTypeClass = (TypeClass)tagReader.ReadInt();
						break;
					case 38:
						tmi.uiSize = tagReader.ReadUInt();
						break;
					case 75:
						var rawMonitoringServiceLength = (int)tagReader.ReadUInt();
						var tmi2 = tmi as ITraceMgrInfo2;
						if (tmi2 != null)
						{
							tmi2.MonitoringService = tagReader.ReadBytes(rawMonitoringServiceLength);
						}
						break;
					case 78:
						rawAttributesLength = tagReader.ReadUInt();
						break;
					case 77:
						var tm3 = tmi as ITraceMgrInfo3;
						if (tm3 != null && rawAttributesLength != 0)
						{
							tm3.Monitoring2ByteCode = tagReader.ReadBytes((int)rawAttributesLength);
						}
						break;
				}
			}

			return stVariableName;
		}

		/// <summary>
		/// A level counts as valid exactly when ConvertLiteralToRaw gives non-null bytes for it,
		/// which is the same test AddTrigger applies before sending.
		/// </summary>
		public bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
		{
			return TMH.ConvertLiteralToRaw(stTriggerLevel, tcTrigger, gdApp) != null;
		}

		public byte[] GetTriggerLevelRaw(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
		{
			return TMH.ConvertLiteralToRaw(stTriggerLevel, tcTrigger, gdApp);
		}

		//ReadPacketAsyncResult/ReadPacketInternalState
		class ReadPacketAsyncResult : IAsyncResult
		{
			/// <summary>
			/// Holds the caller-visible state of an asynchronous read. Every property is settable
			/// because BeginReadPacketInternal and the callback overwrite them from each device
			/// request in the chain.
			/// </summary>
			public ReadPacketAsyncResult(object asyncState, ulong packetTimestamp, System.Threading.WaitHandle asyncWaitHandle, bool completedSynchronously, bool isCompleted, ReadPacketInternalState internalState)
			{
				this.AsyncState = asyncState;
				this.AsyncWaitHandle = asyncWaitHandle;
				this.CompletedSynchronously = completedSynchronously;
				this.IsCompleted = isCompleted;
				this.PacketTimestamp = packetTimestamp;
				this.InternalState = internalState;
			}
			public object AsyncState { get; set; }
			public System.Threading.WaitHandle AsyncWaitHandle { get; set; }
			public bool CompletedSynchronously { get; set; }
			public bool IsCompleted { get; set; }
			/// <summary>
			/// Packet timestamp given to BeginReadPacket, reused for every follow-up request.
			/// </summary>
			internal ulong PacketTimestamp { get; private set; }
			internal ReadPacketInternalState InternalState { get; set; }
			/// <summary>
			/// Set by the callback just before the caller's callback runs; EndReadPacket evaluates
			/// it.
			/// </summary>
			internal ReadResult ReadResult { get; set; }
		}

		class ReadPacketInternalState
		{
			/// <summary>
			/// Passed as the state of every device request in one read chain; Counter limits how
			/// many follow-ups GetReadResult allows.
			/// </summary>
			public ReadPacketInternalState(ITraceMgrPacket tmp, AsyncCallback externalCallback, object externalState, IAsyncResult externalResult)
			{
				TraceManagerPacket = tmp;
				ExternalCallback = externalCallback;
				ExternalState = externalState;
				ExternalResult = externalResult;
				Counter = 100;
			}
			internal ITraceMgrPacket TraceManagerPacket { get; private set; }
			internal AsyncCallback ExternalCallback { get; private set; }
			internal object ExternalState { get; private set; }
			internal IAsyncResult InternalResult { get; set; }
			internal IAsyncResult ExternalResult { get; private set; }
			internal int Counter { get; set; }
		}

		/// <summary>
		/// Outcome of one read reply: an error code, whether another request is needed, and the
		/// record handle and last timestamp that request must send back.
		/// </summary>
		struct ReadResult
		{
			public ERROR result;
			public bool bEntriesRemaining;
			public int nRecordHandle;
			public uint uiLastTimeStamp;

			/// <summary>
			/// Outcome with no continuation: record handle -1 and last timestamp 0.
			/// </summary>
			public ReadResult(ERROR res_)
			{
				result = res_;
				bEntriesRemaining = false;
				nRecordHandle = -1;
				uiLastTimeStamp = 0;
			}

			/// <summary>
			/// Continuation outcome: Ok with entries remaining, carrying the values the next
			/// request must send back.
			/// </summary>
			public ReadResult(int nRecordHandle_, uint uiLastTimeStamp_)
			{
				result = ERROR.Ok;
				bEntriesRemaining = true;
				nRecordHandle = nRecordHandle_;
				uiLastTimeStamp = uiLastTimeStamp_;
			}
		}

		//ValReader
		interface IValReader
		{
			object Read(System.IO.BinaryReader binReader);
		}

		/// <summary>
		/// Holds whether a reader extracts one bit and at which offset; FloatReader and
		/// DoubleReader do not derive from it.
		/// </summary>
		class ValReaderBase
		{
			protected bool m_bBitAccess;
			protected int m_nBitOffset;


			public ValReaderBase(bool bBitAccess, int nBitOffset)
			{
				m_bBitAccess = bBitAccess;
				m_nBitOffset = nBitOffset;
			}
		}

		class SByteReader: ValReaderBase, IValReader
		{

			public SByteReader(bool bBitAccess, int nBitOffset) : base(bBitAccess,nBitOffset) { }

			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadSByte();
				// With bit access the result is whatever BitHelper.GetBit returns for the value
				// and offset; otherwise the whole value is returned boxed, and the other integer
				// readers do the same.
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		};

		class ByteReader : ValReaderBase, IValReader
		{
			public ByteReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadByte();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		class ShortReader: ValReaderBase, IValReader
		{
			public ShortReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }
			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadInt16();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		class UShortReader : ValReaderBase, IValReader
		{
			public UShortReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }
			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadUInt16();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		class FloatReader : IValReader
		{ 
			public object Read(System.IO.BinaryReader binReader)
			{
				// BinaryReader always reads a little-endian 4-byte IEEE single here, and
				// DoubleReader reads 8 bytes the same way.
				return binReader.ReadSingle();
			}
		}

		class DoubleReader : IValReader
		{
			public object Read(System.IO.BinaryReader binReader)
			{
				return binReader.ReadDouble();
			}
		}

		class IntReader : ValReaderBase, IValReader
		{
			public IntReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }
			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadInt32();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		class UIntReader : ValReaderBase, IValReader
		{
			public UIntReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }
			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadUInt32();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		class LongReader : ValReaderBase, IValReader
		{
			public LongReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }
			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadInt64();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		class ULongReader : ValReaderBase, IValReader
		{
			public ULongReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }
			public object Read(System.IO.BinaryReader binReader)
			{
				var value = binReader.ReadUInt64();
				return m_bBitAccess ? BitHelper.GetBit(value, m_nBitOffset) : (object)value;
			}
		}

		// TagReaderStream
		class TagReaderStream : System.IO.Stream
		{
			/// <summary>
			/// Wrapped tag reader. The stream's Length and Position come from its content size and
			/// unread size, so reads through BinaryReader advance Position without any offset
			/// stored here.
			/// </summary>
			readonly IServiceTagReader m_tr;

			public TagReaderStream(IServiceTagReader tr)
			{
				if (tr == null)
				{
					throw new ArgumentNullException("tr");
				}

				m_tr = tr;
			}

			public override bool CanRead => true;

			public override bool CanSeek => false;

			public override bool CanWrite => false;

			public override void Flush()
			{
			}

			public override long Length => m_tr.ContentSize;

			public override long Position
			{
				get
				{
					// Position is the count of bytes already taken from the tag; for example,
					// ContentSize 24 with 16 bytes unread gives 8.
					return m_tr.ContentSize - m_tr.UnreadContentSize;
				}
				set
				{
					throw new NotSupportedException("Seeking not supported");
				}
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				// Returns the length of the array that ReadBytes gave back rather than count.
				var all = m_tr.ReadBytes(count);
				all.CopyTo(buffer, offset);
				return all.Length;
			}

			public override long Seek(long offset, System.IO.SeekOrigin origin)
			{
				throw new NotSupportedException("Seeking not supported");
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException("Seeking not supported");
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException("Writing not supported");
			}
		};
	}
}

/*
 * Drives two polling paths against the online device: flow-control values tied to breakpoint
 * positions, and ordinary watch-list monitoring values. DefineFlowValues rebuilds the flow id maps
 * _dicflows and _dicdoreached through CreateReadMonitoringService and sends them to the device
 * with command 50. ReadFlowValues then requests the values with command 51, and FlowCallback maps
 * each returned tag 23 back to its expression by id. ReadMonitoringValues builds a read service
 * from the watch list or the pending expressions, optionally inside a no-GC region, and passes the
 * reply to MonitoringCallback. _flowAsyncResult and _monitoringAsyncResult each allow only one
 * request in flight.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineApplication : IOnlineApplication24, IOnlineApplication23, IOnlineApplication22, IOnlineApplication21, IOnlineApplication20, IOnlineApplication19, IOnlineApplication18, IOnlineApplication17, IOnlineApplication16, IOnlineApplication15, IOnlineApplication14, IOnlineApplication13, IOnlineApplication12, IOnlineApplication11, IOnlineApplication10, IOnlineApplication9, IOnlineApplication8, IOnlineApplication7, IOnlineApplication6, IOnlineApplication5, IOnlineApplication4, IOnlineApplication3, IOnlineApplication2, IOnlineApplication, IOnlineInstrumentationProvider, IDebuggableOnlineApplication2, IDebuggableOnlineApplication, IDisposable, ISupportRecycledDataTags
	{
		/// <summary>
		/// Completion handler for the flow read started by ReadFlowValues. It runs either from the
		/// device callback or directly when the request completed synchronously.
		/// </summary>
		private void FlowCallback(IAsyncResult asyncResult)
		{
			// The result is assigned under this same lock in ReadFlowValues, so a callback that
			// arrives early waits until _flowAsyncResult is stored. A reply for a request that is
			// no longer current is dropped.
			lock (this._dicflows)
			{
				if (asyncResult != this._flowAsyncResult)
				{
					return;
				}
			}
			LDictionary<IMonitoringExpression, IMonitoringExpression> handledExpressions = new LDictionary<IMonitoringExpression, IMonitoringExpression>();
			try
			{
				IServiceReader serviceReader = this.GetDevice().EndExecuteService(asyncResult);
				bool useCmpMonitor2 = MonH.UseCmpMonitor2(this._device);
				MonH.TargetProps targetProps = MonH.DetermineTargetProps(this._device);
				using (IEnumerator<IServiceTagReader> enumerator = ((IEnumerable<IServiceTagReader>)serviceReader).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IServiceTagReader tag = enumerator.Current;
						// Tag 23 holds one flow value laid out as id (ushort), hit count (short),
						// byte count (short) and raw bytes. The reads must follow that order.
						if (tag.TagId == 23L)
						{
							ushort flowVarId = tag.ReadUShort();
							short hitCount = tag.ReadShort();
							// An id that is missing from _dicflows, for example after
							// DefineFlowValues rebuilt the map, leaves the rest of that tag
							// unread.
							if (this._dicflows.ContainsKey(flowVarId))
							{
								IMonitoringExpression monitoringExpression = this._dicflows[flowVarId];
								handledExpressions[monitoringExpression] = monitoringExpression;
								short byteCount = tag.ReadShort();
								byte[] rawValue = new byte[byteCount];
								for (short byteIndex = 0; byteIndex < byteCount; byteIndex += 1)
								{
									rawValue[byteIndex] = tag.ReadByte();
								}
								if (monitoringExpression.VarRef is IFlowVarRef)
								{
									IFlowVarRef flowVarRef = monitoringExpression.VarRef as IFlowVarRef;
									// Reached needs a nonzero hit count, and the flow's breakpoint
									// must not be the one currently halted on. Example: hitCount 3
									// while halted at flowVarRef.Breakpoint gives false; hitCount
									// 3 with no current position gives true.
									bool reached = hitCount != 0 && (this._dlCurrentPosition == null || this._bpCurrent == null || this._bpCurrent != flowVarRef.Breakpoint);
									// With the older monitoring component, bit access is resolved
									// on the host using the target byte order and byte support.
									if (!useCmpMonitor2)
									{
										ByteOrder byteOrder = MonH.TargetByteOrderToByteOrder(targetProps.targetByteOrder);
										MonitoringServiceReaderOld.EvaluateBitAccess(flowVarRef.AddressInfo, rawValue, targetProps.bByteSupport, byteOrder);
									}
									// These three branches match the registration mode. With read
									// access the expression gets both the value and the reached
									// flag. A reached-only registration (_dicdoreached true)
									// updates just the flag, and anything else updates just the
									// value.
									if (flowVarRef.ReadAccess)
									{
										monitoringExpression.RawValue = rawValue;
										flowVarRef.Reached = reached;
										if (monitoringExpression is IMonitoringExpression2)
										{
											(monitoringExpression as IMonitoringExpression2).Reached = flowVarRef.Reached;
										}
									}
									else if (this._dicdoreached[flowVarId])
									{
										flowVarRef.Reached = reached;
										if (monitoringExpression is IMonitoringExpression2)
										{
											(monitoringExpression as IMonitoringExpression2).Reached = flowVarRef.Reached;
										}
									}
									else
									{
										monitoringExpression.RawValue = rawValue;
									}
								}
							}
						}
						else if (tag.TagId == 1L)
						{
							// Tag 1 carries the overall result code; a non-OK code throws and ends
							// up in the catch below.
							ERROR error = (ERROR)tag.ReadUShort();
							if (error != ERROR.ERR_OK)
							{
								OnlineUtility.ThrowResultException(error);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a negative byte count, is logged. The timestamp is then
				// reset so that ReadFlowValues waits another 150 ms before it retries.
				Debug.WriteLine(ex);
				this._flowTimeStamp = DateTime.Now;
			}
			finally
			{
				// Clearing the guard lets the next ReadFlowValues call send a new request.
				this._flowAsyncResult = null;
			}
		}

		/// <summary>
		/// Sends one flow read request. It skips the request when logged out, when a request is
		/// still pending, when less than 150 ms has passed since _flowTimeStamp, or when the device
		/// suspends status and monitoring updates.
		/// </summary>
		private void ReadFlowValues()
		{
			if (!this.IsLoggedIn)
			{
				return;
			}
			if (this._flowAsyncResult != null)
			{
				return;
			}
			TimeSpan timeSpan = DateTime.Now - this._flowTimeStamp;
			// A negative span means the clock went backwards, so the timestamp is reset and the
			// read goes ahead instead of waiting.
			if (timeSpan < TimeSpan.Zero)
			{
				this._flowTimeStamp = DateTime.Now;
			}
			else if (timeSpan < new TimeSpan(0, 0, 0, 0, 150))
			{
				return;
			}
			IOnlineDevice15 onlineDevice = this.OnlineDevice as IOnlineDevice15;
			if (onlineDevice != null && onlineDevice.AreStatusAndMonitoringUpdatesSuspended)
			{
				return;
			}
			try
			{
				// Command 51 carries the session id, then one tag 22 per breakpoint in sorter
				// order. Each tag 22 holds the code area, instance area, absolute breakpoint
				// offset and instance offset. Example: code at offset 0x1000 with a breakpoint
				// offset of 0x20 is sent as 0x1020.
				ITaggedServiceWriter taggedServiceWriter = this.OnlineDevice.CreateService(2L, 51);
				IComplexNodeWriter complexNodeWriter = taggedServiceWriter.AddComplexTag(129);
				IDataNodeWriter dataNodeWriter = complexNodeWriter.AddDataTag(17, ContentAlignment.Align40);
				dataNodeWriter.Write(this._dwSessionId);
				foreach (BreakpointFlows breakpointFlows in this.BreakpointSorter.SortByBreakpoints(this._flowHelper.WatchList))
				{
					IDataNodeWriter positionWriter = complexNodeWriter.AddDataTag(22, ContentAlignment.Align40);
					positionWriter.Write((short)breakpointFlows._cpou.CompiledCode.Location.Area);
					ushort area;
					uint offset;
					this.GetInstancePathAreaOffset(breakpointFlows._stInstancePath, out area, out offset);
					positionWriter.Write((short)area);
					positionWriter.Write((uint)(breakpointFlows._cpou.CompiledCode.Location.Offset + breakpointFlows._bp.Offset));
					positionWriter.Write(offset);
				}
				lock (this._dicflows)
				{
					// The assignment is made under the lock so that FlowCallback cannot compare
					// against a value that has not been stored yet.
					this._flowAsyncResult = this.OnlineDevice.BeginExecuteService(taggedServiceWriter, new AsyncCallback(this.FlowCallback), null);
				}
				if (this._flowAsyncResult.CompletedSynchronously)
				{
					this.FlowCallback(this._flowAsyncResult);
				}
			}
			catch (Exception)
			{
				// A failure while building or sending clears the guard so the next poll can try
				// again.
				this._flowAsyncResult = null;
			}
		}

		/// <summary>
		/// Rebuilds the flow id maps and sends the flow definition with command 50. It returns
		/// false only when a flow read is still pending. In every other case, including logout,
		/// reentrance and swallowed errors, it returns true.
		/// </summary>
		private bool DefineFlowValues()
		{
			if (this._flowAsyncResult != null)
			{
				return false;
			}
			this.UpdateFlowList();
			if (!this.IsLoggedIn)
			{
				// When logged out, every non-suspended expression goes idle and the maps are
				// reset, so ids restart at 0.
				IMonitoringExpression[] expressions = this._flowHelper.WatchList.GetExpressions();
				for (int i = 0; i < expressions.Length; i++)
				{
					IMonitoringExpression monitoringExpression = expressions[i];
					if (!monitoringExpression.MonitoringSuspended)
					{
						monitoringExpression.State = VarRefState.Idle;
					}
				}
				this._dicflows.Clear();
				this._dicdoreached.Clear();
				this._flowvarid = 0;
				return true;
			}
			// This flag is raised while FlowControlEnabled is switched off further below. A call
			// that arrives during that window returns without redefining anything.
			if (this._bFlowReentranceBreak)
			{
				return true;
			}
			try
			{
				// The maps are cleared before building, so ids count from 0 in the order
				// CreateReadMonitoringService succeeds.
				this._dicflows.Clear();
				this._dicdoreached.Clear();
				this._flowvarid = 0;
				ICompileContext referenceContextIfAvailable = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(this.ApplicationGuid);
				int taskIndex = -1;
				LList<BreakpointFlows> breakpointFlowsList = this.BreakpointSorter.SortByBreakpoints(this._flowHelper.WatchList, referenceContextIfAvailable, out taskIndex);
				// A value of -1 means the sorter found no task, so the first cyclic task is used
				// instead.
				if (taskIndex == -1)
				{
					taskIndex = GetFirstCyclicTask(referenceContextIfAvailable);
				}
				// When auto-select is on, the flow control task follows the chosen task, and the
				// navigator is updated only when the task guid changes.
				if (this.FlowControlAutoSelectTask)
				{
					ITaskInfo taskInfo = referenceContextIfAvailable.AllTasks[taskIndex];
					if (taskInfo.TaskGuid != this.FlowControlTaskObjectGuid)
					{
						this.FlowControlTaskObjectGuid = taskInfo.TaskGuid;
						UpdateNavigator(this.FlowControlTaskObjectGuid);
					}
				}
				// Header tag 17 carries the session id followed by the task index.
				ITaggedServiceWriter taggedServiceWriter = this.OnlineDevice.CreateService(2L, 50);
				IComplexNodeWriter complexNodeWriter = taggedServiceWriter.AddComplexTag(129);
				IDataNodeWriter dataNodeWriter = complexNodeWriter.AddDataTag(17, ContentAlignment.Align40);
				dataNodeWriter.Write(this._dwSessionId);
				dataNodeWriter.Write(taskIndex);
				int breakpointIndex = 0;
				while (breakpointIndex < breakpointFlowsList.Count)
				{
					BreakpointFlows breakpointFlows = breakpointFlowsList[breakpointIndex];
					// A breakpoint without assembly successors gets no tag at all.
					if (breakpointFlows._bp.AssemblySuccessors != null)
					{
						ushort successorCount = (ushort)breakpointFlows._bp.AssemblySuccessors.Length;
						int breakpointTagIndex = -1;
						try
						{
							// The index is kept so that a buffer overflow on this breakpoint
							// removes only its partial tag; earlier breakpoints stay in the
							// request.
							IComplexNodeWriter breakpointTag = complexNodeWriter.AddComplexTag(130);
							breakpointTagIndex = complexNodeWriter.Count - 1;
							IDataNodeWriter successorWriter = breakpointTag.AddDataTag(18, ContentAlignment.Align40);
							// Tag 18 is written with code-relative offsets made absolute. Example:
							// with code offset 0x100 and successors {4, 10}, the values sent are
							// 0x104 and 0x10A.
							successorWriter.Write(breakpointFlows._cpou.CompiledCode.Location.Area);
							successorWriter.Write(successorCount);
							successorWriter.Write(3);
							successorWriter.Write(breakpointFlows._cpou.CompiledCode.Location.Offset + breakpointFlows._bp.Offset);
							foreach (int successorOffset in breakpointFlows._bp.AssemblySuccessors)
							{
								successorWriter.Write((uint)(breakpointFlows._cpou.CompiledCode.Location.Offset + successorOffset));
							}
							if (!string.IsNullOrEmpty(breakpointFlows._stInstancePath))
							{
								try
								{
									// These sentinel values are sent whenever the instance path or
									// its __INSTANCEPOINTER variable cannot be resolved.
									ushort instanceArea = 65535;
									int instanceOffset = -1;
									int instancePointerOffset = -1;
									IVarRef varReference = APEnvironment.LanguageModelMgr.GetVarReference(breakpointFlows._stInstancePath);
									if (varReference != null && varReference.AddressInfo is IAbsoluteAddressInfo)
									{
										IAbsoluteAddressInfo absoluteAddressInfo = varReference.AddressInfo as IAbsoluteAddressInfo;
										ISignature signature = null;
										IVariable variable = null;
										if (referenceContextIfAvailable != null)
										{
											signature = referenceContextIfAvailable.GetSignatureById(breakpointFlows._cpou.SignatureId);
										}
										if (signature != null)
										{
											variable = signature["__INSTANCEPOINTER"];
										}
										if (variable != null)
										{
											instanceArea = (ushort)absoluteAddressInfo.Area;
											instanceOffset = absoluteAddressInfo.Offset;
											instancePointerOffset = variable.DataLocation.Offset;
											bool copyOnCall = false;
											ICodegenerator3 codegenerator = referenceContextIfAvailable.Codegenerator as ICodegenerator3;
											if (codegenerator != null)
											{
												copyOnCall = codegenerator.GetProperty(CodegeneratorProperties.CopyOnCall);
											}
											// Stack displacement is added either when the pointer
											// offset is non-negative without copy-on-call, or when
											// it is negative with copy-on-call. Example: offset 8
											// without copy-on-call and displacement 16 gives 24;
											// offset -4 with copy-on-call gives 12.
											if ((instancePointerOffset >= 0 && !copyOnCall) || (instancePointerOffset < 0 && copyOnCall))
											{
												instancePointerOffset += referenceContextIfAvailable.Codegenerator.StackDisplacement;
											}
										}
									}
									IDataNodeWriter instanceWriter = breakpointTag.AddDataTag(19, ContentAlignment.Align40);
									instanceWriter.Write(0);
									instanceWriter.Write((ushort)0);
									instanceWriter.Write(instanceArea);
									instanceWriter.Write(instanceOffset);
									instanceWriter.Write(instancePointerOffset);
									instanceWriter.Write(0);
									IDataNodeWriter signatureWriter = breakpointTag.AddDataTag(20, ContentAlignment.Align40);
									signatureWriter.Write(breakpointFlows._cpou.SignatureId);
									// Tag 20 holds the signature id, then a position marker (1 for
									// the first breakpoint, 2 for the last, 0 otherwise), then a
									// zero.
									if (breakpointFlows.IsFirstBreakpoint())
									{
										signatureWriter.Write((short)1);
									}
									else if (breakpointFlows.IsLastBreakpoint())
									{
										signatureWriter.Write((short)2);
									}
									else
									{
										signatureWriter.Write((short)0);
									}
									signatureWriter.Write((short)0);
								}
								catch
								{
								}
							}
							// Tag 21 concatenates the encoding of each non-constant expression. An
							// expression that CreateReadMonitoringService rejects adds an empty
							// array and therefore contributes nothing.
							IMonitoringServiceWriter ms = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
							IDataNodeWriter flowWriter = breakpointTag.AddDataTag(21, ContentAlignment.Align40);
							foreach (KeyValuePair<IMonitoringExpression, bool> flow in breakpointFlows._lflows)
							{
								IMonitoringExpression expression = flow.Key;
								if (expression.VarRef.ConstantValue == null)
								{
									flowWriter.Write(this.CreateReadMonitoringService(ms, expression, flow.Value));
								}
							}
							flowWriter.AlignWithFillByte(0);
						}
						catch (EndOfBufferException)
						{
							// An index of -1 means the overflow happened while the breakpoint tag
							// itself was being added, so there is nothing to remove.
							if (breakpointTagIndex >= 0)
							{
								complexNodeWriter.RemoveAt(breakpointTagIndex);
							}
						}
					}
					breakpointIndex++;
				}
				// Unlike the value reads, the definition is executed synchronously and its reply
				// is checked right away.
				foreach (IServiceTagReader tag in this.OnlineDevice.ExecuteService(taggedServiceWriter))
				{
					if (tag.TagId == 1L)
					{
						ERROR error = (ERROR)tag.ReadUShort();
						if (error != ERROR.ERR_OK)
						{
							OnlineUtility.ThrowResultException(error);
						}
					}
					else if (tag.TagId == 65407L && tag.UnreadContentSize == 2)
					{
						ushort errorCode = (ushort)tag.ReadShort();
						if (errorCode == (ushort)ERROR.L7UnknownCmd || errorCode == (ushort)ERROR.L7UnknownCmdGrp)
						{
							APEnvironment.MessageService.Error(Strings.FlowControl_NotSupported, "FlowControl_NotSupported", new object[0]);
							this._bFlowReentranceBreak = true;
							this.FlowControlEnabled = false;
							this._bFlowReentranceBreak = false;
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				// The flag is cleared on every path, including after swallowed exceptions.
				this._bFlowReentranceBreak = false;
			}
			return true;
		}

		/// <summary>
		/// Encodes one flow expression as a standalone complex tag 131 and returns its bytes. An
		/// empty array means the expression was skipped. The id is consumed only on success, when
		/// _flowvarid is incremented at the end.
		/// </summary>
		private byte[] CreateReadMonitoringService(IMonitoringServiceWriter ms, IMonitoringExpression monexp, bool bDoReached)
		{
			IFlowVarRef flowVarRef = monexp.VarRef as IFlowVarRef;
			if (flowVarRef == null || flowVarRef.WatchExpression.Type == null || flowVarRef.WatchExpression.Type.DeRefType.Class == TypeClass.Void)
			{
				return new byte[0];
			}
			// The id is mapped to the expression before encoding. When encoding then fails, the id
			// is left unconsumed and the next expression takes over its mapping.
			this._dicflows[this._flowvarid] = monexp;
			this._dicdoreached[this._flowvarid] = bDoReached;
			// Reached-only applies when hit information is requested and the reference has no read
			// access; FlowCallback then updates only the reached flag.
			bool reachedOnly = bDoReached && !flowVarRef.ReadAccess;
			ContentAlignment align = new ContentAlignment(4, 0);
			// The service created here serves only as a factory for the tag; only the tag's bytes
			// are returned.
			IComplexNodeWriter complexNodeWriter = this.OnlineDevice.CreateService(2L, 50).AddComplexTag(131);
			IDataNodeWriter dataNodeWriter = complexNodeWriter.AddDataTag(19, align);
			// This is always false, so the branch further down always writes size zero bytes and
			// never the prepared value.
			bool hostToTargetByteOrder = false;
			if (reachedOnly)
			{
				dataNodeWriter.Write((ushort)3);
			}
			else if (monexp.PreparedRawValue == null)
			{
				dataNodeWriter.Write((ushort)1);
			}
			else
			{
				dataNodeWriter.Write((ushort)1);
			}
			if (flowVarRef.WatchExpression.Type.DeRefType.Class == TypeClass.Void)
			{
				return new byte[0];
			}
			ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(this.ApplicationGuid);
			if (compileContext == null)
			{
				return new byte[0];
			}
			IScope scope = compileContext.CreateGlobalIScope();
			// The size comes from the watch type. With the older monitoring component, a bit
			// address uses the size of its address info instead.
			int size = flowVarRef.WatchExpression.Type.Size(scope);
			bool useCmpMonitor2 = MonH.UseCmpMonitor2(this._device);
			if (flowVarRef.AddressInfo is IBitAddressInfo && !useCmpMonitor2)
			{
				size = flowVarRef.AddressInfo.Size;
			}
			dataNodeWriter.Write((ushort)size);
			dataNodeWriter.Write(this._flowvarid);
			if (monexp.PreparedRawValue == null || !hostToTargetByteOrder || reachedOnly)
			{
				for (int i = 0; i < size; i++)
				{
					dataNodeWriter.Write((byte)0);
				}
			}
			else
			{
				byte[] preparedRawValue = monexp.PreparedRawValue;
				Debug.Assert(preparedRawValue.Length == size);
				for (int j = 0; j < size; j++)
				{
					dataNodeWriter.Write(preparedRawValue[j]);
				}
				monexp.PreparedValue = null;
			}
			dataNodeWriter.AlignWithFillByte(0);
			// The monitoring writer appends the address encoding for this id; if it refuses, the
			// whole expression is dropped.
			if (!ms.EmbedFlowExpression(complexNodeWriter, flowVarRef, this._flowvarid, hostToTargetByteOrder))
			{
				return new byte[0];
			}
			// The buffer is sized exactly to the tag and filled by serializing the tag into it.
			byte[] serviceBytes = new byte[complexNodeWriter.Size];
			BinaryWriter binaryWriter = new BinaryWriter(new ChunkedMemoryStream(serviceBytes, true));
			complexNodeWriter.WriteTo(binaryWriter);
			binaryWriter.Flush();
			this._flowvarid += 1;
			return serviceBytes;
		}

		/// <summary>
		/// Resets GC suppression to off and the region size to 4 MiB (4194304), then applies the
		/// OnlineManager customization value if one is present.
		/// </summary>
		private void CheckGCMonitoringSetting()
		{
			this._bSuppressGCDuringMonitoring = false;
			this._nTotalSizeGC = 4194304;
			if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "SuppressGCDuringMonitoring"))
			{
				this._bSuppressGCDuringMonitoring = APEnvironment.Engine.OEMCustomization.GetBoolValue("OnlineManager", "SuppressGCDuringMonitoring");
			}
		}

		/// <summary>
		/// When suppression is on and the writer reports more than 5 generation-2 objects, the
		/// region grows by 4 MiB up to a 64 MiB cap and the counter resets. Example: 60 MiB becomes
		/// 64 MiB, after which the size stops growing. Failures to start the region are ignored.
		/// </summary>
		private void StartGCMonitoringOverride(IMonitoringServiceWriter writer)
		{
			if (this._bSuppressGCDuringMonitoring)
			{
				MonitoringServiceWriterNew monitoringServiceWriterNew = writer as MonitoringServiceWriterNew;
				if (monitoringServiceWriterNew != null && monitoringServiceWriterNew.Generation2Objects > 5)
				{
					if (this._nTotalSizeGC < 67108864)
					{
						this._nTotalSizeGC += 4194304;
						Debug.WriteLine("START GC: TOTAL SIZE OF GC REGION: " + this._nTotalSizeGC);
					}
					monitoringServiceWriterNew.Generation2Objects = 0;
				}
				try
				{
					GC.TryStartNoGCRegion((long)this._nTotalSizeGC);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// EndNoGCRegion throws InvalidOperationException when the region is not active, for
		/// example because a collection ran anyway. The region is then grown by 4 MiB, under the
		/// same 64 MiB cap, for the next cycle.
		/// </summary>
		private void EndGCMonitoringOverride()
		{
			try
			{
				if (this._bSuppressGCDuringMonitoring)
				{
					GC.EndNoGCRegion();
				}
			}
			catch (InvalidOperationException)
			{
				if (this._nTotalSizeGC < 67108864)
				{
					this._nTotalSizeGC += 4194304;
					Debug.WriteLine("END GC: TOTAL SIZE OF GC REGION: " + this._nTotalSizeGC);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sends one monitoring read request, either for the full watch list or for the pending
		/// cycle-independent expressions. It returns early while a previous request is still in
		/// flight.
		/// </summary>
		private void ReadMonitoringValues()
		{
			if (this._monitoringAsyncResult != null)
			{
				return;
			}
			// An empty pending list ends cycle-independent mode. Suspension is checked only in
			// that case, so a pending batch still gets read.
			if (this._pendingMonitoringExpressions.Count == 0)
			{
				this._bIsCycleIndependentMonitoringInProgress = false;
				IOnlineDevice15 onlineDevice = this.OnlineDevice as IOnlineDevice15;
				if (onlineDevice != null && onlineDevice.AreStatusAndMonitoringUpdatesSuspended)
				{
					return;
				}
			}
			// The 150 ms throttle and the BeforeMonitoringCycleStarting event apply only to
			// regular cycles; a pending batch is read at once.
			if (!this._bIsCycleIndependentMonitoringInProgress)
			{
				TimeSpan timeSpan = DateTime.Now - this._monitoringTimeStamp;
				if (timeSpan < TimeSpan.Zero)
				{
					this._monitoringTimeStamp = DateTime.Now;
				}
				else if (timeSpan < new TimeSpan(0, 0, 0, 0, 150))
				{
					return;
				}
				if (this.BeforeMonitoringCycleStarting != null)
				{
					OnlineEventArgs onlineEventArgs = new OnlineEventArgs(this.ApplicationGuid);
					this.BeforeMonitoringCycleStarting(this, onlineEventArgs);
				}
			}
			// A changed watch list invalidates the pending batch.
			if (this.UpdateWatchList())
			{
				this._pendingMonitoringExpressions.Clear();
				this._bIsCycleIndependentMonitoringInProgress = false;
			}
			if (!this.IsLoggedIn)
			{
				this._pendingMonitoringExpressions.Clear();
				this._bIsCycleIndependentMonitoringInProgress = false;
				IMonitoringExpression[] expressions = this._monitoringHelper.WatchList.GetExpressions();
				for (int i = 0; i < expressions.Length; i++)
				{
					IMonitoringExpression expression = expressions[i];
					if (!expression.MonitoringSuspended)
					{
						expression.State = VarRefState.Idle;
					}
				}
				return;
			}
			Guid codeId;
			Guid dataId;
			APEnvironment.LanguageModelMgr.GetDownloadIds(this.ApplicationGuid, out codeId, out dataId);
			IMonitoringServiceWriter monitoringServiceWriter = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
			monitoringServiceWriter.CreateService(EMonitoringServiceCmd.ERead);
			monitoringServiceWriter.WriteAppHeader(this.ApplicationSessionId, dataId);
			// Recycling support is enabled only in 64-bit processes; NextRecycledTagIndex is reset
			// below before any expression is added.
			if (OnlineManager.Is64BitProcess)
			{
				monitoringServiceWriter.ActivateRecyclingSupport(this);
			}
			// The no-GC region covers only the encoding of expressions and is ended before the
			// request is sent.
			this.StartGCMonitoringOverride(monitoringServiceWriter);
			monitoringServiceWriter.BeginExpressions();
			IMonitoringExpression[] monitoringExpressions = null;
			if (this._bIsCycleIndependentMonitoringInProgress)
			{
				monitoringExpressions = this._pendingMonitoringExpressions.ToArray();
			}
			else
			{
				monitoringExpressions = this._monitoringHelper.WatchList.GetExpressions();
			}
			// Records whether the expression list was cut short by a full buffer.
			this._bBufferException = false;
			int addedCount = 0;
			this.NextRecycledTagIndex = 0;
			for (uint expressionIndex = 0u; expressionIndex < (ulong)monitoringExpressions.Length; expressionIndex += 1u)
			{
				IMonitoringExpression monitoringExpression = monitoringExpressions[(int)expressionIndex];
				// Pending expressions are read even when their monitoring is suspended.
				if (this._bIsCycleIndependentMonitoringInProgress || !monitoringExpression.MonitoringSuspended)
				{
					if (monitoringExpression.VarRef.ConstantValue == null)
					{
						// References whose address size is -1 are not requested.
						if (monitoringExpression.VarRef.AddressInfo.Size != -1)
						{
							try
							{
								string errorText = "Value cannot be monitored, var id exceeded";
								TypeClass varrefType = monitoringExpression.VarRef.WatchExpression?.Type?.Class ?? TypeClass.Invalid;
								if (monitoringExpression.VarRef is IVarRef3)
								{
									APEnvironment.OnlineMgr.SetStackFrameInStackRelativeVarRef(this, monitoringExpression.VarRef as IVarRef3);
								}
								// Expression ids are expressionIndex + 1 and must fit in a ushort, so
								// anything at index 65535 or above is skipped. Ids therefore track
								// the array index, not the count of expressions added.
								if (expressionIndex < 65535u && monitoringServiceWriter.AddReadExpression(monitoringExpression.VarRef.AddressInfo, varrefType, (ushort)(expressionIndex + 1u), out errorText))
								{
									addedCount++;
								}
								else
								{
									Debug.WriteLine(errorText);
								}
							}
							catch (EndOfBufferException)
							{
								// A full buffer stops adding expressions; those already added are
								// still sent.
								this._bBufferException = true;
								break;
							}
							catch (ArgumentException)
							{
								break;
							}
						}
					}
				}
			}
			monitoringServiceWriter.EndExpressions();
			this.EndGCMonitoringOverride();
			try
			{
				// When no expression was added, no request is sent and the guard stays null.
				if (addedCount > 0)
				{
					IServiceWriter serviceWriter = monitoringServiceWriter.GetServiceWriter();
					this._monitoringAsyncResult = this.OnlineDevice.BeginExecuteService(serviceWriter, new AsyncCallback(this.MonitoringCallback), null);
					if (this._monitoringAsyncResult.CompletedSynchronously)
					{
						this.MonitoringCallback(this._monitoringAsyncResult);
					}
				}
			}
			catch (Exception ex)
			{
				// A failed send clears the guard so the next call can try again.
				Debug.WriteLine(ex);
				this._monitoringAsyncResult = null;
			}
		}
	}
}

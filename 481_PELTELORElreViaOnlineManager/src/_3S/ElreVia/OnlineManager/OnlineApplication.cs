/*
 * Keeps an online application's view of the device current by polling it and reacts to downloads.
 * A timer tick runs, in order, a force-list read, an asynchronous status read, a monitoring read
 * and a flow-value read. The status and monitoring replies each come back through a callback. That
 * callback first checks that the result is the one stored for the request in flight, and treats
 * any other result as stale. The status callback updates the application and operating state, the
 * current position, the breakpoint, the call stack and the instance path, then raises the matching
 * change events. The monitoring callback copies read values into watch expressions. When the
 * monitoring buffer overflows, it carries unread expressions into an immediate follow-up read.
 * Separate helpers raise the download events, resolve online application objects by GUID, and keep
 * a lock-guarded list of reusable data tags.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Collections;
	using System.Diagnostics;
	using System.Linq;

    using PELTELOR.ElreVia;	
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.ComponentModel;

	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.Compiler;	
	using PELTELOR.ElreVia.GatewayService;
	using PELTELOR.ElreVia.OnlineCommands;
	using PELTELOR.ElreVia.TargetSettings;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Breakpoints;
	using IEnumerator = System.Collections.IEnumerator;

    public partial class OnlineApplication : IOnlineApplication24,
	    IOnlineApplication23,
	    IOnlineApplication22,
	    IOnlineApplication21,
	    IOnlineApplication20,
	    IOnlineApplication19,
	    IOnlineApplication18,
	    IOnlineApplication17,
		IOnlineApplication16,
		IOnlineApplication15,
		IOnlineApplication14,
		IOnlineApplication13,
		IOnlineApplication12,
		IOnlineApplication11,
		IOnlineApplication10,
		IOnlineApplication9,
		IOnlineApplication8,
		IOnlineApplication7,
		IOnlineApplication6,
		IOnlineApplication5,
		IOnlineApplication4,
		IOnlineApplication3,
		IOnlineApplication2,
		IOnlineApplication,
		IOnlineInstrumentationProvider,
		IDebuggableOnlineApplication2,
		IDebuggableOnlineApplication,
		IDisposable,
        ISupportRecycledDataTags
    {

		/// <summary>
		/// Completes a monitoring read service. Each reply value is matched to its watch expression
		/// by position. Entries that got neither a value nor an error are then given a state that
		/// depends on why they were not read. The finally block then either issues a follow-up read
		/// for the pending expressions or raises AfterMonitoringCycleFinished.
		/// </summary>
		private void MonitoringCallback(IAsyncResult asyncResult)
		{
            // Without a device there is nothing to end. Clearing the stored result lets the next
            // read start.
            if (_device == null)
            {
                _monitoringAsyncResult = null;
                return;
            }
            
			// This is a reply to an older request that is no longer the current one. It is still
			// ended and its reader closed to release it, but it never touches the watch
			// expressions.
			if (asyncResult != _monitoringAsyncResult)
			{
				try
				{
					OnlineDevice.EndExecuteService(asyncResult).Close();
				}
				catch
				{ }
				return;
			}

			try
			{
				if (OnlineDevice == null)
                    return;

				IServiceReader dataReader = OnlineDevice.EndExecuteService(asyncResult);
				IList<IMonitoringExpression> expressions = null;

				// A copy is taken because _pendingMonitoringExpressions is cleared and refilled
				// further down while this list is still being indexed.
				if (_bIsCycleIndependentMonitoringInProgress)
				{
					expressions = new LList<IMonitoringExpression>(_pendingMonitoringExpressions);
				}
				else
				{
					expressions = _monitoringHelper.WatchList.GetExpressions();
				}
				
				// Marks each expression that received either a value or an error code in this
				// reply. Unmarked entries are handled by the loop after the read.
				bool[] bWatchEntries = new bool[expressions.Count];
				
				for (uint i = 0; i < bWatchEntries.Length; i++)
				{
					bWatchEntries[i] = false;
				}

				var monitoringReader = MonH.CreateMonitoringServiceReader(this.OnlineDevice, expressions);
				foreach (MonitoringReadResult monitoringResult in monitoringReader.GetValues(dataReader))
				{
					// VarId is 1-based. VarId 1 maps to expressions[0]. Ids of 0 or beyond the
					// list length are ignored.
					int index = monitoringResult.VarId - 1;

					if (index >= 0 && index < expressions.Count)
					{
						IMonitoringExpression me = expressions[index];

						if (monitoringResult.Code != 0)
						{
							bWatchEntries[index] = true;
							me.State = MonH.TranslateMonitoringError(monitoringResult.Code);
						}
						else
						{
                            // A size mismatch sets UnknownType but leaves the entry unmarked. The
                            // later loop can therefore still replace this state, for example by
                            // queuing the entry after a buffer overflow.
                            if (MonitoringHelper.UnexpectedValueSize(monitoringResult, monitoringReader, me))
							{
                                me.State = VarRefState.UnknownType;
                            }
							else
                            {
                                me.RawValue = monitoringResult.Value;
                                bWatchEntries[index] = true;
                            }
						}

						// Bei einem Breakpoint mit TryCatch setzen wir den Wert der Variable im State-Display auf Null
						if (_appState == ApplicationState.HaltOnBP && _bpCurrent != null)
						{
							// Applies only when the code generator stops in try and catch blocks
							// and the expression lives on the stack. If the breakpoint at the top
							// call-stack location has a TryCatchId of 0 or more, the value is
							// shown as unknown.
							var activeCC = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid) as ICompileContext2;
							var codeGenerator = activeCC?.Codegenerator as ICodegenerator3;
							if (codeGenerator != null
								&& codeGenerator.GetProperty(CodegeneratorProperties.CG_PROP_STOP_TRY_BLOCKS_AND_CATCH_BLOCKS)
								&& _alCallStack?.Count > 0
							    && me.VarRef?.AddressInfo is IStackRelativeAddressInfo)
							{
								var locationPou = _alCallStack[0].LocationPOU;

								if (activeCC.FindBreakpointByCodePosition(locationPou.Area, (uint) locationPou.Offset, true, out ICompiledPOU cpou) is IBreakpoint4 ibp && ibp.TryCatchId >= 0)
								{
									me.State = VarRefState.UnknownType;
								}
							}
						}
					}
				}

				// With a consistency error, every unread entry below is set to TimeOut instead of
				// being retried.
				bool bInvalidReadWatchlistResponse = monitoringReader.ErrorCode == MonitoringErrorCode.ConsistencyError;

				// Combines with any earlier overflow flag. The finally block resets it after each
				// reply.
				_bBufferException = monitoringReader.ErrorCode == MonitoringErrorCode.BufferSizeExceeded || _bBufferException;

				// One capture time is shared by all entries, so the pending-timeout check below
				// uses the same reference for each of them.
				DateTime dtCurrCaptureTime = DateTime.Now;

				// Clear PendingMonitoringExpressions:
				_pendingMonitoringExpressions.Clear();

				// Only unread entries without a constant value are handled. Suspended entries are
				// skipped except during a cycle-independent read.
				for (int i = 0; i < bWatchEntries.Length; i++)
				{
					if (!bWatchEntries[i] && expressions[i].VarRef.ConstantValue == null)
					{
						if (_bIsCycleIndependentMonitoringInProgress || !expressions[i].MonitoringSuspended)
						{
							// WatchEntry will not be read in current Service call

							if (bInvalidReadWatchlistResponse)
							{
								expressions[i].State = VarRefState.TimeOut;
							}
							else if (_bBufferException)
							{
								// Without multi-cycle support, an overflow marks the entry
								// BufferSizeExceeded. With support, the entry is queued once, and
								// the duplicate check keeps it from being queued twice.
								if (_bCycleIndependentMonitoringSupported == true)
								{
									// Monitoring-Buffer size is exceeded, but we have the possibility to do the monitoring over multiple cycles
									// So we try next time to transmit this expression
									_bIsCycleIndependentMonitoringInProgress = true;

									try
									{
										if (!_pendingMonitoringExpressions.Contains(expressions[i]))
											_pendingMonitoringExpressions.Add(expressions[i]);
									}
									catch (Exception exp)
									{
										Debug.WriteLine(exp.Message);
									}
								}
								else
									expressions[i].State = VarRefState.BufferSizeExceeded;
							}
							else if (expressions[i].State == VarRefState.CallPending || expressions[i].State == VarRefState.CallPendingOverMultipleCycles)
							{
								// 15,000,000 ticks is 1.5 seconds. For example, an entry stamped
								// at t that is still unread at t+1.0 s stays pending. At t+1.6 s
								// it becomes UnknownType.
								if (dtCurrCaptureTime - expressions[i].Timestamp >= new TimeSpan(15000000))
								{
									// Display occured error only after a period.
									expressions[i].State = VarRefState.UnknownType;
								}
							}
							else
							{
								expressions[i].State = VarRefState.UnknownType;
							}
						}
					}
				}
                return;
			}
			catch(Exception e)
			{
				Debug.WriteLine(e);
				// A failed parse only records the time. Expression states are left as they were.
				_monitoringTimeStamp = DateTime.Now;
				return;
			}
			finally
			{
				// Without an overflow, cycle-independent mode ends and nothing stays pending.
				// After an overflow with multi-cycle support, the queued expressions survive for
				// the follow-up read below.
				if(_bBufferException == false)
				{
					_bIsCycleIndependentMonitoringInProgress = false;
					_pendingMonitoringExpressions.Clear();
				}
				_bBufferException = false;
				// Cleared before any follow-up read so that the new request becomes the current
				// one. Otherwise its callback would be discarded as stale.
				_monitoringAsyncResult = null;

				if (_pendingMonitoringExpressions.Count > 0)
				{
					// If we have pending monitoring expressions, we read them within this cycle
					System.Windows.Forms.Application.DoEvents();

					try
					{
						ReadMonitoringValues();
					}
					catch (Exception e)
					{
						Debug.WriteLine(e);
					}
				}
				else
				{
					//Fire event after all monitoring Values are read
					if (AfterMonitoringCycleFinished != null)
					{
						PELTELOR.ElreVia.Core.Online.OnlineEventArgs args = new PELTELOR.ElreVia.Core.Online.OnlineEventArgs(this.ApplicationGuid);
						AfterMonitoringCycleFinished(this, args);
					}
				}
			}
		}
	
        /// <summary>Returns the next valid instance of IDataNodeWriter that can be recycled (used) or null, if there are no more recyclable instanced.</summary>
        /// <remarks>Information from the ELREVIA HelpPages: IData NodeWriter.*<br/>
        /// This interface provides methods for filling IO data (input and output). This interface is suitable together with the <see cref="ISupportRecycledDataTags"/> interface.*
        /// </remarks>
        public IDataNodeWriter GetNextRecycledTag()
        {
            IDataNodeWriter returnValue = null;
            lock (_lockTagRecycling)
            {
                // Returns null while the index is negative, which is the state AddTagForRecycling
                // leaves it in. A caller has to set NextRecycledTagIndex, for example to 0, to
                // replay the list. With three tags and index 0, successive calls return tags 0, 1
                // and 2, then null.
                if (NextRecycledTagIndex >= 0 && NextRecycledTagIndex < _recycledDataTags.Count)
                {
                    returnValue = _recycledDataTags[NextRecycledTagIndex];
                    NextRecycledTagIndex += 1;
                }
            }
            return returnValue;
        }

        /// <summary>Marks an IO data tag so that it can be reused the next time. The next invocation of GetNextRecycledTag() will return this tag, if there is no other one marked for recycling before.</summary>
        /// <remarks>Information from the ELREVIA HelpPages: IData NodeWriter.*<br/>
        /// This interface provides methods for filling IO data (input and output). This interface is suitable together with the <see cref="ISupportRecycledDataTags"/> interface.*
        /// </remarks>
        public void AddTagForRecycling(IDataNodeWriter tag)
        {
            lock (_lockTagRecycling)
            {
                // Each addition disables replay until the index is set again. Tags beyond
                // MAX_NUM_RECYCLED_TAGS are dropped silently.
                NextRecycledTagIndex = -1;
                if (_recycledDataTags.Count < MAX_NUM_RECYCLED_TAGS)
                {
                    _recycledDataTags.Add(tag);
                }
            }
        }

        /// <summary>NextRecycledTagIndex is the index of _recycledDataTags of the first tag that can be retuned with GetNextRecycledTag and will be incremented after each call of GetNextRecycledTag</summary>
        public int NextRecycledTagIndex { get; set; }

        /// <summary>Removes all recycled tags from the list that was build by AddTagForRecycling after the last call of GetNextRecycledTag.</summary>
        /// <remarks>Information from the ELREVIA HelpPages: IData NodeWriter.*<br/>
        /// This interface provides methods for filling IO data (input and output). This interface is suitable together with the <see cref="ISupportRecycledDataTags"/> interface.*
        /// </remarks>
        public void CleanUpRecycledTags()
        {
            lock (_lockTagRecycling)
            {
                // The index is left unchanged, but with an empty list GetNextRecycledTag returns
                // null for any index.
                _recycledDataTags.Clear();
            }
        }

		private void ReadForceList(bool bUploadFromDeviceAlways, bool bSynchronous)
		{
			_forcingService.ReadForceList(bUploadFromDeviceAlways, bSynchronous);
		}

		/// <summary>
		/// Command 35 maps to SOURCE and command 6 to BOOTPROJECT. Every other command maps to
		/// CODE.
		/// </summary>
		internal KindOfDownloadCommand GetKindof(ushort usCmd)
		{
			if (usCmd == 35)
				return KindOfDownloadCommand.SOURCE;
			if (usCmd == 6)
				return KindOfDownloadCommand.BOOTPROJECT;
			return KindOfDownloadCommand.CODE;
		}

		/// <summary>
		/// A handler can abort the download by setting args.Exception. The exception is rethrown to
		/// the caller of this method.
		/// </summary>
		internal void OnBeforeDownload(ushort usCmd)
		{
			// Like the other download notifiers, this returns before building event arguments when
			// nobody is subscribed.
			if (BeforeApplicationDownload == null)
				return;

			
			OnlineCancelDownloadEventArgs args = new OnlineCancelDownloadEventArgs(ApplicationGuid, this.GetKindof(usCmd));
			BeforeApplicationDownload(this, args);
			if(args.Exception != null)
				throw args.Exception;//Download throws specialized exception.
		}

		internal void OnDuringDownload(ushort usCmd, Exception ex)
		{
			if (DuringApplicationDownload == null)
				return;

			OnlineDownloadEventArgs2 args = new OnlineDownloadEventArgs2(ApplicationGuid, this.GetKindof(usCmd), ex);
			DuringApplicationDownload(this, args);
		}

		/// <summary>
		/// Passes the exception, if any, together with the boot project transfer mode and the fast
		/// online change flag to the after-download handlers.
		/// </summary>
		internal void OnAfterDownload(ushort usCmd, Exception ex, BootProjectTransferMode transferMode, bool bFastOnlineChage)
		{
			if (AfterApplicationDownload == null)
				return;

			OnlineDownloadEventArgs4 args = new OnlineDownloadEventArgs4(ApplicationGuid, this.GetKindof(usCmd), ex, transferMode, bFastOnlineChage);
			AfterApplicationDownload(this, args);
		}

		internal void OnAfterDownload2(ushort usCmd)
		{
			if (AfterApplicationDownload2 == null)
				return;

			OnlineDownloadEventArgs args = new OnlineDownloadEventArgs(ApplicationGuid, this.GetKindof(usCmd));
			AfterApplicationDownload2(this, args);
		}

		/// <summary>
		/// Returns null when there is no primary project, when the GUID is empty, when the lookup
		/// throws, when no meta object is found, or when its object is not an
		/// IOnlineApplicationObject.
		/// </summary>
		internal static IOnlineApplicationObject GetOnlApplObjectFromGuid(Guid guidOnlApplObj)
		{
			IMetaObject mo;

			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					var guidEmpty = new Guid();
					if (!guidEmpty.Equals(guidOnlApplObj))
					{
						mo = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidOnlApplObj);
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			catch
			{
				return null;
			}

			if (mo == null)
				return null;

			IOnlineApplicationObject obj = mo.Object as IOnlineApplicationObject;
			if (obj == null)
				return null;

			return obj;
		}
        
		/// <summary>
		/// Unsubscribes from the shared monitoring timer and the delayed logout timer. A new
		/// delegate instance is enough for the removal, because delegates compare by target and
		/// method.
		/// </summary>
		public void Dispose()
		{
            try
            {
                MonitoringTimerController.ApplicationMonitoringTimer.Tick -= new EventHandler(this.TimerElapsed);
                if (_delayedLogoutTimer != null)
                    _delayedLogoutTimer.Tick -= new EventHandler(this.DelayedLogoutTimer_Tick);
            }
            catch { }

			_bDisposed = true;
		}

		/// <summary>
		/// Re-reads the call stack synchronously from the device. It returns early unless the
		/// position is being tracked in the running state, the application is halted on a
		/// breakpoint, or it is emergency stopped.
		/// </summary>
		public void ReadCallStack()
		{
			if(!IsLoggedIn) return;

            var bCurrentPositionChanged = UpdateCurrentPositionInRunState();
            
            if (!bCurrentPositionChanged && (_appState != ApplicationState.HaltOnBP) && (((OperatingState & OperatingState.EmergencyStopped)) == ((OperatingState) 0)))
                return;
            
            // When emergency stopped or tracking the position while running, the location lookup
            // is told that the position is not a breakpoint location.
            bool bNoBPLocation = (OperatingState & OperatingState.EmergencyStopped) != (OperatingState) 0;

            bNoBPLocation |= bCurrentPositionChanged;

			LList<ICallStackEntry> csCallStack = new LList<ICallStackEntry>();

			try
			{
				// The request carries the session id in tag 17. Reply tag 130 holds the entries.
				// Tag 20 gives the code location, tag 22 the instance location, each as an area
				// and an offset, and tag 33 gives the recursion depth.
				ITaggedServiceWriter ws = _device.CreateService(2L, 22);
				IComplexNodeWriter cw = ws.AddComplexTag(129);
				IDataNodeWriter dw = cw.AddDataTag(17, ContentAlignment.Align40);
				dw.Write(_dwSessionId);
                
                foreach (IServiceTagReader te in _device.ExecuteService(ws))
				{
					if (te.TagId == 130)
					{
						DataLocation	dlBrdLoc = null;
						DataLocation	dlInstanceLoc = null;
                        ulong           ulRecursionDepth = 0;
						foreach (IServiceTagReader te2 in te)
						{
							if (te2.TagId == 20)
							{
								ushort	usArea = te2.ReadUShort();
								int		iOffset = te2.ReadInt();

								dlBrdLoc = new DataLocation(usArea, iOffset);
							}
							else if (te2.TagId == 22)
							{
								ushort	usArea = te2.ReadUShort();
								int		iOffset = te2.ReadInt();

								dlInstanceLoc = new DataLocation(usArea, iOffset);
							}
                            else if (te2.TagId == 33)
                            {
                                // The depth field width follows the tag's content size: 2, 4 or 8
                                // bytes. Other sizes leave the depth at its current value.
                                if (te2.ContentSize == 2)
                                {
                                    ulRecursionDepth = te2.ReadUShort();
                                }
                                else if (te2.ContentSize == 4)
                                {
                                    ulRecursionDepth = te2.ReadUInt();
                                }
                                else if (te2.ContentSize == 8)
                                {
                                    ulRecursionDepth = te2.ReadULong();
                                }
                            }

							// An entry is emitted once both locations have been seen and then
							// reset. A sequence of tags 20, 22, 20, 22 yields two entries.
							if (dlBrdLoc != null && dlInstanceLoc != null)
							{
                                csCallStack.Add(new CallStackEntry(dlBrdLoc, dlInstanceLoc, ulRecursionDepth));
								dlBrdLoc = null;
								dlInstanceLoc = null;
							}
						}
					}
				}

				// The changed flag is kept only when the stack changed and the position is being
				// tracked while running. Any failure leaves the previous call stack in place.
				bool bCallstackChanged = CompareCallstack(csCallStack, bNoBPLocation);
				this._bCallstackChanged = bCallstackChanged && bCurrentPositionChanged;
				this._alCallStack = csCallStack;
			}
			catch {}
		}

		public bool DoUpDateCurrentPositionInRunState 
		{
			get { return this._bDoUpdateCurrentPositionAtRunState; }
			set
			{
				// Only a switch from on to off while a position is held clears the position and
				// raises CurrentPositionChanged, so listeners drop the stale marker.
				if (this._bDoUpdateCurrentPositionAtRunState == true && value == false && this._dlCurrentPosition != null)
				{
					this._dlCurrentPosition = null;
					this.CurrentPositionChanged?.Invoke(this, new OnlineEventArgs(this.ApplicationGuid));
				}
				this._bDoUpdateCurrentPositionAtRunState = value;
			}
		}

		private bool UpdateCurrentPositionInRunState()
		{
			// True only while running with a valid current position, meaning the position is being
			// followed at run time.
			return _appState == ApplicationState.Running && _dlCurrentPosition != null && _dlCurrentPosition.IsValid();
		}
		
		// Return true when callstack changed
		private bool CompareCallstack(LList<ICallStackEntry> newCs, bool bNoBPLocation)
		{
			// Compares entries by index. Equal entries reuse the old LocationInformation and skip
			// the lookup. From the first difference on, ret stays true, so that entry and every
			// deeper one get a fresh lookup, with a null old entry where the old stack was
			// shorter. A new stack that is a shorter equal prefix returns false.
			bool ret = false;

			for (int i = 0; i < newCs.Count; i++)
			{
				CallStackEntry newEntry = newCs[i] as CallStackEntry;
				CallStackEntry oldEntry = null;

				if (_alCallStack != null && i < _alCallStack.Count)
				{
					oldEntry = _alCallStack[i] as CallStackEntry;
					if (!newEntry.Equals(oldEntry))
					{
						ret = true;
					}
					else
					{
						// Keep old
						newEntry.LocationInformation = oldEntry.LocationInformation;
					}
				}
				else
					ret = true;

				if (ret)
				{
                    var cu = APEnvironment.LanguageModelUtilities.CompileUtils as ICompileUtilities4;
					if (cu != null)
					{
						newEntry.LocationInformation = cu.GetInformationForDataLocation(ApplicationGuid, newEntry.LocationPOU, newEntry.LocationInstance, oldEntry, bNoBPLocation);
					}
				}
			}

			return ret;
		}

		internal IDataLocation GetAreaOffset(uint uiAddress)
		{
			// Translates an absolute address into an area and offset with a synchronous service.
			// The request carries the session id and the address in tag 17. Null is returned when
			// the reply has no tag 20 inside tag 130.
			ITaggedServiceWriter ws = this.OnlineDevice.CreateService(2, 23);

			IComplexNodeWriter cw = ws.AddComplexTag(129);
			IDataNodeWriter dw1 = cw.AddDataTag(17, ContentAlignment.Align40);

			dw1.Write((uint)ApplicationSessionId);
			dw1.Write(uiAddress);

			DataLocation dl = null;

			foreach (IServiceTagReader te in _device.ExecuteService(ws))
			{
				if (te.TagId == 130)
				{
					foreach (IServiceTagReader te2 in te)
					{
						if (te2.TagId == 20)
						{
							ushort usArea = te2.ReadUShort();
							int iOffset = (int)te2.ReadUInt();

							dl = new DataLocation(usArea, iOffset);
						}
					}
				}
			}

			return dl;
		}

        #region Read Data
        // --- Read Data loops ---------------------------------------------------------------------

        private void TimerElapsed(object sender, EventArgs e)
        {
			// Skips the tick when a tick is already running, the session id is 0, or the
			// monitoring interval has not yet passed since the last tick ended.
			if (TimerElapsed_IsUpToDate())
			{
				//prevent recursive reentry due to Application.Doevents().
				//-> _bInTimerElapsed is never reset because incomplete read service will prevent other services
				return;
			}

			try
            {
				_bInTimerElapsed = true;
				// The force list is read while it is unknown, while any force items exist, or when
				// the login client mode asks for continuous reads.
				if (_monitoringHelper.ForceList.IsUnknown
                    || _monitoringHelper.ForceList.GetAllForceItems().Any()
                    || LoginConfiguration.ClientModes.HasFlag(ApplicationLoginClientModes.ContinuousForceListRead))
                    ReadForceList(false, false);

                ReadStatus();
				ReadMonitoringValues();

				// Flow values are not handled while halted on a breakpoint. A failed definition
				// sets the redefine flag, so it is retried on the next tick, and reading pauses
				// until a definition succeeds.
				if (_appState != ApplicationState.HaltOnBP)
				{
					if (this._flowHelper.UpdateWatchList() || this._bFlowValuesRedefine)
					{
						if (this.DefineFlowValues())
						{
							this._bFlowValuesDefined = true;
							this._bFlowValuesRedefine = false;
						}
						else
						{
							this._bFlowValuesDefined = false;
							this._bFlowValuesRedefine = true;
						}
					}

					if (_bFlowValuesDefined)
						ReadFlowValues();
				}
                return;
			}
			catch (Exception ee)
			{
				Debug.WriteLine(ee);
				return;
			}
            finally
            {
				_bInTimerElapsed = false;
				// Set at the end of the tick, so the interval is measured from when the previous
				// tick finished, not from when it started.
				_nLastTimerElapsed = DateTime.Now.Ticks;
            }
        }

		/// <summary>
		/// Returns true when the tick should be skipped.
		/// </summary>
		private bool TimerElapsed_IsUpToDate()
		{
			if (_bInTimerElapsed || (this.OnlineDevice != null && this.OnlineDevice.SessionId == 0))
				return true;

			// A stored time later than now is reset to 0, so the next comparison always lets the
			// tick run.
			if (_nLastTimerElapsed > DateTime.Now.Ticks)
			{
				// read monitoring values took so long, use the current time
				_nLastTimerElapsed = 0;
			}

			// For example, with an interval of 2,000,000 ticks (200 ms) and a last tick that ended
			// 150 ms ago, the tick is skipped.
			if ((DateTime.Now.Ticks - _nLastTimerElapsed) < _nMonitoringIntervalTicks)
				return true;

			return false;
		}

        internal void ReadStatus()
        {
            if (!IsLoggedIn) return;

            var onlServ = OnlineDevice as IOnlineDevice15;
            if(onlServ != null && onlServ.AreStatusAndMonitoringUpdatesSuspended)
            {
                return;
            }

            // Only one status read is allowed in flight at a time. The callback clears this field
            // when it finishes.
            if (_readStatusAsyncResult != null)
            {
                return;
            }

            try
            {
                ITaggedServiceWriter ws;
                IComplexNodeWriter cw;

                ws =_device.CreateService(2, 20);
                cw = ws.AddComplexTag(129);

                IDataNodeWriter dw = cw.AddDataTag(17, ContentAlignment.Align40);
                dw.Write(_dwSessionId);

                dw = cw.AddDataTag(24, ContentAlignment.Align40);
                // The value written is 65537, that is bit 0 and bit 16 set.
                dw.Write((uint)(1 | (1 << 16)));

                dw = cw.AddDataTag(25, ContentAlignment.Align42);
                dw.Write((short)1);

                _readStatusAsyncResult = _device.BeginExecuteService(ws, ReadStatusCallback, null);
                // When the device finished during the begin call, the callback is run here
                // directly.
                if (_readStatusAsyncResult.CompletedSynchronously)
                {
                    this.ReadStatusCallback(_readStatusAsyncResult);
                }
            }
            catch (Exception ee)
            {
				Debug.WriteLine(ee);
				// Clearing the result after a failure lets the next tick try again.
				_readStatusAsyncResult = null;
            }
        }

        private void ReadStatusCallback(IAsyncResult asyncResult)
        {
            if (_device == null)
            {
                _readStatusAsyncResult = null;
                return;
            }

            // Stale replies are ended and closed to release them, without changing any state.
            if (asyncResult != _readStatusAsyncResult)
            {
                try
                {
                    _device.EndExecuteService(asyncResult).Close();
                }
                catch
                {
                }
                return;
            }

            // Snapshots taken before parsing. The finally block compares against them to decide
            // which change events to raise.
            ApplicationState oldAppState         = _appState;
            OperatingState   oldOpState          = _opState;
            IDataLocation    oldDataLocation     = _dlCurrentPosition;
            IDataLocation    oldInstance         = _dlCurrentInstance;
            int              oldDebugTaskIndex   = _nDebugTaskIndex;
            // 0xFFFF in an area field means the device did not report that location.
            ushort  usNewDataBPArea              = 0xFFFF;
            int     iNewDataBPOffset             = int.MaxValue;
            ushort  usNewStackBPArea             = 0xFFFF;
            
            try
            {
                IServiceReader dataReader = _device.EndExecuteService(asyncResult);

                ushort  usNewDBArea     = 0xFFFF;
                int     iNewDBOffset    = Int32.MaxValue;

                ushort  usTmpInstanceArea   = 0xFFFF;
                int     iTmpInstanceOffset  = Int32.MaxValue;

                // Init
                _dlCurrentPosition            = null;
                _nCurrentHitCount       = -1;
                _appState               = ApplicationState.Unknown;
                _opState                = (OperatingState)0;
                _bCallstackChanged      = false;

                foreach (IServiceTagReader te1 in dataReader)
                {
                    if (te1.TagId == 130)
                    {
                        foreach (IServiceTagReader te in te1)
                        {
                            AppReadStatusTags enumTagID = (AppReadStatusTags)te.TagId;

                            switch (enumTagID)
                            {
                                case AppReadStatusTags.Result:
                                    if (te.ReadUShort() == 0)
                                    {
                                        _appState                = (ApplicationState) te.ReadUInt();
                                        _opState                 = (OperatingState) (int) te.ReadUInt();
                                        _dtLastStatusCallback    = DateTime.Now;
                                    }
                                    break;
                                case AppReadStatusTags.ExecutionPosition:
                                    //Area raw;TagOffset raw
                                    usNewDBArea = te.ReadUShort();
                                    iNewDBOffset = te.ReadInt();
                                    break;
                                case AppReadStatusTags.DataBPPosition:
                                    usNewDataBPArea = te.ReadUShort();
                                    usNewStackBPArea = te.ReadUShort();
                                    iNewDataBPOffset = te.ReadInt();
                                    break;
                                case AppReadStatusTags.BPHitCount:
                                    _nCurrentHitCount = (int) te.ReadUInt();
                                    break;
                                case AppReadStatusTags.BPHitCountEx:
                                    ushort bphit_bpno = te.ReadUShort();
                                    ushort bphit_task_and_user = te.ReadUShort();
                                    uint bphit_count = te.ReadUInt();
                                    int bphit_task_cycle_count = te.ReadInt();
                                    // Bit 0 of the combined field gives the user-task flag and bit
                                    // 1 the rt flag. Both are forwarded with the hit count to the
                                    // breakpoint manager.
                                    bool bphit_task_user_task = ((bphit_task_and_user & 1) == 1);
                                    bool bphit_task_user_rt = ((bphit_task_and_user & 2) == 2);
                                    ((IBPManager4) APEnvironment.BPMgr).UpdateBreakpointHitCount(ApplicationGuid, bphit_bpno, bphit_count, bphit_task_user_task, bphit_task_user_rt, bphit_task_cycle_count);
                                    break;
                                case AppReadStatusTags.InstancePosition:
                                    usTmpInstanceArea = te.ReadUShort();
                                    iTmpInstanceOffset = te.ReadInt();
                                    break;
                                case AppReadStatusTags.DebugTaskIndex:
                                    this._nDebugTaskIndex = te.ReadShort();
                                    break;
                                case AppReadStatusTags.UserNotify:
                                    var ulNotificationId = te.ReadUInt();
                                    var iLine = te.ReadInt();
                                    var iPos = te.ReadInt();
                                    var iLen = te.ReadInt();
                                    string strText = te.ReadString(Encoding.ASCII);
                                    // The text is split on '|'. The first part is the file and the
                                    // second the class name.
                                    var parts = strText.Split(new[] { "|" }, StringSplitOptions.None);
                                    string strFile = parts[0];
                                    string strClassName = parts[1];
                                    APEnvironment.OnlineMgr.SendUserNotification(_device, strFile, ulNotificationId, iLine, iPos, iLen, strClassName);
                                    break;
				 case AppReadStatusTags.LastChangeOfStatus:
				     _uiLastChangeOfAppState = te.ReadUInt();
				     break;
                                default:
                                    // Tags not handled above are still read through, so the reader
                                    // moves past their content.
                                    te.ReadBytes();
                                    break;
                            }
                        }
                    }
                }

                // The position is updated only when an execution position was reported. Without an
                // instance tag, the instance location gets the 0xFFFF and Int32.MaxValue defaults.
                if (usNewDBArea != 0xFFFF)
                {
                    _dlCurrentPosition = new DataLocation(usNewDBArea, iNewDBOffset);
                    _dlCurrentInstance = new DataLocation(usTmpInstanceArea, iTmpInstanceOffset);

                    ICompileContext cc = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(this.ApplicationGuid);
                    ICompiledPOU cpou = null;
                    // Without a compile context this returns early. The finally block still raises
                    // the state events.
                    if (cc == null)
                        return;
                    IBreakpoint bp = null;
                    bool bHasChanged = false;

                    // When emergency stopped, the breakpoint is looked up with
                    // FindBreakpointByCodePosition, and a different offset from the current
                    // breakpoint counts as a change.
                    if (((_opState & OperatingState.EmergencyStopped)) != ((OperatingState)0))
                    {
                        var cc2 = cc as ICompileContext2;
                        if (cc2 != null)
                            bp = cc2.FindBreakpointByCodePosition(usNewDBArea, (uint)iNewDBOffset, true, out cpou);
                        
                        if (bp != null && _bpCurrent != null && bp.Offset != _bpCurrent.Offset)
                        {
                            bHasChanged = true;
                        }
                    }
                    else
                    {
                        bp = cc.GetBreakpointByCodePosition(usNewDBArea, (uint)iNewDBOffset, out cpou);
                    }
                    
                    // Any position change, or following the position while running, forces a call
                    // stack refresh, because the traced location may now be a breakpoint.
                    if (!IDataLocationEquals(oldDataLocation, _dlCurrentPosition) || this.UpdateCurrentPositionInRunState())
                        bHasChanged = true; //traced instruction changed -> update callstack location because there might be a breakpoint instead of a trace position.

                    _bpCurrent = bp;

                    bool bInstanceChanged = !IDataLocationEquals(oldInstance, _dlCurrentInstance);
                    bool bPouChanged = (cpou != _cpouCurrent);
                    // Because && binds tighter than ||, this reads as (breakpoint found in a
                    // different POU) or position changed or instance changed or debug task index
                    // changed.
                    if (bp != null && cpou != _cpouCurrent || bHasChanged || bInstanceChanged || oldDebugTaskIndex != this._nDebugTaskIndex)
                    {
                        _cpouCurrent = cpou;
                        _bpCurrent = bp;
                        _varrefInstance = null;

                        ReadCallStack();
                        // The instance path comes from the top call-stack entry. An empty path is
                        // stored as null, and so is the path when the stack is empty.
                        if (CallStack.Length == 0)
                        {
                            _stInstancePath = null;
                        }
                        else if (bInstanceChanged || bPouChanged)
                        {
                            if (((ICallStackEntry2)CallStack[0]).LocationInformation != null)
                            {
                                var instPath = ((ICallStackEntry2)CallStack[0]).LocationInformation.InstancePath;
                                _stInstancePath = !string.IsNullOrEmpty(instPath) ? instPath : null;
                            }
                            else
                                this._stInstancePath = null;
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                Debug.Write("ReadStatusCallback:" + ex.Message);
                return;
            }
            finally
            {
                // Cleared first so that a status read can start again even if an event handler
                // throws.
                _readStatusAsyncResult = null;

                if (oldAppState != _appState && ApplicationStateChanged != null)
                    ApplicationStateChanged(this, new OnlineEventArgs(this.ApplicationGuid));

                if (oldOpState != _opState && OperatingStateChanged != null)
                    OperatingStateChanged(this, new OnlineEventArgs(this.ApplicationGuid));
                 
                // Raised when the location or the call stack changed, and suppressed while running
                // unless run-state position tracking is enabled.
                if (!IDataLocationEquals(oldDataLocation, _dlCurrentPosition) || _bCallstackChanged)
                {
                    if (CurrentPositionChanged != null)
                    { 
                        //this event shall only be fired if CP really has changed (->fix cr-003287)
                        if (this._appState != ApplicationState.Running || this._bDoUpdateCurrentPositionAtRunState == true)
                        {
                            // When a data breakpoint was reported, its location is passed in
                            // BreakpointEventArgs. Any message a handler sets is then shown as
                            // information.
                            if (usNewDataBPArea != 0xFFFF)
                            {
                                var bpe = new BreakpointEventArgs(ApplicationGuid, usNewDataBPArea, iNewDataBPOffset, usNewStackBPArea);
                                CurrentPositionChanged(this, bpe);
                                if (!string.IsNullOrEmpty(bpe.Message))
                                {
                                    APEnvironment.MessageService.Information(bpe.Message, "BreakpointMessage");
                                }
                            }
                            else
                            {
                                CurrentPositionChanged(this, new OnlineEventArgs(this.ApplicationGuid));
                            }
                        }	
                    }
                }

                // The deferred start runs once the state reads Stopped. The flag is cleared only
                // after Start succeeds, so a failed start is retried on the next status update.
                if (_triggerStartOnNextStatusUpdate)
                {
                    if (_appState == ApplicationState.Stopped)
                    {
                        try
                        {
                            this.Start();
                            _triggerStartOnNextStatusUpdate = false;
                        }
                        catch (Exception exUnlock)
                        {
                            Debug.Write("Automatic start failed: " + exUnlock.Message);
                        }
                    }
                }
            }
        }

        #endregion // Read Data
    }
}

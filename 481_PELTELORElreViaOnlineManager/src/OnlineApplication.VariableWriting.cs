using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineApplication : IOnlineApplication24, IOnlineInstrumentationProvider, IDebuggableOnlineApplication2, IDisposable, ISupportRecycledDataTags
    {
        /// <summary>
        /// Builds a second write target that points at the retained backing copy of a variable, so
        /// a write also reaches its retained store. The variable, or the left side of a member
        /// access, must carry a "retain_implicit_variable" attribute naming an entry of
        /// signImplicitRetain. The new address takes its area and base offset from that entry, and
        /// its bit offset and size from the original expression. Any unresolved step or any
        /// exception returns null, and the caller then writes only the original expression.
        /// </summary>
        private ImplicitMonitoringExpression LookForImplicitRetainVariables(ISignature signImplicitRetain, IMonitoringExpression exprToWrite, ICompileContext comcon, IScope scope)
        {
            try
            {
                // Both the language-model lookup below and the name of the implicit reference use
                // this device-prefixed application name.
                var applicationName = GetDevicePrefixedApplicationName(ApplicationGuid);
                IVariable varRetentionStore = null;
                ICompoAccessExpression compoexpr = null;

                // Check if we are inside an organization
                if (exprToWrite.VarRef.WatchExpression is ICompoAccessExpression)
                {
                    compoexpr = exprToWrite.VarRef.WatchExpression as ICompoAccessExpression;
                    // For a member access such as X.Y, the retain attribute sits on the container
                    // X, so only the left part is looked up; the member Y is resolved later
                    // against X's type.
                    varRetentionStore = APEnvironment.LanguageModelMgr.GetVariable(applicationName + "." + compoexpr.Left, true);
                }
                else
                {
                    // A plain variable reference is looked up by its whole watch expression text,
                    // qualified with the application name.
                    varRetentionStore = APEnvironment.LanguageModelMgr.GetVariable(applicationName + "." + exprToWrite.VarRef.WatchExpression, true);
                }

                var varAddressInfo = varRetentionStore as IVariable;
                // Variables without the attribute have no implicit retained copy, so the method
                // falls through to return null.
                if (varAddressInfo != null && varAddressInfo.HasAttribute("retain_implicit_variable"))
                {
                    var imiplicitRetainVariableName = varAddressInfo.GetAttributeValue("retain_implicit_variable");
                    // The first entry whose OrgName equals the attribute value is used and the
                    // method returns from inside the loop; later entries with the same name are
                    // never reached.
                    foreach (var varBackup in signImplicitRetain.All)
                    {
                        // Implicit variable name is found
                        if (varBackup.OrgName == imiplicitRetainVariableName)
                        {
                            // This is the base location of the retained backing variable; the
                            // offset of the written member or variable is added to it below.
                            var retVariableLocation = varBackup.DataLocation;
                            ImplicitAddressInfo addressInfo = null;

                            if (compoexpr != null)
                            {
                                var scope3 = scope as IScope3;
                                if (scope3 != null)
                                {
                                    var retVariable = varAddressInfo.CompiledType as IUserdefType2;
                                    if (retVariable != null)
                                    {
                                        // The member's offset is read from the signature of the
                                        // container's user-defined type. Zero or several matching
                                        // signatures leave addressInfo null.
                                        var sigs = scope3.FindSignature(retVariable.NameExpression);
                                        if (sigs != null && sigs.Length == 1)
                                        {
                                            // Find the member variable in the retained store
                                            var memberVarSig = sigs[0][compoexpr.Right.ToString()];
                                            if (memberVarSig != null)
                                            {
                                                // Only a scalar member with a relative location can
                                                // be mapped as the container base plus a member
                                                // offset. A nested user-defined member, a missing
                                                // location or an absolute location gives null, so no
                                                // implicit write is added.
                                                if (memberVarSig.CompiledType is IUserdefType || memberVarSig.DataLocation == null || !memberVarSig.DataLocation.IsRelativ)
                                                    return null;
                                                // Example: if the retained store starts at offset
                                                // 100 and the member's relative offset is 8, the
                                                // implicit address is offset 108 in the store's
                                                // area. The bit offset and size come from the
                                                // original reference, so this cast assumes that
                                                // reference has an absolute address.
                                                addressInfo = new ImplicitAddressInfo(retVariableLocation.Area, retVariableLocation.Offset + memberVarSig.DataLocation.Offset, ((IAbsoluteAddressInfo)exprToWrite.VarRef.AddressInfo).BitOffset, exprToWrite.VarRef.AddressInfo.Size);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a member access, the variable's own compiled address
                                // supplies the bit offset, and the store's offset is used
                                // unchanged.
                                var compiledAddress = exprToWrite.VarRef.AddressInfo as IAbsoluteAddressInfo;
                                if (compiledAddress != null)
                                {
                                    // Organization does not have an offset, just use the variable offset and address information data directly
                                    addressInfo = new ImplicitAddressInfo(retVariableLocation.Area, retVariableLocation.Offset, compiledAddress.BitOffset, exprToWrite.VarRef.AddressInfo.Size);
                                }
                                else
                                {
                                    // A non-absolute compiled address cannot be mapped onto the
                                    // retained store.
                                    return null;
                                }
                            }
                            // The implicit expression carries the same prepared value and raw
                            // value as the original, so both targets receive identical data. Its
                            // name is built by joining the application name, the signature's
                            // OrgName, a dot and the retained variable name.
                            return new ImplicitMonitoringExpression(
                                new ImplicitVarRef(ApplicationGuid, applicationName + signImplicitRetain.OrgName + "." + imiplicitRetainVariableName, addressInfo))
                            {
                                PreparedValue = exprToWrite.PreparedValue,
                                PreparedRawValue = exprToWrite.PreparedRawValue
                            };
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Sends one write service holding every variable that has a prepared value. The order of
        /// steps is: check state, build the service header, collect the expressions, close the
        /// expression list, then execute it and raise events. A device-side failure is thrown and
        /// leaves the prepared values in place.
        /// </summary>
        public void WriteVariables(IOnlineVarRef[] variables)
        {
            // The disposed check comes first, so a disposed instance throws
            // ObjectDisposedException even when it is also logged out.
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            LList<IMonitoringExpression> varsToWrite = new LList<IMonitoringExpression>();
            bool bDoWriteFlows = false;

            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
            Guid propgid, seghid;
            // Only the segment id is used below, as part of the application header of the service.
            APEnvironment.LanguageModelMgr.GetDownloadIds(ApplicationGuid, out propgid, out seghid);

            IMonitoringServiceWriter ms = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
            ms.CreateService(EMonitoringServiceCmd.EWrite);
            ms.WriteAppHeader((int)ApplicationSessionId, seghid);
            // Expressions may be added only between BeginExpressions and EndExpressions.
            ms.BeginExpressions();

            var exprs = APEnvironment.OnlineMgr.GetMonitoringExpressions(variables);
            Debug.Assert(exprs != null);

            // This scope stays null when the compile context lacks the retain definitions
            // signature, and implicit retained writes are skipped in that case.
            IScope scpIMPLICIT_RETAIN_GLOBALS = null;
            ISignature signImplicitRetain = null;
            var comcon = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid);
            if (comcon != null)
            {
                signImplicitRetain = comcon.GetSignature("__var__retain__definitions");
                if (signImplicitRetain != null)
                    scpIMPLICIT_RETAIN_GLOBALS = comcon.CreateGlobalIScope();
            }
            try
            {
                // bDoWriteFlows is passed in as false and returned set when any flow reference
                // carries a prepared value.
                bDoWriteFlows = WriteVariables_AssembleVariables(varsToWrite, bDoWriteFlows, ms, exprs, scpIMPLICIT_RETAIN_GLOBALS, signImplicitRetain, comcon);
                // The expression list must be closed before the service is executed in the setup
                // step.
                ms.EndExpressions();
                WriteVariables_SetupService(varsToWrite, bDoWriteFlows, ms);
            }
            catch (Exception ex)
            {
                // A full service buffer raises a ListChanged event before the exception is
                // rethrown. Every other exception is rethrown without an event.
                if (ex is EndOfBufferException && OnWritingVariables != null)
                    OnWritingVariables(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.ListChanged, null));

                throw;
            }
        }

        /// <summary>
        /// Sorts prepared expressions into two groups. Flow references only set the returned flag.
        /// All others are added to the service through WriteVariables_AddWriteExpressions.
        /// </summary>
        private bool WriteVariables_AssembleVariables(LList<IMonitoringExpression> varsToWrite, bool bDoWriteFlows, IMonitoringServiceWriter ms, IMonitoringExpression[] variables, IScope scope, ISignature signImplicitRetain, ICompileContext comcon)
        {
            foreach (IMonitoringExpression var in variables)
            {
                // Expressions without a prepared value have nothing to write.
                if (var.PreparedValue == null)
                    continue;

                // Forced variables are left out; a write would not take effect against an active
                // force.
                if (var.Forced)
                    continue;

                if (var.VarRef is IFlowVarRef)
                {
                    // Flow values are not put into the service. WriteVariables_SetupService
                    // defines them later through DefineFlowValues.
                    bDoWriteFlows = true;
                }
                else
                {
                    WriteVariables_AddWriteExpressions(varsToWrite, ms, scope, signImplicitRetain, comcon, var);
                }
            }

            return bDoWriteFlows;
        }

        /// <summary>
        /// Adds the implicit retained copy first, when one exists, and then the original
        /// expression. The original is always attempted, whether or not the implicit one succeeded,
        /// and each accepted expression is appended to varsToWrite.
        /// </summary>
        private void WriteVariables_AddWriteExpressions(LList<IMonitoringExpression> varsToWrite, IMonitoringServiceWriter ms, IScope scope, ISignature signImplicitRetain, ICompileContext comcon, IMonitoringExpression var)
        {
            string errmsg = null;
            if (signImplicitRetain != null)
            {
                // Search for location register variable and address
                var implicitExpr = LookForImplicitRetainVariables(signImplicitRetain, var, comcon, scope);

                // A rejected implicit expression is only logged; it never stops the write of the
                // original variable.
                if (implicitExpr != null && ms.AddWriteExpression(implicitExpr, out errmsg))
                {
                    varsToWrite.Add(implicitExpr);
                }
                else if (!string.IsNullOrEmpty(errmsg))
                {
                    // The writer's error text is printed to debug output for diagnosis; the
                    // expression is not added.
                    System.Diagnostics.Debug.WriteLine(errmsg);
                }
            }

            // errmsg is reused here, so only the message from this call is logged below.
            if (ms.AddWriteExpression(var, out errmsg))
            {
                varsToWrite.Add(var);
            }
            else if (!string.IsNullOrEmpty(errmsg))
            {
                System.Diagnostics.Debug.WriteLine(errmsg);
            }
        }

        /// <summary>
        /// Executes the service only when at least one expression was accepted. Flow values are
        /// then defined, and a single Value event is raised if anything was written.
        /// </summary>
        private void WriteVariables_SetupService(LList<IMonitoringExpression> varsToWrite, bool bDoWriteFlows, IMonitoringServiceWriter ms)
        {
            if (varsToWrite.Count > 0)
            {
                // If this call throws, the flow definition and the event below are skipped.
                WriteVariables_ExecuteService(varsToWrite, ms);
            }

            if (bDoWriteFlows)
            {
                DefineFlowValues();

                // This flag records that flow values were defined by this write.
                _bFlowValuesDefined = true;
            }

            // An empty request with no flows raises no event.
            if (varsToWrite.Count > 0 || bDoWriteFlows)
            {
                OnWritingVariables?.Invoke(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.Value, null));
            }
        }

        /// <summary>
        /// Gives BeforeWriteVariables subscribers a chance to cancel, then executes the prepared
        /// service and checks the device reply.
        /// </summary>
        private void WriteVariables_ExecuteService(LList<IMonitoringExpression> varsToWrite, IMonitoringServiceWriter ms)
        {
            bool bCancel = false;
            // The arguments carry a copy of the accepted expressions, so handlers can inspect what
            // is about to be written.
            OnlineCancelEventArgs2 cancelArgs = new OnlineCancelEventArgs2(_onlapplobjectguid, varsToWrite.ToArray());

            if (BeforeWriteVariables != null)
            {
                BeforeWriteVariables(this, cancelArgs);
                // A handler cancels by setting Exception on the arguments. Cancellation returns
                // silently, and the prepared values stay set.
                if (cancelArgs.Exception != null)
                    bCancel = true;
            }

            if (bCancel == false)
            {
                IServiceReader sr = _device.ExecuteService(ms.GetServiceWriter());
                MonitoringErrorCode eRes = ms.CheckForceWriteReply(sr);
                // Any non-zero reply code is turned into an exception. When that happens the
                // prepared values below are not cleared.
                if ((uint)eRes != 0)
                    OnlineUtility.ThrowResultException((ERROR)eRes);

                // Clearing the prepared values after success stops a later call from writing the
                // same values again.
                foreach (IMonitoringExpression var in varsToWrite)
                    var.PreparedValue = null;
            }
        }

        /// <summary>
        /// Builds and sends a force service for every expression with a prepared value. Unlike
        /// writing, already forced expressions are included, so a prepared unforce value can reach
        /// them.
        /// </summary>
        public void ForceVariables(IOnlineVarRef[] variables)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            var varsToForce = new LList<IMonitoringExpression>();

            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            Guid propgid, hashseg;

            // Only the segment id is used, in the application header.
            APEnvironment.LanguageModelMgr.GetDownloadIds(ApplicationGuid, out propgid, out hashseg);

            IMonitoringServiceWriter ms = MonH.CreateMonitoringServiceWriter(this.OnlineDevice);
            ms.CreateService(EMonitoringServiceCmd.EForce);
            ms.WriteAppHeader((int)ApplicationSessionId, hashseg);
            ms.BeginExpressions();

            var exprs = APEnvironment.OnlineMgr.GetMonitoringExpressions(variables);
            Debug.Assert(variables != null);
            foreach (IMonitoringExpression var in exprs)
            {
                if (var.PreparedValue != null)
                {
                    string errmsg;
                    // Adding a variable to the activation service can fail (e.g. variable does not exist), use the error message for diagnosis
                    if (ms.AddForceExpression(var, out errmsg))
                    {
                        varsToForce.Add(var);
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(errmsg);
                    }
                }
            }
            // The list is closed even when it is empty; the execute step then sends nothing.
            ms.EndExpressions();

            ForceVariables_ExecuteService(varsToForce, ms);
        }

        /// <summary>
        /// Sends the force service when at least one expression was accepted and marks each
        /// expression's resulting Forced state. A subscriber can cancel through
        /// BeforeForceVariables.
        /// </summary>
        private void ForceVariables_ExecuteService(LList<IMonitoringExpression> varsToForce, IMonitoringServiceWriter ms)
        {
            if (varsToForce.Count > 0)
            {
                MonitoringErrorCode eRes;

                // Auf Callback reagieren
                bool bCancel = false;
                OnlineCancelEventArgs2 cancelArgs = new OnlineCancelEventArgs2(_onlapplobjectguid, varsToForce.ToArray());

                if (BeforeForceVariables != null)
                {
                    BeforeForceVariables(this, cancelArgs);

                    if (cancelArgs.Exception != null)
                        bCancel = true;
                }

                // A cancelled force returns silently, and the prepared values are kept.
                if (bCancel)
                    return;

                IServiceReader sr = _device.ExecuteService(ms.GetServiceWriter());
                eRes = ms.CheckForceWriteReply(sr);

                // A read-only application throws before any expression is updated, so Forced flags
                // and prepared values stay unchanged.
                if (eRes == MonitoringErrorCode.AppReadOnly)
                {
                    throw new OnlineManagerException(Strings.Error_ApplicationInReadOnlyMode);
                }

                foreach (IMonitoringExpression var in varsToForce)
                {
                    // just forced variables are marked as "Forced"
                    var.Forced = ((uint)eRes == 0) && ((var.PreparedValue != PreparedValues.Unforce) && (var.PreparedValue != PreparedValues.UnforceAndRestore));
                    // The prepared value is cleared on success and on any failure other than
                    // read-only.
                    var.PreparedValue = null;
                }

                // The Force event is raised before a failure is thrown, so listeners see the
                // cleared state.
                OnForcingVariables?.Invoke(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.Force, null));

                if ((uint)eRes != 0)
                {
                    // Every non-zero code except read-only is reported with the no-memory message.
                    throw new OnlineManagerException(Strings.ErrorForceFailed_NoMemory);
                }
            }
        }

        /// <summary>
        /// Asks the device to start the application in this session, checks the reply tags for an
        /// error code, then resets the current position and reads the status again.
        /// </summary>
        public void Start()
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            ITaggedServiceWriter sw = _device.CreateService(SYSTEMSERVICEGROUP, (int)eSysServICmd.START);
            // The session id is written as the channel id tag inside the invoke-id complex tag.
            sw.AddComplexTag((uint)SystemServTag.EInvokeId)
                .AddDataTag((uint)SDSysICmdTag.EChannelId, ContentAlignment.Align40)
                .Write(_dwSessionId);

            IServiceReader sr = null;
            try
            {
                // A transport failure here is only written to debug output; sr stays null and the
                // method still resets the position and reads the status.
                sr = _device.ExecuteService(sw);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Starting the application failed: " + ex.Message);
            }
            if (sr != null)
            {
                foreach (IServiceTagReader tr in sr)
                {
                    // Fallback for outdated device code returning a faulty CommonReplyTag
                    if (tr.TagId == (uint)CommonReplyTags.Reply || tr.TagId == (uint)ServiceReplyTags.CommonReply)
                    {
                        ERROR eErrorcode = (ERROR)tr.ReadUShort();
                        // Reply tag ids other than these two are ignored.
                        if (eErrorcode != 0)
                        {
                            // The first non-zero result code found throws, and the position reset
                            // and status read below are skipped.
                            OnlineUtility.ThrowResultException(eErrorcode);
                        }
                    }
                }                

            }

            // After a start, the application is no longer halted at a known position, so it is
            // cleared and listeners are told.
            _dlCurrentPosition = null;
            if (CurrentPositionChanged != null)
                CurrentPositionChanged(this, new OnlineEventArgs(ApplicationGuid));

            ReadStatus();
        }

        /// <summary>
        /// Converts a breakpoint offset relative to the compiled POU into an absolute location.
        /// Example: code at offset 0x400 plus breakpoint offset 0x20 gives location 0x420 in the
        /// code's area.
        /// </summary>
        public void ClearPermanentBreakpoint(ICompiledPOU cpou, IBreakpoint breakpoint)
        {
            var area = cpou.CompiledCode.Location.Area;
            var offset = cpou.CompiledCode.Location.Offset + breakpoint.Offset;
            var datloc = new DataLocation(area, offset);
            ClearPermanentBreakpoint(datloc);
        }

        /// <summary>
        /// Resolves the variable name to an absolute address and clears the data breakpoint there.
        /// A name that does not resolve, or a non-absolute address, does nothing.
        /// </summary>
        public void ClearDataBreakpoint(string stData, int nLength)
        {
            var varref = APEnvironment.LanguageModelMgr.GetVarReference(ApplicationGuid, stData);
            if (varref?.AddressInfo is IAbsoluteAddressInfo)
            {
                var addrinfo = (IAbsoluteAddressInfo)(varref).AddressInfo;
                int nArea = addrinfo.Area;
                int nOffset = addrinfo.Offset;
                ClearDataBreakpoint(nArea, nOffset, nLength);
            }
        }
        /// <summary>
        /// The payload is the area and the length as 16-bit values followed by a 32-bit offset. The
        /// device reply is not inspected.
        /// </summary>
        public void ClearDataBreakpoint(int iArea, int iOffset, int nLength)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            ITaggedServiceWriter sw = _device.CreateService(SYSTEMSERVICEGROUP, (int)eSysServICmd.CLEAR_BP);

            IComplexNodeWriter aw = sw.AddComplexTag((uint)SystemServTag.EInvokeId);

            aw.AddDataTag((uint)SDSysICmdTag.EChannelId, ContentAlignment.Align40).Write(_dwSessionId);
            IDataNodeWriter dw = aw.AddDataTag((uint)BreakpointServTag.EBp, ContentAlignment.Align40);
            dw.Write((ushort)iArea);
            dw.Write((ushort)nLength);
            dw.Write((int)iOffset);

            _device.ExecuteService(sw);
        }

        /// <summary>
        /// Sends a clear request for the breakpoint at the given absolute location.
        /// </summary>
        public void ClearPermanentBreakpoint(IDataLocation datloc)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            ITaggedServiceWriter sw = _device.CreateService(SYSTEMSERVICEGROUP, (int)eSysServICmd.CLEAR_BP);

            IComplexNodeWriter aw = sw.AddComplexTag((uint)SystemServTag.EInvokeId);

            aw.AddDataTag((uint)SDSysICmdTag.EChannelId, ContentAlignment.Align40).Write(_dwSessionId);
            IDataNodeWriter dw = aw.AddDataTag((uint)SBpTag.EBp, ContentAlignment.Align42);
            ushort area = datloc.Area;
            int offset = datloc.Offset;
            // The area (16-bit) is written before the 32-bit offset.
            dw.Write(area);
            dw.Write(offset);

            IServiceReader sr = _device.ExecuteService(sw);
            foreach (IServiceTagReader tr in sr)
            {
                if (tr.TagId == (uint)ServiceReplyTags.CommonReply) 
                {
                    ERROR eErrorcode = (ERROR)tr.ReadUShort();
                    // Only AppBPBreakpointNotDeleted throws; any other result code in the reply is
                    // ignored.
                    if (eErrorcode == ERROR.AppBPBreakpointNotDeleted)
                    {
                        OnlineUtility.ThrowResultException(eErrorcode);
                    }
                }
            }
        }

        public void ClearExecutionpoint(ICompiledPOU cpou, IBreakpoint breakpoint)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            // The absolute location is computed as in the POU-based ClearPermanentBreakpoint.
            var area = cpou.CompiledCode.Location.Area;
            var offset = cpou.CompiledCode.Location.Offset + breakpoint.Offset;

            ITaggedServiceWriter sw = _device.CreateService(SYSTEMSERVICEGROUP, (int)eSysServICmd.CLEAR_BP);

            IComplexNodeWriter aw = sw.AddComplexTag((uint)SystemServTag.EInvokeId);

            aw.AddDataTag((uint)SDSysICmdTag.EChannelId, ContentAlignment.Align40).Write(_dwSessionId);
            IDataNodeWriter dw = aw.AddDataTag((uint)SBpTag.EBp, ContentAlignment.Align42);
            dw.Write(area);
            dw.Write(offset);

            // This tag is added with no data written to it.
            aw.AddDataTag((uint)SDSysICmdTag.EActionIdCRC, ContentAlignment.Align40);
            // The current CRC over the application's execution points is sent along with the clear
            // request.
            var crc = APEnvironment.BPMgr.GetExecutionpointsCRC(ApplicationGuid);
            aw.AddDataTag((uint)BreakpointServTag.ECRC, ContentAlignment.Align40).Write(crc);
            // The reply is not inspected.
            _device.ExecuteService(sw);
        }

        /// <summary>
        /// Moves the next statement to the breakpoint's absolute code position. An extra register
        /// payload is added when the conditions checked below are all met, and the reply is passed
        /// to HandleServiceReply.
        /// </summary>
        public void SetNextStatement(IBreakpoint breakpoint, ICompiledPOU compiledPOU)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsLoggedIn)
                throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

            ITaggedServiceWriter sw = _device.CreateService(SYSTEMSERVICEGROUP, (int)eSysServICmd.SET_NEXT_STMT);

            IComplexNodeWriter aw = sw.AddComplexTag((uint)SystemServTag.EInvokeId);

            aw.AddDataTag((uint)SDSysICmdTag.EChannelId, ContentAlignment.Align40).Write(_dwSessionId);
            IDataNodeWriter dw = aw.AddDataTag((uint)SBpTag.EBp, ContentAlignment.Align42);

            ushort area = compiledPOU.CompiledCode.Location.Area;
            // The offset is sent unsigned; for example, code at 0x400 with breakpoint offset 0x20
            // gives 0x420.
            uint offset = (uint)(compiledPOU.CompiledCode.Location.Offset + breakpoint.Offset);
            dw.Write(area);
            dw.Write(offset);
            var comcon = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid);
            var bpcrec = breakpoint as IBreakpoint2;
            // The register payload applies only to IBreakpoint2 breakpoints with a non-negative
            // register area.
            if (bpcrec != null && bpcrec.AreaGPRegister >= 0)
            {
                var cg = comcon.Codegenerator as ICodegenerator10;
                if (cg != null && cg.FloatingGPRegister >= 0 && GetRuntimeVersion() >= new Version(3, 5, 12, 0))
                {
                    var gdtw = aw.AddDataTag((uint)SetNextStatementTag.EIsolExec, ContentAlignment.Align40);
                    ushort areaLocationRegister = (ushort)cg.FloatingGPRegister;
                    ushort area2 = (ushort)bpcrec.AreaGPRegister;
                    uint offset2 = (uint)bpcrec.OffsetGPRegister;

                    // The order is fixed: floating register area, then breakpoint register area,
                    // then breakpoint register offset.
                    gdtw.Write(areaLocationRegister);
                    gdtw.Write(area2);
                    gdtw.Write(offset2);
                }
            }

            HandleServiceReply(_device.ExecuteService(sw));
        }

        /// <summary>
        /// Sets an unconditional breakpoint that is not an execution point and has no code to
        /// execute and no log format.
        /// </summary>
        public void SetPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false,
                false, null, string.Empty, string.Empty, false, -1, -1, -1);
        }

        /// <summary>
        /// Imposes an IEC-Expression-based condition to a Breakpoint.
        /// </summary>
        public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint,
            string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount,
            string stCondition)
        {
            // Passes empty code and log strings and marks the breakpoint as not an execution
            // point.
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Old implementation with strings
            SetConditionalBreakpoint(compiledPOU, breakpoint, stInstancePath,
                tasks, hitCountCondition, nHitCount, false, stCondition, String.Empty, String.Empty);
        }

        /// <summary>
        /// Imposes an IEC-Expression-based condition to a Breakpoint.
        /// </summary>
        public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint,
            string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount,
            bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Old implementation with strings
            IExpression condition = null;
            // A null or empty condition leaves condition null, so the breakpoint is set
            // unconditionally.
            if (!String.IsNullOrEmpty(stCondition))
            {
                ILanguageModelBuilder4 lmb =
                    APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
                IScope scope = (APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid) as
                    ICompileContext20).CreateOnlineExpressionScope(compiledPOU.SignatureId);
                IExpressionTypifier6 typifier =
                    APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, scope, 
                        true, true) as IExpressionTypifier6;

                condition = lmb.ParseExpression(stCondition, true);
                IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> messages;
                typifier.TypifyAndCheckExpression(condition, out messages);
                // The first message reported by the typifier throws with its text, so no
                // breakpoint is set; an expression without messages passes.
                foreach (var message in messages)
                {
                    throw new OnlineManagerException(ExecutionpointStrings.BPCond_VarUnknown + System.Environment.NewLine + message.Text);
                }
            }
            // Apart from the parsed condition, this call is the same as the overload that takes an
            // expression.
            SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false,
                bExecutionpoint, condition, stCodeToExecute, stLogMessageFormat, false, -1, -1, -1);
        }

        /// <summary>
        /// Imposes an IEC-Expression-based condition to a Breakpoint.
        /// </summary>
        public void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint,
            string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount,
            bool bExecutionpoint, IExpression condition, string stCodeToExecute, string stLogMessageFormat)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // The condition is passed on as given, without being typed or checked here.
            SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, hitCountCondition, nHitCount, false,
                bExecutionpoint, condition, stCodeToExecute, stLogMessageFormat, false, -1, -1, -1);
        }
    }
}

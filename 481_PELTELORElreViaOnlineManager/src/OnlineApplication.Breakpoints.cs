/*
 * Builds tagged service requests for an application running on a connected device, sends them and
 * checks the replies. The requests cover code and data breakpoints, stop, single cycle, reset and
 * release of forced values. The breakpoint requests carry hit-count, instance and task filters,
 * plus conditions and executionpoint code compiled to byte code. Each request writes complex tag
 * 129 holding a session id, runs `_device.ExecuteService` and scans the reply tags for an error
 * code that is turned into an exception. Both public breakpoint entry points funnel into one
 * private `SetBreakpoint`, which appends optional sub-tags in a fixed order. Monitoring and flow
 * expressions are handed to two helper objects, whose force lists `Reset` clears.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.OnlineManager
{
  /// <summary>
  /// Online access to an application on a connected device.
  /// </summary>
  public partial class OnlineApplication : IOnlineApplication24, ISupportRecycledDataTags
  {
    /// <summary>
    /// Of these events, only BeforeApplicationReset, AfterApplicationReset and OnForcingVariables
    /// are raised in this part, and each is null-checked before it is invoked.
    /// </summary>
    public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;
    public event AfterApplicationLoginEventHandler AfterApplicationLogin;
    public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;
    public event AfterApplicationLogoutEventHandler AfterApplicationLogout;
    public event ApplicationStateChangedEventHandler ApplicationStateChanged;
    public event OperatingStateChangedEventHandler OperatingStateChanged;
    public event CurrentPositionChangedEventHandler CurrentPositionChanged;
    public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;
    public event DuringApplicationDownloadEventHandler DuringApplicationDownload;
    public event AfterApplicationDownloadEventHandler AfterApplicationDownload;
    public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;
    public event OnForcingVariablesEventHandler OnForcingVariables;
    public event OnWritingVariablesEventHandler OnWritingVariables;
    public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;
    public event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;
    public event AfterApplicationResetEventHandler AfterApplicationReset;
    public event BeforeMonitoringCycleStartingEventHandler BeforeMonitoringCycleStarting;
    public event AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished;
    public event BeforeApplicationResetEventHandler BeforeApplicationReset;

    /// <summary>
    /// Resolves the variable name within this application to an absolute area and offset. If there
    /// is no reference or the address is not absolute, both stay -1 and are still forwarded to the
    /// integer overload.
    /// </summary>
    public void SetDataBreakpoint(string stData, int nLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      int iArea = -1;
      int iOffset = -1;
      IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(ApplicationGuid, stData);
      if (varRef?.AddressInfo is IAbsoluteAddressInfo)
      {
        IAbsoluteAddressInfo addressInfo = (IAbsoluteAddressInfo)varRef.AddressInfo;
        iArea = addressInfo.Area;
        iOffset = addressInfo.Offset;
      }
      SetDataBreakpoint(iArea, iOffset, nLength, tasks, hitCountCondition, nHitCount, bExecutionpoint, stCondition, stCodeToExecute, stLogMessageFormat);
    }

    /// <summary>
    /// A non-empty condition is parsed and typified in global scope, with signature -1, so that a
    /// bad condition is rejected before any request is built. The parsed expression is then passed
    /// on and compiled to byte code later, in SetBreakpoint.
    /// </summary>
    public void SetDataBreakpoint(int iArea, int iOffset, int nLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      IExpression condition = null;
      if (!string.IsNullOrEmpty(stCondition))
      {
        ILanguageModelBuilder4 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
        IExpressionTypifier6 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, -1, true, true) as IExpressionTypifier6;
        condition = builder.ParseExpression(stCondition, true);
        IEnumerable<IMessage> messages;
        typifier.TypifyAndCheckExpression(condition, out messages);
        // The loop throws on the first message of any kind, so any diagnostic at all rejects the
        // condition.
        foreach (IMessage message in messages)
          throw new OnlineManagerException(ExecutionpointStrings.BPCond_VarUnknown + System.Environment.NewLine + message.Text);
      }
      // Passing a null POU and breakpoint works on the data path: the instance path is empty, and
      // both the condition branch and the execution-code branch switch to global scope when
      // bDataBreakpoint is set.
      SetBreakpoint(null, null, string.Empty, tasks, hitCountCondition, nHitCount, false, bExecutionpoint, condition, stCodeToExecute, stLogMessageFormat, true, iArea, iOffset, nLength);
    }

    public void SetTemporaryBreakpoint(ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      // Temporary breakpoints have no hit condition, condition or executionpoint code. Tag 19 is
      // still written if tasks are given, or if the instance path is not empty.
      SetBreakpoint(compiledPOU, breakpoint, stInstancePath, tasks, HitCountCondition.Always, 0, true, false, null, string.Empty, string.Empty, false, -1, -1, -1);
    }

    /// <summary>
    /// Tags are appended in this order: 17 session, then 18 (code location) or 26 (data location),
    /// then 19 (filters), 21 (condition), 23 and 25 (executionpoint marker and CRC), and 22 (code).
    /// Any exception thrown before ExecuteService means nothing is sent to the device.
    /// </summary>
    private void SetBreakpoint(ICompiledPOU cpou, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] stTasks, HitCountCondition hitCountCondition, int nHitCount, bool bTemporary, bool bExecutionpoint, IExpression condition, string stCodeToExecute, string stLogMessageFormat, bool bDataBreakpoint, int iDataBpArea, int iDataBpOffset, int iDataBpLen)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);
      if (!IsLoggedIn)
        throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

      ITaggedServiceWriter writer = _device.CreateService(2L, 19);
      IComplexNodeWriter requestNode = writer.AddComplexTag(129);
      requestNode.AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);

      if (!bDataBreakpoint)
      {
        IDataNodeWriter bpNode = requestNode.AddDataTag(18, ContentAlignment.Align40);
        // Offsets are made absolute: with a POU code offset of 0x1000 and a breakpoint offset of
        // 0x24, the device receives 0x1024. Each assembly successor is converted the same way.
        ushort usArea = cpou.CompiledCode.Location.Area;
        uint uiOffset = (uint)(cpou.CompiledCode.Location.Offset + breakpoint.Offset);
        // The payload is area, successor count, temporary flag, breakpoint offset and then one
        // offset per successor. The count is truncated to 16 bits.
        ushort usSuccessorCount = (ushort)breakpoint.AssemblySuccessors.Length;
        bpNode.Write(usArea);
        bpNode.Write(usSuccessorCount);
        if (bTemporary)
          bpNode.Write(1);
        else
          bpNode.Write(0);
        bpNode.Write(uiOffset);
        foreach (int nSuccessor in breakpoint.AssemblySuccessors)
        {
          uiOffset = (uint)(cpou.CompiledCode.Location.Offset + nSuccessor);
          bpNode.Write(uiOffset);
        }
      }
      else
      {
        IDataNodeWriter dataBpNode = requestNode.AddDataTag(26, ContentAlignment.Align40);
        // An unresolved area of -1 becomes 65535 after the ushort cast, and the length is
        // truncated to 16 bits. The offset is written as a signed int, unlike the uint used on the
        // code path.
        ushort usArea = (ushort)iDataBpArea;
        int iOffset = iDataBpOffset;
        ushort usLength = (ushort)iDataBpLen;
        dataBpNode.Write(usArea);
        dataBpNode.Write(usLength);
        dataBpNode.Write(iOffset);
      }

      // Tag 19 is written only when at least one filter is present. A breakpoint with no instance,
      // tasks or condition and an Always hit condition is sent without it.
      if (!string.IsNullOrEmpty(stInstancePath) || hitCountCondition != HitCountCondition.Always || (stTasks != null && stTasks.Length != 0) || condition != null)
      {
        // Any exception while resolving the instance or tasks, or while writing tag 19, is
        // swallowed, and the request is still sent.
        try
        {
          // These defaults go out unchanged when the instance path does not resolve. The mask
          // stays 0 when no task name matches.
          ushort usInstanceArea = 65535;
          int iInstanceOffset = -1;
          int iInstancePointerOffset = -1;
          uint uiTaskMask = 0u;

          if (!string.IsNullOrEmpty(stInstancePath))
          {
            // The instance fields are filled only if the path resolves to an absolute address and
            // the POU's signature has an __INSTANCEPOINTER variable. This branch dereferences
            // cpou.
            IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(stInstancePath);
            if (varRef != null && varRef.AddressInfo is IAbsoluteAddressInfo)
            {
              IAbsoluteAddressInfo addressInfo = varRef.AddressInfo as IAbsoluteAddressInfo;
              ICompileContext context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid);
              ISignature signature = null;
              IVariable instancePointer = null;
              if (context != null)
                signature = context.GetSignatureById(cpou.SignatureId);
              if (signature != null)
                instancePointer = signature["__INSTANCEPOINTER"];
              if (instancePointer != null)
              {
                usInstanceArea = (ushort)addressInfo.Area;
                iInstanceOffset = addressInfo.Offset;
                iInstancePointerOffset = instancePointer.DataLocation.Offset;
                bool bStackProperty = false;
                ICodegenerator3 codegenerator = context.Codegenerator as ICodegenerator3;
                if (codegenerator != null)
                  bStackProperty = codegenerator.GetProperty(CodegeneratorProperties.StackGrowsDownward);
                // The displacement is added when the pointer offset's sign matches the stack
                // direction. For example, offset 8 with an upward-growing stack and displacement
                // 16 gives 24, and offset -8 with a downward-growing stack gives 8.
                if ((iInstancePointerOffset >= 0 && !bStackProperty) || (iInstancePointerOffset < 0 && bStackProperty))
                  iInstancePointerOffset += context.Codegenerator.StackDisplacement;
              }
            }
          }

          if (stTasks != null && stTasks.Length != 0)
          {
            ITaskConfigObject taskConfig = null;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // Uses the first sub-object of the application whose type implements ITaskConfigObject
            // and stops searching there.
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, ApplicationGuid).SubObjectGuids)
            {
              IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
              if (stub != null && typeof(ITaskConfigObject).IsAssignableFrom(stub.ObjectType))
              {
                taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid).Object as ITaskConfigObject;
                break;
              }
            }
            if (taskConfig != null)
            {
              ITaskObject[] taskObjects = taskConfig.Tasks;
              foreach (string stTask in stTasks)
              {
                // Bit i is set for the task at index i, so only the first 32 tasks can be
                // selected, and unknown names are ignored. With tasks A, B and C and a request of
                // {"C","X"}, the mask is 4.
                for (int i = 0; i < taskObjects.Length && i < 32; i++)
                {
                  if (taskObjects[i].Name == stTask)
                  {
                    uiTaskMask |= 1u << i;
                    break;
                  }
                }
              }
            }
          }

          // The payload is hit count, hit condition as ushort, instance area, instance offset,
          // instance-pointer offset and task mask.
          IDataNodeWriter hitNode = requestNode.AddDataTag(19, ContentAlignment.Align40);
          hitNode.Write(nHitCount);
          hitNode.Write((ushort)hitCountCondition);
          hitNode.Write(usInstanceArea);
          hitNode.Write(iInstanceOffset);
          hitNode.Write(iInstancePointerOffset);
          hitNode.Write(uiTaskMask);
        }
        catch
        {
        }
      }

      // For code breakpoints the condition is compiled in an online scope of the POU's signature,
      // so that its locals resolve. For data breakpoints it is compiled in global scope. A compile
      // error throws before the request is executed.
      if (condition != null)
      {
        ILanguageModelBuilder4 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
        ICompileContext20 compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid) as ICompileContext20;
        IExpressionTypifier6 typifier;
        IScope scope;
        if (!bDataBreakpoint)
        {
          scope = compileContext.CreateOnlineExpressionScope(cpou.SignatureId);
          typifier = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, scope, true, true) as IExpressionTypifier6;
        }
        else
        {
          scope = compileContext.CreateGlobalIScope();
          typifier = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, -1, true, true) as IExpressionTypifier6;
        }
        string stError;
        byte[] byteCode = ByteCode.CreateConditionByteCode(MonH.DetermineTargetProps(this.OnlineDevice), ApplicationGuid, builder.CreateExpressionStatement(condition), scope, typifier, out stError);
        if (byteCode != null && string.IsNullOrEmpty(stError))
        {
          IDataNodeWriter conditionNode = requestNode.AddDataTag(21, ContentAlignment.Align40);
          conditionNode.Write(byteCode);
          // Pads the tag with zero bytes after the variable-length byte code.
          conditionNode.AlignWithFillByte((byte)0);
        }
        else
        {
          throw new OnlineManagerException(stError);
        }
      }

      if (bExecutionpoint)
      {
        // Tag 23 is an empty marker. Tag 25 carries the breakpoint manager's CRC over this
        // application's executionpoints.
        requestNode.AddDataTag(23, ContentAlignment.Align40);
        uint uiCrc = ((PELTELOR.ElreVia.Breakpoints.IBPManager4)APEnvironment.BPMgr).GetExecutionpointsCRC(ApplicationGuid);
        requestNode.AddDataTag(25, ContentAlignment.Align40).Write(uiCrc);

        // Code is generated only when code to execute or a log format is given. An executionpoint
        // without either sends just tags 23 and 25.
        if (!string.IsNullOrEmpty(stCodeToExecute) || !string.IsNullOrEmpty(stLogMessageFormat))
        {
          string stError;
          ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid);
          IEnumerable<IMessage> messages;
          IStatement statement;
          IScope scope;
          IExpressionTypifier6 typifier;
          if (!bDataBreakpoint)
          {
            typifier = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, cpou.SignatureId, true, true) as IExpressionTypifier6;
            ISignature signature = context.GetSignatureById(cpou.SignatureId);
            scope = context.CreateIScope(signature.Id);
            InterpretedBreakpointCode code = new InterpretedBreakpointCode(context, typifier, scope);
            statement = code.GetParseTree(stCodeToExecute, stLogMessageFormat);
            typifier.TypifyAndCheckStatement(statement, out messages);
          }
          else
          {
            typifier = APEnvironment.LanguageModelMgr.CreateTypifier(ApplicationGuid, -1, true, true) as IExpressionTypifier6;
            scope = context.CreateGlobalIScope();
            InterpretedBreakpointCode code = new InterpretedBreakpointCode(context, typifier, scope);
            statement = code.GetParseTree(stCodeToExecute, stLogMessageFormat);
            ILanguageModelBuilder4 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
            IStatement implicitOn = builder.CreatePragmaStatement2((IExprementPosition)null, "implicit on");
            IStatement implicitOff = builder.CreatePragmaStatement2((IExprementPosition)null, "implicit off");
            ISequenceStatement2 sequence = builder.CreateSequenceStatement((IExprementPosition)null);
            sequence.AddStatement(implicitOn);
            sequence.AddStatement(statement);
            sequence.AddStatement(implicitOff);
            typifier.TypifyAndCheckStatement(sequence, out messages);
          }
          // The first message aborts the request, with the localized CodeToExecCompileErrors text
          // followed by that message.
          foreach (IMessage message in messages)
          {
            stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CodeToExecCompileErrors");
            stError = string.Concat(stError, System.Environment.NewLine, message.Text);
            throw new OnlineManagerException(stError);
          }
          byte[] byteCode = ByteCode.CreateAnyByteCode(MonH.DetermineTargetProps(this.OnlineDevice), ApplicationGuid, statement, scope, typifier, out stError);
          if (byteCode != null && string.IsNullOrEmpty(stError))
          {
            IDataNodeWriter codeNode = requestNode.AddDataTag(22, ContentAlignment.Align40);
            codeNode.Write(byteCode);
            codeNode.AlignWithFillByte((byte)0);
          }
          else
          {
            throw new OnlineManagerException(stError);
          }
        }
      }

      // The service runs only after every tag has been built and compiled successfully.
      HandleServiceReply(_device.ExecuteService(writer));
    }

    /// <summary>
    /// Reads only reply tag 65407, as a ushort error code, and throws through ThrowResultException
    /// for any value other than ERR_OK. All other tags are skipped.
    /// </summary>
    private void HandleServiceReply(IServiceReader reader)
    {
      foreach (IServiceTagReader tagReader in reader)
      {
        if (tagReader.TagId == 65407)
        {
          ERROR error = (ERROR)tagReader.ReadUShort();
          if (error != ERROR.ERR_OK)
            OnlineUtility.ThrowResultException(error);
        }
      }
    }

    /// <summary>
    /// Unlike HandleServiceReply, this also treats reply tag 117 as an error code.
    /// </summary>
    public void Stop()
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);
      if (!IsLoggedIn)
        throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

      ITaggedServiceWriter writer = _device.CreateService(2L, 17);
      writer.AddComplexTag(129).AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);
      foreach (IServiceTagReader tagReader in _device.ExecuteService(writer))
      {
        if (tagReader.TagId == 117 || tagReader.TagId == 65407)
        {
          ERROR error = (ERROR)tagReader.ReadUShort();
          if (error != ERROR.ERR_OK)
            OnlineUtility.ThrowResultException(error);
        }
      }
    }

    /// <summary>
    /// Sends only the session id, and checks the reply through HandleServiceReply.
    /// </summary>
    public void SingleCycle()
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);
      if (!IsLoggedIn)
        throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);

      ITaggedServiceWriter writer = _device.CreateService(2L, 34);
      writer.AddComplexTag(129).AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);
      HandleServiceReply(_device.ExecuteService(writer));
    }

    /// <summary>
    /// There is no login check here. BeforeApplicationReset is raised and recycled tags are cleaned
    /// up before the request is sent, so both happen even if the device then reports an error.
    /// </summary>
    public void Reset(ResetOption option)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      ITaggedServiceWriter writer;
      ERROR error;
      if (BeforeApplicationReset != null)
      {
        OnlineResetEventArgs beforeArgs = new OnlineResetEventArgs(ApplicationGuid, option);
        BeforeApplicationReset(this, beforeArgs);
      }
      CleanUpRecycledTags();

      IOnlineDevice device = GetDevice();
      writer = device.CreateService(2L, 18);
      IComplexNodeWriter requestNode = writer.AddComplexTag(129);
      // Sends the option as a short, and takes the session from ApplicationSessionId rather than
      // from _dwSessionId.
      requestNode.AddDataTag(16, ContentAlignment.Align42).Write((short)option);
      requestNode.AddDataTag(17, ContentAlignment.Align40).Write((uint)ApplicationSessionId);
      foreach (IServiceTagReader tagReader in device.ExecuteService(writer))
      {
        if (tagReader.TagId == 117)
        {
          error = (ERROR)tagReader.ReadUShort();
          if (error != ERROR.ERR_OK)
            OnlineUtility.ThrowResultException(error);
        }
        else if (tagReader.TagId == 65407)
        {
          // This tag is read as a signed short and passed to ThrowResultException without being
          // compared with ERR_OK. Tag 117 above lets ERR_OK through.
          error = (ERROR)tagReader.ReadShort();
          OnlineUtility.ThrowResultException(error);
        }
      }

      // This point is reached only if no reply tag threw, so AfterApplicationReset and the local
      // cleanup run only after a successful reply.
      if (AfterApplicationReset != null)
      {
        OnlineResetEventArgs afterArgs = new OnlineResetEventArgs(ApplicationGuid, option);
        AfterApplicationReset(this, afterArgs);
      }
      // Both force lists are cleared, and flow values are marked undefined. They are flagged for
      // redefinition only when the flow watch list still has entries.
      ResetForceList();
      _bFlowValuesDefined = false;
      _bFlowValuesRedefine = _flowHelper.WatchList.Length > 0;
      // Reset to Origin also forgets the code and data GUIDs and zeroes the session id.
      if (option == ResetOption.Origin)
      {
        _guidCode = Guid.Empty;
        _guidData = Guid.Empty;
        _dwSessionId = 0u;
      }
    }

    /// <summary>
    /// There is no disposal check here. Returns true as soon as reply tag 0 appears, after clearing
    /// local force state, and tags after it are not read. Returns false if tag 0 never comes.
    /// </summary>
    public bool ReleaseForceValues()
    {
      if (!IsLoggedIn)
        throw new InvalidOperationException("Not logged in");

      ITaggedServiceWriter writer = _device.CreateService(2L, 32);
      writer.AddComplexTag(129).AddDataTag(17, ContentAlignment.Align40).Write((uint)ApplicationSessionId);
      IServiceReader reader = _device.ExecuteService(writer);
      bool bFireEvent = false;
      foreach (IServiceTagReader tagReader in reader)
      {
        if (tagReader.TagId == 0)
        {
          // The flag passed in is always false here, and the handler sets it itself.
          ReleaseForceValues_HandleReply(bFireEvent);
          return true;
        }
        if (tagReader.TagId == 65407)
          OnlineUtility.ThrowResultException((ERROR)tagReader.ReadUShort());
      }
      return false;
    }

    /// <summary>
    /// Clears Forced and PreparedValue on every expression in both watch lists. OnForcingVariables
    /// is raised once with cause Unforce, and only if at least one expression was forced or had a
    /// prepared value.
    /// </summary>
    private void ReleaseForceValues_HandleReply(bool bFireEvent)
    {
      foreach (IMonitoringExpression monexp in _monitoringHelper.WatchList.AllExpressions)
      {
        if (monexp.Forced || monexp.PreparedValue != null)
          bFireEvent = true;
        monexp.Forced = false;
        monexp.PreparedValue = null;
      }
      foreach (IMonitoringExpression monexp in _flowHelper.WatchList.AllExpressions)
      {
        if (monexp.Forced || monexp.PreparedValue != null)
          bFireEvent = true;
        monexp.Forced = false;
        monexp.PreparedValue = null;
      }
      if (bFireEvent && OnForcingVariables != null)
        OnForcingVariables(this, new OnlineEventArgs2(ApplicationGuid, OnlineEventCause.Unforce, null));
    }

    /// <summary>
    /// Monitoring expressions are handed to _monitoringHelper, and the flow methods below use
    /// _flowHelper. None of these delegates check disposal or login.
    /// </summary>
    public void AddMonitoringExpression(IMonitoringExpression monexp)
    {
      _monitoringHelper.AddMonitoringExpression(monexp);
    }

    public void RemoveMonitoringExpression(IMonitoringExpression monexp)
    {
      _monitoringHelper.RemoveMonitoringExpression(monexp);
    }

    /// <summary>
    /// Returns the helper's result unchanged.
    /// </summary>
    private bool UpdateWatchList()
    {
      return _monitoringHelper.UpdateWatchList();
    }

    private void ResetForceList()
    {
      _monitoringHelper.ForceList.Reset();
      _flowHelper.ForceList.Reset();
    }

    public void AddFlowExpression(IMonitoringExpression monexp)
    {
      _flowHelper.AddMonitoringExpression(monexp);
    }

    public void RemoveFlowExpression(IMonitoringExpression monexp)
    {
      _flowHelper.RemoveMonitoringExpression(monexp);
    }

    /// <summary>
    /// Suspend and resume act only on flow expressions, through _flowHelper.
    /// </summary>
    public void SuspendFlowExpression(IMonitoringExpression monexp)
    {
      _flowHelper.SuspendFlowExpression(monexp);
    }

    public void ResumeFlowExpression(IMonitoringExpression monexp)
    {
      _flowHelper.ResumeFlowExpression(monexp);
    }

    private void UpdateFlowList()
    {
      _flowHelper.UpdateWatchList();
    }

    /// <summary>
    /// Splits at the first dot into device, then at the next dot into application and access.
    /// "Dev.App.x.y" yields Dev, App and "x.y". "App.x" yields device App, application null and
    /// access "App.x", because stAccess keeps the original input when the second split fails.
    /// </summary>
    internal static void Splitpath(string stIn, out string stDevice, out string stApplication, out string stAccess)
    {
      stDevice = null;
      stApplication = null;
      stAccess = stIn;
      // A null input throws at IndexOf, is caught, and leaves all three outputs null.
      try
      {
        int iDot = stIn.IndexOf('.');
        // A dot at index 0 is not treated as a separator.
        if (iDot > 0)
        {
          stDevice = stIn.Substring(0, iDot);
          stIn = stIn.Substring(iDot + 1);
        }
        iDot = stIn.IndexOf('.');
        if (iDot > 0)
        {
          stApplication = stIn.Substring(0, iDot);
          stAccess = stIn.Substring(iDot + 1);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Defaults are area 65535 and offset uint.MaxValue. The offset is taken only when the resolved
    /// area is not 65535, and a swallowed exception leaves whatever was already assigned.
    /// </summary>
    private void GetInstancePathAreaOffset(string stInstancePath, out ushort usArea, out uint uiOffset)
    {
      usArea = 65535;
      uiOffset = uint.MaxValue;
      if (!string.IsNullOrEmpty(stInstancePath))
      {
        try
        {
          IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(stInstancePath);
          if (varRef != null && varRef.AddressInfo is IAbsoluteAddressInfo)
          {
            IAbsoluteAddressInfo addressInfo = varRef.AddressInfo as IAbsoluteAddressInfo;
            usArea = (ushort)addressInfo.Area;
            if (usArea != 65535)
              uiOffset = (uint)addressInfo.Offset;
          }
        }
        catch
        {
        }
      }
    }
  }
}

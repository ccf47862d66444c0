/*
 * Wraps one visualization variable reference and exposes it to visualization code as a monitored
 * online value. The first call to GetState, GetChecksum or Resume runs Initialize. Initialize
 * resolves parameters and the client ID in the instance path, then creates one of four things: a
 * constant for a literal, a direct online variable reference, a reference from the visualization's
 * provider, or a parsed online expression. At most one of _onlineVar and _onlineExpression is set,
 * and the read, state, suspend, resume and release methods check _onlineVar first. A write stores
 * a prepared value on the variable reference and queues it with the OnlineManager. Release hands
 * any pending prepared value on for writing before it releases and unregisters the reference.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.VisuGenerated.Online
{
  /// <summary>
  /// GetValue and GetValueAsString return strings with $ escapes and line breaks processed.
  /// GetValueAsDouble and GetValueAsLong go through GetNumericValue, which also turns enum element
  /// names into their constant values.
  /// </summary>
  class OnlineVariable : IVisuOnlineVariable4, IVisuOnlineVariableVarRef2, System.IDisposable
  {
    private Guid _gdOnlineApplication = Guid.Empty;

    private OnlineManager _onlineManager = null;

    private VisualizationData _visualizationData;
    private IVisuMessageManager _messageManager = null;
    private IOnlineVarRefCreateArguments _instancePath;
    private IVisualElementIEC _owningElement;
    private IVisualisationIECParameterAccess3 _visualisationIEC;
    /// <summary>
    /// Source position attached to the errors reported by Initialize and AssertHasType.
    /// </summary>
    private long _lSourcePosition;

    /// <summary>
    /// Set for literals, directly created references and references from the visualization's
    /// provider; whenever it is non-null it takes precedence over _onlineExpression in every
    /// accessor.
    /// </summary>
    private IOnlineVarRef _onlineVar = null;
    private IOnlineExpression _onlineExpression = null;

    /// <summary>
    /// False until Initialize has run, and reset by Release, so the next GetState, GetChecksum or
    /// Resume creates the reference again; WriteValue and Suspend do nothing while it is false.
    /// </summary>
    private bool _bInitialized = false;
    /// <summary>
    /// Comes from the constructor, but Initialize forces it to true when the path is a literal.
    /// </summary>
    private bool _bReadonly = false;
    /// <summary>
    /// Set when parsing the expression throws or reports a preparation error; GetState then answers
    /// Bad whatever else is set.
    /// </summary>
    private Exception _creationException;
    /// <summary>
    /// When true, GetValue returns a pending prepared value in place of the monitored value.
    /// </summary>
    private bool      _bUsePreparedValue = false;
    private static VisuTypesToTypeClassMapper s_VisuTypesToTypeClassMapper = new VisuTypesToTypeClassMapper();

    internal OnlineVariable(
      Guid gdOnlineApplication,
      IOnlineVarRefCreateArguments instancePath,
      IVisualElementIEC owningElement,
      IVisualisationIEC visualisationIEC,
      long lSourcePosition,
      VisualizationData visualizationData,
      OnlineManager onlineManager,
      IVisuMessageManager messageManager,
      bool bReadonly)
    {
      _gdOnlineApplication = gdOnlineApplication;
      _instancePath = instancePath;
      _lSourcePosition = lSourcePosition;
      _owningElement = owningElement;
      _messageManager = messageManager;
      _visualizationData = visualizationData;
      // Only the parameter-access interface is kept. A non-null argument without it is reported as
      // an error and then treated as absent, so no parameters get resolved.
      _visualisationIEC = visualisationIEC as IVisualisationIECParameterAccess3;
      if (visualisationIEC != null && _visualisationIEC == null)
      {
        _messageManager.AddError(StringsVisuGenerated.NoIVisualisationIECParameterAccess_Error, 0L);
      }
      _onlineManager = onlineManager;
      _bReadonly = bReadonly;
    }

    internal IVisualisationIECParameterAccess3 Visualization
    {
      get { return _visualisationIEC; }
    }

    internal OnlineManager OnlineManager
    {
      get { return _onlineManager; }
    }

    internal IOnlineExpression OnlineExpression
    {
      get { return _onlineExpression; }
    }

    internal Guid GdOnlineApplication
    {
      get { return _gdOnlineApplication; }
    }

    internal bool IsVariableReadOnly
    {
      // The read-only flag counts only once a variable reference exists, so an expression or an
      // uninitialized instance is never reported as read-only.
      get { return _onlineVar != null && _bReadonly; }
    }

    #region IVisuOnlineVariable2 Members

    public bool IsGood(IGlobalContext globalContext)
    {
      return this.GetState(globalContext) == VarRefState.Good;
    }

    public VarRefState GetState(IGlobalContext globalContext)
    {
      // Lazy creation: the first state query builds the reference.
      if (!_bInitialized)
        Initialize();

      // A creation failure reports Bad even if no reference or expression exists.
      if (_creationException != null)
        return VarRefState.Bad;

      if (_onlineVar != null)
        return _onlineVar.State;

      if (_onlineExpression != null)
        return _onlineExpression.State;

      return VarRefState.Unspecified;
    }

    public object GetValue(IGlobalContext globalContext)
    {
      object oValue = null;

      if (_onlineVar != null)
      {
        oValue = _onlineVar.Value;
        // With prepared values enabled, a pending write shadows the monitored value, so the
        // element shows what it is about to write.
        if(_bUsePreparedValue == true && _onlineVar.PreparedValue != null)
          oValue = _onlineVar.PreparedValue;
      }
      else if (_onlineExpression != null)
        oValue = _onlineExpression.Value;

      if (oValue is string)
      {
        String stValue = (string)oValue;
        // Undoes IEC string escapes only when a $ is present: $$ becomes $ and $' becomes a single
        // quote, so it$'s reads as it's.
        if (stValue.Contains("$"))
        {
          stValue = stValue.Replace("$$", "$");
          stValue = stValue.Replace("$'", "'");
        }
        return PELTELOR.ElreVia.VisuGenerated.Utilities.LinebreakProcessor.ProcessLinebreaks(stValue, true);
      }
      else
        return oValue;
    }

    public double GetValueAsDouble(IGlobalContext globalContext)
    {
      double dResult = 0.0;
      // Enum names are mapped to constants first; a null value yields 0.0.
      object oValue = GetNumericValue(globalContext);

      if (oValue != null)
        dResult = Utilities.ConvertToDouble(oValue);

      return dResult;
    }

    public string GetValueAsString(IGlobalContext globalContext)
    {
      string stResult = String.Empty;
      object oValue = GetValue(globalContext);

      if (oValue != null)
        stResult = oValue.ToString();

      return stResult;
    }

    public bool Resume(IGlobalContext globalContext)
    {
      bool bResult = true;

      // Returns Initialize's result only on the first call; later calls always return true.
      if (!_bInitialized)
        bResult = Initialize();

      if (_onlineVar != null)
        _onlineVar.ResumeMonitoring();
      else if (_onlineExpression != null)
        _onlineExpression.ResumeMonitoring();

      return bResult;
    }

    public void Release(IGlobalContext globalContext)
    {
      if (_onlineVar != null)
      {
        // A value still waiting to be written is handed to WriteVariableBeforeDispose before the
        // reference is released.
        if (_onlineVar.PreparedValue != null)
           _onlineManager.WriteVariableBeforeDispose(_onlineVar);

        _onlineVar.Release();
        _visualizationData.RemoveOnlineVarRef(_onlineVar);
        _onlineVar = null;
        // Clearing the flag lets a later GetState, GetChecksum or Resume create the reference
        // again.
        _bInitialized = false;

        // Only variable references are removed from the OnlineManager; the expression branch below
        // only unregisters from VisualizationData.
        _onlineManager.RemoveVariable(this);
      }
      else if (_onlineExpression != null)
      {
        _onlineExpression.Release();
        _visualizationData.RemoveOnlineExpression(_onlineExpression);
        _onlineExpression = null;
        _bInitialized = false;
      }
    }

    public void Suspend(IGlobalContext globalContext)
    {
      if (_bInitialized)
      {
        if (_onlineVar != null)
          _onlineVar.SuspendMonitoring();
        else if (_onlineExpression != null)
          _onlineExpression.SuspendMonitoring();
      }
    }

    public void WriteValue(Object obj, IGlobalContext globalContext)
    {
      // Writes are ignored before initialization, for read-only variables and when the value is an
      // expression rather than a variable reference.
      if (_bInitialized)
      {
        if (_onlineVar != null)
        {
          if ((_bReadonly == false))
          {
            // A short array is taken as raw bytes: each element keeps only its low byte, so 0x0141
            // becomes 0x41. The result is set as a raw prepared value when the reference supports
            // IOnlineVarRef5.
            if ((obj is short[]) && (_onlineVar is IOnlineVarRef5))
            {
              short[] arRawData = (short[])obj;
              byte[] arULRawData = new byte[arRawData.Length];
              for (int j = 0; j < arRawData.Length; j++) arULRawData[j] = (byte)arRawData[j];
              ((IOnlineVarRef5)_onlineVar).SetPreparedRawValue(arULRawData);
            }
            else
            {
              if (this.Type.Class == TypeClass.ENUM && obj is double)
              {
                // Math.Round rounds halves to even, so 2.5 gives 2.0 and 3.5 gives 4.0; the result
                // stays a double.
                obj = (System.Math.Round((double)obj));
              }
              else if((this.Type.Class == TypeClass.DATE || this.Type.Class == TypeClass.DT) && obj is double)
              {
                // DATE and DT take whole seconds after the epoch built on the next line.
                // Convert.ToInt64 rounds first, so 86400.4 gives exactly one day after that epoch.
                long lValue = Convert.ToInt64( obj);
                obj = new DateTime(lValue * TimeSpan.TicksPerSecond + new DateTime(1970,1,1).Ticks);
              }
              else if (this.Type.Class == TypeClass.TOD && obj is double)
              {
                // TOD takes milliseconds counted from DateTime tick zero, so 3600000.0 gives a
                // time of 01:00:00.
                long lValue = Convert.ToInt64(obj);
                obj = new DateTime(lValue * TimeSpan.TicksPerMillisecond);
              }
              else if ((this.Type.Class == TypeClass.ENUM && obj is string))
              {
                // enum element names are written unchanged
              }
              else if (this.Type.Class == TypeClass.LINT && obj is double)
              {
                // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
                obj = (long)(double)obj;
              }
              else 
              {
                // Any other value is converted to the runtime type of the current monitored Value.
                obj = Utilities.ChangeType(obj, _onlineVar.Value.GetType());
              }
              _onlineVar.PreparedValue = obj;
            }

            // Both the raw and the typed path queue the reference so the OnlineManager writes the
            // prepared value.
            if (_onlineManager != null)
            {
              _onlineManager.AddVariableToWrite(_onlineVar);
            }
          }
        }
      }
    }

    public void WriteValueAsDouble(double obj, IGlobalContext globalContext)
    {
      WriteValue(obj, globalContext);
    }

    public void WriteValueAsString(string obj, IGlobalContext globalContext)
    {
      WriteValue(obj, globalContext);
    }

    public long GetChecksum(IGlobalContext globalContext)
    {
      // The checksum combines the value and the state, so a change in either changes the result.
      Crc32 crc32 = new Crc32();
      if (!_bInitialized)
        Initialize();

      if (_onlineVar != null)
      {
        // The value is folded in only when the state is Good and a value exists; the state is
        // always folded in.
        if( _onlineVar.State == VarRefState.Good && _onlineVar.Value != null)
          Utilities.UpdateLong(crc32, GetValueChecksum(_onlineVar.Value));
        
        Utilities.UpdateInt(crc32, _onlineVar.State.GetHashCode());
      }
      else if(_onlineExpression != null)
      {
        if(_onlineExpression.State == VarRefState.Good && _onlineExpression.Value != null)
          Utilities.UpdateLong(crc32, GetValueChecksum(_onlineExpression.Value));
        Utilities.UpdateInt(crc32, _onlineExpression.State.GetHashCode());
      }
      return crc32.Value;
    }

    /// <summary>
    /// Reduces a value to a long. A long is used as is, and a ulong is reinterpreted bit for bit,
    /// so ulong.MaxValue gives -1. Anything else uses its hash code widened as unsigned, so a hash
    /// of -1 gives 4294967295.
    /// </summary>
    long GetValueChecksum(Object value)
    {
      Debug.Assert(value != null, "value != null");

      if (value is long)
        return (long)value;

      if (value is ulong)
        return unchecked((long)(ulong)value);

      // assumed to be 32 bit
      return unchecked((uint)value.GetHashCode());
    }

    public short GetType(IGlobalContext globalContext)
    {
      short sType = 0;

      // Returns 0 when the context lacks IVisuGlobalContextProxy6 or no compiled type is known
      // yet.
      IVisuGlobalContextProxy6 siContext = globalContext as IVisuGlobalContextProxy6;

      if (siContext != null)
      {
        ICompiledType type = this.Type;

        if (type != null)
        {
          sType = siContext.Visu_FctGetVisuType((int)type.Class, globalContext);
        }
      }

      return sType;
    }

    public long GetValueAsLong(IGlobalContext globalContext)
    {
      long lResult = 0;
      object oValue = GetNumericValue(globalContext);

      if (oValue != null)
        lResult = Utilities.ConvertToLong(oValue);

      return lResult;
    }

    /// <summary>
    /// Resolves an enum value given as an element name to its constant. The library namespace of
    /// the enum's signature is put in front when it has one, so Color.Red in namespace Lib is
    /// looked up as Lib.Color.Red. Other values pass through unchanged, and a name without a
    /// constant value stays a string.
    /// </summary>
    internal object GetNumericValue(IGlobalContext globalContext)
    {
      object oValue = GetValue(globalContext);
      if (oValue != null)
      {
        ICompiledType type = this.Type;
        if (oValue is string && type != null && type.Class == TypeClass.ENUM)
        {
          // enum: use the element name
          string stEnumHandle = (string)oValue;
          ICompileContext8 iCompileContext = APEnvironment.LanguageModelMgr.GetCompileContext(_gdOnlineApplication) as ICompileContext8;
          IEnumType2 iEnumType = type as IEnumType2;
          if (iCompileContext != null && iEnumType != null)
          {
            ISignature iSignature = iCompileContext.CreateGlobalIScope()?[iEnumType.SignatureId];
            if (iSignature != null)
            {
              string stPrefix = iCompileContext.GetLibraryNamespace(iSignature.LibraryPath);
              if (!String.IsNullOrEmpty(stPrefix))
              {
                stEnumHandle = stPrefix + "." + stEnumHandle;
              }
            }
          }

          IVarRef varReference = APEnvironment.LanguageModelMgr.GetVarReference(_gdOnlineApplication, stEnumHandle);
          if (varReference.ConstantValue != null)
            oValue = varReference.ConstantValue;
        }
      }
      return oValue;
    }

    #endregion

    #region IVisuOnlineVariableVarRef
    public Exception CreationException
    {
      get { return _creationException; }
    }

    /// <summary>
    /// Returns false only when the expression path fails. _bInitialized is set even then, so a
    /// failed creation is not retried until Release.
    /// </summary>
    internal bool Initialize()
    {
      bool bResult = true;

      // resolve the parameters
      if (_visualisationIEC != null)
        _instancePath = _visualisationIEC.ResolveParameters(_instancePath);

      // Parameters are resolved before the client ID is replaced, so that replacement also applies
      // to text introduced by a parameter.
      _instancePath = _visualizationData.ReplaceCurrentClientIDInOnlineVarRefCreateArguments(_instancePath, _gdOnlineApplication);

      IExpression expression;
      bool bComplexExpression = Utilities.IsComplexExpression(_instancePath, out expression);

    //1. Create Direkt
      if (!bComplexExpression)
      {
        // A literal becomes a constant reference and is always read-only.
        if (expression is ILiteralExpression)
        {
          ILiteralExpression liExpression = (ILiteralExpression)expression;
          _onlineVar = new ConstantOnlineVarRef(GetLiteralValue(liExpression.LiteralValue), liExpression.ConstantType);
          _bReadonly = true;
        }
        else
        {
          try
          {
            _onlineVar = OnlineUtilities.CreateOnlineVariable(_instancePath, _visualizationData, _visualisationIEC as IVisualisationIEC);
          }
          catch
          {
            // If direct creation throws, the provider and the expression parser are tried instead.
            bComplexExpression = true;
          }
        }
      }
      if (bComplexExpression)
      {
        IOnlineVarRefProvider2 varRefProvider = null;
        if (_visualisationIEC != null && (_visualisationIEC is IOnlineVarRefProvider2))
        {
          varRefProvider = (IOnlineVarRefProvider2)_visualisationIEC;
          // The visualization's own provider is asked for a ready reference before any parsing.
          _onlineVar = varRefProvider.GetVarRef(_instancePath);
        }

        if (_onlineVar == null)
        {
      // 2. Create as Expression
          OnlineExpressionException prepareException = null;
          Exception creationException = null;
          try
          {
            // Parsed without a required result type. The provider, possibly null, lets the
            // interpreter resolve the variables inside the expression.
            _onlineExpression = PluginAccess.OnlineExpressionInterpreterAccess.Parse(_instancePath, TypeClass.UNKNOWN, varRefProvider, out prepareException);
          }
          catch(Exception ex)
          {
            creationException = ex;
          }
          // An exception thrown by Parse and a preparation error it reports are recorded and
          // reported separately; either one makes GetState return Bad.
          if (creationException != null)
          {
            bResult = false;
            _creationException = creationException;
            String stError = String.Format(StringsVisuGenerated.InvalidExpression_Error, _instancePath.GetVariableName());
            _messageManager.AddError(stError, _lSourcePosition);
          }
          else if (prepareException != null)
          {
            bResult = false;
            _creationException = prepareException;
            String stError = String.Format(StringsVisuGenerated.InvalidExpression_Error1, _instancePath.GetVariableName(), prepareException.Message);
            Utilities.AddOnlineExpressionExceptionError(prepareException, _messageManager, stError, _lSourcePosition);
          }
          else
          {
            PrereleaseChecks.Assert(_onlineExpression != null, "No online expression returned");
            OnlineUtilities.OnlineExpressionCreated(_onlineExpression, _visualizationData);
          }
        }
        else
          _visualizationData.AddOnlineVarRef(_onlineVar);
      }

      _bInitialized = true;

      return bResult;
    }

    internal object GetLiteralValue(ILiteralValue literalVal)
    {
      object objResult = null;
      // Literal kinds not listed here yield null.
      switch(literalVal.KindOf)
      {
        case KindOfLiteral.Integer : objResult = literalVal.SignedLong; break;
        case KindOfLiteral.UnsignedInteger : objResult = literalVal.UnsignedLong; break;
        case KindOfLiteral.Float : objResult = literalVal.Float; break;
        case KindOfLiteral.String : objResult = literalVal.String; break;
        case KindOfLiteral.Boolean : objResult = literalVal.Bool; break;
      }

      return objResult;
    }

    internal void ResetMonitoringValue()
    {
      if (_onlineVar != null)
      {
        // References without IOnlineVarRef7 are left unchanged.
        var varRefExt = _onlineVar as IOnlineVarRef7;
        if (varRefExt != null) 
        {
          varRefExt.ResetMonitoringValue();
        }
      }
    }
 
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // Disposing is Release without a context, including the write of a pending prepared value.
      Release(null);
    }

    #endregion

    #region IVisuOnlineVariable4 Members

    /// <summary>
    /// implementation for visu4
    /// </summary>
    public bool AssertHasType(short[] piTypes, short iCountTypes, bool xShowError, IGlobalContext globalContext)
    {
      // The whole piTypes array is searched; iCountTypes only chooses the form of the error
      // message. With types {3, 5} and a variable of visu type 5, the search stops at index 1 and
      // returns true.
      bool bIsValidType = false;

      short iType = GetType(globalContext);
      if(piTypes != null)
      {
        int i = 0;
        while(!bIsValidType && i < piTypes.Length)
        {
          bIsValidType = iType == piTypes[i];
          if(!bIsValidType)
            i++;
        }
      }

      if (!bIsValidType & xShowError)
      {
        string stExpression = _instancePath.GetVariableName();
        string stError = null;
        TypeClass iExpectedType = TypeClass.NONE;
        // One or two expected types are named in the message, upper-cased; any other count gives a
        // generic message.
        switch(iCountTypes)
        {
          case 1 : 
            iExpectedType = s_VisuTypesToTypeClassMapper.GetTypeClass(piTypes[0], globalContext); 
            stError =  String.Format(StringsVisuGenerated.WrongVarType_Error1, stExpression, iExpectedType.ToString().ToUpperInvariant());
            break;
          case 2 : 
            iExpectedType = s_VisuTypesToTypeClassMapper.GetTypeClass(piTypes[0], globalContext);
            TypeClass iExpectedType1 = s_VisuTypesToTypeClassMapper.GetTypeClass(piTypes[1], globalContext);
            stError = String.Format(StringsVisuGenerated.WrongVarType_Error2, stExpression, iExpectedType.ToString().ToUpperInvariant(), iExpectedType1.ToString().ToUpperInvariant());
            break;
          default :
            stError = String.Format(StringsVisuGenerated.WrongVarType_ErrorN, stExpression);
            break;
        }
        _messageManager.AddError(stError, _lSourcePosition);
      }

      return bIsValidType;
    }

    public void SetUsePreparedValue(bool xUsePreparedValue, IGlobalContext globalContext)
    {
      _bUsePreparedValue = xUsePreparedValue;
    }

    #endregion


    #region IVisuOnlineVariableVarRef Members

    /// <summary>
    /// Null until Initialize has created a reference or expression.
    /// </summary>
    public ICompiledType Type
    {
      get
      {
        if (_onlineVar != null && _onlineVar.Expression != null)
          return _onlineVar.Expression.Type;

        else if (_onlineExpression != null)
            return _onlineExpression.ResultingCompiledType;
        
        return null; 
      }
    }

    #endregion

    public IVisualElementIEC OwningElement
    {
      get { return _owningElement; }
    }

    public string InstancePath
    {
      // After Initialize this reports the path with parameters and client ID resolved.
      get { return _instancePath.GetVariableName(); }
    }

    #region IVisuOnlineVariableVarRef2 Members

    public IOnlineVarRef GetOnlineVarRef()
    {
      return _onlineVar;
    }

    #endregion
  }
}

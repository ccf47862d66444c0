#region Using Directives

using System.Collections.Generic;
using System.Windows.Forms.Design;
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

using System.Diagnostics;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;

using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.VisuGenerated;

using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.UnitConversionObject;

#endregion

namespace PELTELOR.ElreVia.VisuGenerated.Online
{
#if !VISU_GENERATED_NO

    //////////////////////////////////////////////////////////////////////////////
    //
    // conversion
    //
    //////////////////////////////////////////////////////////////////////////////

    class OnlineConversion : IOnlineVarRefProvider2
    {
        public OnlineConversion(string stConversionName,
                                Guid gdOnlineApplication,
                                VisualizationData visualizationData,
                                IVisuMessageManager messageManager,
                                long lSourcePosition, 
                                IVisualisationIEC visualisationIEC,
                                IVisuStructGlobalClientData globalClientData)
        {
            Init(stConversionName, gdOnlineApplication, visualizationData, messageManager, lSourcePosition, visualisationIEC, globalClientData);
        }

        public OnlineConversion(string stConversionName,
                                string stCondition,
                                ConversionCondition conditionTypeParent,
                                Guid gdOnlineApplication,
                                VisualizationData visualizationData,
                                IVisuMessageManager messageManager,
                                long lSourcePosition,
                                IVisualisationIEC visualisationIEC,
                                IVisuStructGlobalClientData globalClientData)
        {
            _stCondition = stCondition;
            _conditionTypeParent = conditionTypeParent;
            Init(stConversionName, gdOnlineApplication, visualizationData, messageManager, lSourcePosition, visualisationIEC, globalClientData);
        }
        private void Init(string stConversionName,
                                Guid gdOnlineApplication,
                                VisualizationData visualizationData,
                                IVisuMessageManager messageManager,
                                long lSourcePosition,
                                IVisualisationIEC visualisationIEC,
                                IVisuStructGlobalClientData globalClientData)
        {
            _ConversionName = stConversionName;
            _gdOnlineApplication = gdOnlineApplication;
            _VisualizationData = visualizationData;
            _MessageManager = messageManager;
            _VisualisationIEC = visualisationIEC;
            _LSourcePosition = lSourcePosition;
            _globalClientData = globalClientData;

            RegisterConversion();
            CreateOnlineVarRefCreateArguments();
            CreateOnlineVarRefCreateArgumentsFactory();
        }

        internal IOnlineVarRef CurrentVariable
        {
            get
            {
                return _VarOnlineVarRef;
            }
            set
            {
                _VarOnlineVarRef = value;

                if (_ListRefConversions != null)
                {
                    foreach (OnlineConversion refConv in _ListRefConversions)
                    {
                        refConv.CurrentVariable = value;
                    }
                }
            }
        }
        #region IOnlineVarRefProvider2 Members

        public IOnlineVarRef GetVarRef(string stVariable)
        {
            throw new System.InvalidOperationException("Method GetVarRef(string) is no longer supported");
        }

        public IOnlineVarRef GetVarRef(IOnlineVarRefCreateArguments variable)
        {
            if (variable.GetVariableName() == "rValue")
            {
                if (_ListRefConversions != null)
                    return null;
                else
                    return _VarOnlineVarRef;
            }
            return null;
        }

        public IOnlineVarRefCreateArgumentsFactory GetFactory()
        {
            return _onlineVarRefCreateArgumentsFactory;
        }

        #endregion

        private void CreateOnlineVarRefCreateArgumentsFactory()
        {
            if (_ListRefConversions == null)
            {
                _onlineVarRefCreateArgumentsFactory = APEnvironment.CreateOnlineVarRefCreateArgumentsFactory();
                _onlineVarRefCreateArgumentsFactory.Initialize(_gdOnlineApplication);
            }
            else
            {
                foreach (OnlineConversion convRef in _ListRefConversions)
                {
                    convRef.CreateOnlineVarRefCreateArgumentsFactory();
                }
            }
        }

        // find the name of the conversion
        internal bool RegisterConversion()
        {
            IUnitConversionObject convObj;

            _ConversionObj = FindConversion(_ConversionName, out convObj);

            // error handling
            if (_ConversionObj == null)
            {
                return false;
            }

            GetConversionMethods(_ConversionObj, convObj);

            return true;
        }

        internal bool IsGood()
        {
            return GetStateGood() == VarRefState.Good;
        }
        private VarRefState GetStateGood()
        {
            if (!_bInitialized)
            {
                InitializeConversion();
            }

            if (_ListRefConversions != null)
            {
                VarRefState st = VarRefState.Undefined;
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    st = conv.GetStateGood();
                    if (st != VarRefState.Good)
                        return st;
                }
                return st;
            }

            if (_Exception != null)
                return VarRefState.InternalError;

            VarRefState stOnlineExpression = VarRefState.Undefined;
            if (_ConvertOnlineExpression != null)
                stOnlineExpression = _ConvertOnlineExpression.State;

            if (stOnlineExpression != VarRefState.Good)
                return stOnlineExpression;

            if (_ReverseOnlineExpression != null)
                stOnlineExpression = _ReverseOnlineExpression.State;

            if (stOnlineExpression != VarRefState.Good)
                return stOnlineExpression;

            if (_ConditionOnlineExpression != null)
                stOnlineExpression = _ConditionOnlineExpression.State;

            return stOnlineExpression;
        }

        internal bool Resume()
        {
            bool bRet = true;

            if (!_bInitialized)
            {
                bRet = InitializeConversion();
            }

            if (_ListRefConversions != null)
            {
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    conv.Resume();
                }
            }
            else
            {
                if (_ConvertOnlineExpression != null)
                    _ConvertOnlineExpression.ResumeMonitoring();

                if (_ReverseOnlineExpression != null)
                    _ReverseOnlineExpression.ResumeMonitoring();

                if (_ConditionOnlineExpression != null)
                    _ConditionOnlineExpression.ResumeMonitoring();
            }


            return bRet;

        }

        internal void Suspend()
        {
            if (_bInitialized)
            {
                if (_ListRefConversions != null)
                {
                    foreach (OnlineConversion conv in _ListRefConversions)
                    {
                        conv.Suspend();
                    }
                }
                else
                {
                    if (_ConvertOnlineExpression != null)
                        _ConvertOnlineExpression.SuspendMonitoring();

                    if (_ReverseOnlineExpression != null)
                        _ReverseOnlineExpression.SuspendMonitoring();

                    if (_ConditionOnlineExpression != null)
                        _ConditionOnlineExpression.SuspendMonitoring();
                }
            }
        }

        public VarRefState GetState()
        {
            if (!_bInitialized)
            {
                InitializeConversion();
            }
            if (_Exception != null)
                return VarRefState.InternalError;

            if (_ListRefConversions != null)
            {
                VarRefState st = VarRefState.Undefined;
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    st = conv.GetStateGood();
                    if (st != VarRefState.Good)
                        return st;
                }
                return st;
            }

            VarRefState stOnlineExpression = VarRefState.Undefined;
            if (_ConvertOnlineExpression != null)
                stOnlineExpression = _ConvertOnlineExpression.State;

            if (stOnlineExpression != VarRefState.Good)
                return stOnlineExpression;

            if (_ReverseOnlineExpression != null)
                stOnlineExpression = _ReverseOnlineExpression.State;

            if (stOnlineExpression != VarRefState.Good)
                return stOnlineExpression;

            if (_ConditionOnlineExpression != null)
                stOnlineExpression = _ConditionOnlineExpression.State;

            return stOnlineExpression;


        }

        internal object GetValue(object VariableValue)
        {
            object value = null;
            if (_ListRefConversions != null)
            {
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    value = conv.GetValue(VariableValue);
                    if (value != VariableValue)
                        return value;
                }
            }
            else
            {
                if (_ConditionOnlineExpression != null)
                {
                    value = _ConditionOnlineExpression.Value;
                    if ((bool)value == false)
                        return VariableValue;
                }

                if (_conditionLanguages != null && _conditionLanguages.Length > 0)
                {
                    bool bLanguageFitsCondition = false;

                    if (_globalClientData != null)
                    {
                        for (int i = 0; i < _conditionLanguages.Length; i++)
                        {
                            if (_conditionLanguages[i].Equals(_globalClientData.Get_currentlanguage()))
                            {
                                bLanguageFitsCondition = true;
                                break;
                            }
                        }
                    }

                    if (bLanguageFitsCondition == false)
                        return VariableValue;
                }

                if (_ConvertOnlineExpression != null)
                {
                    _ConvertOnlineExpression.SetOnlineVarRef("rValue", _VarOnlineVarRef);
                    value = _ConvertOnlineExpression.Value;
                }
            }
            return value;
        }

        // checksum calculation 
        internal long GetChecksum()
        {
            if (!_bInitialized)
            {
                InitializeConversion();
            }

            if (_ListRefConversions != null)
            {
                long dwChecksum = 0;
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    dwChecksum += conv.GetChecksum();
                }

                return dwChecksum;
            }
            else
            {
                Crc32 crc = new Crc32();

                if (_ConvertOnlineExpression != null)
                {
                    if (_ConvertOnlineExpression.State == VarRefState.Good)
                    {
                        if (_ConvertOnlineExpression.Value != null)
                            Utilities.UpdateLong(crc, GetValueChecksum(_ConvertOnlineExpression.Value));
                    }
                    Utilities.UpdateLong(crc, _ConvertOnlineExpression.State.GetHashCode());
                }

                if (_ReverseOnlineExpression != null)
                {
                    if (_ReverseOnlineExpression.State == VarRefState.Good)
                    {
                        if (_ReverseOnlineExpression.Value != null)
                            Utilities.UpdateLong(crc, GetValueChecksum(_ReverseOnlineExpression.Value));
                    }
                    Utilities.UpdateLong(crc, _ReverseOnlineExpression.State.GetHashCode());
                }
                if (_ConditionOnlineExpression != null)
                {
                    if (_ConditionOnlineExpression.State == VarRefState.Good)
                    {
                        if (_ConditionOnlineExpression.Value != null)
                            Utilities.UpdateLong(crc, GetValueChecksum(_ConditionOnlineExpression.Value));
                    }
                    Utilities.UpdateLong(crc, _ConditionOnlineExpression.State.GetHashCode());
                }

                return crc.Value;
            }
        }

        internal object WriteValueConversion(object inputValue)
        {
            object value = null;
            if (_ListRefConversions != null)
            {
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    value = conv.WriteValueConversion(inputValue);
                    if (value != inputValue)
                        return value;
                }
            }
            else
            {
                if (_ConditionOnlineExpression != null)
                {
                    value = _ConditionOnlineExpression.Value;
                    if ((bool)value == false)
                        return inputValue;
                }

                if (_conditionLanguages != null && _conditionLanguages.Length > 0)
                {
                    bool bLanguageFitsCondition = false;

                    if (_globalClientData != null)
                    {
                        for (int i = 0; i < _conditionLanguages.Length; i++)
                        {
                            if (_conditionLanguages[i].Equals(_globalClientData.Get_currentlanguage()))
                            {
                                bLanguageFitsCondition = true;
                                break;
                            }
                        }
                    }

                    if (bLanguageFitsCondition == false)
                        return inputValue;
                }

                if (_ReverseOnlineExpression != null)
                {
                    _ReverseOnlineExpression.SetOnlineVarRef("rValue", _VarOnlineVarRef);
                    value = _ReverseOnlineExpression.Value;
                }
            }
            return value;
        }

        internal void ReleaseConversion()
        {
            if (_ListRefConversions != null)
            {
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    conv.ReleaseConversion();
                }
            }
            else
            {
                if (_ConvertOnlineExpression != null)
                {
                    _ConvertOnlineExpression.Release();
                    _ConvertOnlineExpression = null;
                    _bInitialized = false;
                }
                if (_ReverseOnlineExpression != null)
                {
                    _ReverseOnlineExpression.Release();
                    _ReverseOnlineExpression = null;
                    _bInitialized = false;
                }
                if (_ConditionOnlineExpression != null)
                {
                    _ConditionOnlineExpression.Release();
                    _ConditionOnlineExpression = null;
                    _bInitialized = false;
                }
            }
        }

        // calculate a checksum for value
        private long GetValueChecksum(Object value)
        {
            Debug.Assert(value != null, "value != null");

            if (value is long)
                return (long)value;
            if (value is ulong)
                return (long)(ulong)value;

            return (uint)(value.GetHashCode());
        }

        // create variable references for the expression
        private void CreateOnlineVarRefCreateArguments()
        {
            if (_ListRefConversions == null)
            {
                ICompiledType TypeDecl;

                if (_FctConvert != null)
                {
                    TypeDecl = PluginAccess.LanguageModelManagerAccess.CreateParser2(_FctConvert).ParseTypeDeclaration();
                    _ConvertVarRef = _VisualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(_FctConvert, TypeDecl);
                }

                if (_FctReverse != null)
                {
                    TypeDecl = PluginAccess.LanguageModelManagerAccess.CreateParser2(_FctReverse).ParseTypeDeclaration();
                    _ReverseVarRef = _VisualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(_FctReverse, TypeDecl);
                }

                if (_stCondition != null && _conditionLanguages == null)
                {
                    TypeDecl = PluginAccess.LanguageModelManagerAccess.CreateParser2(_stCondition).ParseTypeDeclaration();
                    _ConditionVarRef = _VisualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(_stCondition, TypeDecl);
                }
            }
            else
            {
                foreach (OnlineConversion convRef in _ListRefConversions)
                {
                    convRef.CreateOnlineVarRefCreateArguments();
                }
            }
        }

        /// This method initializes the conversion
        internal bool InitializeConversion()
        {
            if (_bInitialized)
                return true;

            bool res = true;
            OnlineExpressionException exception;
            IOnlineVarRefProvider2 onlineVarRefProvider = this;

            if (_ListRefConversions != null)
            {
                foreach (OnlineConversion conv in _ListRefConversions)
                {
                    conv.InitializeConversion();
                }
            }
            else
            {

                exception = null;
                _ConvertOnlineExpression = (IOnlineExpression3)PluginAccess.OnlineExpressionInterpreterAccess.Parse(_ConvertVarRef,
                                                                   TypeClass.Expression,
                                                                   onlineVarRefProvider,
                                                                   out exception);
                if (exception != null)
                {
                    res = false;
                    _Exception = exception;

                    String errorText = String.Format("{0} {1}", StringsVisuGenerated.Conversion_Umrechnung, _ConversionName);
                    String exceptionError = String.Format(StringsVisuGenerated.InvalidExpression_Error1, errorText, exception.Message);

                    Utilities.AddOnlineExpressionExceptionError(exception, _MessageManager, exceptionError, _LSourcePosition);
                }
                else
                {
                    PrereleaseChecks.Assert(_ConvertOnlineExpression != null, "No online expression returned");
                    OnlineUtilities.OnlineExpressionCreated(_ConvertOnlineExpression, _VisualizationData);
                }

                exception = null;
                _ReverseOnlineExpression = (IOnlineExpression3)PluginAccess.OnlineExpressionInterpreterAccess.Parse(_ReverseVarRef,
                                                                   TypeClass.Expression,
                                                                   onlineVarRefProvider,
                                                                   out exception);
                if (exception != null)
                {
                    res = false;
                    _Exception = exception;

                    String errorText = String.Format("{0} {1}", StringsVisuGenerated.Conversion_Umrechnung, _ConversionName);
                    String exceptionError = String.Format(StringsVisuGenerated.InvalidExpression_Error1, errorText, exception.Message);

                    Utilities.AddOnlineExpressionExceptionError(exception, _MessageManager, exceptionError, _LSourcePosition);
                }
                else
                {
                    PrereleaseChecks.Assert(_ReverseOnlineExpression != null, "No online expression returned");
                    OnlineUtilities.OnlineExpressionCreated(_ReverseOnlineExpression, _VisualizationData);
                }


                if (_ConditionVarRef != null)
                {
                    exception = null;
                    _ConditionOnlineExpression = (IOnlineExpression3)PluginAccess.OnlineExpressionInterpreterAccess.Parse(_ConditionVarRef,
                                                                       TypeClass.Statement,
                                                                       onlineVarRefProvider,
                                                                       out exception);
                    if (exception != null)
                    {
                        res = false;
                        _Exception = exception;

                        String errorText = String.Format("{0} {1}", StringsVisuGenerated.Conversion_Umrechnung, _ConversionName);
                        String exceptionError = String.Format(StringsVisuGenerated.InvalidExpression_Error1, errorText, exception.Message);

                        Utilities.AddOnlineExpressionExceptionError(exception, _MessageManager, exceptionError, _LSourcePosition);
                    }
                    else
                    {
                        PrereleaseChecks.Assert(_ConditionOnlineExpression != null, "No online expression returned");
                        OnlineUtilities.OnlineExpressionCreated(_ConditionOnlineExpression, _VisualizationData);
                    }
                }
            }
            _bInitialized = true;
            return res;
        }

        // interpret the conversion type and determine conversion names and condition type
        private void GetConversionMethods(IUnitConversionBase conversion, IUnitConversionObject convObj)
        {
            // get STCode for conversion
            if (conversion.ConversionType is IConversionTypeRefOtherConversions)
            {
                ICollection<ISwitchableTypeEntry> listRefConversions = (conversion.ConversionType as IConversionTypeRefOtherConversions).RefConversionsList;
                _ListRefConversions = new List<OnlineConversion>();

                foreach (ISwitchableTypeEntry entry in listRefConversions)
                {
                    _ListRefConversions.Add(new OnlineConversion(entry.RefConversionName, entry.SwitchConditionValue, conversion.ConversionCondition, _gdOnlineApplication, _VisualizationData, _MessageManager, _LSourcePosition, _VisualisationIEC, _globalClientData));
                }
            }
            else if (conversion.ConversionType is IConversionTypeGeneratesSTCode)
            {
                ConversionCondition conversionCondition;

                if (_stCondition == null)
                    conversionCondition = conversion.ConversionCondition;
                else
                    conversionCondition = _conditionTypeParent;

                IConversionTypeGeneratesSTCode conversionType = conversion.ConversionType as IConversionTypeGeneratesSTCode;

                if (conversionCondition == ConversionCondition.Parameter)
                {
                    string stConditionValue;
                    if (_stCondition == null)
                        stConditionValue = conversion.ConditionValue;
                    else
                        stConditionValue = _stCondition;

                    if (String.IsNullOrEmpty(stConditionValue) == false)
                    {
                        int nPos = stConditionValue.IndexOf('=');
                        stConditionValue = stConditionValue.Remove(nPos, 1);
                        Condition = stConditionValue;
                    }
                }
                else if (conversionCondition == ConversionCondition.Language)
                {
                    string stConditionValue;
                    if (_stCondition == null)
                        stConditionValue = conversion.ConditionValue;
                    else
                        stConditionValue = _stCondition;

                    char[] splitchars = { ',', ';' };
                    _conditionLanguages = stConditionValue.Split(splitchars, StringSplitOptions.RemoveEmptyEntries);
                }

                Convert = CreateConversion(conversion, conversionType, convObj);

                Reverse = CreateReverse(conversion, conversionType, convObj);
            }
        }

        // create the convert method
        private string CreateConversion(IUnitConversionBase conversion, IConversionTypeGeneratesSTCode ConvType, IUnitConversionObject obj)
        {
            IMessage message = null;
            List<string> listMessages = new List<string>();

            string stConv = ConvType.GetConversionExpression("rValue", conversion,
                                    obj.MetaObject.ProjectHandle,
                                    obj.MetaObject.ObjectGuid,
                                    out message,
                                    out listMessages);

            return stConv;
        }

        // create the reverse method
        private string CreateReverse(IUnitConversionBase conversion, IConversionTypeGeneratesSTCode ConvType, IUnitConversionObject obj)
        {
            IMessage message = null;

            string stReverse = ConvType.GetRevertExpression("rValue", conversion,
                                    obj.MetaObject.ProjectHandle,
                                    obj.MetaObject.ObjectGuid,
                                    out message);

            return stReverse;
        }

        // get the conversion object
        private IUnitConversionBase FindConversion(string stConversion, out IUnitConversionObject convObj)
        {
            convObj = null;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return null;

            int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            if (_gdOnlineApplication != Guid.Empty)
            {
                IMetaObjectStub metaApp = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, _gdOnlineApplication);
                foreach (Guid subObjectGuid in metaApp.SubObjectGuids)
                {
                    IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, subObjectGuid);
                    if (typeof(IUnitConversionObject).IsAssignableFrom(metaObject.ObjectType))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle,
                                                              metaObject.ObjectGuid);
                        convObj = mo.Object as IUnitConversionObject;

                        foreach (IUnitConversionBase conv in convObj.ConversionList)
                        {
                            if (conv.ConversionName == stConversion)
                                return conv;
                        }
                    }
                }

                foreach (Guid libGuid in APEnvironment.ObjectMgr.GetAllObjects(hProject))
                {
                    IMetaObjectStub metaLib = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, libGuid);
                    if (metaLib.ParentObjectGuid != Guid.Empty)
                        continue;
                    if (typeof(IUnitConversionObject).IsAssignableFrom(metaLib.ObjectType))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(metaLib.ProjectHandle,
                                                              metaLib.ObjectGuid);
                        convObj = mo.Object as IUnitConversionObject;

                        foreach (IUnitConversionBase conv in convObj.ConversionList)
                        {
                            if (conv.ConversionName == stConversion)
                                return conv;
                        }

                    }
                }
            }
            else
            {
                foreach (Guid actGuid in APEnvironment.ObjectMgr.GetAllObjects(hProject))
                {
                    IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, actGuid);

                    if (typeof(IUnitConversionObject).IsAssignableFrom(meta.ObjectType))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle,
                                                              meta.ObjectGuid);
                        convObj = mo.Object as IUnitConversionObject;

                        foreach (IUnitConversionBase conv in convObj.ConversionList)
                        {
                            if (conv.ConversionName == stConversion)
                                return conv;
                        }
                    }
                }
            }

            foreach (Core.IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (proj.Primary == false)
                {
                    foreach (Guid actGuid in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
                    {
                        IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, actGuid);
                        if (meta.ParentObjectGuid != Guid.Empty)
                            continue;

                        if (typeof(IUnitConversionObject).IsAssignableFrom(meta.ObjectType))
                        {
                            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle,
                                                                  meta.ObjectGuid);
                            convObj = mo.Object as IUnitConversionObject;

                            foreach (IUnitConversionBase conv in convObj.ConversionList)
                            {
                                if (conv.ConversionName == stConversion)
                                    return conv;
                            }
                        }
                    }
                }
            }

            return null;
        }

        public string Convert
        {
            get { return _FctConvert; }
            set
            {
                if (!(value == null | value == String.Empty))
                    _FctConvert = value;
            }
        }

        public string Reverse
        {
            get { return _FctReverse; }
            set
            {
                if (!(value == null | value == String.Empty))
                    _FctReverse = value;
            }
        }

        public string Condition
        {
            set
            {
                if (!(value == null | value == String.Empty))
                    _stCondition = value;
            }
        }

        string _ConversionName;
        private List<OnlineConversion> _ListRefConversions;
        private ConversionCondition _conditionTypeParent;
        private IUnitConversionBase _ConversionObj;
        private VisualizationData _VisualizationData;
        private IVisuMessageManager _MessageManager;
        private long _LSourcePosition;
        private IVisualisationIEC _VisualisationIEC;
        private IOnlineVarRefCreateArgumentsFactory _onlineVarRefCreateArgumentsFactory;
        private IVisuStructGlobalClientData _globalClientData;

        // conversion
        private string _FctConvert;
        private IOnlineExpression3 _ConvertOnlineExpression;
        private IOnlineVarRefCreateArguments _ConvertVarRef;

        // reverse
        private string _FctReverse;
        private IOnlineExpression3 _ReverseOnlineExpression;
        private IOnlineVarRefCreateArguments _ReverseVarRef;

        // condition
        private string _stCondition;
        private IOnlineExpression3 _ConditionOnlineExpression;
        private IOnlineVarRefCreateArguments _ConditionVarRef;
        private string[] _conditionLanguages;

        private Guid _gdOnlineApplication = Guid.Empty;
        private IOnlineVarRef _VarOnlineVarRef = null;
        private Exception _Exception = null;
        private bool _bInitialized = false;
    }

#endif
} // namespace PELTELOR.ElreVia.VisuGenerated.Online

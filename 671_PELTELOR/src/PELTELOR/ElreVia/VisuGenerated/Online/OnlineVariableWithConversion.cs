namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using System;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.LanguageModel;

    using PELTELOR.ElreVia.VisuGenerated.Visualisation;
    using PELTELOR.ElreVia.OnlineExpressionInterpreter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    #region 

    /// <summary>
    /// A variable which has been linked to online system to obtain its current value etc. at runtime.
    /// </summary>
    internal class OnlineVariableWithConversion : OnlineVariable, IVisuOnlineVariable
    {
        #region private member

        /// <summary>
        /// Our conversion
        /// </summary>
        private string _stConversionName;

        /// <summary>
        /// Actual resolved online version of this variable
        /// </summary>
        private IOnlineVarRef _VarOnlineVarRef;
        
        /// <summary>
        /// Has the conversion been initialized yet
        /// </summary>
        private bool _bInitializedConversion = false;

        /// <summary>
        /// Has this variable resumed the shared conversion since its last Suspend
        /// </summary>
        private bool _bConversionResumed = false;

        #endregion

        #region constructors

        /// <summary>
        /// Create a variable which will be linked to online system to obtain its current value etc. at runtime.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// Guid of online application
        /// </param>
        /// <param name="instancePath">
        /// Variable name or instance path.
        /// </param>
        /// <param name="owningElement">
        /// Visual element that owns this online object.
        /// </param>
        /// <param name="visualisationIEC">
        /// Part of source file of the visualization which contains this object.
        /// </param>
        /// <param name="lSourcePosition">
        /// Position in source file of the visualization which contains this object.
        /// </param>
        /// <param name="visualizationData">
        /// Data of the visualization which contains this object, will be incremented.
        /// </param>
        /// <param name="onlineManager">
        /// Reference to Online.Manager
        /// </param>
        /// <param name="messageManager">
        /// Reference to VisuMessageStorageManager
        /// </param>
        /// <param name="bReadonly">
        /// If set, value cannot be written, object represents a constant. 
        /// </param>
        /// <param name="stConversionName">
        /// Name of the conversion
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public OnlineVariableWithConversion(Guid gdOnlineApplication, IOnlineVarRefCreateArguments instancePath, IVisualElementIEC owningElement, IVisualisationIEC visualisationIEC, long lSourcePosition, VisualizationData visualizationData, OnlineManager onlineManager, IVisuMessageManager messageManager, bool bReadonly, string stConversionName, IGlobalContext globalContext)
            : base(gdOnlineApplication, instancePath, owningElement, visualisationIEC, lSourcePosition, visualizationData, onlineManager, messageManager, bReadonly)
        {
            // Every member call below passes this name to the OnlineManager, so it is the key that
            // ties this variable to its conversion.
            _stConversionName = stConversionName;

            IVisuStructGlobalClientData vsgcd = null;

            // Only client data that also implements IVisuStructClientData2 supplies global data;
            // otherwise the conversion is created with null global data.
            IVisuStructClientData vscd = visualizationData.ClientData;
            if (vscd is IVisuStructClientData2)
            {
                vsgcd = (vscd as IVisuStructClientData2).Get_globaldata();
            }

            // The conversion is created here, but its variable is only attached later by
            // GetOnlineVarFromBaseClassAndSetItInConversion, so a call into it before that has no
            // variable set.
            onlineManager.CreateOnlineConversion(stConversionName, lSourcePosition, visualisationIEC, vsgcd);
        }

        #endregion 

        #region IVisuOnlineVariable Members

        /// <summary>
        /// Is this variable considered "good", solely based on its type of connection (InstancePath/Literal)
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// True if the VarRef object was created successfully.
        /// </returns>
        public new bool IsGood(IGlobalContext globalContext)
        {
            // The resolved variable is set into the conversion before each query, because
            // WriteValue may have replaced it with a constant in the meantime.
            GetOnlineVarFromBaseClassAndSetItInConversion();
            return OnlineManager.IsGoodConversion(_stConversionName);
        }

        /// <summary>
        /// Ensures that the Watch is subscribed.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Always true.
        /// </returns>
        public new bool Resume(IGlobalContext globalContext)
        {
            // This is never changed, so Resume returns true on every call, not only the first.
            bool bFirstCall = true;

            // The flag makes the one-time initialization run only once, whether Resume or GetState
            // is called first; both methods guard it with the same flag.
            if (!_bInitializedConversion)
            {
                // must only be called once, otherwise there will be a Warning in logger "PLC",           
                Initialize();
                GetOnlineVarFromBaseClassAndSetItInConversion();

                OnlineManager.InitializeConversion(_stConversionName);

                _bInitializedConversion = true;
            }

            // The base watch is resumed before the conversion, so the conversion starts with a
            // live variable beneath it.
            base.Resume(globalContext);
            OnlineManager.ResumeConversion(_stConversionName);
            _bConversionResumed = true;

            return bFirstCall;
        }

        /// <summary>
        /// Suspend the Watch
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public new void Suspend(IGlobalContext globalContext)
        {
            // Nothing is suspended before initialization, so calling Suspend before Resume or
            // GetState does nothing, including the base watch.
            if (_bInitializedConversion)
            {
                OnlineManager.SuspendConversion(_stConversionName);
                _bConversionResumed = false;
                base.Suspend(globalContext);
            }
        }

        /// <summary>
        /// Get the variables actual value from the watch.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current value of the variable.
        /// </returns>
        public new object GetValue(IGlobalContext globalContext)
        {
            // the unconverted value
            object objUnconvertedValue = null;
            // The raw value is read first, then the conversion is pointed at the real variable
            // again before it converts that value.
            objUnconvertedValue = base.GetValue(globalContext);

            GetOnlineVarFromBaseClassAndSetItInConversion();
            
            // the converted value
            object objConvertedValue = OnlineManager.GetValueConversion(objUnconvertedValue, _stConversionName);

            return objConvertedValue; 
        }

        /// <summary>
        /// Get the checksum of this variables value from the watch.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// The 32-bit checksum of the value.
        /// </returns>
        public new long GetChecksum(IGlobalContext globalContext)
        {           
            GetOnlineVarFromBaseClassAndSetItInConversion();
            
            return OnlineManager.GetChecksumConversion(_stConversionName);
        }

        /// <summary>
        /// Write a new value to this variable.
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public new void WriteValue(object obj, IGlobalContext globalContext)
        {
            // On a read-only variable the write is silently dropped and the conversion is not
            // touched.
            if (!IsVariableReadOnly)
            {
                // For the write the conversion's variable is swapped for a constant holding the
                // value being written, typed as REAL. Later reads restore the real variable.
                UseDummyOnlineVarAndSetItInConversion(obj);

                // The conversion runs in the write direction, and the base class writes the
                // converted result, not the value that was passed in.
                object objConvertedValue = OnlineManager.WriteValueConversion(obj, _stConversionName);
                base.WriteValue(objConvertedValue, globalContext);
            }
        }

        /// <summary>
        /// Get the display state of the value.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current display state of this variable.
        /// </returns>
        public new VarRefState GetState(IGlobalContext globalContext)
        {   
            // This is the same one-time initialization as in Resume and shares its flag, so the
            // state can be queried before any Resume.
            if (!_bInitializedConversion)
            {
                // must only be called once, otherwise there will be a Warning in logger "PLC",           
                Initialize();
                GetOnlineVarFromBaseClassAndSetItInConversion();

                OnlineManager.InitializeConversion(_stConversionName);

                _bInitializedConversion = true;
            }

            // This also runs right after initialization; it only sets the cached var ref into the
            // conversion again.
            GetOnlineVarFromBaseClassAndSetItInConversion();
            return OnlineManager.GetStateConversion(_stConversionName);
        }

        /// <summary>
        /// Get the actual value of read text field as double, e.g. for termometers.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current value of the variable as double.
        /// </returns>
        public new double GetValueAsDouble(IGlobalContext globalContext)
        {
            double fDouble = 0.0;

            // This goes through the converted GetValue. A null result gives 0.0.
            object objValue = GetValue(globalContext);
            if (objValue != null)
            {
                // Get the constant value from a VarRef: Allows using the value of a VAR_CONSTANT as a parameter for the box without using a <text> tag
                PELTELOR.ElreVia.Core.LanguageModel.ICompiledType typ = Type;
                // A string value on a variable whose type is a VarRef is taken as the name of
                // another variable. If that name resolves to a constant, the constant's value is
                // used instead of the text.
                if ((objValue is string) &&
                    (typ != null) &&
                    (typ.Class == TypeClass.clVarRef))
                {
                    IVarRef varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(GdOnlineApplication, (string)objValue);
                    // The lookup result is dereferenced without a check, so this assumes
                    // GetVarReference returns an object for every name.
                    if (varRef.ConstantValue != null)
                        objValue = varRef.ConstantValue;
                }

                fDouble = Utilities.ConvertToDouble(objValue);
            }

            return fDouble;
        }

        /// <summary>
        /// Get the actual value of read text field as string, e.g. for text displays.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Text representation of the variables current value.
        /// </returns>
        public new string GetValueAsString(IGlobalContext globalContext)
        {
            string stString = string.Empty;

            // The converted value is formatted. A null result gives an empty string.
            object objValue = GetValue(globalContext);
            if (objValue != null)
            {
                stString = Convert.ToString(objValue);
            }

            return stString;
        }

        /// <summary>
        /// Release variable from its Online expression immediately
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public new void Release(IGlobalContext globalContext)
        {
            GetOnlineVarFromBaseClassAndSetItInConversion();
            OnlineManager.GetStateConversion(_stConversionName);

            // Only a resume this variable still holds is given back, so a conversion shared with
            // other variables keeps running for them.
            if (_bConversionResumed)
            {
                OnlineManager.SuspendConversion(_stConversionName);
                _bConversionResumed = false;
            }
            base.Release(globalContext);
        }

        /// <summary>
        /// Write Value as double
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public new void WriteValueAsDouble(double obj, IGlobalContext globalContext)
        {
            // The double is boxed and goes through WriteValue, so the read-only check and the
            // conversion both apply.
            WriteValue(obj, globalContext);
        }

        /// <summary>
        /// Write Value as string
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public new void WriteValueAsString(string obj, IGlobalContext globalContext)
        {
            WriteValue(obj, globalContext);
        }

        /// <summary>
        /// Release variable from its Online expression immediately
        /// </summary>
        public new void Dispose()
        {
            // Dispose only forwards to Release with a null context.
            Release(null);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Get the onlinevarref from the baseclass and set it in the Converison
        /// </summary>
        private void GetOnlineVarFromBaseClassAndSetItInConversion()
        {
            // The var ref is resolved once and cached. Later calls only set the cached instance
            // into the conversion again.
            if (_VarOnlineVarRef == null)
            {
                _VarOnlineVarRef = GetOnlineVarRef();
                if (_VarOnlineVarRef == null)
                {
                    // With no watch var ref available, a placeholder backed by OnlineExpression
                    // stands in, so the conversion always receives a non-null variable.
                    PlaceholderOnlineVarRef placeholder = new PlaceholderOnlineVarRef(OnlineExpression);
                    _VarOnlineVarRef = placeholder;
                }                
            }

            OnlineManager.SetVariableInConversion(_stConversionName, _VarOnlineVarRef);
        }

        /// <summary>
        /// Use a dummy onlinevarref
        /// </summary>
        /// <param name="value">
        /// Value for the dummy onlinevarref
        /// </param>
        private void UseDummyOnlineVarAndSetItInConversion(object value)
        {
            // The value is always typed as REAL, whatever the runtime type of the value.
            IOnlineVarRef varRef = new ConstantOnlineVarRef(value, TypeClass.clReal);
            OnlineManager.SetVariableInConversion(_stConversionName, varRef);
        }

        #endregion
    }

    #endregion
}

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Online;
using PELTELOR.ElreVia.VisuGenerated.Online.LocalVar;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated.Visualisation.Placeholder;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

/* CAUTION. There are some static variables(s_Types) which assumes that:
- Types used in visualisation frame parameters (assigned frame parameters and dynamic frame parameters) are not language model projetc specific!
*/

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    [TypeGuid("{D6845C7C-3068-4761-BB51-E53B068F3BE0}")]
    sealed class VisualisationParameters : IVisualisationParameters4, PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefProvider2
    {

        public VisualisationParameters()
        {
        }

        public IFrameParameterAssignment[] Assignments
        {
            get { return _assignments; }
        }

        internal bool HasAssignments
        {
            get
            {
                bool bHasAssignments = _assignments != null && _assignments.Length > 0;
                return bHasAssignments;
            }
        }

        internal long SourcePosition
        {
            set
            {
                _lSourcePosition = value;
            }
        }


        public string ReferencedVisualization
        {
            set
            {
                // The cached prefix depends on this name.
                _stReferencedVisualization = value;
                // Namespace prefix must be determined again...
                _stNamespacePrefix = null;
            }
        }

        public void SetReferencedVisualization(string stReferencedVisualization, string stNamespaceReferencingVisualization)
        {
            System.Diagnostics.Debug.Assert(false, "Should no longer called. Replaced by SetReferencedVisualization(string, string, VisualisationParameters)");
        }

        public void SetReferencedVisualization(string stReferencedVisualization, string stNamespaceReferencingVisualization, VisualisationParameters visualisationParametersOfReferencingVisualization)
        {
            _stReferencedVisualization = stReferencedVisualization;
            _stNamespaceReferencingVisualization = stNamespaceReferencingVisualization;

            // Qualify any FrameParameterAssignments without namespace prefix - using the passed namespace name
            // The referenced visualization should not qualify any FrameParameterAssignments!
            // check necessary if this is called from Visualisation.SetParametersToVisualisation

            // Namespace prefix must be determined again...
            _stNamespacePrefix = null;

            if (_assignments != null)
            {
                for (int i = 0; i < _assignments.Length; ++i)
                {
                    FrameParameterAssignment frameParameterAssignment = _assignments[i] as FrameParameterAssignment;
                    if (frameParameterAssignment != null)
                    {
                        // AlreadyQualified guards against prefixing the same value twice when this
                        // method is called again.
                        if (!frameParameterAssignment.AlreadyQualified)
                        {
                            // Without a referencing namespace the value is left as it is, but it
                            // is still marked so it is not revisited.
                            if (string.IsNullOrEmpty(stNamespaceReferencingVisualization))
                            {
                                // No namespace -> nothing to do
                                frameParameterAssignment.AlreadyQualified = true;
                            }
                            else
                            {
                                // A trailing dot is ensured, e.g. "App" becomes "App.".
                                string stNSReferencingVisualization = _stNamespaceReferencingVisualization;
                                if (!stNSReferencingVisualization.EndsWith("."))
                                    stNSReferencingVisualization += ".";

                                string stExpression = NamespaceQualifier.Qualify(frameParameterAssignment.Value, visualisationParametersOfReferencingVisualization, stNSReferencingVisualization);

                                frameParameterAssignment.Value = stExpression;
                                frameParameterAssignment.AlreadyQualified = true;
                            }
                        }
                    }
                }
            }
        }

        // Static dictionary map how to convert IEC-Type to TypeClass
        static TypeClassMapping s_Types;

        // Static Constructor
        static VisualisationParameters()
        {
            // Supported types
            s_Types = new TypeClassMapping();

            // The mapping is keyed by the enum name text of each supported TypeClass.
            // DetermineType therefore matches only type strings equal to those names.
            for (int i = 0; i < LocalVisualizationVariable.SUPPORTED_TYPES.Length; ++i)
            {
                s_Types.Add(LocalVisualizationVariable.SUPPORTED_TYPES[i].ToString(),
                    LocalVisualizationVariable.SUPPORTED_TYPES[i]);
            }
        }

        internal string NamespacePrefix
        {
            get
            {
                // The prefix is computed lazily and cached. Both setters reset it to null to force
                // recomputation.
                if (_stNamespacePrefix == null)
                {
                    // The field starts as string.Empty, so null appears only if the setter was
                    // given null.
                    if (_stReferencedVisualization == null)
                    {
                        _stNamespacePrefix = string.Empty;
                    }
                    else
                    {
                        // With referenced "Lib.Sub.Visu" the prefix is "Lib.Sub.". With
                        // referencing namespace "App" it becomes "App.Lib.Sub.".
                        int iPos = _stReferencedVisualization.LastIndexOf('.');
                        if (0 <= iPos)
                        {
                            _stNamespacePrefix = _stReferencedVisualization.Substring(0, iPos + 1);
                            if (!string.IsNullOrEmpty(_stNamespaceReferencingVisualization))
                            {
                                string stNSReferencingVisualization = _stNamespaceReferencingVisualization;
                                if (!stNSReferencingVisualization.EndsWith("."))
                                    stNSReferencingVisualization += ".";

                                stNSReferencingVisualization += _stNamespacePrefix;
                                _stNamespacePrefix = stNSReferencingVisualization;
                            }
                        }
                        else
                        {
                            // When the referenced name has no dot, the cached prefix is still null
                            // at this point. Concatenating null adds nothing, so referencing "App"
                            // yields just "App.".
                            if (string.IsNullOrEmpty(_stNamespaceReferencingVisualization))
                                _stNamespacePrefix = string.Empty;
                            else
                            {
                                string stNSReferencingVisualization = _stNamespaceReferencingVisualization;
                                if (!stNSReferencingVisualization.EndsWith("."))
                                    stNSReferencingVisualization += ".";

                                stNSReferencingVisualization += _stNamespacePrefix;
                                _stNamespacePrefix = stNSReferencingVisualization;
                            }
                        }
                    }
                }
                return _stNamespacePrefix;
            }
        }


        public void Initialize(IFrameParameterAssignment[] assignments)
        {
            _assignments = assignments;
        }

        /// <summary>
        /// Initialization of VisualisationParameters with messageManager and VisualizationData
        /// the messageManager is used for output error message
        /// the visualizationData is used for create OnlineVarRef for supported types
        /// </summary>
        /// <param name="messageManager">the message manager</param>
        /// <param name="visualizationData">the visualization data</param>
        public void Initialize(IVisuMessageManager messageManager, IVisualizationData visualizationData)
        {
            Initialize(null, messageManager, visualizationData);
        }

        public void Initialize(IFrameParameterAssignment[] assignments, IVisuMessageManager messageManager, IVisualizationData visualizationData)
        {
            _assignments = assignments;
            _messageManager = messageManager;
            // Only the concrete VisualizationData is accepted; other implementations make this
            // cast throw.
            _visualizationData = (VisualizationData)visualizationData;
        }

        public int GetCount()
        {
            int iCount = 0;

            if (_assignments != null)
            {
                iCount = _assignments.Length;
            }

            return iCount;
        }

        public void SetValue(string stVariableName, object value, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments args =
                _visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stVariableName);

            ILocalVisualizationVarRef varRef;
            // Names without a registered local variable are ignored silently.
            if (_localVisualisationVariables.TryGetValue(args, out varRef))
            {
                varRef.Variable.WriteValue(value, globalContext);
            }
        }

        public bool HasVariable(string stVariableName)
        {
            PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments args =
                _visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stVariableName);

            return _localVisualisationVariables.ContainsKey(args);
        }

        private bool IsVisuStructFont(string stType)
        {
            // The comparison ignores case.
            return stType.ToUpperInvariant().Equals("VISUELEMS.VISUSTRUCTFONT");
        }

        private bool IsVisuStructTextAndId(string stType)
        {
            return stType.ToUpperInvariant().Equals("VISUELEMS.VISUSTRUCTTEXTANDID");
        }

        /// <summary>
        /// Checks the assignments. Assignments has the <code>Type</code> <code>Variable</codes> a new
        /// assginment will created.
        /// If some errors occurred they are reported to <code>VisuMessageManager</code>.
        /// </summary>
        /// <param name="visualObject">the visual object </param>
        /// <param name="iOnlineApplicationProjectHandle">OnlineApplicationProjectHandle </param>
        /// <param name="gdOnlineApplication">the online application</param>
        /// <param name="variablesRequest"> the servicse prameter</param>
        public void CheckAssignments(IVisualObject visualObject, int iOnlineApplicationProjectHandle,
            Guid gdOnlineApplication, GetVariablesRequest variablesRequest)
        {
            //create new LocalVisualizationVariable
            this._localVisualisationVariables = new LocalVisualizationVarRefMapping();

            // Determine all defined variables of the visualization
            IVisualInterfaceService3 service = APEnvironment.CreateVisualInterfaceService();
            service.Initialize((IVisualObject)visualObject.MetaObject.Object);
            IVisualInterfaceVariable[] variables = service.GetVariables(variablesRequest);

            // all variables of the visualization defined?
            if (variables != null && variables.Length > 0)
            {
                // Map used to verify existing parameter assignments
                Dictionary<string, string> parameterMap = new Dictionary<string, string>();

                // map of created IFrameParameterAssignments. If constant elements aren't defined
                // it will auto created and added to _assignments list
                List<IFrameParameterAssignment> paramList = new List<IFrameParameterAssignment>();

                for (int i = 0; i < variables.Length; i++)
                {
                    // save variables of visualization
                    parameterMap.Add(variables[i].Name.ToLowerInvariant(), variables[i].Type.ToUpperInvariant());

                    // check for input or const elements
                    if (variables[i].VariableType == Operator.Input || variables[i].VariableType == Operator.Const)
                    {
                        // The value stays null unless a literal initial value is found below.
                        FrameParameterAssignment param = new FrameParameterAssignment(variables[i].Name, null, BasicTypeNodeFlags.Local, variables[i].Type);
                        paramList.Add(param);

                        // try to cast to IVisualInterfaceVariable3 for initial value
                        IVisualInterfaceVariable3 var3 = variables[i] as IVisualInterfaceVariable3;
                        if (var3 != null)
                        {
                            if (var3.InitialValue != null)
                            {
                                string initialValue = var3.InitialValue.ToString();

                                // check for literalexpression
                                if (var3.InitialValue is ILiteralExpression)
                                {
                                    ILiteralExpression literalExpr = (ILiteralExpression)var3.InitialValue;
                                    ILiteralValue literalValue = literalExpr.LiteralValue;

                                    // Constant types not listed here keep the expression's
                                    // ToString text as the value.
                                    switch (literalExpr.ConstantType)
                                    {
                                        // Boolean type
                                        case TypeClass.BOOL:
                                            {
                                                // bool.ToString yields "True" or "False".
                                                initialValue = literalValue.Bool.ToString();
                                            } break;

                                        // Unsigned Integer type
                                        case TypeClass.BYTE:
                                        case TypeClass.DWORD:
                                        case TypeClass.UINT:
                                        case TypeClass.ULINT:
                                        case TypeClass.USINT:
                                        case TypeClass.UDINT:
                                        case TypeClass.UINT64:
                                        case TypeClass.WORD:
                                            {
                                                initialValue = literalValue.UnsignedLong.ToString();
                                            } break;

                                        // Signed Integer type    
                                        case TypeClass.DINT:
                                        case TypeClass.INT:
                                        case TypeClass.LINT:
                                        case TypeClass.SINT:
                                            {
                                                initialValue = literalValue.SignedLong.ToString();
                                            } break;

                                        // String type    
                                        case TypeClass.STRING:
                                        case TypeClass.WSTRING:
                                            {
                                                initialValue = literalValue.String;
                                            } break;

                                        // Floating type    
                                        case TypeClass.ANY_REAL:
                                        case TypeClass.REAL:
                                            {
                                                // Invariant culture keeps '.' as the decimal
                                                // separator, e.g. "1.5" and not "1,5" under a German
                                                // culture.
                                                initialValue = literalValue.Float.ToString(CultureInfo.InvariantCulture);
                                            } break;

                                        // Time type    
                                        case TypeClass.TIME:
                                        case TypeClass.DATE:
                                        case TypeClass.DT:
                                        case TypeClass.LTIME:
                                        case TypeClass.TOD:
                                            {
                                                // Time and date literals are passed on as their
                                                // signed integer value, not as IEC literal text.
                                                initialValue = literalValue.SignedLong.ToString();
                                            } break;
                                    }
                                    param.Value = initialValue;
                                }
                                else
                                {
                                    // initialValue unknown: error; otherwise automatically constants of type LINT are used for initial values....
                                    string error = string.Format(StringsVisuGenerated.InvalidInitialValue_Error, initialValue);
                                    this._messageManager.AddError(error, _lSourcePosition);
                                }
                            }
                        }
                    }
                }

                // New input/const values automatically generated?
                if (paramList.Count > 0)
                {
                    // yes: add it to existing assignments
                    if (this.HasAssignments == true)
                    {
                        for (int i = 0; i < this._assignments.Length; i++)
                        {
                            paramList.Add(this._assignments[i]);
                        }
                    }
                    this._assignments = paramList.ToArray();
                }


                if (this.HasAssignments == true)
                {

                    string parameter = null;
                    string variableType = null;
                    string errortext = null;

                    // check the parameterassignments of the arguments
                    for (int i = 0; i < this._assignments.Length; i++)
                    {
                        // Every assignment is cast to FrameParameterAssignment, so another
                        // implementation in the array throws here.
                        FrameParameterAssignment param = (FrameParameterAssignment)this._assignments[i];

                        parameter = param.Parameter.ToLowerInvariant();

                        // skip local constants and passwords
                        if (param.Type != BasicTypeNodeFlags.Local && param.Type != BasicTypeNodeFlags.Password)
                        {
                            // check for parameter assignments for a visulaisation variable
                            // and if the assignment exists in the visualization
                            if (parameterMap.ContainsKey(parameter))
                            {
                                // the visualisation variable Type
                                variableType = parameterMap[parameter];

                                // get definition of sourceType of variable
                                IExpression expr = PluginAccess.LanguageModelManagerAccess.CreateParser2(param.Value).ParseExpression();

                                ICompiledType typeValue = null;

                                if (expr != null)
                                {
                                    IExpressionTypifier2 typifier = CreateExpressionTypifier2(gdOnlineApplication, expr);
                                    typifier.TypifyExpression(expr);

                                    typeValue = expr.Type;
                                    // If the typifier leaves no type, the variable reference's
                                    // watch expression is used as a fallback source for the type.
                                    if (expr.Type == null)
                                    {

                                        IVarRef varRef = null;

                                        varRef = APEnvironment.LanguageModelMgr.GetVarReference(gdOnlineApplication, param.Value);

                                        if (varRef != null && varRef.WatchExpression != null && varRef.WatchExpression.Type != null)
                                        {
                                            typeValue = varRef.WatchExpression.Type;
                                        }
                                    }
                                }

                                // Font and text-and-id structure parameters are exempt from both
                                // the typify error and the compatibility check.
                                if (typeValue == null && !IsVisuStructFont(variableType) && !IsVisuStructTextAndId(variableType))
                                {
                                    // The wording of the error depends on whether the value is
                                    // used by an ICE application.
                                    bool bIsUsedByICEApplication = IsUsedByICEApplication(visualObject.MetaObject.ObjectGuid, gdOnlineApplication, param.Value);
                                    if (bIsUsedByICEApplication)
                                        errortext = string.Format(StringsVisuGenerated.ExpressionTypifyFailed_Error, param.Value);
                                    else
                                        errortext = string.Format(StringsVisuGenerated.ExpressionTypifyFailed_Error1, param.Value);

                                    this._messageManager.AddError(errortext, _lSourcePosition);
                                }
                                else
                                {
                                    try
                                    {
                                        if (!IsVisuStructFont(variableType) && !IsVisuStructTextAndId(variableType))
                                        {
                                            if (!IsCompatible(variableType, typeValue, gdOnlineApplication,
                                                visualObject.MetaObject.ProjectHandle,
                                                out errortext))
                                            {
                                                // IsCompatible may already supply a specific
                                                // message; the generic mismatch text is used only
                                                // when it did not.
                                                if (String.IsNullOrEmpty(errortext))
                                                {
                                                    errortext = string.Format(StringsVisuGenerated.FrameParameterTypeMismatch_Error, _stReferencedVisualization);
                                                }
                                                this._messageManager.AddError(errortext, _lSourcePosition);
                                            }
                                            else if ((param.Type & (BasicTypeNodeFlags.InOut | BasicTypeNodeFlags.Password)) != 0)
                                            {
                                                // Check whether a constant value is passed where a reference parameter is expected
                                                // get information about reference types
                                                ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(gdOnlineApplication);
                                                IScope scope = context != null ? context.CreateGlobalIScope() : null;
                                                if (scope != null && expr != null)
                                                {
                                                    // only literals are evaluated as constant
                                                    ILiteralValue literalValue = expr.Literal(scope);
                                                    // A non-null literal means the argument is a
                                                    // constant, which is reported as an error.
                                                    if (literalValue != null)
                                                    {
                                                        this._messageManager.AddError(
                                                            string.Format(StringsVisuGenerated.NoConstArgumentForReferenceParam_Error,
                                                            param.Value), this._lSourcePosition);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        //maybe the context was not set correctly
                                        errortext = string.Format(StringsVisuGenerated.FrameParameterTypeMismatch_Error, _stReferencedVisualization);
                                        this._messageManager.AddError(errortext, _lSourcePosition);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the parameters.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="iOnlineApplicationProjectHandle">The i online application project handle.</param>
        /// <param name="gdOnlineApplication">The gd online application.</param>
        /// <param name="visualObject">the visual object</param>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns></returns>
        public OnlineExpressionInterpreter.IOnlineVarRefCreateArguments ResolveParameters(
            OnlineExpressionInterpreter.IOnlineVarRefCreateArguments expression,
            int iOnlineApplicationProjectHandle, Guid gdOnlineApplication, IVisualObject visualObject,
            out VisualisationParameterType parameterType,
            ConvertedIECCode.IGlobalContext globalContext)
        {
            //UnitFrameparameterExpression
            string stOriginalExpression = ((OnlineVarRefCreateArguments)expression).Variable;

            string stExpression = stOriginalExpression;

            parameterType = VisualisationParameterType.None;
            if (HasAssignments)
            {
                // to get the correct type of the local variable we have to store ALL assignments found
                int iAssignedFrameparameterCounter = 0;
                int iNonAssignedFrameparameterCounter = 0;
                int iLocalVariableCounter = 0;

                for (int i = 0; i < _assignments.Length; ++i)
                {
                    FrameParameterAssignment framepara = (FrameParameterAssignment)this._assignments[i];

                    string stAssignment = framepara.Value;
                    // Local parameters are substituted by their own name rather than their value.
                    // The resulting expression therefore keeps referring to the local variable,
                    // which is registered in _localVisualisationVariables below.
                    if (BasicTypeNodeFlags.Local == framepara.Type)
                    {
                        stAssignment = framepara.Parameter;
                    }

                    bool bAssignmentPerformed, bIsExpression;
                    // Assignments are applied one after another to the running expression, so the
                    // order of _assignments decides which replacement acts first.
                    stExpression = PlaceholderResolver.ReplacePlaceholder(
                        stExpression,
                        framepara.Parameter,
                        stAssignment, false, out bAssignmentPerformed, out bIsExpression, framepara.ObjectValue);

                    if (bAssignmentPerformed)
                    {
                        switch (framepara.Type)
                        {
                            case (BasicTypeNodeFlags.Const):
                                {
                                    // Nothing to do
                                }
                                break;
                            case (BasicTypeNodeFlags.Variable):
                                if (bIsExpression)
                                {
                                    iAssignedFrameparameterCounter++;
                                }
                                else
                                {
                                    iNonAssignedFrameparameterCounter++;
                                }
                                break;
                            case (BasicTypeNodeFlags.InOut):
                            case (BasicTypeNodeFlags.Password):
                                {
                                    iNonAssignedFrameparameterCounter++;
                                }
                                break;
                            case (BasicTypeNodeFlags.Local):
                                {
                                    // Local constant, check such a local constant is already added to
                                    // _localVisualisationVariables
                                    OnlineExpressionInterpreter.IOnlineVarRefCreateArguments onlineVarRefCreateArguments =
                                        this._visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(
                                            framepara.Parameter);
                                    if (!_localVisualisationVariables.ContainsKey(onlineVarRefCreateArguments))
                                    {
                                        // Is the type supported?
                                        TypeClass typeClass = DetermineType(framepara.IECType);
                                        LocalVisualizationVarRef varRef;

                                        // When the name lookup fails, a complex type (STRING with
                                        // length, enum) is tried next. Even if that also fails, an
                                        // error is reported and the variable is still created with
                                        // UNSUPPORT_TYPE.
                                        if (TypeClass.UNSUPPORT_TYPE == typeClass)
                                        {
                                            typeClass = DeriveComplexTypeClass(gdOnlineApplication, framepara.IECType);
                                            if (TypeClass.UNSUPPORT_TYPE == typeClass)
                                            {
                                                string stError = string.Format(StringsVisuGenerated.UnsupportedLocalVariableType_Error,
                                                    stOriginalExpression, framepara.Parameter, framepara.IECType);
                                                _messageManager.AddError(stError, _lSourcePosition);
                                            }
                                        }
                                        else
                                        {
                                            // Class is stored on the assignment only for directly
                                            // mapped types. ReplaceVisuLocalVariables relies on
                                            // this field.
                                            framepara.Class = typeClass;
                                        }
                                        varRef = new LocalVisualizationVarRef(
                                            new LocalVisualizationVariable(this._assignments[i].Parameter, this._assignments[i].Value, typeClass), globalContext);
                                        _localVisualisationVariables.Add(onlineVarRefCreateArguments, varRef);
                                    }
                                    // This is counted for every hit, including when the local
                                    // variable already existed from an earlier call.
                                    ++iLocalVariableCounter;
                                }
                                break;
                        }
                    }
                }

                // determine type of expression
                if (iAssignedFrameparameterCounter > 0 && iNonAssignedFrameparameterCounter == 0 && iLocalVariableCounter == 0)
                {
                    parameterType = VisualisationParameterType.OnlyAssigned;
                }
                else if (iAssignedFrameparameterCounter == 0 && iNonAssignedFrameparameterCounter > 0
                    && iLocalVariableCounter == 0)
                {
                    parameterType = VisualisationParameterType.OnlyNonAssigned;
                }
                else if (iAssignedFrameparameterCounter == 0 && iNonAssignedFrameparameterCounter == 0
                    && iLocalVariableCounter > 0)
                {
                    parameterType = VisualisationParameterType.OnlyLocalConstant;
                }
            }
            // Adds a variable that is determined by the variable name (may contain invalid characters).
            // A local visualization variable with the determined variable name is added.
            AddExpressionVariable(stExpression, gdOnlineApplication, visualObject.MetaObject.ObjectGuid, parameterType, globalContext);

            // The result carries the fully substituted expression but keeps the AlreadyQualified
            // flag of the incoming argument.
            return new OnlineVarRefCreateArguments(stExpression, gdOnlineApplication, null)
            {
                AlreadyQualified = ((OnlineVarRefCreateArguments)expression).AlreadyQualified
            };
        }

        /// <summary>
        /// checks the stType for supported types and returns the mapped TypeClass
        /// if not supported the TypeClass.UNSUPPORT_TYPE will returned
        /// </summary>
        /// <param name="gdOnlineApplication">the online application</param>
        /// <param name="stType">the expression/variable string</param>
        /// <returns>the TypeClass or TypeClass.UNSUPPORT_TYPE</returns>
        TypeClass DeriveComplexTypeClass(Guid gdOnlineApplication, string stType)
        {
            ICompiledType dataType = PluginAccess.LanguageModelManagerAccess.CreateParser2(stType).ParseTypeDeclaration();
            if (dataType != null)
            {
                // STRING and WSTRING declarations (with or without a length) map directly to their
                // own class.
                if (dataType.Class == TypeClass.STRING || dataType.Class == TypeClass.WSTRING)
                {
                    return dataType.Class;
                }
            }

            //check for enumeration.
            IExpression expression = PluginAccess.LanguageModelManagerAccess.CreateParser2(stType).ParseExpression();

            IExpressionTypifier2 typifier = CreateExpressionTypifier2(
                gdOnlineApplication, expression);
            typifier.TypifyExpression(expression);

            if (expression != null && expression.Type != null &&
                expression.Type is IUserdefType)
            {
                IUserdefType userType = (IUserdefType)expression.Type;
                // The compile context of the application is used without a null check here.
                var signature = APEnvironment.LanguageModelMgr.GetCompileContext(gdOnlineApplication).GetSignatureById(userType.SignatureId);
                if (signature != null &&
                    signature.GetFlag(SignatureFlag.Enum) == true &&
                    signature.Locals != null && signature.Locals.Length > 0 &&
                    signature.Locals[0].Initial != null && signature.Locals[0].Initial.Type != null)
                {
                    // For an enum, the class of its first enumerator's initial value stands for
                    // the enum's base type.
                    return signature.Locals[0].Initial.Type.Class;
                }
            }

            // Type currently not supported
            return TypeClass.UNSUPPORT_TYPE;
        }

        private void SetFontParameterStructureIfNecessary(FrameParameterAssignment childParameter, FrameParameterAssignment parentParameter)
        {
            //instancepath special case: 
            //In this case we have to pass on the value parameters of type FontParameterStructure
            //If we have an instancepath of visu A (File myInstancePath;) -> visu B (Placeholder {ivu instancepath}) 
            //-> visu C (Placeholder {iv u instancepath} ) 
            //it is not enough to pass just the instancepath as string. 
            //The font is defined in visu B. Visu C does not have access to B and thus cannot resolve the FontName into a FontID.
            //Therefore we create a FontParameterStructure for visu C and visu "fontName" inside the struct with fontname
            //being its string parameter
            if (childParameter.Parameter == parentParameter.Parameter && parentParameter.ObjectValue != null)
            {
                //pass on the objectvalue created for the parent
                childParameter.ObjectValue = parentParameter.ObjectValue;
            }
        }

        //Semantically the same "InstancePath" as the font: See comment above
        private void SetTextParameterStructureIfNecessary(FrameParameterAssignment childParameter, FrameParameterAssignment parentParameter)
        {
            if (childParameter.Parameter == parentParameter.Parameter && parentParameter.ObjectValue != null)
            {
                childParameter.ObjectValue = parentParameter.ObjectValue;
            }
        }

        /// <summary>
        /// Resolves the parameters to the given parent visualObject and
        /// replaces the child's placeholders and values with its own parameters using the information
        /// in the IFrameVariables structure.
        /// </summary>
        /// <param name="parent">The parent visual visualObject.</param>
        /// <param name="child">The visual visualObject which have to resolve its parameters.</param>
        /// <param name="parameters">The parameters of the child visualisation.</param>
        public IVisualisationParameters ResolveParameters(IVisualObject parent, IVisualObject child, IVisualisationParameters parameters)
        {
            VisualisationParameters frameVariables = (VisualisationParameters)parameters;
            // Both sides need assignments. Every parent parameter is substituted into every child
            // value, so the cost is parent count times child count.
            if (this.HasAssignments && frameVariables.HasAssignments)
            {
                IFrameParameterAssignment[] thisAssignments = this.Assignments;
                IFrameParameterAssignment[] frameAssignments = frameVariables.Assignments;

                for (int i = 0; i < thisAssignments.Length; ++i)
                {
                    for (int j = 0; j < frameAssignments.Length; ++j)
                    {
                        var thisAssignment = ((FrameParameterAssignment)thisAssignments[i]);
                        var frameAssignment = ((FrameParameterAssignment)frameAssignments[j]);

                        // replace parameters
                        string stExpression = PlaceholderResolver.ReplacePlaceholder(
                            frameAssignments[j].Value,
                            thisAssignment.Parameter,
                            thisAssignment.Value,
                            (frameAssignments[j] is InstancePathFrameParameterAssignment)
                        );
                        frameAssignment.Value = stExpression;

                        //replace parameters with structs as well if necessary
                        SetFontParameterStructureIfNecessary(frameAssignment, thisAssignment);
                        SetTextParameterStructureIfNecessary(frameAssignment, thisAssignment);
                    }
                }
            }
            // The child's parameter object is modified in place and returned.
            return frameVariables;
        }

        /// <summary>
        /// Suspends monitoring of the local visualization variables
        /// </summary>
        public void SuspendMonitoring()
        {
            // The mapping is created only by CheckAssignments or DetermineVisualizationParameters,
            // which must have run before this is called.
            foreach (ILocalVisualizationVarRef var in _localVisualisationVariables.Values)
            {
                var.SuspendMonitoring();
            }
        }

        /// <summary>
        /// Resume monitoring of the local visualization variables
        /// </summary>
        public void ResumeMonitoring()
        {
            foreach (ILocalVisualizationVarRef var in _localVisualisationVariables.Values)
            {
                var.ResumeMonitoring();
            }
        }

        /// <summary>
        /// returns the <code>IVisuOnlineVariable</code> for the given variable name.
        /// </summary>
        /// <param name="variableName">the variable</param>
        /// <returns>
        /// found <code>IVisuOnlineVariable</code> or <code>null</code>
        /// </returns>
        public IVisuOnlineVariable GetVariable(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments variableName)
        {
            IVisuOnlineVariable var = null;
            ILocalVisualizationVarRef lvvr = GetVarRef(variableName) as ILocalVisualizationVarRef;
            if (lvvr != null)
            {
                var = lvvr.Variable;
            }
            return var;
        }

        /// <summary>
        /// returns the <code>IOnlineVarRef</code> for the given variable name.
        /// </summary>
        /// <param name="stVariable">the variable</param>
        /// <returns>
        /// found <code>IOnlineVarRef</code> or <code>null</code>
        /// </returns>
        public Core.Online.IOnlineVarRef GetVarRef(string stVariable)
        {
            throw new InvalidOperationException("Method GetVarRef(string) is no longer supported");
        }

        /// <summary>
        /// returns the <code>IOnlineVarRef</code> for the given variable name.
        /// </summary>
        /// <param name="variable">the variable</param>
        /// <returns>
        /// found <code>IOnlineVarRef</code> or <code>null</code>
        /// </returns>
        public Core.Online.IOnlineVarRef GetVarRef(
            PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments variable)
        {
            ILocalVisualizationVarRef var = null;

            // Before the mapping exists, every lookup yields null.
            if (_localVisualisationVariables != null)
            {
                _localVisualisationVariables.TryGetValue(variable, out var);
                return var;
            }
            return null;
        }

        /// <summary>
        /// returns the VarRefFactory
        /// </summary>
        /// <returns>_visualizationData.GetOnlineVarRefCreateArgumentsFactory();</returns>
        public PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory GetFactory()
        {
            return this._visualizationData.GetOnlineVarRefCreateArgumentsFactory();
        }

        // Gets the default initialization value of the supported types (could be used for IEC-code generation for local
        // visualization variables).
        string GetDefaultInitializationValue(TypeClass typeClass)
        {
            string stDefaultValue = null;
            switch (typeClass)
            {
                case TypeClass.BOOL:
                    stDefaultValue = "FALSE";
                    break;

                case TypeClass.BIT:
                case TypeClass.BYTE:
                case TypeClass.DWORD:
                case TypeClass.UINT:
                case TypeClass.ULINT:
                case TypeClass.USINT:
                case TypeClass.UDINT:
                case TypeClass.UINT64:
                case TypeClass.WORD:
                case TypeClass.DINT:
                case TypeClass.INT:
                case TypeClass.LINT:
                case TypeClass.SINT:
                case TypeClass.POINTER:
                case TypeClass.ENUM:
                    stDefaultValue = "0";
                    break;

                case TypeClass.LREAL:
                case TypeClass.REAL:
                    stDefaultValue = "0.0";
                    break;

                case TypeClass.STRING:
                    // STRING literals use single quotes and WSTRING literals use double quotes.
                    stDefaultValue = "''";
                    break;

                case TypeClass.WSTRING:
                    stDefaultValue = "\"\"";
                    break;

                case TypeClass.TIME:
                    stDefaultValue = "0ms";
                    break;

                case TypeClass.LTIME:
                    stDefaultValue = "0ns";
                    break;

                case TypeClass.DATE:
                    stDefaultValue = "1970-01-01";
                    break;

                case TypeClass.DT:
                    stDefaultValue = "1970-01-01-00:00";
                    break;

                case TypeClass.TOD:
                    stDefaultValue = "00:00";
                    break;
                default:
                    // Types without a listed default produce an empty string, which leaves only
                    // "TYPE#" after substitution.
                    stDefaultValue = string.Empty;
                    break;
            }
            return stDefaultValue;
        }


        /// <summary>
        /// CheckLocalBitAccess
        /// </summary>
        /// <param name="onlineVarRefCreateArguments">variableName</param>
        /// <param name="stExpression">context</param>
        /// <param name="gdOnlineApplication">precompiled online application</param>
        /// <param name="objectGuid">object guid</param>
        /// <param name="globalContext"></param>
        /// <param name="varRef">The created variable reference</param>
        /// <returns>true, on successful creation of the variable reference.</returns>
        bool CheckLocalBitAccess(
            OnlineExpressionInterpreter.IOnlineVarRefCreateArguments onlineVarRefCreateArguments,
            string stExpression, Guid gdOnlineApplication, Guid objectGuid, ConvertedIECCode.IGlobalContext globalContext,
            out ILocalVisualizationVarRef varRef)
        {
            IExpression expression = PluginAccess.LanguageModelManagerAccess.CreateParser2(stExpression).ParseExpression();
            {
                if (expression as ICompoAccessExpression != null)
                {

                    ICompoAccessExpression compoAccessExpression = expression as ICompoAccessExpression;

                    OnlineExpressionInterpreter.IOnlineVarRefCreateArguments localVarUsed =
                        this._visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(
                          compoAccessExpression.Left.ToString());
                    // Only members of already registered local variables are handled here.
                    if (_localVisualisationVariables.ContainsKey(localVarUsed))
                    {
                        IExpression rightExpression = compoAccessExpression.Right;

                        // try to literal expression
                        ICompileContext compContext = APEnvironment.LanguageModelMgr.GetCompileContext(gdOnlineApplication);
                        IScope globalScope = compContext != null ? compContext.CreateGlobalIScope() : null;
                        if (globalScope != null)
                        {
                            // A literal member such as ".3" is taken directly. Otherwise the right
                            // side is evaluated as a constant, e.g. a named constant bit index.
                            ILiteralValue literalValue = rightExpression.Literal(globalScope);

                            if (literalValue == null)
                            {
                                var evalContext = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(gdOnlineApplication, objectGuid);
                                var evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(evalContext);
                                literalValue = evaluator.Evaluate(rightExpression);
                            }

                            ILocalVisualizationVarRef lvRef = this._localVisualisationVariables.GetValue(localVarUsed);
                            // A bit/member reference is created only when the index resolved to a
                            // value and the base is a local visualization variable.
                            if (lvRef.Variable is ILocalVisualizationVariable && literalValue != null)
                            {
                                varRef = new LocalVisualizationBitVarRef(
                                    lvRef.Variable as Online.LocalVar.ILocalVisualizationVariable, literalValue, globalContext);
                                return true;
                            }
                        }
                    }
                }
            }
            varRef = null;
            return false;
        }

        /// <summary>
        /// Adds (local) expression variable if it doesn't exist yet to the internal LocalVisualisationReferenceMapping
        /// </summary>
        /// <param name="stExpression">The expression.</param>
        void AddExpressionVariable(
            string stExpression, Guid gdOnlineApplication, Guid objectGuid,
            VisualisationParameterType parameterType, ConvertedIECCode.IGlobalContext globalContext)
        {
            OnlineExpressionInterpreter.IOnlineVarRefCreateArguments expressionContext =
                this._visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stExpression);

            // Expression variables are created only when every placeholder that was hit came from
            // a local constant. An existing key is skipped, so each expression is parsed, and any
            // error is reported, at most once.
            if (VisualisationParameterType.OnlyLocalConstant == parameterType
                && !_localVisualisationVariables.ContainsKey(expressionContext))
            {
                // Check whether somebody wants to locally refer a member of a local constant,
                // e. g. 'vLocalPoint.dwXpos' where vLocalPoint is a POINT struct. This is a scenario
                // introduced with FENVAVEL-52375.
                ILocalVisualizationVarRef localVarRef;
                // Member access on a local constant is tried first. On success the method returns
                // early, so the general expression path never sees such expressions.
                if (CheckLocalBitAccess(expressionContext, stExpression, gdOnlineApplication, objectGuid, globalContext, out localVarRef))
                {
                    _localVisualisationVariables.Add(expressionContext, localVarRef);
                    return;
                }

                //check if it is a variable expression or just a constant
                IExpression expression = PluginAccess.LanguageModelManagerAccess.CreateParser2(stExpression).ParseExpression();

                // Plain variable expressions get no entry here and are left to the normal variable
                // lookup.
                if (!(expression is IVariableExpression))
                {
                    // Try to type the variable so we don't get a type mismatch later on
                    bool bAnyReplaced;
                    OnlineExpressionInterpreter.IOnlineVarRefCreateArguments replacedVarArgs =
                        ReplaceVisuLocalVariables(expressionContext, out bAnyReplaced);
                    TypeClass expectedType = TypeClass.ANY;
                    ICompiledType compiledType = null;
                    // Without any replaced local, the parse below runs with the unrestricted
                    // expected type ANY.
                    if (bAnyReplaced)
                        Utilities.TryToDetermineExpressionType(replacedVarArgs, this, ref compiledType, ref expectedType);

                    //a complex expression like an enum
                    OnlineExpressionInterpreter.OnlineExpressionException onlineExpressionException;
                    var onlineExpression = PluginAccess.OnlineExpressionInterpreterAccess.Parse(
                        expressionContext, expectedType,
                        this, out onlineExpressionException);

                    if (onlineExpressionException != null)
                    {
                        string stErrMsg = onlineExpressionException.Message;
                        // Add more information about invalid usage
                        // (See FENVAVEL-50423, "Unbalanced [..] error instead of with invalid resource.XXX", "C3 in the list of workarounds")
                        InvalidLocalVariablesUsageChecker checker =
                            new InvalidLocalVariablesUsageChecker(expressionContext.GetVariableName(), this);
                        string stAdditionalMessage;
                        if (checker.InvalidUsage(out stAdditionalMessage))
                        {
                            stErrMsg += ": " + stAdditionalMessage;
                        }
                        _messageManager.AddError(stErrMsg, 0);
                        // A failed parse still stores an ErrorVarRef under the key. The
                        // ContainsKey check above then suppresses repeated parsing and repeated
                        // error messages for the same expression.
                        localVarRef = new ErrorVarRef();
                    }
                    else
                    {
                        // A parse without an exception must yield an expression.
                        PrereleaseChecks.Assert(onlineExpression != null, "No online expression returned");

                        // Expressions of type 'en.v[resource.windowgroupen]' are resolved to a constant but don't type properly.
                        // Take accurate type from the online expression.
                        if (compiledType == null)
                            compiledType = onlineExpression.ResultingCompiledType;

                        OnlineUtilities.OnlineExpressionCreated(onlineExpression, this._visualizationData);

                        localVarRef = new LocalVisualizationExpressionVarRef(onlineExpression, compiledType, stExpression);
                    }
                    Debug.Assert(localVarRef != null);

                    // Add is only reached when the key was absent (checked above), so no duplicate
                    // key is inserted.
                    _localVisualisationVariables.Add(expressionContext, localVarRef);
                }
            }
        }

        public OnlineExpressionInterpreter.IOnlineVarRefCreateArguments ReplaceVisuLocalVariables(
            OnlineExpressionInterpreter.IOnlineVarRefCreateArguments exprArgs,
            out bool bAnyReplaced)
        {
            bAnyReplaced = false;
            // No parameters, no replacement necessary
            if (this._assignments == null || this._assignments.Length == 0)
                return exprArgs;

            string stExpression = exprArgs.GetVariableName();
            for (int i = 0; i < _assignments.Length; ++i)
            {
                FrameParameterAssignment param = _assignments[i] as FrameParameterAssignment;
                bool bReplaced;
                // Only locals whose Class was set to a supported type are substituted.
                // ResolveParameters sets Class only for directly supported types, so locals whose
                // type was derived through DeriveComplexTypeClass are left untouched here.
                if (param.Type == BasicTypeNodeFlags.Local && param.Class != TypeClass.UNSUPPORT_TYPE)
                {
                    string stIecType = param.IECType + "#";
                    string stDefaultValue = GetDefaultInitializationValue(param.Class);
                    // Each local parameter is replaced by a typed default literal of its declared
                    // IEC type, so the expression can be typified without a runtime value. For
                    // IECType "INT" with Class INT this gives "INT#0", and for TIME it gives
                    // "TIME#0ms".
                    stExpression = PlaceholderResolver.ReplacePlaceholder(stExpression,
                        param.Parameter, string.Format("{0}{1}", stIecType, stDefaultValue), false, out bReplaced, out _, null);
                    bAnyReplaced = bAnyReplaced || bReplaced;
                }
            }

            // A new argument object is created only if something was replaced. Otherwise the
            // caller gets back the very instance it passed in.
            if (bAnyReplaced)
                return this._visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stExpression);
            else
                return exprArgs;
        }

        internal void DetermineVisualizationParameters(IVisualObject visualObject, GetVariablesRequest variablesRequest)
        {
            //create new LocalVisualizationVariable
            _localVisualisationVariables = new LocalVisualizationVarRefMapping();

            IVisualInterfaceService3 service = APEnvironment.CreateVisualInterfaceService();
            service.Initialize((IVisualObject)visualObject.MetaObject.Object);
            IVisualInterfaceVariable[] variables = service.GetVariables(variablesRequest);
            if (variables != null && variables.Length > 0)
            {
                List<IFrameParameterAssignment> paramList = new List<IFrameParameterAssignment>();
                for (int i = 0; i < variables.Length; i++)
                {
                    BasicTypeNodeFlags type = BasicTypeNodeFlags.None;
                    switch (variables[i].VariableType)
                    {
                        // Input becomes a local constant, Var a plain variable, and both VarInOut
                        // and Const are treated as InOut. Other kinds stay None.
                        case (Operator.Input): type = BasicTypeNodeFlags.Local; break;
                        case (Operator.Var): type = BasicTypeNodeFlags.Variable; break;
                        case (Operator.VarInOut):
                        case (Operator.Const): type = BasicTypeNodeFlags.InOut; break;
                    }

                    // Type cast is necessary to avoid placeholders resolving to "enum quantities" instead of numbers
                    // (e.g. resolving a visulation 'Visibility' to "visutEnumVisibility#Off' instead of '1')
                    // see also FENVAVEL-45511
                    string stParam = String.Format("__CAST(__targetInfo.uiMajor, {0})", variables[i].Type);
                    // To save the defined IEC type (e.g. for ElreVia version 3 time types) is important to determine the correct
                    // local variable type.
                    paramList.Add(new FrameParameterAssignment(variables[i].Name, stParam, type, variables[i].Type));
                }
                if (paramList.Count > 0)
                {
                    // Assignments are replaced only when the visualization declares variables;
                    // otherwise the previous array is kept.
                    _assignments = paramList.ToArray();
                }
            }
        }

        internal static TypeClass DetermineType(string stType)
        {
            TypeClass typeClass = TypeClass.UNSUPPORT_TYPE;

            // Types that are not found return UNSUPPORT_TYPE; callers then try
            // DeriveComplexTypeClass.
            if (s_Types.ContainsKey(stType))
                typeClass = s_Types.GetValue(stType);

            return typeClass;
        }

        private static PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier2 CreateExpressionTypifier2(Guid gdOnlineApplication,
            PELTELOR.ElreVia.Core.LanguageModel.IExpression expression)
        {
            // A scope id of -1 means no specific signature scope.
            return CreateExpressionTypifier2(gdOnlineApplication, expression, -1);
        }

        private static PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier2 CreateExpressionTypifier2(Guid gdOnlineApplication,
            PELTELOR.ElreVia.Core.LanguageModel.IExpression expression, int scopeId)
        {
            return (PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier2)(APEnvironment.LanguageModelMgr.CreateTypifier(gdOnlineApplication, scopeId, false, false));
        }


        private static PELTELOR.ElreVia.Core.LanguageModel.ICompiledType GetTypeForComparison(string typeText,
            TypeClass tcExpected, Guid onlineApplication, int projectHandleScope, ref string stErrMsg)
        {
            // Scalar types are parsed directly. Other types are compiled through a cast expression
            // in the scope of the owning library.
            if (TypeUtilities.IsScalarType(tcExpected))
            {
                return TypeUtilities.ParseType(typeText);
            }
            return CompileTypeString(typeText, onlineApplication, projectHandleScope, ref stErrMsg);
        }

        private static int GetSignatureIdFromProjectHandle(Guid onlineApplication, int projectHandle, string type, ref string stErrMsg)
        {
            // The primary project needs no library scope. -1 is the same default scope used by
            // CreateExpressionTypifier2 without a scope id.
            if (APEnvironment.Engine.Projects.PrimaryProject != null && projectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                return -1;
            }

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (project == null)
            {
                return -1;
            }

            PELTELOR.ElreVia.Core.LanguageModel.ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(onlineApplication);
            if (compileContext == null)
            {
                return -1;
            }

            foreach (PELTELOR.ElreVia.Core.LanguageModel.ISignature signature in compileContext.AllSignatures)
            {
                // The first signature whose library path equals the project id (case-insensitive)
                // defines the scope.
                if (signature.LibraryPath.Equals(project.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return signature.Id;
                }
            }

            // This message is the only signal to IsCompatible that the lookup failed; -1 is still
            // returned.
            stErrMsg = string.Format(StringsVisuGenerated.SignatureNotFoundInLibrary_Error,
                type, project.Id);
            return -1;
        }

        private static PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CompileTypeString(string type,
            Guid onlineApplication, int projectHandleScope, ref string stErrMsg)
        {
            PELTELOR.ElreVia.Core.LanguageModel.IParser2 expressionParser = (PluginAccess.LanguageModelManagerAccess.CreateParser2(
                String.Format("__CAST(__targetInfo.uiMajor, {0})", type), true));

            if (expressionParser != null)
            {
                PELTELOR.ElreVia.Core.LanguageModel.IExpression expression = expressionParser.ParseExpression();

                if (expression != null)
                {
                    PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier2 expressionTypifier =
                        CreateExpressionTypifier2(onlineApplication, expression,
                        GetSignatureIdFromProjectHandle(onlineApplication, projectHandleScope, type, ref stErrMsg));

                    if (expressionTypifier != null)
                    {
                        expressionTypifier.TypifyExpression(expression);
                        //the typifier attaches the compiled type to the expression
                        return expression.Type;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the given types are compatible (in assignment context).
        /// </summary>
        /// <param name="stExpectedType">the expected type</param>
        /// <param name="parameterType">type</param> - type in canonical form, e. g. "POINTER TO handle"
        /// <param name="gdOnlineApplication"></param>
        ///
        /// <returns></returns>
        private static bool IsCompatible(string stExpectedType,
            PELTELOR.ElreVia.Core.LanguageModel.ICompiledType parameterType, Guid gdOnlineApplication,
            int projectHandleScope, out string stErrMsg)
        {
            stErrMsg = string.Empty;
            if (stExpectedType == null)
            {
                throw new ArgumentNullException("stExpectedType");
            }

            if (parameterType == null)
            {
                throw new ArgumentNullException("type");
            }

            PELTELOR.ElreVia.Core.LanguageModel.ICompiledType expectedType = GetTypeForComparison(stExpectedType, parameterType.Class,
                gdOnlineApplication, projectHandleScope, ref stErrMsg);

            // A failure with a message returns false so the caller can show that message. A null
            // type without a message throws below instead.
            if (!string.IsNullOrEmpty(stErrMsg) && expectedType == null) return false;

            if (expectedType == null)
            {
                throw new ArgumentException("No valid type. Expected type: " + stExpectedType);
            }

            // Attempt to get corresponding 'IScope' from the ICompileContext
            IScope2 scope = null;
            ICompileContext compileContext2 = APEnvironment.LanguageModelMgr.GetCompileContext(gdOnlineApplication);
            if(compileContext2 != null)
            {
                scope = compileContext2.CreateGlobalIScope() as IScope2;
            }

            // The scope-aware comparison is preferred whenever both the richer type interface and
            // a global scope are available.
            if (parameterType is ICompiledType2 && scope != null)
            {
                return ((ICompiledType2)parameterType).IsCompatible(expectedType, scope);
            }

            return parameterType.IsCompatible(expectedType);
        }

        /// <summary>
        /// Checks a variable used in a ResourceExpression.
        /// A resource expression itself is always used by an ICE application.
        /// The function runs through all used variables of these expressions.
        /// E.g. resource.<somevar>.WindowGroup.s, resource.menu -> somevar, menu.
        /// If somevar or menu is a global user variable in used by the Visu or an Online-Application, CR-93282 applies ->false
        /// If the variable is a GlobalConstant, used by the visu or another online application, the resource position might be moved: return false
        /// In all other scenarios true is returned. In case of an error, it is assumed that it is used by an ICE application.
        /// </summary>
        /// <param name="gdVisualization">Visu Guid for context</param>
        /// <param name="gdOnlineApplication">online application which is parsed within the resource expression</param>
        /// <param name="stVariable">Expression variable string.</param>
        /// <returns>True if 'stVariable' is used by an ICE application, otherwise false. In case of an error the result is always true.</returns>
        private bool IsUsedByICEApplication(Guid gdVisualization, Guid gdOnlineApplication, string stVariable)
        {
            // The default is true, so any case where no declaring signature is found counts as
            // used by an ICE application.
            bool bIsUsedByICEApplication = true;

            // preoptimized id is guid of the creator
            // that is to says if not create by the LocalVarPreCompiler
            // it created by another visu or an online expression
            var compileUtils = APEnvironment.LanguageModelUtilities.PreCompileUtils;
            var eContext = compileUtils.CreateContext(gdOnlineApplication, gdVisualization);
            Guid declSignature = compileUtils.GetDeclaringSignature(eContext, stVariable);

            if (Guid.Empty.Equals(declSignature) == false)
            {
                // is signature is not local (not created by the LocalVarPreCompiler within the visu)
                // id is false

                // identify object again, variable can be from another ICE application
                IIdentifierInfo[] infoFound = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdOnlineApplication).GetIdentifierInfo(declSignature, stVariable);
                bool bLocalVariableDeclaredByVisualization = infoFound != null && infoFound.Length > 0 && infoFound[0].Signature != null;
                // use signature instance from typesystem
                ISignature lmSignature = APEnvironment.LanguageModelMgr.GetCompileContext(gdOnlineApplication).GetSignature(declSignature);
                // check flag HasConstructor
                bool hasConstructor = lmSignature != null && lmSignature.GetFlag(SignatureFlag.HasConstructor);

                // The result is true only if the identifier is declared through a signature and
                // that signature has a constructor.
                bIsUsedByICEApplication = bLocalVariableDeclaredByVisualization && hasConstructor;
            }

            return bIsUsedByICEApplication;
        }

        IVisuMessageManager _messageManager;

        IFrameParameterAssignment[] _assignments;


        long _lSourcePosition = 0;

        private LocalVisualizationVarRefMapping _localVisualisationVariables;
        private VisualizationData _visualizationData;
        string _stNamespacePrefix;
        string _stNamespaceReferencingVisualization;
        private string _stReferencedVisualization = string.Empty;
    }
}

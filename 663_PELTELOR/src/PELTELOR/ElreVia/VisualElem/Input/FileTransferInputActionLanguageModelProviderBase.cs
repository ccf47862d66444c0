/*
 * Holds the shared machinery for the file and streaming transfer providers. The constructor
 * captures the configured names and, when the input data implements IInputCodeGenerationData6, an
 * enumerator over its declared function-block variables. Provide places the initializations
 * gathered by the subclass's GenerateRequestTransferCall ahead of the call, inside {implicit on}
 * and {implicit off}. ProvideAdditionalCode builds either init-method text (element registration
 * plus a dialog warning) or get-method text (FTActionParams assignments). The Generate helpers
 * turn each configured variable into a parameter expression with a source-position tag and a type
 * assert; under property support they also emit a __PROPERTYINFO binding to declared variables
 * taken in sequence from the enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    internal abstract class FileTransferInputActionLanguageModelProviderBase : IFileTransferInputActionLanguageModelProvider
    {
        protected TransferDirection TransferDirection { get; }

        protected IInputCodeGenerationData InputCodeGenerationData { get; }

        protected string PlcObjectName { get; }

        protected string ControlFlags { get; }

        protected string TransferActiveVar { get; }

        protected string TransferSuccessfulVar { get; } 

        protected string ErrorCodeVar { get; }

        /// <summary>
        /// Created once per instance and never reset, so Provide and ProvideAdditionalCode on the
        /// same instance keep consuming from where the previous call stopped; it is null when the
        /// data lacks IInputCodeGenerationData6 or its variables.
        /// </summary>
        protected IEnumerator DeclaredFbVariablesEnumerator { get; }

        protected bool Dialog { get; }

        public FileTransferInputActionLanguageModelProviderBase(TransferDirection direction,
                                                                IInputCodeGenerationData data,
                                                                string plcObjName,
                                                                string controlFlags,
                                                                string transferActiveVar,
                                                                string transferSuccessfulVar,
                                                                string errorCodeVar,
                                                                bool dialog)
        {
            TransferDirection = direction;
            InputCodeGenerationData = data;
            DeclaredFbVariablesEnumerator = (InputCodeGenerationData as IInputCodeGenerationData6)?.DeclaredFbVariables?.GetEnumerator();
            PlcObjectName = plcObjName;
            ControlFlags = controlFlags;
            TransferActiveVar = transferActiveVar;
            TransferSuccessfulVar = transferSuccessfulVar;
            ErrorCodeVar = errorCodeVar;
            Dialog = dialog;
        }

        public string Provide()
        {
            var variableInitializationsSB = new StringBuilder();
            // Must run before the builder is copied, because generating the call is what fills the
            // builder with asserts and bindings.
            string requestTransferCall = GenerateRequestTransferCall(variableInitializationsSB);

            var actionLanguageModelSB = new StringBuilder();

            actionLanguageModelSB.AppendLine("{implicit on}");
            actionLanguageModelSB.Append(variableInitializationsSB.ToString());

            actionLanguageModelSB.AppendLine(requestTransferCall);

            actionLanguageModelSB.AppendLine("{implicit off}");

            return actionLanguageModelSB.ToString();
        }

        /// <summary>
        /// CheckGenerateAdditionalInit looks at the constructor's data element, while the generated
        /// text uses the data passed in here; elemId is used only for the init method.
        /// </summary>
        public string ProvideAdditionalCode(bool forInitMethod, IInputCodeGenerationData data, ICodeGenContext context, int elemId)
        {
            var retVal = string.Empty;
            
            string additionalCode;
            var additionalParameterCode = string.Empty;

            StringBuilder variableInitializationsSB = null;
            if (forInitMethod)
            {
                additionalParameterCode = GenerateDialogParameter();
                additionalCode = GenerateAdditionalCodeForInitMethod(data, context, elemId);
            }
            else
            {
                additionalParameterCode = "";
                variableInitializationsSB = new StringBuilder();
                additionalCode = GenerateAdditionalCodeForGetMethod(variableInitializationsSB, data, context);
            }

            // When the subclass or the init generator returns nothing, the whole result is empty,
            // and that includes the dialog warning.
            if (!string.IsNullOrEmpty(additionalCode))
            {
                var actionLanguageModelSB = new StringBuilder();
                actionLanguageModelSB.AppendLine("{implicit on}");

                if (variableInitializationsSB != null)
                    actionLanguageModelSB.Append(variableInitializationsSB.ToString());

                actionLanguageModelSB.AppendLine(additionalCode);

                // When Dialog is true, this appends an empty line; because the init code requires
                // !Dialog, any non-empty init output carries the warning.
                actionLanguageModelSB.AppendLine(additionalParameterCode);
                actionLanguageModelSB.AppendLine("{implicit off}");

                retVal = actionLanguageModelSB.ToString();
            }

            return retVal;
        }

        #region AdditionalCode

        /// <summary>
        /// When there is no dialog, this emits a compile warning that is suppressed when the
        /// Utilities.OverlayDefine symbol is defined.
        /// </summary>
        protected string GenerateDialogParameter()
        {            
            if (Dialog)            
                return "";
            else            
                return string.Format("{{IF NOT defined({1})}}  {{warning '{0}' show_compile}} {{END_IF}}", Strings.FileTransferDialog_Warning, Utilities.OverlayDefine);            
        }

        /// <summary>
        /// Example output: "pParentFB := pParentVisu;" followed by
        /// "VisuElems.Visu_FctRegisterFTElement(THIS^, pParentFB^.&lt;instance&gt;, 7);" for elemId
        /// 7.
        /// </summary>
        protected string GenerateAdditionalCodeForInitMethod(IInputCodeGenerationData data, ICodeGenContext context, int elemId)
        {
            var retVal = string.Empty;

            //Es muss nur für VISU_TO_PLC und das muss als extra code gemacht werden
            if (CheckGenerateAdditionalInit(context))
            {
                retVal = string.Format(@"
{0} := pParentVisu;
{1}(THIS^, {0}^.{2}, {3});
",
                                       "pParentFB", // 0
                                       "VisuElems.Visu_FctRegisterFTElement", // 1
                                       context.GetInstanceName(data.Element), // 2
                                       elemId); // 3
            }

            return retVal;
        }

        protected abstract string GenerateAdditionalCodeForGetMethod(StringBuilder sbVariableInitializations, IInputCodeGenerationData data, ICodeGenContext context);

        protected abstract string GenerateRequestTransferCall(StringBuilder sbVariableInitializations);

        /// <summary>
        /// Writes the pointer, type and event fields into FTActionParams; for an unsupported input
        /// event it also appends a compile-time error naming that event, placed at the object-name
        /// position.
        /// </summary>
        protected string GenerateAdditionalCodeFOrGeMethodCommon(StringBuilder sbVariableInitializations, StructVariablesForTransferCall struVars, IInputCodeGenerationData data)
        {
            var retVal = string.Empty;

            string inputEvent;
            var inputEventTypedefined = GetInputEventType(data, out inputEvent);

            retVal = string.Format(@"
{0}.pOptTransferActive := {1};
{0}.pOptTransferSuccessful := {2};
{0}.pOptErrorCode := {3};
{0}.optErrorCodeType := {4};
{0}.pControlFlags := {5};
{0}.controlFlagsType := {6};
{0}.inputEventType := {7};
",
                           "FTActionParams", //0
                           struVars.OptTransferActiveParameter, //1
                           struVars.OptTransferSuccessfulParameter, //2
                           struVars.OptErrorCodeParameter, //3
                           struVars.ErrorCodeTypeParameter, //4
                           struVars.ControlFlagsParameter, //5
                           struVars.ControlFlagsTypeParameter, //6
                           inputEvent); //7

            if (inputEventTypedefined)
            {
                var inputEventName = string.Empty;

                //Positionsanweisung für Property setzen
                var sourcePos = GetSourcePosition(data.BasePosition, PositionId.PlcObjectName);
                IInputCodeGenerationData8 d8 = data as IInputCodeGenerationData8;
                if (d8 != null)
                {
                    inputEventName = d8.InputEvent.EventName;
                }

                retVal += string.Format(@"
{0}{{error '{1}{2}' show_compile}};
",
                            sourcePos, //0
                            Strings.InputEventNotSupported, //1
                            inputEventName); //2

            }

            return retVal;

        }

        /// <summary>
        /// Returns true only when the data implements IInputCodeGenerationData8 and its event is
        /// none of the three mouse events; eventType then keeps MOUSE_CLICK, and data without that
        /// interface also gets MOUSE_CLICK with false.
        /// </summary>
        protected bool GetInputEventType(IInputCodeGenerationData data, out string eventType)
        {
            var retVal = false;
            eventType = "VisuElems.VisuEnumFileTransferInputEventType.MOUSE_CLICK";

            IInputCodeGenerationData8 d8 = data as IInputCodeGenerationData8;
            if (d8 != null)
            {
                switch (d8.InputEvent.EventName)
                {
                    case "OnMouseClick":
                        eventType = "VisuElems.VisuEnumFileTransferInputEventType.MOUSE_CLICK";
                        break;
                    case "OnMouseDown":
                        eventType = "VisuElems.VisuEnumFileTransferInputEventType.MOUSE_DOWN";
                        break;
                    case "OnMouseUp":
                        eventType = "VisuElems.VisuEnumFileTransferInputEventType.MOUSE_UP";
                        break;
                    default:
                        retVal = true;
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// The context parameter is not used; the result depends only on the direction, the element
        /// type and Dialog.
        /// </summary>
        protected bool CheckGenerateAdditionalInit(ICodeGenContext context)
        {
            return FileTransferInputActionUtilities.IsAdditionalConditionOK(this.TransferDirection, this.InputCodeGenerationData.Element) && !Dialog;
        }

        #endregion AdditionalCode

        #region Variables for action language model of method

        /// <summary>
        /// A null or blank name becomes the empty literal '', so the call always has an argument
        /// after the position tag.
        /// </summary>
        protected string GeneratePlcObjectNameParamter()
        {
            var sourcePositionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName);
            var plcObjectName = string.IsNullOrWhiteSpace(PlcObjectName) ? "''" : PlcObjectName;

            return $"{sourcePositionTag}{plcObjectName}";
        }

        /// <summary>
        /// Traces four cases. An empty variable gives VisuElems.NULL. Without property support the
        /// result is an assert plus ADR(tag+var). With property support and a declared variable
        /// available it is an assert, a __PROPERTYINFO binding and ADR(declared). With property
        /// support but no variable left, it falls through to VisuElems.NULL with nothing appended.
        /// </summary>
        protected string GenerateOptTransferActiveParameter(StringBuilder sbVariableInitializations)
        {
            if (!string.IsNullOrEmpty(TransferActiveVar))
            {
                var sourcePositionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.TransferActiveVar);
                var optTransferActiveParameterTypePositionTag = sourcePositionTag 
                        + $"{{assert(hastype(variable:{TransferActiveVar}, BOOL), '{Strings.FileTransferActiveVar_TypeError}')}}";
                var optTransferActiveParameterPositionTag = sourcePositionTag + TransferActiveVar;

                if (PropertySupportActive)
                {
                    var declaredFbVariable = GetNextDeclaredFbVariable();
                    if (declaredFbVariable != null)
                    {
                        sbVariableInitializations.AppendLine(optTransferActiveParameterTypePositionTag);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(optTransferActiveParameterPositionTag, declaredFbVariable.VariableNames[0]));

                        return $"ADR({declaredFbVariable.VariableNames[0]})";
                    }

                }
                else
                {
                    sbVariableInitializations.AppendLine(optTransferActiveParameterTypePositionTag);

                    return $"ADR({optTransferActiveParameterPositionTag})";
                }
            }

            return "VisuElems.NULL";
        }

        /// <summary>
        /// Uses the same four cases as the transfer-active parameter, with its own position id and
        /// error message.
        /// </summary>
        protected string GenerateOptTransferSuccessfulParameter(StringBuilder sbVariableInitializations)
        {
            if (!string.IsNullOrEmpty(TransferSuccessfulVar))
            {
                var sourcePositionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.TransferSuccesfulVar);
                var optTransferSuccessfulParameterPositionTag = sourcePositionTag + TransferSuccessfulVar;
                var optTransferSuccessfulParameterTypePositionTag = sourcePositionTag
                    + $"{{assert(hastype(variable:{TransferSuccessfulVar}, BOOL), '{Strings.FileTransferSuccessfulVar_TypeError}')}}";

                if (PropertySupportActive)
                {
                    var declaredFbVariable = GetNextDeclaredFbVariable();
                    if (declaredFbVariable != null)
                    {
                        sbVariableInitializations.AppendLine(optTransferSuccessfulParameterTypePositionTag);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(optTransferSuccessfulParameterPositionTag, declaredFbVariable.VariableNames[0]));

                        return $"ADR({declaredFbVariable.VariableNames[0]})";
                    }

                }
                else
                {
                    sbVariableInitializations.AppendLine(optTransferSuccessfulParameterTypePositionTag);

                    return $"ADR({optTransferSuccessfulParameterPositionTag})";
                }
            }

            return "VisuElems.NULL";
        }

        /// <summary>
        /// Uses the same four cases; the assert accepts any of the twelve listed integer and
        /// bit-string types.
        /// </summary>
        protected string GenerateOptErrorCodeParameter(StringBuilder sbVariableInitializations)
        {
            if (!string.IsNullOrEmpty(ErrorCodeVar))
            {
                var sourcePositionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.ErrorCodeVar);
                var optErrorCodeParameterPositionTag = sourcePositionTag + ErrorCodeVar;
                var optErrorCodeParameterTypePositionTag = sourcePositionTag
                    + $"{{assert(hastype(variable:{ErrorCodeVar}, BYTE) OR hastype(variable:{ErrorCodeVar}, WORD) OR hastype(variable:{ErrorCodeVar}, DWORD) OR hastype(variable:{ErrorCodeVar}, LWORD) OR hastype(variable:{ErrorCodeVar}, SINT) OR hastype(variable:{ErrorCodeVar}, USINT) OR hastype(variable:{ErrorCodeVar}, INT) OR hastype(variable:{ErrorCodeVar}, UINT) OR hastype(variable:{ErrorCodeVar}, DINT) OR hastype(variable:{ErrorCodeVar}, UDINT) OR hastype(variable:{ErrorCodeVar}, LINT) OR hastype(variable:{ErrorCodeVar}, ULINT), '{Strings.FileTransferErrorCodeVar_TypeError}')}}";

                if (PropertySupportActive)
                {
                    var declaredFbVariable = GetNextDeclaredFbVariable();
                    if (declaredFbVariable != null)
                    {
                        sbVariableInitializations.AppendLine(optErrorCodeParameterTypePositionTag);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(optErrorCodeParameterPositionTag, declaredFbVariable.VariableNames[0]));

                        return $"ADR({declaredFbVariable.VariableNames[0]})";
                    }

                }
                else
                {
                    sbVariableInitializations.AppendLine(optErrorCodeParameterTypePositionTag);

                    return $"ADR({optErrorCodeParameterPositionTag})";
                }
            }

            return "VisuElems.NULL";
        }

        /// <summary>
        /// Returns the runtime type of the error-code variable, or TYPE_NONE when there is none, so
        /// the receiver knows how wide the pointed-to value is.
        /// </summary>
        protected string GenerateErrorCodeTypeParameter()
        {
            if (!string.IsNullOrEmpty(ErrorCodeVar))            
                return  $"__TYPEOF({ErrorCodeVar})";            

            return "__SYSTEM.TYPE_CLASS.TYPE_NONE";
        }
        protected string GenerateControlFlagsTypeParameter()
        {
            if (!string.IsNullOrEmpty(ControlFlags))            
                return $"__TYPEOF({ControlFlags})";
            
            return "__SYSTEM.TYPE_CLASS.TYPE_NONE";
        }

        /// <summary>
        /// This inline form, "0" when empty, is used in the direct call; it adds no assert and
        /// never touches the enumerator.
        /// </summary>
        protected string GenerateControlFlagsParameter()
        {
            var sourcePositionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.ControlFlags);
            var controlFlags = string.IsNullOrEmpty(ControlFlags) ? "0" : ControlFlags;

            return $"{sourcePositionTag}{controlFlags}";
        }

        /// <summary>
        /// This pointer form feeds FTActionParams.pControlFlags and follows the same four cases as
        /// the other optional variables.
        /// </summary>
        protected string GenerateControlFlagsParameter(StringBuilder sbVariableInitializations)
        {
            if (!string.IsNullOrEmpty(ControlFlags))
            {
                //Positionsanweisung für Property setzen
                var sourcePositionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.ControlFlags);
                var controlFlagsParameterPositionTag = sourcePositionTag + ControlFlags;
                var controlFlagsParameterTypePositionTag = sourcePositionTag
                    + $"{{assert(hastype(variable:{ControlFlags}, BYTE) OR hastype(variable:{ControlFlags}, WORD) OR hastype(variable:{ControlFlags}, DWORD) OR hastype(variable:{ControlFlags}, LWORD) OR hastype(variable:{ControlFlags}, SINT) OR hastype(variable:{ControlFlags}, USINT) OR hastype(variable:{ControlFlags}, INT) OR hastype(variable:{ControlFlags}, UINT) OR hastype(variable:{ControlFlags}, DINT) OR hastype(variable:{ControlFlags}, UDINT) OR hastype(variable:{ControlFlags}, LINT) OR hastype(variable:{ControlFlags}, ULINT), '{Strings.FileTransferControlVar_TypeError}')}}";

                if (PropertySupportActive)
                {
                    var declaredFbVariable = GetNextDeclaredFbVariable();

                    if (declaredFbVariable != null)
                    {
                        sbVariableInitializations.AppendLine(controlFlagsParameterTypePositionTag);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(controlFlagsParameterPositionTag, declaredFbVariable.VariableNames[0]));

                        return $"ADR({declaredFbVariable.VariableNames[0]})";
                    }

                }
                else
                {
                    sbVariableInitializations.AppendLine(controlFlagsParameterTypePositionTag);

                    return $"ADR({controlFlagsParameterPositionTag})";
                }

            }

            return "VisuElems.NULL";
        }

        #endregion

        #region Property support helpers

        /// <summary>
        /// Each call advances one step; it returns null when there is no enumerator, the end has
        /// been reached, or the current item is not an IVariableToDeclare.
        /// </summary>
        protected IVariableToDeclare GetNextDeclaredFbVariable()
        {
            if (!(DeclaredFbVariablesEnumerator?.MoveNext() ?? false)) 
                return null;

            return DeclaredFbVariablesEnumerator.Current as IVariableToDeclare;
        }

        protected void SkipNextDeclaredFbVariable()
        {
            DeclaredFbVariablesEnumerator?.MoveNext();
        }

        protected void SkipNextDeclaredFbVariableIfNeed()
        {
            // Entspricht der Bedingung, ob die Variable angelegt worden ist (siehe ElemMethodFileTransfer.CreateFBVarDeclaration)
            if (PropertySupportActive && FileTransferInputActionUtilities.IsAdditionalConditionOK(this.TransferDirection, this.InputCodeGenerationData.Element) && !Dialog)
                SkipNextDeclaredFbVariable();
        }

        /// <summary>
        /// Example: with a base position of 0x1000 and a position id of 2, the result is "{p
        /// 4098}".
        /// </summary>
        protected static string GetSourcePosition(long basePosition, PositionId positionId)
        {
            return $"{{p {(basePosition | (uint)positionId)}}}";
        }

        /// <summary>
        /// Re-evaluated on every access, so the generators and the skip check in one generation
        /// pass each read the profile state separately.
        /// </summary>
        protected bool PropertySupportActive
        {
            get
            {
                var profile = ((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile;
#pragma warning disable 0618
                // IVisualizationProfile3 wegen IVisualizationProfile3.ProfileInfo2
                return (profile is IVisualizationProfile3)
                         && ((IVisualizationProfile3)profile).ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) 
                         && OptionHelper.GeneralPropertySupport;
#pragma warning restore 0618
            }
        }

        /// <summary>
        /// Example: ("{p 4098}gvl.x", "v1") gives "__PROPERTYINFO({p 4098}gvl.x, v1);".
        /// </summary>
        protected static string GetPropertyInfoExpression(string sourceExpression, string targetVar)
        {
            return $@"__PROPERTYINFO({sourceExpression}, {targetVar});";
        }
        #endregion

        #region Structures
        /// <summary>
        /// Each provider fills only the fields its calls use, and the rest stay null. Streaming
        /// leaves AdrOfplcObjNameParameter and SizeOfPlcObjNameParameter empty. The file provider
        /// leaves PlcObjNameParameter empty under GE_V35_12 and the address and size fields empty
        /// otherwise.
        /// </summary>
        internal struct StructVariablesForTransferCall
        {
            public string OptTransferActiveParameter { get; set; }
            public string OptTransferSuccessfulParameter { get; set; }
            public string OptErrorCodeParameter { get; set; }
            public string ErrorCodeTypeParameter { get; set; }
            public string ControlFlagsParameter { get; set; }
            public string ControlFlagsTypeParameter { get; set; }
            public string AdrOfplcObjNameParameter { get; set; }
            public string SizeOfPlcObjNameParameter { get; set; }
            public string PlcObjNameParameter { get; set; }
        }
        protected abstract StructVariablesForTransferCall GetVariablesForTransferCall(StringBuilder sbVariableInitializations, bool isForadditionalCode);
        #endregion



    }
}

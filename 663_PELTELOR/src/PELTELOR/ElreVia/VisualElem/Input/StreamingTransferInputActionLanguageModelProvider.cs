/*
 * Generates the PLC-side code text for streaming transfers, where the object name is passed as an
 * instance expression rather than by address and size. GenerateRequestTransferCall rejects an
 * empty name with a compile error. Otherwise it collects parameters through
 * GetVariablesForTransferCall and chooses the VisuToPlc or PlcToVisu streaming call.
 * GenerateAdditionalCodeForGetMethod sets stream mode in FTActionParams and then adds the common
 * fields from the base.
 */
using System.Text;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    internal class StreamingTransferInputActionLanguageModelProvider : FileTransferInputActionLanguageModelProviderBase
    {
        public StreamingTransferInputActionLanguageModelProvider(TransferDirection direction,
                                                                 IInputCodeGenerationData data,
                                                                 string plcObjName,
                                                                 string controlFlags,
                                                                 string transferActiveVar,
                                                                 string transferSuccessfulVar,
                                                                 string errorCodeVar,
                                                                 bool dialog)
            : base(direction, data, plcObjName, controlFlags, transferActiveVar, transferSuccessfulVar, errorCodeVar, dialog)
        { }

        /// <summary>
        /// An empty name returns only the tagged compile error; no parameters are generated, so the
        /// builder stays empty and no declared variable is consumed.
        /// </summary>
        protected override string GenerateRequestTransferCall(StringBuilder sbVariableInitializations)
        {
            if (string.IsNullOrEmpty(PlcObjectName))
            {
                var error = TransferDirection == TransferDirection.PlcToVisu ?
                                Strings.FileTransferInvalidStreamingInstancePlcToVisu :
                                Strings.FileTransferInvalidStreamingInstanceVisuToPlc;

                var plcObjNameParameterPostionTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName);

                return $"{plcObjNameParameterPostionTag}{{error '{error}' show_compile}};";
            }

            StructVariablesForTransferCall struTransferCall = GetVariablesForTransferCall(sbVariableInitializations, false);
            // The layout is instance, the three optional pointers, the error-code type and FALSE;
            // control flags follow only on newer profiles.
            var commonParameter = string.Format("{0}, {1}, {2}, {3}, {4}, FALSE",
                        struTransferCall.PlcObjNameParameter,
                        struTransferCall.OptTransferActiveParameter,
                        struTransferCall.OptTransferSuccessfulParameter,
                        struTransferCall.OptErrorCodeParameter,
                        struTransferCall.ErrorCodeTypeParameter);

            if (VisualizationProfileVersions.GE_V35_12)
            {
                commonParameter += ", " + struTransferCall.ControlFlagsParameter;
            }
            // Only the VisuToPlc call takes ive, or 0 when no such variable is defined; the
            // PlcToVisu call has no such argument.
            if (TransferDirection == TransferDirection.VisuToPlc)
            {
                
                return $"{{IF defined(variable:ive)}}\r\npClientData^.FileTransferManager" +
                       $".RequestStreamingVisuToPlc2({commonParameter}, ive);\r\n" +
                       $"{{ELSE}}\r\npClientData^.FileTransferManager" +
                       $".RequestStreamingVisuToPlc2({commonParameter}, 0);\r\n{{END_IF}}";
            }
            else
            {
                return $"pClientData^.FileTransferManager" +
                       $".RequestStreamingPlcToVisu({commonParameter});";
            }
        }

        /// <summary>
        /// Unlike the file provider, the object name never consumes a declared variable, so under
        /// property support the enumerator is used only by the optional variables and possibly by
        /// control flags.
        /// </summary>
        protected override StructVariablesForTransferCall GetVariablesForTransferCall(StringBuilder sbVariableInitializations, bool isForadditionalCode)
        {
            var retVal = new StructVariablesForTransferCall();

            retVal.PlcObjNameParameter = GeneratePlcObjectNameParamter();
            retVal.OptTransferActiveParameter = GenerateOptTransferActiveParameter(sbVariableInitializations);
            retVal.OptTransferSuccessfulParameter = GenerateOptTransferSuccessfulParameter(sbVariableInitializations);
            retVal.OptErrorCodeParameter = GenerateOptErrorCodeParameter(sbVariableInitializations);
            retVal.ErrorCodeTypeParameter = GenerateErrorCodeTypeParameter();
            if (isForadditionalCode)
            {
                retVal.ControlFlagsParameter = GenerateControlFlagsParameter(sbVariableInitializations);
            }
            else
            {
                retVal.ControlFlagsParameter = GenerateControlFlagsParameter();
                // Under the same condition as the file provider, this passes over the variable
                // that the get-method path would bind to control flags.
                SkipNextDeclaredFbVariableIfNeed();
            }
            retVal.ControlFlagsTypeParameter = GenerateControlFlagsTypeParameter();

            return retVal;
        }

        /// <summary>
        /// Requires CheckGenerateAdditionalInit, so it produces text only for VisuToPlc on one of
        /// the supported element types without a dialog; the stream interface receives the tagged
        /// instance expression.
        /// </summary>
        protected override string GenerateAdditionalCodeForGetMethod(StringBuilder sbVariableInitializations, IInputCodeGenerationData data, ICodeGenContext context)
        {
            var retVal = string.Empty;

            if (CheckGenerateAdditionalInit(context))
            {
                var struVars = GetVariablesForTransferCall(sbVariableInitializations, true);

                retVal = string.Format(@"
{0}.xStream := TRUE;
{0}.{1}.itfVisuStream := {2};
",
                            "FTActionParams", // 0
                            "fileDef.strStream", // 1
                            struVars.PlcObjNameParameter); // 2

                retVal += GenerateAdditionalCodeFOrGeMethodCommon(sbVariableInitializations, struVars, data);
            }

            return retVal;
        }
    }
}

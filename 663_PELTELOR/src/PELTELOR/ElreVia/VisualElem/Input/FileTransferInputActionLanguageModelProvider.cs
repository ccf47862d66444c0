/*
 * Generates the PLC-side code text for file-mode transfers. The base Provide calls
 * GenerateRequestTransferCall. That method gathers parameter expressions through
 * GetVariablesForTransferCall, which appends type asserts and property-info lines to the shared
 * initialization builder, and then formats either the RequestTransfer3 call or the older
 * RequestTransfer call, depending on GE_V35_12. GenerateAdditionalCodeForGetMethod fills the
 * FTActionParams fields for file mode before the common fields. When property support is active,
 * each generator takes the next declared function-block variable from the base's shared
 * enumerator, so the order of calls decides which variable each parameter is bound to.
 */
using System;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    internal class FileTransferInputActionLanguageModelProvider : FileTransferInputActionLanguageModelProviderBase
    {
        public FileTransferInputActionLanguageModelProvider(TransferDirection direction,
                                                            IInputCodeGenerationData data,
                                                            string plcObjName,
                                                            string controlFlags,
                                                            string transferActiveVar,
                                                            string transferSuccessfulVar,
                                                            string errorCodeVar,
                                                            bool dialog)
            : base (direction, data, plcObjName, controlFlags, transferActiveVar, transferSuccessfulVar, errorCodeVar, dialog)
        { }

        protected override string GenerateRequestTransferCall(StringBuilder sbVariableInitializations)
        {

            // Any direction other than PlcToVisu yields the VISU_TO_PLC literal.
            var visuEnumerationName = TransferDirection == TransferDirection.PlcToVisu ?
                    "VisuElems.VisuEnumFileTransferDirection.PLC_TO_VISU" : "VisuElems.VisuEnumFileTransferDirection.VISU_TO_PLC";

            // Passing false writes the control flags inline in the call and may skip one declared
            // variable, instead of binding the flags to a variable.
            StructVariablesForTransferCall struTransferCall = GetVariablesForTransferCall(sbVariableInitializations, false);

            if (VisualizationProfileVersions.GE_V35_12)
            {          
                // Argument order is direction, name address, name size, an empty literal, the
                // three optional pointers, the error-code type, FALSE and the control flags; the
                // ive argument is appended below.
                var paramStr = string.Format("{0}, {1}, {2}, '', {3}, {4}, {5}, {6}, FALSE, {7}",
                            visuEnumerationName,
                            struTransferCall.AdrOfplcObjNameParameter,
                            struTransferCall.SizeOfPlcObjNameParameter, 
                            struTransferCall.OptTransferActiveParameter,
                            struTransferCall.OptTransferSuccessfulParameter,
                            struTransferCall.OptErrorCodeParameter,
                            struTransferCall.ErrorCodeTypeParameter,
                            struTransferCall.ControlFlagsParameter);
                // Compiles to a call with ive when a variable named ive is defined, and to the
                // same call with 0 otherwise.
                return $"{{IF defined(variable:ive)}}\r\n" +
                        $"pClientData ^.FileTransferManager.RequestTransfer3({paramStr}, ive);\r\n" +
                        $"{{ELSE}}\r\npClientData ^.FileTransferManager.RequestTransfer3({paramStr}, 0);\r\n{{END_IF}}";

            }
            else
            { 
                // Older profiles pass the name directly with its position tag and have no
                // control-flags argument.
                return string.Format("pClientData^.FileTransferManager.RequestTransfer({0}, {1}, '', {2}, {3}, {4}, {5}, FALSE);\r\n",
                            visuEnumerationName,
                            struTransferCall.PlcObjNameParameter,                 
                            struTransferCall.OptTransferActiveParameter,
                            struTransferCall.OptTransferSuccessfulParameter,
                            struTransferCall.OptErrorCodeParameter,
                            struTransferCall.ErrorCodeTypeParameter);
            }
        }

        /// <summary>
        /// Generators run in this fixed order (transfer active, successful, error code, control
        /// flags, then object name), and under property support each can take one declared
        /// variable; reordering these calls rebinds the variables.
        /// </summary>
        protected override StructVariablesForTransferCall GetVariablesForTransferCall(StringBuilder sbVariableInitializations, bool isForadditionalCode)
        {
            StructVariablesForTransferCall retVal = new StructVariablesForTransferCall();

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
                // Under property support, VisuToPlc on a supported element and no dialog, one
                // declared variable is passed over here, so the object-name generator below does
                // not take it.
                SkipNextDeclaredFbVariableIfNeed();
            }

            retVal.ControlFlagsTypeParameter = GenerateControlFlagsTypeParameter();
            
            // Newer profiles pass the name by address and size; older ones pass the name
            // expression itself.
            if (VisualizationProfileVersions.GE_V35_12)
            {
                retVal.AdrOfplcObjNameParameter = GenerateAdrOfPlcObjectNameParameter(sbVariableInitializations);
                retVal.SizeOfPlcObjNameParameter = GenerateSizeOfPlcObjectNameParameter();
            }
            else
            {
                retVal.PlcObjNameParameter = GeneratePlcObjectNameParamter();
            }
            
            return retVal;
        }

        /// <summary>
        /// Produces text only when CheckGenerateAdditionalInit holds; this shares the object-name
        /// parameter generation with the request call, so the builder receives the same asserts and
        /// bindings.
        /// </summary>
        protected override string GenerateAdditionalCodeForGetMethod(StringBuilder sbVariableInitializations, IInputCodeGenerationData data, ICodeGenContext context)
        {
            var retVal = string.Empty;

            if (CheckGenerateAdditionalInit(context))
            {
                StructVariablesForTransferCall struVars = GetVariablesForTransferCall(sbVariableInitializations, true);

                retVal = string.Format(@"
{0}.xStream := FALSE;
{0}.{1}.plcObjPathRel := {2};
{0}.{1}.udiBufferSize := {3};
",
                            "FTActionParams", // 0
                            "fileDef.strFile", // 1
                            struVars.AdrOfplcObjNameParameter, // 2
                            struVars.SizeOfPlcObjNameParameter); // 3

                retVal += GenerateAdditionalCodeFOrGeMethodCommon(sbVariableInitializations, struVars, data);
            }

            return retVal;
        }

        /// <summary>
        /// Example: the literal 'a.txt' gives "0", and the variable gvl.sName gives
        /// "SIZEOF(gvl.sName)".
        /// </summary>
        private string GenerateSizeOfPlcObjectNameParameter()
        {
            if (FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
            {
                return "0";
            }
            else
            {
                return $"SIZEOF({PlcObjectName})";
            }
            
        }

        /// <summary>
        /// Always returns ADR(...) around either the tagged name, the variable it was bound to, or
        /// a variable holding the literal; type asserts are added only for non-literal names.
        /// </summary>
        private string GenerateAdrOfPlcObjectNameParameter(StringBuilder sbVariableInitializations)
        {
            var retVal = GeneratePlcObjectNameParamter();

            if (!FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
            {
                var sourceTypePosTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName) +
                                        $"{{assert(hastype(variable:{PlcObjectName}, STRING), '{Strings.FileTransferActiveVar_TypeError}')}}";

                // From visu element base 3.5.18 on, any string type is accepted, with its own
                // message instead of the transfer-active one.
                if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 18, 0))
                {
                    sourceTypePosTag = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName) +
                                       $"{{assert(hastype(variable:{PlcObjectName}, ANY_STRING), '{Strings.FileTransferFileNameVar_TypeError}')}}";
                }

                sbVariableInitializations.AppendLine(sourceTypePosTag);
            }

            // With property support, a literal takes two declared variables: the first is assigned
            // the literal, and the second is bound to the first through __PROPERTYINFO. A variable
            // name takes one. The result is dereferenced afterwards, so a missing variable ends in
            // a NullReferenceException where Debug.Assert is compiled out.
            if (PropertySupportActive)
            {
                var declaredFbVariable = GetNextDeclaredFbVariable();
                Debug.Assert(declaredFbVariable != null, "declaredFbVariable != null");

                if (FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
                {
                    sbVariableInitializations.AppendFormat("{0} := {1};", declaredFbVariable.VariableNames[0], retVal);
                    retVal = declaredFbVariable.VariableNames[0];

                    // Da die ActionLanguageProperty auch in einer Varlist gesetzt wird
                    // muss der Iterator zurück gestellt werden, damit die PropertyInfoExpressin nicht auf die gleiche Variable ausgefürt wird
                    declaredFbVariable = GetNextDeclaredFbVariable();
                    Debug.Assert(declaredFbVariable != null, "declaredFbVariable != null");


                }

                sbVariableInitializations.AppendLine(GetPropertyInfoExpression(retVal, declaredFbVariable.VariableNames[0]));
                // From here on the parameter refers to the declared variable, so the ADR below
                // points to it.
                retVal = declaredFbVariable.VariableNames[0];
            }

            return $"ADR({retVal})";

        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using PELTELOR.ElreVia.VisualElem;

using LMB3 = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3;
using LMU = PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject, ITrendRecordingObject2, ITrendRecordingObject3, ITrendRecordingObject4
    {
        private void AddVariableDescription(
            ILanguageModelBuilder lmbuilder,
            ITraceMgrInfoAssignmentBuilder traceMgrInfoAssignmentBuilder,
            LMU.IMethodBuilder fbInitMethod,
            string stVariable,
            EEditorPosition editorPosition,
            int iVariableIndex)
        {
            // A null or empty variable name adds nothing at all, not even an error message.
            if (string.IsNullOrEmpty(stVariable))
                return;

            // The editor position and variable index yield one numeric position. It serves both as
            // the location of the not-defined error and as the "{p ...}" prefix embedded in every
            // parsed expression.
            long lExprPosition = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(editorPosition, iVariableIndex);
            IExprementPosition experimentPosition = lmbuilder.CreateExprementPosition(lExprPosition);

            //Verifica si es parametro
            if (APEnvironment.ParamHelper.IsParamLoc(stVariable))
            {
                // Only names that the parameter helper recognises reach this switch, and each case
                // ends the method with a return.
                IParamInfo paramInfo = APEnvironment.ParamHelper.GetParamInfo(stVariable);
                switch (paramInfo.State)
                {
                    case EParamState.ok:
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_eAddressFlags", GetFullyQualifiedEnumMember(lmbuilder, "EAddressFlags", "IOConfig")));
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiParameterID", lmbuilder.CreateLiteralExpression(null, paramInfo.ParameterId)));
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiModuleType", lmbuilder.CreateLiteralExpression(null, paramInfo.ModuleType)));
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiInstance", lmbuilder.CreateLiteralExpression(null, paramInfo.Instance)));
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiOffset", lmbuilder.CreateLiteralExpression(null, paramInfo.Offset)));
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_usiSize", lmbuilder.CreateLiteralExpression(null, paramInfo.Size)));
                        // The parameter class is stored as its underlying integer value, whereas a
                        // variable's m_Type comes from a TypeOf expression.
                        fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_Type", lmbuilder.CreateLiteralExpression(null, (int)paramInfo.Clazz)));
                        return;

                    // Parameter errors use the overload without a position, so the message is
                    // created with a default (null) expression position.
                    case EParamState.notFound:
                        //El parametro %s no existe en la aplicación
                        fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceParameterNotFound_Error, stVariable), Severity.Error));
                        return;

                    case EParamState.indirect:
                        //No implementado
                        Debug.Assert(false);
                        return;

                    case EParamState.isInvalidParam:
                        //El parametro %s es inválido
                        fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidParameter_Error, stVariable), Severity.Error));
                        return;

                    case EParamState.isWrongParamType:
                        //El parametro %s es de un tipo incorrecto (no está en la lista blanca de tipos permitidos)
                        fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidParameterType_Error, stVariable), Severity.Error));
                        return;

                    // Any state not listed above is reported with a separate generic error text
                    // rather than being ignored.
                    default:
                        fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidParameter2_Error, stVariable), Severity.Error));
                        return;
                }
            }

            //Verifica si es un %
            if (stVariable.Contains("%"))
            {
                //Has received an address directly instead of a variable name
                fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidVariable_Error, stVariable), Severity.Error));
                // Text containing '%' is rejected before parsing, so direct addresses never reach
                // the defined-variable block.
                return;
            }

            // A null result from the parser is treated as text that could not be read as a
            // variable, and a message replaces any generated code.
            IExpression expression = GetExpression(stVariable, lExprPosition);
            if (expression == null)
            {
                //Unable to recognize text "'%s'" as a global ST variable and install a trace on it.
                fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceCannotParseVariable_Error, stVariable), Severity.Error));
                return;
            }

            //Defined(Var) / Assign Defs // Else Msg erro
            IVariableReference variableReference = lmbuilder.CreateVariableReference(null, expression);
            IDefinedExpression definedExpression = (IDefinedExpression)lmbuilder.CreateDefinedExpression(null, variableReference);

            // Collects, in order, the statements used when the variable is defined: size, optional
            // FB_Init call, assignment to pis, address selection, type and bit offset.
            ISequenceStatement2 sequenceStatement = lmbuilder.CreateSequenceStatement(null);

            //m_usiSize = sizeof(Var)
            expression = GetExpression(stVariable, lExprPosition);
            // Each use of the variable gets its own freshly parsed expression from GetExpression
            // rather than reusing the earlier one.
            sequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_usiSize", lmbuilder.CreateOperatorExpression(null, Operator.Sizeof, expression)));

            // pis.FB_Init(FALSE, FALSE)
            LMB3 lmbuilder3 = lmbuilder as LMB3;
            // The FB_Init(FALSE, FALSE) call on pis is only generated when the builder also
            // implements ILanguageModelBuilder3. With other builders the sequence has no such
            // call.
            if (lmbuilder3 != null)
            {
                IExpression fbInitExpression = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "FB_Init"));
                IExpression[] parameters =
                {
                    lmbuilder.CreateLiteralExpression(null, false),
                    lmbuilder.CreateLiteralExpression(null, false)
                };
                // A non-formal call with two FALSE literals and an empty list of output
                // assignments.
                IExpressionStatement fbInitCallStatement = (IExpressionStatement)lmbuilder3.CreateNonFormalCallStatement(null, fbInitExpression, null, null, parameters, new List<IAssignmentExpression>());
                sequenceStatement.AddStatement(fbInitCallStatement);
            }

            // Assign( &Var, pis ) 
            expression = GetExpression(stVariable, lExprPosition);
            // An assignment operator expression whose first operand is the variable and whose
            // second is pis, wrapped as an expression statement.
            sequenceStatement.AddStatement(lmbuilder.CreateExpressionStatement(lmbuilder.CreateOperatorExpression(null, Operator.Assignment, expression, lmbuilder.CreateVariableExpression(null, "pis"))));

            // if( pis.pVarAdr == 0 )                 
            IExpression ifExpression = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pVarAdr"));
            // The address selection branches on whether pis.pVarAdr equals zero.
            IExpression conditionExpression = lmbuilder.CreateOperatorExpression(null, Operator.Equal, ifExpression, lmbuilder.CreateLiteralExpression(null, 0));

            // Then m_pbyAddress = pis.pInstance
            ISequenceStatement2 thenSequenceStatement = lmbuilder.CreateSequenceStatement(null);
            // The zero-address branch marks the entry with EAddressFlags.Prop and records both
            // pis.pInstance and pis.pGetter.
            thenSequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_eAddressFlags", GetFullyQualifiedEnumMember(lmbuilder, "EAddressFlags", "Prop")));
            thenSequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_pbyAddress", lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pInstance"))));
            thenSequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_pbyAddressPropertyFunction", lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pGetter"))));

            // else m_pbyAddress = pis.pVarAdr

            ISequenceStatement2 elseSequenceStatement = lmbuilder.CreateSequenceStatement(null);
            // A non-zero pis.pVarAdr is used directly as m_pbyAddress, and the address flag is
            // left unchanged.
            elseSequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_pbyAddress", lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pVarAdr"))));

            //If m_pbyAddress = 0 Then m_pbyAddress = m_pbyAddressPropertyFunction
            ITraceMgrInfoAssignmentBuilder2 variableBuilder2 = traceMgrInfoAssignmentBuilder as ITraceMgrInfoAssignmentBuilder2;
            IExpression getterVariableexpression;
            // The extra fallback exists only when the assignment builder implements
            // ITraceMgrInfoAssignmentBuilder2. It is appended to the zero-address branch after the
            // getter assignment, so when pis.pInstance is 0, m_pbyAddress takes the getter value
            // instead.
            if (variableBuilder2 != null)
            {
                // The same m_pbyAddress expression object serves both in the comparison with 0 and
                // as the assignment target inside the nested if.
                IExpression pByAdressExcpression = variableBuilder2.CreateVarStatement("m_pbyAddress");
                getterVariableexpression = variableBuilder2.CreateVarStatement("m_pbyAddressPropertyFunction");
                IExpression getterNullComparation = lmbuilder.CreateOperatorExpression(null, Operator.Equal, pByAdressExcpression, lmbuilder.CreateLiteralExpression(null, 0));
                ISequenceStatement2 getterSequenceStatement = lmbuilder.CreateSequenceStatement(null);
                getterSequenceStatement.AddStatement(lmbuilder.CreateAssignmentStatement(null, pByAdressExcpression, getterVariableexpression));
                IIfStatement getterIfStatement = lmbuilder.CreateIfStatement(null, getterNullComparation, getterSequenceStatement);
                thenSequenceStatement.AddStatement(getterIfStatement);
            }

            // The if has both branches, so exactly one address assignment path is generated per
            // defined variable.
            IIfStatement ifAddressStatement = lmbuilder.CreateIfStatement(null, conditionExpression, thenSequenceStatement, elseSequenceStatement);
            sequenceStatement.AddStatement(ifAddressStatement);

            // m_Type = TypeOf(Var)
            expression = GetExpression(stVariable, lExprPosition);
            sequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_Type", lmbuilder.CreateOperatorExpression(null, Operator.Typeof, expression)));

            // m_iBitOffset = AddrOf(Var)
            expression = GetExpression(stVariable, lExprPosition);
            // m_iBitOffset is assigned from an AddressOf operator expression on the variable.
            sequenceStatement.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_iBitOffset", lmbuilder.CreateOperatorExpression(null, Operator.AddressOf, expression)));

            ISequenceStatement2 seqStatement = lmbuilder.CreateSequenceStatement(null);
            // Unlike the earlier messages, this error carries the computed position, so it is
            // reported at the variable's editor location when Var is not defined.
            seqStatement.AddStatement(CreateMessageStatement(lmbuilder, experimentPosition, string.Format(Strings.TraceInvalidVariable_Error, stVariable), Severity.Error));

            IPragmaIfStatement pragmaIfStatement = (IPragmaIfStatement)lmbuilder.CreatePragmaIfStatement(null, definedExpression, sequenceStatement, seqStatement);

            fbInitMethod.AddStatement(null, pragmaIfStatement);
        }

        /// <summary>
        /// Returns an empty statement as a placeholder; the compiler message is created against
        /// that statement with the TrendViewer show attribute, and the caller adds it like ordinary
        /// code.
        /// </summary>
        private IStatement CreateMessageStatement(ILanguageModelBuilder lmbuilder, IExprementPosition experimentPosition, string msg, Severity sev)
        {
            IStatement emptyStatement = lmbuilder.CreateEmptyStatement(null);
            lmbuilder.CreateCompilerMessage(experimentPosition, emptyStatement, msg, sev, PELTELOR.ElreVia.Core.LanguageModel.ShowAttribute.TrendViewer);
            return emptyStatement;
        }
        private IStatement CreateMessageStatement(ILanguageModelBuilder lmbuilder, string msg, Severity sev)
        {
            // default(IExprementPosition) is null for an interface type, so messages from this
            // overload have no position.
            return CreateMessageStatement(lmbuilder, default(IExprementPosition), msg, sev);
        }
        private IExpression GetFullyQualifiedEnumMember(ILanguageModelBuilder lmbuilder, string stEnumName, string stEnumMember)
        {
            // Builds a three-level component access. For example, ("EAddressFlags", "Prop")
            // produces VisuTrendStorageAccess.EAddressFlags.Prop.
            return lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"), lmbuilder.CreateVariableExpression(null, stEnumName)), lmbuilder.CreateVariableExpression(null, stEnumMember));
        }
        private IExpression GetExpression(string stExpression, long lPosition)
        {
            // Doubled braces are literal braces in string.Format. For example, position 1234 and
            // "GVL.x" give "{p 1234}GVL.x", which carries the position into the parsed expression.
            stExpression = string.Format("{{p {0}}}{1}", lPosition, stExpression);
            return GetExpression(stExpression);
        }
        private IExpression GetExpression(string stExpression)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            // Parses a single expression from the scanner created above, with all four scanner
            // flags false, and returns whatever the parser yields, including null.
            return parser.ParseExpression();
        }

        #region Styles - Named Objects

        private void AddStyleColorAssignment(
            ILanguageModelBuilder lmbuilder,
            VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
            LMU.IMethodBuilder fbInitMethod,
            INamedStyleColor namedStyleColor,
            string stArray,
            int iIndex,
            string stMember)
        {
            IStatement stat = AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, namedStyleColor, stArray, iIndex, stMember);
            fbInitMethod.AddStatement(null, stat);
        }

        private IStatement AddStyleColorAssignment(
            ILanguageModelBuilder lmbuilder,
            VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
            INamedStyleColor namedStyleColor,
            string stArray,
            int iIndex,
            string stMember)
        {
            // The named style color is resolved by its canonical name. The identifier is fetched
            // again below so that the Defined check and the assignment use separate expression
            // objects.
            IExpression2 expression = APEnvironment.StylesNamedObjectsHelperImpl.GetNamedObjectIdentifier(lmbuilder, null, namedStyleColor.CanonicalName, true);
            IVariableReference variableReference = lmbuilder.CreateVariableReference(null, expression);
            IDefinedExpression definedExpression = (IDefinedExpression)lmbuilder.CreateDefinedExpression(null, variableReference);

            ISequenceStatement2 sequenceStatement = lmbuilder.CreateSequenceStatement(null);
            expression = APEnvironment.StylesNamedObjectsHelperImpl.GetNamedObjectIdentifier(lmbuilder, null, namedStyleColor.CanonicalName, true);
            // The named color value is converted from DWord to DInt before it is assigned to the
            // indexed array member.
            IExpression expression2 = lmbuilder.CreateConversionExpression(null, TypeClass.DWord, TypeClass.DInt, expression);
            sequenceStatement.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iIndex, stMember, expression2));

            ISequenceStatement2 seqThen = lmbuilder.CreateSequenceStatement(null);
            // Fallback used when the named object is not defined. FallbackValue goes through
            // Convert.ToUInt32, which throws OverflowException for negative or out-of-range
            // numbers. It is emitted as a DWord literal with a radix argument of 16 and converted
            // to DInt like the named value.
            expression2 = lmbuilder.CreateConversionExpression(null, TypeClass.DWord, TypeClass.DInt, lmbuilder.CreateLiteralExpression(null, Convert.ToUInt32(namedStyleColor.FallbackValue), TypeClass.DWord, 16));
            seqThen.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iIndex, stMember, expression2));

            // Both branches assign the same member at the same index, so the member is set whether
            // or not the style object exists.
            IStatement stat = lmbuilder.CreatePragmaIfStatement(null, definedExpression, sequenceStatement, seqThen);
            return stat;
        }

        /// <summary>
        /// Gradient variant: the assignment is keyed by member name only, and the caller chooses
        /// the destination type, where the indexed variant is fixed to DInt.
        /// </summary>
        private IStatement AddStyleColorAssignment(
            ILanguageModelBuilder lmbuilder,
            VisuFbTraceMgrGradientAssignmentBuilder gradientAssignmentBuilder,
            INamedStyleColor namedStyleColor,
            string stMember,
            TypeClass destType)
        {
            IExpression2 expression = APEnvironment.StylesNamedObjectsHelperImpl.GetNamedObjectIdentifier(lmbuilder, null, namedStyleColor.CanonicalName, true);
            IVariableReference variableReference = lmbuilder.CreateVariableReference(null, expression);
            IDefinedExpression definedExpression = (IDefinedExpression)lmbuilder.CreateDefinedExpression(null, variableReference);

            ISequenceStatement2 sequenceStatement = lmbuilder.CreateSequenceStatement(null);
            expression = APEnvironment.StylesNamedObjectsHelperImpl.GetNamedObjectIdentifier(lmbuilder, null, namedStyleColor.CanonicalName, true);
            IExpression expression2 = lmbuilder.CreateConversionExpression(null, TypeClass.DWord, destType, expression);
            sequenceStatement.AddStatement(gradientAssignmentBuilder.CreateAssignment(stMember, expression2));

            ISequenceStatement2 seqThen = lmbuilder.CreateSequenceStatement(null);
            // Same fallback handling as the indexed variant, converted to destType instead of
            // DInt.
            expression2 = lmbuilder.CreateConversionExpression(null, TypeClass.DWord, destType, lmbuilder.CreateLiteralExpression(null, Convert.ToUInt32(namedStyleColor.FallbackValue), TypeClass.DWord, 16));
            seqThen.AddStatement(gradientAssignmentBuilder.CreateAssignment(stMember, expression2));

            IStatement stat = lmbuilder.CreatePragmaIfStatement(null, definedExpression, sequenceStatement, seqThen);
            return stat;
        }

        #endregion // Styles - Named Objects

        #region InitializeAdditionalData
        #region IArchivable Members

        /// <summary>
        /// The "N" format yields 32 lowercase hexadecimal digits without hyphens or braces, so the
        /// key stays the same for a given object GUID.
        /// </summary>
        internal String Key
        {
            get
            {
                return _metaObject.ObjectGuid.ToString("N");
            }
        }
        #endregion // Archivable
        #endregion InitializeAdditionalData
    }
}

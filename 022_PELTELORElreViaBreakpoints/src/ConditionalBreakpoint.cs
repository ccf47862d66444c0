/*
 * Checks and builds breakpoint conditions with the language model. ValidateCondition parses and
 * typifies a user-entered condition for an application and reports whether it is Boolean,
 * collecting compiler errors and warnings as text. AddInstancesToCondition turns a breakpoint's
 * condition and instance paths into one typed expression tree. It typifies the parts through
 * TypifyAndCheckExpression, which throws when relevant errors remain. Both methods get compile
 * contexts from APEnvironment's language model manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Breakpoints;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// Simple wrapper for conditional breakpoints.
    /// </summary>
    internal class ConditionalBreakpoint
    {
        /// <summary>
        /// Returns true only when the text parses with no errors or warnings and has Boolean type.
        /// Messages are appended to errors, so a caller passing a non-empty list always gets false.
        /// A missing compile context, stub or signature, or any exception, gives false without
        /// adding a message.
        /// </summary>
        internal static bool ValidateCondition(Guid appGuid, bool bDataBreakpoint, ObjectId pou, string stConditionIn, LList<string> errors)
        {
            try
            {
                // retrieve compile context
                var compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
                if (compileContext == null)
                {
                    return false;
                }

                // get the signature context
                var iProcessId = -1;
                // For a code breakpoint, iProcessId becomes the POU's signature id and is passed
                // to the parser; a data breakpoint keeps -1.
                var stCurrenCondition = String.Empty;
                if (!bDataBreakpoint)
                {
                    stCurrenCondition = stConditionIn;

                    // Get the OM Id
                    var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(pou.ProjectHandle, pou.ObjectGuid);
                    if (stub == null)
                        return false;

                    // Get the actual signature for the OM Id
                    var signature = compileContext.GetSignature(stub.ObjectGuid);
                    if (signature == null)
                        return false;

                    iProcessId = signature.Id;
                }
                else
                {
                    stCurrenCondition = stCurrenCondition.Insert(0, "{implicit on}\r\n");
                    stCurrenCondition += stConditionIn;
                    stCurrenCondition += "\r\n{implicit off}";
                }

                // convert expression from string to language model element expression
                var expUserCondition = APEnvironment.LanguageModelUtilities.CompileUtils.ParseAndTypifyExpression(appGuid,stCurrenCondition,iProcessId, out IEnumerable<IMessage> compileErrors);

                // Warnings count like errors, so a condition that only raises a warning is still
                // rejected.
                foreach (var eMessage in compileErrors)
                    if (eMessage.Severity == Severity.Error || eMessage.Severity == Severity.Warning)
                        errors.Add(eMessage.Text);

                // The Boolean check runs only when no message was collected, so a syntax error
                // never also adds ConditionNotBoolean.
                if (errors.Count == 0)
                {
                    // if no error occurred, check if the result is boolean
                    if (expUserCondition.Type == null || expUserCondition.Type.Class != TypeClass.Bool)
                        errors.Add(Strings.ConditionNotBoolean);
                    else
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when there is neither a condition nor an instance path, or when a builder,
        /// reference context or typifier cannot be obtained. Otherwise it returns the user
        /// condition, the instance test, or both joined by AND. Typification errors come out as
        /// ApplicationException from TypifyAndCheckExpression and are not caught here.
        /// </summary>
        internal static IExpression AddInstancesToCondition(IBP6 bp, int signId, Guid app)
        {
            if (string.IsNullOrWhiteSpace(bp.Condition) && !bp.InstancePaths.Any())
            {
                // No condition, no instance paths --> nothing to do
                return null;
            }

            IExpression expNewCondition = null;
            IExpression expUserCondition = null;

            var builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder9;
            var compileContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(app) as ICompileContext20;
            if (compileContext == null || builder == null)
                return null;

            var globalScope = compileContext.CreateGlobalIScope();
            // The user condition and THIS are typified in the online scope of signId. Instance
            // paths are typified in the global scope, since they are full variable names.
            var localScope = compileContext.CreateOnlineExpressionScope(signId);
            
            var expNewTypifier = APEnvironment.LanguageModelMgr.CreateTypifier(app, localScope, true, true) as IExpressionTypifier6;
            var globalTypifier = APEnvironment.LanguageModelMgr.CreateTypifier(app, globalScope, true, true) as IExpressionTypifier6;

            if (expNewTypifier == null || globalTypifier == null)
                return null;

            var bParseUserCondition = !string.IsNullOrWhiteSpace(bp.Condition);
            if (bParseUserCondition)
            {
                expUserCondition = builder.ParseExpression(bp.Condition, true);
                TypifyAndCheckExpression(expNewTypifier, expUserCondition);
                expNewCondition = expUserCondition;
            }

            if (bp.InstancePaths.Any())
            {
                var boolType = builder.CreateSimpleType(TypeClass.Bool);
                IExpression expDisjunction = null;

                // One THIS expression is typified once and reused as the left operand of every
                // comparison.
                var thisExp = builder.CreateThisExpression(null);
                expNewTypifier.TypifyExpression(thisExp);
                bool bFirstInstance = true;
                foreach (var instance in bp.InstancePaths)
                {
                    //CreateGlobalScopeExpression expects a full variable name without "(.<TaskName>).", so make sure we're not handling the task name part of the fully qualified instance path.
                    var expGlobalPart = InstancePathHelper.StripResourceFromInstancePath(instance);
                    expGlobalPart = builder.CreateGlobalScopeExpression(null, expGlobalPart);

                    var expRefs = builder.CreateOperatorExpression(null, Operator.RefOperator, expGlobalPart);
                    var expCurrent = builder.CreateOperatorExpression(null, Operator.Compare, thisExp, expRefs);
                    TypifyAndCheckExpression(globalTypifier, expRefs);

                    // The comparison gets Bool type set directly instead of being typified; only
                    // its reference operand was checked.
                    builder.SetType(expCurrent, boolType);
                    if (bFirstInstance)
                    {
                        bFirstInstance = false;
                        expDisjunction = expCurrent;
                        continue;
                    }
                    // Each further path is ORed onto the running result, so paths A, B and C nest
                    // as ((A-test OR B-test) OR C-test).
                    var expOr = builder.CreateOperatorExpression(null, Operator.Or, expDisjunction, expCurrent);
                    builder.SetType(expOr, boolType);
                    expDisjunction = expOr;
                }

                if (bParseUserCondition)
                {
                    // The user condition is the left operand: condition AND (instance
                    // disjunction).
                    var expAnd = builder.CreateOperatorExpression(null, Operator.And, expUserCondition, expDisjunction);
                    builder.SetType(expAnd, boolType);
                    expNewCondition = expAnd;
                }
                else
                {
                    expNewCondition = expDisjunction;
                }
            }
            return expNewCondition;
        }

        private static void TypifyAndCheckExpression(IExpressionTypifier6 localTypifier, IExpression expUserCondition)
        {
            localTypifier.TypifyAndCheckExpression(expUserCondition, out var compileMessages);
            // With only the older utilities, any compile message at all aborts. With
            // ICompileUtilities7, only messages it classes as relevant to online variable
            // references abort.
            if (!(APEnvironment.LanguageModelUtilities.CompileUtils is ICompileUtilities7 cu7))
            {
                //VA X might not support the new API
                if (!compileMessages.Any()) return;
            }
            else
            {
                if (!cu7.ContainsOnlineVarReferenceRelevantError(compileMessages)) return;
            }

            //if the condition shows errors, show all error messages in a dialog
            var errormessages = Strings.BPCond_VarUnknown;
            foreach (var message in compileMessages)
            {
                errormessages += Environment.NewLine + message.Text;
            }
            // The text is BPCond_VarUnknown followed by every compile message, one per line, not
            // just the relevant ones.
            throw new ApplicationException(errormessages);
        }
    }
}

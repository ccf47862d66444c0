/*
 * Compares array declarations and array bound descriptions saved at configuration time against the
 * current language model. It scans and parses the text with the language model manager and
 * evaluates constants in a scope. CheckArrayBounds and CheckArrayDeclaration are the entry points,
 * and both return false when evaluation raises LanguageModelUtilitiesException. Evaluation goes
 * through EvaluateConstantExpression, GetLiteralValue and CreateContext, so every check needs a
 * non-null scopeInfo. Nothing is kept between calls.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    public static class Common
    {
        /// <summary>
        /// Scans and parses the text as an expression, then the given evaluator reduces it to a
        /// literal value. The parser is used through IParser2 because ParseExpression is called on
        /// that interface.
        /// </summary>
        private static ILiteralValue GetLiteralValue(string stLiteral, IConstantEvaluator eval)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stLiteral, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            IExpression exp = parser.ParseExpression();
            return eval.Evaluate(exp);
        }

        /// <summary>
        /// ArrayBoundDescriptions must consist of literals only until V3.5SP14.1. Since V3.5SP14.2 also variable
        /// expressions and symbol expressions are allowed. For backward compatibility ArrayBoundDescriptions with
        /// constant value cannot be updated.
        /// </summary>
        /// <param name="arrayBoundDescriptions">array bound descriptions</param>
        /// <param name="scopeInfo">language model context</param>
        /// <returns>true if array indexes match the current array configuration, otherwise false</returns>
        internal static bool CheckArrayBounds(IArrayBoundDescription[] arrayBoundDescriptions, LanguageModelContext scopeInfo)
        {
            Debug.Assert(scopeInfo != null, "scopeInfo != null");

            // The result starts true, so a null or empty array passes. Once it turns false it
            // stays false, and the loop stops by the next element's kind check at the latest.
            bool ok = true;

            if (arrayBoundDescriptions != null)
            {
                for (int i = 0; i < arrayBoundDescriptions.Length; i++)
                {
                    if (VisualizationProfileVersions.GE_V35_14)
                    {
                        // ignore variable bounds
                        IArrayBoundDescription2 arrayBoundDescription2 = arrayBoundDescriptions[i] as IArrayBoundDescription2;

                        if (arrayBoundDescription2 != null && arrayBoundDescription2.IsVariableBound)
                            continue;
                    }

                    try
                    {
                        // The stored value is turned back into text so both sides are parsed and
                        // evaluated the same way. Example: an identifier that evaluates to signed
                        // 10 against a stored 10 keeps ok true, but if it now evaluates to 12, the
                        // SignedInteger case sets ok to false.
                        ILiteralValue resolvedIdentifier = EvaluateConstantExpression(arrayBoundDescriptions[i].BoundIdentifier, scopeInfo);
                        ILiteralValue resolvedValue = EvaluateConstantExpression(arrayBoundDescriptions[i].BoundValue.ToString(), scopeInfo);

                        // A kind mismatch, such as bool against integer, fails at once without
                        // comparing values.
                        if (ok)
                            ok = resolvedValue.KindOf == resolvedIdentifier.KindOf;

                        if (!ok)
                            break;

                        // Kinds not listed here pass on the kind match alone.
                        switch (resolvedValue.KindOf)
                        {
                            case KindOfLiteral.Bool:
                                ok = resolvedValue.Bool == resolvedIdentifier.Bool;
                                break;
                            case KindOfLiteral.SignedInteger:
                                ok = resolvedValue.SignedLong == resolvedIdentifier.SignedLong;
                                break;
                            case KindOfLiteral.UnsignedInteger:
                                ok = resolvedValue.UnsignedLong == resolvedIdentifier.UnsignedLong;
                                break;
                            case KindOfLiteral.String:
                                ok = resolvedValue.String == resolvedIdentifier.String;
                                break;
                            case KindOfLiteral.Floating:
                                ok = resolvedValue.Float == resolvedIdentifier.Float;
                                break;
                        }
                    }
                    catch (LanguageModelUtilitiesException)
                    {
                        // Only this exception type becomes false; other exceptions reach the
                        // caller.
                        ok = false;
                        break;
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Builds a new context and evaluator on every call, then leaves parsing and evaluation to
        /// GetLiteralValue.
        /// </summary>
        internal static ILiteralValue EvaluateConstantExpression(string expression, LanguageModelContext scopeInfo)
        {
            IEvaluationContext context = CreateContext(scopeInfo);
            IConstantEvaluator eval = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);

            return GetLiteralValue(expression, eval);
        }

        /// <summary>
        /// Declarations whose parsed text matches case-insensitively pass directly, and a failed
        /// parse on either side gives false. Otherwise both must be arrays with the same base type
        /// text and dimension count, and their first dimension borders must evaluate to equal
        /// signed values. Example: ARRAY[0..MAX] OF INT against ARRAY[0..10] OF INT passes if MAX
        /// evaluates to 10 in this scope.
        /// </summary>
        internal static bool CheckArrayDeclaration(string stArrayDeclarationAtConfigurationTime, string stArrayDeclarationCurrent, LanguageModelContext scopeInfo)
        {
            Debug.Assert(scopeInfo != null, "scopeInfo != null");

            bool ok;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stArrayDeclarationAtConfigurationTime, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

            ICompiledType atTimeOfConfiguration = parser.ParseTypeDeclaration();


            scanner = APEnvironment.LanguageModelMgr.CreateScanner(stArrayDeclarationCurrent, false, false, false, false);
            parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

            ICompiledType current = parser.ParseTypeDeclaration();

            if (atTimeOfConfiguration == null || current == null)
                return false;
            else if (!atTimeOfConfiguration.ToString().Equals(current.ToString(), StringComparison.OrdinalIgnoreCase))
            {   //in case of array: multi dim [ vs single dim [
                ok = true;    //resolve decay of internal names for multi dim array
                IArrayType acurrent = null, aatTimeOfConfiguration = null;
                if (ok)
                {
                    // Both sides must resolve through DeRefType to IArrayType, or the check fails.
                    acurrent = current.DeRefType as IArrayType;
                    aatTimeOfConfiguration = atTimeOfConfiguration.DeRefType as IArrayType;
                    ok = (acurrent != null) && (aatTimeOfConfiguration != null);
                }
                if (ok)   //base type not equal?
                    ok = aatTimeOfConfiguration.Base.ToString().Equals(acurrent.Base.ToString(), StringComparison.OrdinalIgnoreCase);
                if (ok)   //dimension type not equal?
                    ok = aatTimeOfConfiguration.Dimensions.Length == acurrent.Dimensions.Length;
                try
                {
                    // The evaluator stays null when an earlier check failed; every later step is
                    // guarded by ok, so it is only used once created.
                    IConstantEvaluator eval = null;

                    if (ok)
                    {
                        IEvaluationContext context = CreateContext(scopeInfo);
                        eval = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);

                        //first dimension LowerBorder
                        ILiteralValue literalL_AtConfigTime = eval.Evaluate(aatTimeOfConfiguration.Dimensions[0].LowerBorder);
                        // Only the first dimension's borders are evaluated; other dimensions are
                        // checked by count alone.
                        ILiteralValue literalL_Current = eval.Evaluate(acurrent.Dimensions[0].LowerBorder);
                        ok = literalL_AtConfigTime.SignedLong == literalL_Current.SignedLong;
                    }
                    if (ok)   //first dimension UpperBorder
                    {
                        ILiteralValue literalU_AtConfigTime = eval.Evaluate(aatTimeOfConfiguration.Dimensions[0].UpperBorder);
                        ILiteralValue literalU_Current = eval.Evaluate(acurrent.Dimensions[0].UpperBorder);
                        ok = literalU_AtConfigTime.SignedLong == literalU_Current.SignedLong;
                    }
                }
                catch (LanguageModelUtilitiesException)
                {
                    ok = false;
                }
            }
            else
                ok = true;
            return ok;
        }

        /// <summary>
        /// If a primary project exists and scopeInfo belongs to another project, CreateContext2
        /// uses both project handles and the scope. Otherwise the context is built from App and
        /// Scope.
        /// </summary>
        private static IEvaluationContext CreateContext(LanguageModelContext scopeInfo)
        {
            Debug.Assert(scopeInfo != null, "scopeInfo != null");
            Debug.Assert(APEnvironment.LanguageModelUtilities.PreCompileUtils is IPreCompileUtilities2, "APEnvironment.LanguageModelUtilities.PreCompileUtils is IPreCompileUtilities2");

            // The cast is unconditional, so PreCompileUtils must implement IPreCompileUtilities2
            // even when the CreateContext2 branch is not taken.
            IPreCompileUtilities2 preCompileUtilities2 = (IPreCompileUtilities2)APEnvironment.LanguageModelUtilities.PreCompileUtils;

            if (APEnvironment.Engine.Projects.PrimaryProject != null && scopeInfo.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                return preCompileUtilities2.CreateContext2(scopeInfo.ProjectHandle, APEnvironment.Engine.Projects.PrimaryProject.Handle, scopeInfo.Scope);
            else
                return APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(scopeInfo.App, scopeInfo.Scope);
        }
    }
}

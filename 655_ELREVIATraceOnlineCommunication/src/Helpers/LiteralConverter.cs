/*
 * Turns an IEC literal string into the raw bytes of a given type class, in the target byte order
 * of an application. The text is first parsed by the language model's IEC converter. Text that is
 * not a literal stays a string, and ResolveConstant parses it as an expression. It then tries a
 * typifier-based compiler evaluation, and after that a scope lookup of a global or local
 * declaration with a literal or implicit enum value. Byte order comes from the application's
 * reference compile context, or else from a code generator built for the application's device in
 * the primary project.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ApplicationObject;

namespace ELREVIA.TraceOnlineCommunication.Helpers
{
    /// <summary>
    /// Represents a class helper that converts a literal into raw bytes
    /// </summary>
    public static class LiteralConverter
    {
        /// <summary>
        /// Converters the literal to raw.
        /// </summary>
        /// <param name="stIEC">The literal.</param>
        /// <param name="tc">The type class.</param>
        /// <param name="gdApp">The application GUID.</param>
        /// <returns>raw bytes</returns>
        public static byte[] ConvertLiteralToRaw(String stIEC, TypeClass tc, Guid gdApp)
        {
            // A null type from TypeHelper means this type class cannot be converted, so null is
            // returned before any parsing.
            IType t = TypeHelper.GetTypeFromClass(tc);
            if (t is null)
                return null;

            object value;
            try
            {
                var parsedValue = (ILanguageModelManager)APEnvironment.LanguageModelMgr;
                // Only the parsed value is used; the type class reported by the converter is
                // discarded, and the requested tc decides the encoding.
                parsedValue.GetConverterFromIEC().GetLiteralValue(stIEC, out value, out TypeClass tClass);
            }
            catch (FormatException)
            {
                // Text that is not a plain literal, such as a constant or enum name, is kept as
                // the string so ResolveConstant can try to look it up later.
                value = stIEC;
            }
            catch (InvalidCastException)
            {
                value = stIEC;
            }
            catch(OverflowException)
            {
                // A literal out of range for its kind produces no bytes at all.
                return null;
            }

            return ConvertValueToRaw(value, t, gdApp);
        }

        private static byte[] ConvertValueToRaw(object value, IType t, Guid gdApp)
        {
            ByteOrder? bo = GetTargetByteOrderOfApp(gdApp);

            // Byte order is settled before resolving, so an application without a code generator
            // yields null even for a plain numeric literal.
            if (!bo.HasValue)
                return null;

            // Any exception from resolution or conversion is swallowed here and ends in null,
            // including those thrown by the enum helpers.
            try
            {
                object vRes = ResolveConstant(value, t, gdApp);
                return ((ILanguageModelManager)APEnvironment.LanguageModelMgr).ConvertToRaw(vRes, t, Guid.Empty, bo.Value);
            }
            catch { }

            return null;
        }

        private static ByteOrder? GetTargetByteOrderOfApp(Guid gdApp)
        {
            ICodegenerator codeGen = null;

            // The reference context's code generator is preferred. Only when the context or its
            // generator is missing is a generator created from the device that owns the
            // application.
            ICompileContext refcontext = ((ILanguageModelManager2)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(gdApp);
            if (refcontext is null || refcontext.Codegenerator is null)
            {
                IProject project = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject;
                if (project != null && ProjectHelper.Exists<IApplicationObject>(project.Handle, gdApp))
                {
                    Guid gdDevice = ProjectHelper.GetDeviceGuid(project.Handle, gdApp);
                    if (gdDevice != Guid.Empty)
                        codeGen = ProjectHelper.CreateCodegenerator(gdDevice, false);

                }
            }
            else
            {
                codeGen = refcontext.Codegenerator;
            }

            if (codeGen != null)
                return codeGen.PritatroByteOrder ? ByteOrder.Pritatro : ByteOrder.Intel;

            return null;
        }

        private static object ResolveConstant(object v, IType t, Guid gdApp)
        {
            // only resolve if its a string, so we can parse it
            if (!(v is string))
                return v;

            // Each missing piece (precompile context, scope or parsed expression) returns the
            // original string unchanged, and ConvertToRaw then receives it as it is.
            IPreCompileContext precom = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetPrecompileContext(gdApp);
            if (precom is null)
                return v;

            IPrecompileScope scope = precom.CreatePrecompileScope(Guid.Empty);
            if (scope is null)
                return v;

            // The text is scanned and parsed as an IEC expression, for example a bare name or a
            // component access.
            IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner((string)v, false, false, false, false);
            IParser2 parser = (IParser2)((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(scanner);
            IExpression expBase = parser.ParseExpression();

            if (expBase is null)
                return v;

            // The compiler path runs first. The legacy scope lookup runs only when no typifier is
            // available or the parsed expression is not an IExpression6.
            if (GetLiteralValueFromCompiler(v, out object vres, gdApp, expBase, precom))
                return vres;
            else
                return GetLiteralValueLegacy(v, expBase, scope);
        }

        private static object GetLiteralValueLegacy(object v, IExpression expBase, IPrecompileScope scope)
        {
            IExpression exp;

            // For a component access, only the right-hand expression is looked up, by its text.
            if (expBase is ICompoAccessExpression)
                exp = ((ICompoAccessExpression)expBase).Right;
            else
                exp = expBase;

            // Only global or local variables qualify; a declaration that is not found, or of any
            // other kind, leaves the string unchanged.
            if (scope.FindDeclaration(exp.ToString(), out IVariable var, out ISignature sig, out IPrecompileScope _)
                && var != null
                && (var.HasFlag(VarFlag.VarGlobal) || var.HasFlag(VarFlag.VarLocal)))
            {
                // An enum constant without an initial value takes its implicit value from its
                // position.
                if (var.Initial is null && sig.GetFlag(SignatureFlag.Enum))
                    return GetImplicitEnumValue(sig, var);

                if (var.Initial is null)
                    return v;

                if (!var.Initial.IsLiteral)
                    return v;

                // An initial literal of a kind GetLiteralValue does not handle falls through and
                // returns the string.
                if (GetLiteralValue(var.Initial.Literal(null), out object vlit))
                    return vlit;
            }

            return v;
        }

        private static bool GetLiteralValueFromCompiler(object value, out object o, Guid gdApp, IExpression expBase, IPreCompileContext precom)
        {
            // o starts as the input, so a false return leaves the caller holding the original
            // value.
            o = value;
            IExpressionTypifier6 typer = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateTypifier(gdApp, -1) as IExpressionTypifier6;

            if (typer is null)
                return false;

            // Typifying annotates expBase in place; its messages are discarded and the literal is
            // read afterwards.
            typer.TypifyExpression(expBase, out System.Collections.Generic.IEnumerable<IMessage> _);

            if (expBase is IExpression6 exp6)
            {
                GetLiteralValue(exp6.Literal(precom.CreatePrecompileScope(Guid.Empty)), out o);
                return true;
            }

            return false;
        }

        private static object GetImplicitEnumValue(ISignature sig, IVariable var)
        {
            if (sig is null)
                throw new ArgumentNullException(nameof(sig));

            if (var is null)
                throw new ArgumentNullException(nameof(var));

            if (!sig.GetFlag(SignatureFlag.Enum) || var.Initial != null)
                throw new ArgumentException("GetImplicitEnumValue");

            int idx = -1;
            IVariable[] constants = sig.Constant;
            // A linear search by reference that stops at the first match.
            for (int i = 0; idx == -1 && i != constants.Length; i++)
            {
                if (constants[i] == var)
                    idx = i;
            }

            if (idx == -1)
                throw new ArgumentException(nameof(GetImplicitEnumValue));

            return GetImplicitEnumValue(constants, idx);
        }

        /// <summary>
        /// Walks back to the nearest predecessor with a literal initial value and counts up. For
        /// example, with constants A := 5, B, C, the value of C is 5 + 1 + 1 = 7; with no initial
        /// values at all, the third constant is 2. Recursion depth equals the run of uninitialized
        /// predecessors.
        /// </summary>
        private static object GetImplicitEnumValue(IVariable[] constants, int idx)
        {
            // The first constant defaults to 0 as a signed long.
            if (idx == 0)
                return 0L;

            IVariable prevVar = constants[(idx - 1)];

            object oPrev;

            if (prevVar.Initial is null)
                oPrev = GetImplicitEnumValue(constants, (idx - 1));
            else if (prevVar.Initial.IsLiteral)
            {
                if (!GetLiteralValue(prevVar.Initial.Literal(null), out oPrev))
                    throw new ArgumentException("Invalid literal type");
            }
            else throw new ArgumentException("Not a literal");

            // checked makes overflow past long.MaxValue or ulong.MaxValue throw. A predecessor
            // value that is a float, bool or string reaches the final throw.
            if (oPrev is long lprev)
                return checked(1L + lprev);

            if (oPrev is ulong prevUl)
                return checked(1UL + prevUl);

            throw new ArgumentException("non-integral enum constant");
        }

        private static bool GetLiteralValue(ILiteralValue litval, out object v)
        {
            v = null;
            // Only these five kinds produce a value; any other kind returns false with v null.
            switch (litval.KindOf)
            {
                case KindOfLiteral.Bool:
                    v = litval.Bool;
                    return true;
                case KindOfLiteral.SignedLong:
                    v = litval.SignedLong;
                    return true;
                case KindOfLiteral.UnsignedLong:
                    v = litval.UnsignedLong;
                    return true;
                case KindOfLiteral.FloatingPoint:
                    v = litval.Float;
                    return true;
                case KindOfLiteral.String:
                    v = litval.String;
                    return true;
            }

            return false;
        }
    }
}

using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.AP;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// ElreVia plugin that allows to evaluate online- and constant expressions.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpressionInterpreter")]
    [TypeGuid("{74BD639F-0497-4248-B2B8-132C7ACCB89F}")]
    public sealed class OnlineExpressionInterpreter : IOnlineExpressionInterpreter3
    {
        #region Public Methods

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stExpression">Watchexpression as text.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression)
        {
            // T_UNKNOWN lets the final Parse overload take the result type from the typified
            // expression instead of forcing a conversion.
            return this.Parse(gdOnlineApplication, stExpression, TypeClass.T_UNKNOWN);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stInstancePath">
        /// Path of the instance in which the expression should be parsed.
        /// </param>
        /// <param name="stExpression">Expression to be parsed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression)
        {
            // T_UNKNOWN lets the result type follow the expression's own type once it has been
            // typified.
            return this.Parse(gdOnlineApplication, stInstancePath, stExpression, TypeClass.T_UNKNOWN);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stExpression">Watchexpression as text.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType)
        {
            // An empty instance path makes the final overload typify the text as written, without
            // qualifying it against an instance.
            return this.Parse(gdOnlineApplication, string.Empty, stExpression, resultType);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stInstancePath">
        /// Path of the instance in which the expression should be parsed.
        /// </param>
        /// <param name="stExpression">Expression to be parsed.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType)
        {
            // Callers of this overload get no out parameter, so a failure reported through ex is
            // thrown here instead of being returned.
            OnlineExpressionException ex = null;
            IOnlineExpression expression = this.Parse(gdOnlineApplication, stInstancePath, stExpression, resultType, (IOnlineVarRefProvider2)null, out ex);
            // A null expression together with a null ex reaches the caller as a plain null return.
            if (null != ex)
                throw ex;

            return expression;
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stExpression">Watchexpression as text.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType, out OnlineExpressionException ex)
        {
            // With no var-ref provider, an expression that cannot be typified fails with
            // ExpressionTypifyFailed_Error.
            return this.Parse(gdOnlineApplication, string.Empty, stExpression, resultType, (IOnlineVarRefProvider2)null, out ex);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stInstancePath">
        /// Path of the instance in which the expression should be parsed.
        /// </param>
        /// <param name="stExpression">Expression to be parsed.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType, out OnlineExpressionException ex)
        {
            return this.Parse(gdOnlineApplication, stInstancePath, stExpression, resultType, (IOnlineVarRefProvider2)null, out ex);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stExpression">Watchexpression as text.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <param name="onlineVarRefProvider">IOnlineVarRefProvider instance that can provide instances of IOnlineVarRef that are
        ///     needed to evaluate the IOnlineExpression with Online variables.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType, IOnlineVarRefProvider onlineVarRefProvider, out OnlineExpressionException ex)
        {
            // The 'as' cast turns a provider that does not implement IOnlineVarRefProvider2 into
            // null, so it behaves exactly as if no provider were given.
            return this.Parse(gdOnlineApplication, stExpression, resultType, onlineVarRefProvider as IOnlineVarRefProvider2, out ex);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stInstancePath">
        /// Path of the instance in which the expression should be parsed.
        /// </param>
        /// <param name="stExpression">Expression to be parsed.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <param name="onlineVarRefProvider">IOnlineVarRefProvider instance that can provide instances of IOnlineVarRef that are
        ///     needed to evaluate the IOnlineExpression with Online variables.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType, IOnlineVarRefProvider onlineVarRefProvider, out OnlineExpressionException ex)
        {
            // A provider lacking IOnlineVarRefProvider2 is passed on as null by this cast.
            return this.Parse(gdOnlineApplication, stInstancePath, stExpression, resultType, onlineVarRefProvider as IOnlineVarRefProvider2, out ex);
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stExpression">Watchexpression as text.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <param name="onlineVarRefProvider">IOnlineVarRefProvider2 instance that can provide instances of IOnlineVarRef that are
        ///     needed to evaluate the IOnlineExpression with Online variables.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex)
        {
            return this.Parse(gdOnlineApplication, string.Empty, stExpression, resultType, onlineVarRefProvider, out ex);
        }

        /// <summary>
        /// Compiles the given IExpression into an instance of IOnlineExpression2.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the expression shall be compiled.</param>
        /// <param name="expression">Expression to be parsed.</param>
        /// <param name="onlineVarRefProvider">IOnlineVarRefProvider2 instance that can provide instances of IOnlineVarRef that are
        ///     needed to evaluate the IOnlineExpression with Online variables.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression2 or null, if a failure occurred.</returns>
        public IOnlineExpression2 GetFlowOnlineExpression(Guid gdOnlineApplication, IExpression expression, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex)
        {
            OnlineExpression onlineExpression = null;
            ex = null;

            // A null expression or an untyped one yields null with ex left null; otherwise the
            // result type is always the expression's own type class.
            if (null != expression && null != expression.Type)
            {
                onlineExpression = new OnlineExpression(gdOnlineApplication, expression, expression.Type.Class, onlineVarRefProvider);
                // The OnlineExpression is returned even when it carries an exception, so callers
                // must check ex as well as the return value.
                ex = onlineExpression.Exception;
            }
            return onlineExpression;
        }

        /// <summary>
        /// Compiles the given watch expression into an instance of IOnlineExpression.
        /// Prior to evaluation, the hosting application has to call the methods
        /// IOnlineExpression2.Prepare and IOnlineExpression2.SetPreconditions.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// The guid of the PLC's online application for which the watch expression shall be compiled.</param>
        /// <param name="stInstancePath">
        /// Path of the instance in which the expression should be parsed.
        /// </param>
        /// <param name="stExpression">Expression to be parsed.</param>
        /// <param name="resultType">Final result type for value. The value will be converted to this type.</param>
        /// <param name="onlineVarRefProvider">IOnlineVarRefProvider2 instance that can provide instances of IOnlineVarRef that are
        ///     needed to evaluate the IOnlineExpression with Online variables.</param>
        /// <param name="ex">Instance of OnlineExpressionException indicating the failure reason, if failed.</param>
        /// <returns>Instance of IOnlineExpression or null, if a failure occurred.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex)
        {
            OnlineExpression oe = null;

            // The hard cast throws InvalidCastException if the language model returns a typifier
            // without IExpressionTypifier2.
            IExpressionTypifier2 typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(gdOnlineApplication, -1, false, false);
            IExpression expression;
            if (!string.IsNullOrEmpty(stInstancePath))
            {
                // A non-empty instance path makes names resolve relative to that instance before
                // typing.
                expression = this.QualifyAndTypifyExpression(gdOnlineApplication, stInstancePath, stExpression, typifier, out ex);
            }
            else
            {
                expression = OnlineExpressionInterpreter.TypifyExpression(stExpression, typifier, out ex);
            }

            if (null != expression)
            {
                // An untyped expression is accepted only when a provider exists to supply var refs
                // later; without one, parsing fails here.
                if (null == expression.Type && null == onlineVarRefProvider)
                {
                    ex = new OnlineExpressionException(stExpression,
                        String.Format(Strings.ExpressionTypifyFailed_Error, stExpression));
                    return null;
                }

                // An explicit resultType always wins; only T_UNKNOWN is replaced, and only when a
                // type is known.
                if (TypeClass.T_UNKNOWN == resultType && null != expression.Type)
                {
                    resultType = expression.Type.Class;
                }
                oe = new OnlineExpression(gdOnlineApplication, expression, resultType, onlineVarRefProvider);
                // oe is returned even if its constructor recorded an exception, so a non-null
                // result can still come with ex set.
                ex = oe.Exception;
            }
            return oe;
        }

        #endregion

        #region Private Methods

        private IExpression QualifyAndTypifyExpression(Guid gdOnlineApplication, string stInstancePath, string stExpression, IExpressionTypifier2 typifier, out OnlineExpressionException ex)
        {
            // The raw text is parsed first so syntax errors are reported before any
            // application-name lookups run.
            IExpression expression = OnlineExpressionInterpreter.ParseExpression(stExpression, out ex);
            if (null != ex)
            {
                return null;
            }

            // The leading application-name segments are removed so the qualifier sees a path
            // relative to the application.
            stInstancePath = GetTruncatedInstancePath(stInstancePath);

            ExpressionQualifier qualifier = new ExpressionQualifier(gdOnlineApplication, stInstancePath);
            // The qualified tree is typified through the same path as an unqualified expression.
            return OnlineExpressionInterpreter.TypifyExpression(qualifier.GetQualifiedExpression(expression), typifier, out ex);
        }

        /// <summary>
        /// An empty or null text returns null with ex null. Typing is skipped and null is returned
        /// when parsing reported an error in ex.
        /// </summary>
        internal static IExpression TypifyExpression(string stExpression, IExpressionTypifier2 typifier, out OnlineExpressionException ex)
        {
            ex = null;
            IExpression expression = null;
            if (!String.IsNullOrEmpty(stExpression))
            {
                expression = OnlineExpressionInterpreter.ParseExpression(stExpression, out ex);
                if (null != ex)
                {
                    return null;
                }
                
                // IExpressionTypifier4 is preferred so the string helper calls get their result
                // types from StandardLibStringFunctionTypeProvider.
                IExpressionTypifier4 typifier4 = typifier as IExpressionTypifier4;
                if (null != typifier4)
                {
                    typifier4.TypifyExpression(expression, PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLibStringFunctionTypeProvider.Instance);
                }
                else
                {
                    typifier.TypifyExpression(expression);
                }
            }
            return expression;
        }


        /// <summary>
        /// Strips the longest dotted prefix that names an application. Example: for "App.POU.inst"
        /// it tries "App.POU" and then "App"; if "App" is an application, "POU.inst" is returned.
        /// The last segment is never tested on its own, and a single-segment path or one with no
        /// matching prefix comes back unchanged.
        /// </summary>
        private string GetTruncatedInstancePath(string stInstancePath)
        {
            string[] pathParts = stInstancePath.Split(new char[] { '.' });
            Guid guidOnlineApplication = Guid.Empty;
            // Starting at Length - 1 leaves at least one segment after the prefix.
            int nPathParts = pathParts.Length - 1;
            StringBuilder path = null;
            while (Guid.Empty == guidOnlineApplication && nPathParts > 0)
            {
                path = new StringBuilder();
                for (int i = 0; i < nPathParts; i++)
                {
                    if (0 < i)
                    {
                        path.Append(".");
                    }
                    path.Append(pathParts[i]);
                }

                string stPath = path.ToString();
                guidOnlineApplication = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(stPath);
                if (Guid.Empty == guidOnlineApplication)
                {
                    // Shorten the prefix by one segment; at zero the loop ends and nothing is
                    // stripped.
                    nPathParts--;
                }
            }

            path = new StringBuilder();
            bool bStartPath = true;

            // nPathParts now counts the stripped segments, so copying starts at the first segment
            // after the application name.
            for (int i = nPathParts; i < pathParts.Length; i++)
            {
                if (!bStartPath)
                {
                    path.Append(".");
                }
                bStartPath = false;
                path.Append(pathParts[i]);
            }
            return path.ToString();
        }

        internal static IExpression ParseExpression(string stExpression, out OnlineExpressionException ex)
        {
            if (!string.IsNullOrEmpty(stExpression))
            {
                // Typed boolean literals are rewritten to the plain keywords before scanning.
                stExpression = stExpression.Replace("BOOL#FALSE", "FALSE");
                stExpression = stExpression.Replace("BOOL#TRUE", "TRUE");
            }

            if (!string.IsNullOrEmpty(stExpression))
            {
                // Bug 22248: conversions from bit to string are not accepted by Scanner
                // WORKAROUND: replace in stExpression
                stExpression = stExpression.Replace("BitConst_TO_String(LWORD#0)", "ANY_TO_STRING(0)");
                stExpression = stExpression.Replace("BitConst_TO_String(LWORD#1)", "ANY_TO_STRING(1)");
            }

            ex = null;
            // The multiple-underline flag is set on this scanner before a parser is created from
            // it and run.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);

            // These are case-sensitive substring matches anywhere in the text, not
            // whole-identifier matches.
            if (stExpression.Contains("__targetInfo")
                || stExpression.Contains("__Alm__GVL.")
                || stExpression.Contains("__B")
                || stExpression.Contains("__EN")
                || stExpression.Contains("__ENENO")
                || stExpression.Contains("__ImpVar")
                || stExpression.Contains("__RT")
                || stExpression.Contains("__FT")
                || stExpression.Contains("__P_IN")
                || stExpression.Contains("__P_OUT"))
            {
                scanner.AllowMultipleUnderlines = true;
            }
            // CreateParser may return a parser without IParser2; in that case no tree is built and
            // NoParser2Instance_Error is reported.
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            if (null == parser)
            {
                ex = new OnlineExpressionException(stExpression, Strings.NoParser2Instance_Error);
                return null;
            }

            IExpression expression = null;

            // A null result means the text could not be parsed at all.
            expression = parser.ParseExpression();
            if (null == expression)
            {
                ex = new OnlineExpressionException(stExpression,
                    String.Format(Strings.SyntaxErrorInExpression_Error, stExpression));
                return null;
            }

            // The parser can also return a tree with error nodes inside it, and that case gets the
            // same syntax-error message.
            ErrorExpressionChecker checker = new ErrorExpressionChecker();
            if (checker.ContainsError(expression))
            {
                ex = new OnlineExpressionException(stExpression,
                    String.Format(Strings.SyntaxErrorInExpression_Error, stExpression));
                return null;
            }

            return expression;
        }

        /// <summary>
        /// This overload drops the failure reason; callers see only a null result.
        /// </summary>
        internal static IExpression ParseExpression(string stExpression)
        {
            OnlineExpressionException ex = null;
            return ParseExpression(stExpression, out ex);
        }

        #endregion
    }
}

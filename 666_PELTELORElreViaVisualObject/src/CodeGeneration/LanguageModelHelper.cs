using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{

    /// <summary>
    /// Class LanguageModelHelper
    /// </summary>
    public class LanguageModelHelper
    {
        #region Member Definition

        /// <summary>
        /// Our built AST
        /// </summary>
        private ILanguageModel _languageModel;

        private ILanguageModelBuilder3 _builder;

        private ILanguageModelBuilder6 _builder6;
        #endregion


        #region Constructor
        public LanguageModelHelper(ILanguageModelBuilder3 lmBuilder, Guid application, Guid objectGuid, int projectHandle)
        {
            if (lmBuilder == null)
            {
                throw new ArgumentNullException("lmBuilder");
            }

            // The project lookup is only checked by a debug assertion. In a release build, a null
            // project throws when its Library property is read.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            Debug.Assert(project != null, "project != null");
            // Only projects flagged as a library pass their Id as the library id. Any other
            // project passes an empty string.
            string libId = project.Library ? project.Id : string.Empty;
            _builder = lmBuilder;
            // This is null when the builder does not implement ILanguageModelBuilder6, so callers
            // of Builder6 must check for null.
            _builder6 = lmBuilder as ILanguageModelBuilder6;
            // The language model is created once per helper, with an empty second Guid.
            _languageModel = _builder.CreateLanguageModel(application, Guid.Empty, objectGuid, libId);
        }

        /// <summary>
        /// This position is applied only by Compo, DerefCompo and CompoN. Every other factory here
        /// passes a null position.
        /// </summary>
        internal IExprementPosition LastPosition { get; set; }

        internal ILanguageModelBuilder3 Builder
        {
            get { return _builder; }
        }
        internal ILanguageModelBuilder6 Builder6
        {
            get { return _builder6; }
        }

        internal ILanguageModel LanguageModel
        {
            get { return _languageModel; }
        }
        #endregion

        #region Expression Helpers
        /// <summary>
        /// Creates a component acess expression
        /// </summary>
        /// <param name="varLeft"></param>
        /// <param name="varRight"></param>
        /// <returns></returns>
        internal ICompoAccessExpression Compo(IExpression varLeft, string varRight)
        {
            return CompoN(varLeft, varRight);
        }

        /// <summary>
        /// ctul->iface - ctl->created_interface ->  (ctul^).iface
        /// </summary>
        /// <param name="lvalue"></param>
        /// <param name="varRight"></param>
        /// <returns></returns>
        public IExpression DerefCompo(IExpression lvalue, string varRight)
        {
            Debug.Assert(lvalue != null, "lvalue != null");
            Debug.Assert(varRight != null, "rightCompo != null");
            // The dereference is wrapped before the component access, giving (lvalue^).varRight.
            return CompoN(_builder.CreateDeRefAccessExpression(LastPosition, lvalue), varRight);
        }

        private ICompoAccessExpression CompoN(IExpression varLeft, string varRight)
        {
            // The component name goes through CreateObjectExpression, so it must resolve to a
            // variable expression. A name containing a dot yields a compo access instead, and the
            // cast below then fails.
            IExpression compo = CreateObjectExpression(varRight);
            return _builder.CreateCompoAccessExpression(LastPosition, varLeft, (IVariableExpression2)compo);
        }
        #endregion


        /// <summary>
        /// Creates a Expression for a single variable
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        internal IVariableExpression2 CreateVarExpr(string var)
        {
            Debug.Assert(var != null, "var != null");
            return CreateVarExpr((IExprementPosition)null, var);
        }

        /// <summary>
        /// creates ADR(var)
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        internal IOperatorExpression CreateAdrOfVar(string var)
        {
            return CreateOperatorExpression(null, Operator.Address, CreateVarExpr(var));
        }

        /// <summary>
        /// Creates a Expression for a single variable
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="var"></param>
        /// <returns></returns>
        internal IVariableExpression2 CreateVarExpr(IExprementPosition pos, string var)
        {
            Debug.Assert(var != null, "var != null");
            return _builder.CreateVariableExpression(pos, var);
        }

        /// <summary>
        /// Creates an Expression for some method calls
        /// </summary>
        /// <param name="objectExpr">has to create by CreateVarExpr</param>
        /// <param name="methodName">no var</param>
        /// <param name="inputArguments"></param>
        /// <returns></returns>
        internal IExpression CreateMethodCallExpression(IExpression objectExpr, string methodName, params IExpression[] inputArguments)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");
            IExpression callee = _builder.CreateCompoAccessExpression(null, objectExpr, CreateVarExpr(methodName));

            // No output assignments are passed; an empty list is given instead of null.
            return _builder.CreateNonFormalCallExpression(null, callee, null, null, inputArguments, new List<IAssignmentExpression>());
        }


        /// <summary>
        /// Creates an Expression for method calls with one next argument
        /// </summary>
        /// <param name="objectExpr">has to create by CreateVarExpr</param>
        /// <param name="methodName">no var</param>
        /// <param name="inputArgument"></param>
        /// <returns></returns>
        internal IExpression CreateMethodCallExpression(IExpression objectExpr, string methodName, IExpression inputArgument)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");

            // The single argument is wrapped as is. A null argument becomes a one-element array
            // holding null, unlike the optional-argument statement overload.
            IExpression[] args = new IExpression[] { inputArgument };
            IExpression callee = _builder.CreateCompoAccessExpression(null, objectExpr, CreateVarExpr(methodName));
            return _builder.CreateNonFormalCallExpression(null, callee, null, null, args, new List<IAssignmentExpression>());
        }

        /// <summary>
        /// Creates an Expression for some method calls
        /// </summary>
        /// <param name="objectExpr">has to create by CreateVarExpr</param>
        /// <param name="methodName">no var</param>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        /// <returns></returns>
        internal IExpression CreateMethodCallExpression(IExpression objectExpr, string methodName, IExpression[] inputArguments, IAssignmentExpression[] outputArguments)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");
            IExpression callee = _builder.CreateCompoAccessExpression(null, objectExpr, CreateVarExpr(methodName));

            return _builder.CreateNonFormalCallExpression(null, callee, null, null, inputArguments, outputArguments);
        }

        /// <summary>
        /// Creates an call to a method without any arguments    ctl.AssignToBottom()
        /// </summary>
        /// <param name="objectExpr"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        internal IStatement CreateMethodCallStatement(IExpression objectExpr, string methodName)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");

            return CreateMethodCallStatement(objectExpr, methodName, new IExpression[0]);
        }

        /// <summary>
        /// Creates an call to a method with one optional argument    ctl.AssignToBottom(pInterface context)
        /// </summary>
        /// <param name="objectExpr"></param>
        /// <param name="methodName"></param>
        /// <param name="optArgument">IExpression or null</param>
        /// <returns></returns>
        internal IStatement CreateMethodCallStatement(IExpression objectExpr, string methodName, IExpression optArgument)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");
            List<IExpression> args = new List<IExpression>();
            // A null argument is dropped, so the call is built with no arguments instead of a null
            // entry.
            if (optArgument != null)
            {
                args.Add(optArgument);
            }
            return CreateMethodCallStatement(objectExpr, methodName, args);
        }

        internal IStatement CreateMethodCallStatement(IExpression objectExpr, string methodName, IEnumerable<IExpression> arguments)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");
            Debug.Assert(arguments != null, "arguments != null");

            IExpression callee = _builder.CreateCompoAccessExpression(null, objectExpr, CreateVarExpr(methodName));

            return _builder.CreateNonFormalCallStatement(null, callee, null, null, arguments, new List<IAssignmentExpression>());
        }

        internal IStatement CreateMethodCallStatement(IExpression objectExpr, string methodName, IEnumerable<IExpression> inputArguments, IEnumerable<IAssignmentExpression> outputArguments)
        {
            Debug.Assert(objectExpr != null, "objectExpr != null");
            Debug.Assert(methodName != null, "methodName != null");
            Debug.Assert(inputArguments != null, "arguments != null");
            Debug.Assert(outputArguments != null, "arguments != null");

            IExpression callee = _builder.CreateCompoAccessExpression(null, objectExpr, CreateVarExpr(methodName));

            return _builder.CreateNonFormalCallStatement(null, callee, null, null, inputArguments, outputArguments);
        }


        /// <summary>
        /// Creates an Expression for function calls
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        internal IExpression CreateFunctionCallExpression(string functionName, params IExpression[] arguments)
        {
            Debug.Assert(functionName != null, "functionName != null");
            // The function name goes through CreateObjectExpression, so a dotted path such as
            // "A.f" becomes a component access callee.
            return _builder.CreateNonFormalCallExpression(null, CreateObjectExpression(functionName), null, null, arguments, new List<IAssignmentExpression>());
        }

        /// <summary>
        /// Creates an call to a function     ExtCtiHandler.dummy(...)
        /// </summary>
        /// <param name="functionName">no var or strings but err messages</param>
        /// <param name="arguments">IExpression or null</param>
        /// <returns></returns>
        internal IStatement CreateFunctionCallStatement(string functionName, params IExpression[] arguments)
        {
            Debug.Assert(functionName != null, "functionName != null");
            return _builder.CreateNonFormalCallStatement(null, CreateObjectExpression(functionName), null, null, arguments, new List<IAssignmentExpression>());
        }


        /// <summary>
        /// Creates a expression for checking a function/functionlock pou has an attribute
        /// </summary>
        /// <param name="pouname"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        internal IExpression CreatePouHasAttribute(string pouname, string attribute)
        {
            Debug.Assert(pouname != null, "pouname != null");
            Debug.Assert(attribute != null, "attribute != null");
            return
                _builder.CreateHasAttributeExpression(null,
                    _builder.CreatePouReference(null, CreateObjectExpression(pouname)), attribute);
        }

        /// <summary>
        /// Creates a expression for checking variable type
        /// </summary>
        /// <param name="varname"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal IExpression CreateVariableHasCompatibleType(string varname, string type)
        {
            Debug.Assert(varname != null, "varname != null");
            Debug.Assert(type != null, "type != null");
            return CreateVariableHasCompatibleType(CreateObjectExpression(varname), type);
        }
        /// <summary>
        /// Creates a expression for checking variable type
        /// </summary>
        /// <param name="variableExpr"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal IExpression CreateVariableHasCompatibleType(IExpression variableExpr, string type)
        {
            Debug.Assert(variableExpr != null, "variableExpr != null");
            Debug.Assert(type != null, "type != null");
            IMessage errors;
            IVariableReference varRef = _builder.CreateVariableReference(null, variableExpr);
            // Type-creation errors come back through the out parameter and are not checked here. A
            // bad type name still yields an expression built from whatever complexType holds.
            ICompiledType complexType = _builder.CreateComplexType(type, out errors);
            return _builder.CreateHasCompatibleTypeExpression(null, varRef, complexType);
        }

        /// <summary>
        /// Creates an expression to check if the compiler define CheckAllPoolObjects is defined
        /// </summary>
        /// <returns></returns>
        internal IExpression CreateCheckAllPoolObjectsDefined()
        {
            return CreateCompilerDefineDefined("CheckAllPoolObjects");
        }

        /// <summary>
        /// Creates an expression to check if a given compiler define is defined
        /// </summary>
        /// <param name="define"></param>
        /// <returns></returns>
        internal IExpression CreateCompilerDefineDefined(string define)
        {
            Debug.Assert(define != null, "define != null");
            return
                _builder.CreateDefinedExpression(null, _builder.CreateDefineReference(null, define));
        }



        /// <summary>
        /// Creates the expression that performs the following check\n
        /// defined( objectName )
        /// </summary>
        /// <param name="stVar"></param>
        /// <returns></returns>
        internal IExpression CreateObjectDefined(string stVar)
        {
            Debug.Assert(stVar != null, "define != null");
            return
                _builder.CreateDefinedExpression(null, _builder.CreateVariableReference(null, CreateObjectExpression(stVar)));
        }

        /// <summary>
        /// Muss nicht CreateObjectExpression benutzen!
        /// wird zB wie die operatoren &lt;&lt; &lt;= &lt; != benutzt
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="op"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        internal IOperatorExpression CreateOperatorExpression(IExprementPosition pos, Operator op, params IExpression[] args)
        {
            // The params array is copied into a new list, so the caller's array is not shared with
            // the operator node.
            return (IOperatorExpression)_builder.CreateOperatorExpression(pos, op, new List<IExpression>(args));
        }

        /// <summary>
        /// 0
        /// </summary>
        internal IExpression Value_0_Literal
        {
            get
            {
                // Each read builds a new literal node, so the result can be placed in a tree
                // without duplicating it.
                return _builder.CreateLiteralExpression(null, 0L);
            }
        }

        /// <summary>
        /// 1
        /// </summary>
        internal IExpression Value_1_Literal
        {
            get
            {
                return _builder.CreateLiteralExpression(null, 1L);
            }
        }

        /// <summary>
        /// Creates a LiteralExpression
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal IExpression LIT(string value)
        {
            return _builder.CreateLiteralExpression(null, value);
        }

        /// <summary>
        /// Creates a LiteralExpression
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal IExpression LIT(int value)
        {
            // The int is widened to long, matching the integer literal overload used elsewhere.
            return _builder.CreateLiteralExpression(null, (long)value);
        }

        /// <summary>
        /// e.g.   ctl.pInterface  or  ctl.pInterface.pNext.pInterface
        /// 
        /// </summary>
        /// <param name="instPath">ctl.pInterface  Never ctl.pInterface[0]</param>
        /// <returns></returns>
        internal IExpression CreateObjectExpression(string instPath)
        {
            Debug.Assert(instPath != null, "instPath != null");
            // One dot is built directly as a two-part compo access, e.g. "ctl.pInterface" becomes
            // ctl then pInterface. No dot gives a plain variable. Two or more dots, or any
            // backtick, go to the parser instead.
            int dots = CountCharsInString(instPath, '.');
            if (dots == 0)
            {
                return CreateVarExpr(instPath);
            }
            else if (instPath.IndexOf('`') >= 0 || dots > 1)
            {
                // The parser handles longer paths and backtick-quoted names, which the two-part
                // builder below cannot express.
                return _builder.ParseExpression(instPath, true);
            }
            // Only reached with exactly one dot, so the split always yields two parts, e.g. "a.b"
            // gives ["a","b"].
            string[] finalist = instPath.Split('.');
            return _builder.CreateCompoAccessExpression(null, CreateVarExpr(finalist[0]), CreateVarExpr(finalist[1]));
        }

        private int CountCharsInString(string st, char c)
        {
            Debug.Assert(st != null, "st != null");
            int count = 0;
            int i = 0;
            // IndexOf returns -1 when nothing is found, so adding one gives 0 and ends the loop.
            // On a hit, i moves one past the match, so the search never rescans the same char. For
            // "a.b.c" and '.', the hits are at 1 and 3, giving a count of 2.
            while ((i = st.IndexOf(c, i) + 1) != 0)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// creates  (__SUPER^)
        /// </summary>
        /// <returns></returns>
        internal IExpression CreateSuperDeref()
        {
            IExpression node1 = _builder.CreateSuperExpression(null);
            return _builder.CreateDeRefAccessExpression(null, node1);
        }

        /// <summary>
        /// Creates a array access expression
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal IExpression CreateLiteralArrayAccess(string array, int index)
        {
            Debug.Assert(array != null, "array != null");
            IExpression indexExpr = _builder.CreateLiteralExpression(null, (long)index);
            IExpression varExpr = CreateVarExpr(array);
            return _builder.CreateIndexAccessExpression(null, varExpr, indexExpr);
        }

        /// <summary>
        /// Creates a array access expression
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal IExpression CreateVariableArrayAccess(string array, string index)
        {
            Debug.Assert(array != null, "array != null");
            IExpression indexExpr = CreateVarExpr(index);
            IExpression varExpr = CreateVarExpr(array);
            return _builder.CreateIndexAccessExpression(null, varExpr, indexExpr);
        }


        /// <summary>
        /// Creates a component acess expression
        /// </summary>
        /// <param name="lvalue"></param>
        /// <param name="rvalue"></param>
        /// <returns></returns>
        internal ICompoAccessExpression CreateCompoAccesExpression(IExpression lvalue, string rvalue)
        {
            return _builder.CreateCompoAccessExpression(null, lvalue, CreateVarExpr(rvalue));
        }

        /// <summary>
        /// Create a compo accessor these are variable names that will be combined to a A.B compo acess\n
        /// (from left to right) -> CreateCompoAccess("A", "B", "C") -> A.B.C
        /// </summary>
        /// <param name="componentVarsLeftToRight"></param>
        /// <returns></returns>
        internal ICompoAccessExpression CreateCompoAccess(params string[] componentVarsLeftToRight)
        {
            // At least two names are required. Fewer would index past the array in release builds.
            Debug.Assert(componentVarsLeftToRight.Length >= 2, "componentVarsLeftToRight.Length >= 2");
            ICompoAccessExpression expr = _builder.CreateCompoAccessExpression(null, CreateVarExpr(componentVarsLeftToRight[0]), CreateVarExpr(componentVarsLeftToRight[1]));

            for (int i = 2; i < componentVarsLeftToRight.Length; i++)
            {
                // The tree is nested to the left, so "A","B","C" becomes (A.B).C.
                expr = _builder.CreateCompoAccessExpression(null, expr, CreateVarExpr(componentVarsLeftToRight[i]));
            }

            return expr;
        }


        /// <summary>
        /// Creates some call e.g. function call, function block call but not method call as the formers method calls are solved in the method call helpers
        /// </summary>
        /// <param name="callee"></param>
        /// <param name="inputArgs"></param>
        /// <returns></returns>
        internal IStatement CreateCallInputsOnly(IExpression callee, params IExpression[] inputArgs)
        {
            Debug.Assert(callee != null, "callee != null");
            // An empty output array is passed rather than null.
            return _builder.CreateNonFormalCallStatement(null, callee, null, null, inputArgs, new IAssignmentExpression[0]);
        }

        /// <summary>
        /// Creates a CompilerMessage wrapped into a EmptyStatement
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="sev"></param>
        /// <param name="pos"></param>
        /// <param name="showCompileOnly">true = Compile only(only in online Change), false = Always</param>
        /// <returns></returns>
        internal IStatement CreateMessageStatement(string msg, Severity sev, VisualSourcePosition pos, bool showCompileOnly)
        {
            Debug.Assert(msg != null, "msg != null");
            // A null visual position leads to a message with no position.
            IExprementPosition position = (pos != null) ? _builder.CreateExprementPosition(pos.Position) : null;
            return CreateMessageStatement(msg, sev, position, showCompileOnly);
        }

        /// <summary>
        /// Creates a CompilerMessage wrapped into a EmptyStatement
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="sev"></param>
        /// <param name="optPos"></param>
        /// <param name="showCompileOnly">true = Compile only(only in online Change), false = Always</param>
        /// <returns></returns>
        internal IStatement CreateMessageStatement(string msg, Severity sev, IExprementPosition optPos, bool showCompileOnly)
        {
            Debug.Assert(msg != null, "msg != null");
            // The compiler message is attached to an empty statement, so it can be placed in a
            // statement list without emitting any code. The same position is used for both.
            IStatement emptyST = _builder.CreateEmptyStatement(optPos);
            // The flag maps true to CompileOnly and false to Always.
            _builder.CreateCompilerMessage(optPos, emptyST, msg, sev, showCompileOnly ? ShowAttribute.ShowCompilerOnly : ShowAttribute.AlwaysShow);
            return emptyST;
        }

        /// <summary>
        /// Creates a CompilerMessage wrapped into a EmptyStatement
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="sev"></param>
        /// <param name="showCompileOnly">true = Compile only(only in online Change), false = Always</param>
        /// <returns></returns>
        internal IStatement CreateMessageStatement(string msg, Severity sev, bool showCompileOnly)
        {
            Debug.Assert(msg != null, "msg != null");
            return CreateMessageStatement(msg, sev, (IExprementPosition)null, showCompileOnly);
        }


        /// <summary>
        /// Creates a CompilerMessage wrapped into a EmptyStatement
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="sev"></param>
        /// <param name="position"></param>
        /// <param name="showCompileOnly">true = Compile only(only in online Change), false = Always</param>
        /// <returns></returns>
        internal IStatement CreateMessageStatement(string msg, Severity sev, long position, bool showCompileOnly)
        {
            Debug.Assert(msg != null, "msg != null");
            // Each call creates a new position object from the raw position value. It is shared by
            // the empty statement and its message.
            IExprementPosition pos = _builder.CreateExprementPosition(position);
            IStatement emptyST = _builder.CreateEmptyStatement(pos);
            _builder.CreateCompilerMessage(pos, emptyST, msg, sev, showCompileOnly ? ShowAttribute.ShowCompilerOnly : ShowAttribute.AlwaysShow);
            return emptyST;
        }

        /// <summary>
        /// Same as the overload above, but it also forwards a message id and prefix to the compiler
        /// message.
        /// </summary>
        internal IStatement CreateMessageStatement(string msg, Severity sev, long position, bool showCompileOnly, uint uiMessageId, string stMessagePrefix)
        {
            Debug.Assert(msg != null, "msg != null");
            IExprementPosition pos = _builder.CreateExprementPosition(position);
            IStatement emptyST = _builder.CreateEmptyStatement(pos);
            _builder.CreateCompilerMessage(pos, emptyST, msg, sev, showCompileOnly ? ShowAttribute.ShowCompilerOnly : ShowAttribute.AlwaysShow, uiMessageId, stMessagePrefix);
            return emptyST;
        }

        /// <summary>
        /// Creates a statement that holds inner statements
        /// </summary>
        /// <param name="statements"></param>
        /// <returns></returns>
        internal ISequenceStatement2 CreateSequenceStatement(params IStatement[] statements)
        {
            // The params array is copied into a new list before it is handed to the builder.
            List<IStatement> list = new List<IStatement>(statements);
            return _builder.CreateSequenceStatement(null, list);
        }

        /// <summary>
        /// Duplicates the given exprement
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exprement"></param>
        /// <returns></returns>
        internal T Duplicate<T>(T exprement)
            where T : IExprement
        {
            Debug.Assert(exprement != null, "exprement != null");
            // The cast back to T assumes DuplicateExprement returns an object of the same runtime
            // type as its input.
            return (T)_builder.DuplicateExprement((IExprement)exprement);
        }

        /// <summary>
        /// Creates a case with a single integral label
        /// </summary>
        /// <param name="caseNr"></param>
        /// <param name="controlledStatements"></param>
        /// <returns></returns>
        internal ICase CreateSingleIntegralCase(int caseNr, ISequenceStatement2 controlledStatements)
        {
            Debug.Assert(controlledStatements != null, "controlledStatements != null");
            List<IExpression> exprs = new List<IExpression>();
            // The case label holds exactly one integer literal, widened to long.
            exprs.Add((IExpression)(_builder.CreateLiteralExpression(null, (long)caseNr)));
            ICaseLabelStatement clabel = _builder.CreateCaseLabelStatement(null, exprs);
            return _builder.CreateCase(clabel, controlledStatements);
        }

        /// <summary>
        /// extends literal objects by conversion if necessary
        /// </summary>
        /// <param name="baseExpr"></param>
        /// <returns></returns>
        private IExpression AssureNumericIfLiteral(IExpression baseExpr)
        {
            Debug.Assert(baseExpr != null, "baseExpr != null");
            ILiteralExpression expr = baseExpr as ILiteralExpression;
            ILiteralValue value = 
                (expr != null) ? expr.LiteralValue : null;
            if (value != null)
            {
                // Only integer or boolean literals whose value is 0 or 1 get wrapped as a
                // Bool-to-Int conversion. Every other literal and every non-literal expression is
                // returned unchanged.
                if ((value.KindOf == KindOfLiteral.Integer) || (value.KindOf == KindOfLiteral.Boolean))
                {
                    // This reads LongValue on the literal expression itself. The KindOf check
                    // above limits it to integer and boolean literals.
                    if (expr.LongValue == 0 || expr.LongValue == 1)
                    {
                        baseExpr = _builder.CreateConversionExpression(null, TypeClass.Bool, TypeClass.Int, baseExpr);
                    }
                }
            }
            return baseExpr;
        }

        /// <summary>
        /// Creates a conversion expression to convert from any kind of object to a string basing on ElreVia explicit convertion
        /// </summary>
        /// <param name="baseExpr"></param>
        /// <returns></returns>
        internal IExpression CreateAnyToStringCast(IExpression baseExpr)
        {
            Debug.Assert(baseExpr != null, "baseExpr != null");
            // Literals 0 and 1 are converted to Int first, so they are turned into a string as
            // numbers.
            return _builder.CreateConversionExpression(null, TypeClass.Any, TypeClass.String, AssureNumericIfLiteral(baseExpr));
        }


        /// <summary>
        /// Creates a conversion expression to convert from any kind of object member to another numeric type basing on ElreVia explicit convertion. e.g. "SINT#" etc.
        /// </summary>
        /// <param name="baseExpr"></param>
        /// <param name="destType"></param>
        /// <returns></returns>
        internal IExpression CreateAnyNumToNumericCast(IExpression baseExpr, TypeClass destType)
        {
            Debug.Assert(baseExpr != null, "baseExpr != null");
            // On this path the literal wrapping only happens when the compiler version flag is
            // set. The rotation-angle variant below always wraps.
            if (CompilerVersions.GE_V35_14)
            {
                baseExpr = AssureNumericIfLiteral(baseExpr);
            }

            return _builder.CreateConversionExpression(null, TypeClass.ANY_NUM, destType, baseExpr);
        }

        /// <summary>
        /// Creates a conversion expression to convert a rotation angle to another numeric type, taking the angle modulo 360. e.g. "SINT#" etc.
        /// </summary>
        /// <param name="baseExpr"></param>
        /// <param name="destType"></param>
        /// <returns></returns>
        internal IExpression CreateAnyNumToNumericCastRotationAngle(IExpression baseExpr, TypeClass destType)
        {
            Debug.Assert(baseExpr != null, "baseExpr != null");
            baseExpr = AssureNumericIfLiteral(baseExpr);
            // The value is converted to DInt first, so the modulo runs on an integer. The result
            // is then converted to the destination type, e.g. 370 gives 370 MOD 360 = 10. The sign
            // of the result for negative inputs follows the target language's MOD operator.
            IExpression cast = _builder.CreateConversionExpression(null, TypeClass.ANY_NUM, TypeClass.DInt, baseExpr);
            IExpression mod = _builder.CreateOperatorExpression(null, Operator.Modulo, cast, LIT(360));
            return _builder.CreateConversionExpression(null, TypeClass.DInt, destType, mod);
        }

        /// <summary>
        /// Creates the statement lvalue := ADR(rvalue)
        /// </summary>
        /// <param name="lvalue"></param>
        /// <param name="rvalue"></param>
        /// <param name="duplicate"></param>
        /// <returns></returns>
        internal IStatement CreateAddressAssignStatment(IExpression lvalue, IExpression rvalue, bool duplicate)
        {
            Debug.Assert(lvalue != null, "lvalue != null");
            Debug.Assert(rvalue != null, "rvalue != null");
            // Duplication happens before the ADR node is built. This way the caller's expressions
            // are not reused as children of the new tree.
            if (duplicate)
            {
                lvalue = Duplicate<IExpression>(lvalue);
                rvalue = Duplicate<IExpression>(rvalue);
            }
            IExpression address = _builder.CreateOperatorExpression(null, Operator.Address, rvalue);
            // The assignment takes a fresh position made from the rvalue's position, but only when
            // the rvalue has a position and the version flag allows it. Otherwise the assignment
            // has no position.
            if ((rvalue.Position != null) && CompilerVersions.GE_V35_5)
            {
                return _builder.CreateAssignmentStatement(_builder.CreateExprementPosition(rvalue.Position.Position),
                    lvalue, address);
            }
            return _builder.CreateAssignmentStatement(null, lvalue, address);
        }


        /// <summary>
        /// Creates a assignment statement that resolves to:\n
        /// assign int INT#17 to ((*ctlContext).ctl.sizeX).lComp  ->  (*ctlContext).ctl.sizeX.lComp := INT#17 \n
        /// assign int INT#17 to ((*ctlContext).ctl.sizeX).lComp  ->  (*ctlContext).ctl.sizeX.lComp := sizeY
        /// </summary>
        /// <param name="lvalueLeftCompo"></param>
        /// <param name="lvalueRightCompo"></param>
        /// <param name="rvalueVar"></param>
        /// <param name="assignOp"></param>
        /// <returns></returns>
        internal IStatement CreateAssignStatementVar2Compo(string lvalueLeftCompo, string lvalueRightCompo, string rvalueVar, Operator assignOp)
        {
            Debug.Assert(lvalueLeftCompo != null, "lvalueLeftCompo != null");
            Debug.Assert(lvalueRightCompo != null, "lvalueRightCompo != null");
            Debug.Assert(rvalueVar != null, "rvalueVar != null");

            return CreateAssignStatementExpr2Compo(lvalueLeftCompo, lvalueRightCompo, CreateVarExpr(rvalueVar), assignOp);
        }


        /// <summary>
        /// Creates a assignment statement applying a variable expression to the rightCompo of a compo accessor with left variable that resolves to:\n
        /// assign int INTVALUE to ((*ctlContext).ctl.sizeX).lComp   ->   (*ctlContext).ctl.sizeX.lComp := INTVALUE
        /// </summary>
        /// <param name="lvalueLeftCompo"></param>
        /// <param name="lvalueRightCompo"></param>
        /// <param name="rvalue"></param>
        /// <param name="assignOp"></param>
        /// <returns></returns>
        internal IStatement CreateAssignStatement2CompoExpr(IExpression lvalueLeftCompo, string lvalueRightCompo, IExpression rvalue, Operator assignOp = Operator.Assign)
        {
            Debug.Assert(lvalueLeftCompo != null, "lvalueLeftCompo != null");
            Debug.Assert(lvalueRightCompo != null, "lvalueRightCompo != null");
            Debug.Assert(rvalue != null, "rvalue != null");

            IExpression lvalueCompo = _builder.CreateCompoAccessExpression(null, lvalueLeftCompo, CreateVarExpr(lvalueRightCompo));
            IExpression assignexpr = _builder.CreateAssignmentExpression(null, lvalueCompo, rvalue, assignOp);
            return _builder.CreateExpressionStatement(assignexpr);
        }

        /// <summary>
        /// same as CreateAssignStatement2CompoExpr but with deref pExpr.
        /// </summary>
        /// <param name="lvalueLeftCompo"></param>
        /// <param name="lvalueRightCompo"></param>
        /// <param name="rvalue"></param>
        /// <param name="assignOp"></param>
        /// <returns></returns>
        internal IStatement CreateAssignStatement2DerefCompoExpr(IExpression lvalueLeftCompo, string lvalueRightCompo, IExpression rvalue, Operator assignOp = Operator.Assign)
        {
            Debug.Assert(lvalueLeftCompo != null, "lvalueLeftCompo != null");
            Debug.Assert(lvalueRightCompo != null, "lvalueRightCompo != null");
            Debug.Assert(rvalue != null, "rvalue != null");

            // The dereference applies to the left side only, giving (left^).right := rvalue.
            IExpression lvalueCompoDeref = CreateDerefCompo(lvalueLeftCompo, lvalueRightCompo);
            IExpression assignexpr = _builder.CreateAssignmentExpression(null, lvalueCompoDeref, rvalue, assignOp);
            return _builder.CreateExpressionStatement(assignexpr);
        }

        /// <summary>
        /// Creates a assignment statement with a literal as rvalue that resolves to:\n
        /// assign int INT#17 to ((*ctlContext).ctl.sizeX).lComp
        /// </summary>
        /// <param name="lvalueLeftCompo"></param>
        /// <param name="lvalueRightCompo"></param>
        /// <param name="rvalueliteral"></param>
        /// <param name="assignOp"></param>
        /// <returns></returns>
        internal IStatement CreateAssignStatementLiteral2Compo(string lvalueLeftCompo, string lvalueRightCompo, ILiteralExpression rvalueliteral, Operator assignOp)
        {
            Debug.Assert(lvalueLeftCompo != null, "lvalueLeftCompo != null");
            Debug.Assert(lvalueRightCompo != null, "lvalueRightCompo != null");
            Debug.Assert(rvalueliteral != null, "rvalueliteral != null");

            return CreateAssignStatementExpr2Compo(lvalueLeftCompo, lvalueRightCompo, rvalueliteral, assignOp);
        }

        /// <summary>
        /// Creates a assignment statement with a expression as rvalue that resolves to:\n
        /// assign int (*ctlContext).ctl^.sizeY to ((*ctlContext).ctl.sizeX).lComp  ->  together with parameter pos:\n
        /// (ctlContext^).ctl^.pInterface^.sizeY := ctlContext^.ctl.pInterface^.sizeX
        /// </summary>
        /// <param name="lvalueLeftCompo">variable reference as first lvalue compo</param>
        /// <param name="lvalueRightCompo"></param>
        /// <param name="rvalue"></param>
        /// <param name="assignOp"></param>
        /// <returns></returns>
        internal IStatement CreateAssignStatementExpr2Compo(string lvalueLeftCompo, string lvalueRightCompo, IExpression rvalue, Operator assignOp)
        {
            Debug.Assert(lvalueLeftCompo != null, "lvalueLeftCompo != null");
            Debug.Assert(lvalueRightCompo != null, "lvalueRightCompo != null");
            Debug.Assert(rvalue != null, "rvalue != null");

            // The left name is always taken as a single variable and is never parsed as a path.
            return CreateAssignStatement2CompoExpr(CreateVarExpr(lvalueLeftCompo), lvalueRightCompo, rvalue, assignOp);
        }

        /// <summary>
        /// ctul->iface  ->  (ctul^).iface
        /// </summary>
        /// <param name="lvalue"></param>
        /// <param name="rightCompo"></param>
        /// <returns></returns>
        internal IExpression CreateDerefCompo(IExpression lvalue, string rightCompo)
        {
            Debug.Assert(lvalue != null, "lvalue != null");
            Debug.Assert(rightCompo != null, "rightCompo != null");
            return CreateDerefCompo(lvalue, CreateVarExpr(rightCompo));
        }

        /// <summary>
        /// ctul->iface  ->  (ctul^).iface
        /// </summary>
        /// <param name="lvalue"></param>
        /// <param name="rightCompo"></param>
        /// <returns></returns>
        internal IExpression CreateDerefCompo(IExpression lvalue, IVariableExpression2 rightCompo)
        {
            Debug.Assert(lvalue != null, "lvalue != null");
            Debug.Assert(rightCompo != null, "rightCompo != null");
            return _builder.CreateCompoAccessExpression(null,
                    _builder.CreateDeRefAccessExpression(null, lvalue),
                    rightCompo);
        }


        /// <summary>
        /// Creates a expression for "this^"
        /// </summary>
        internal IExpression ThisDeref
        {
            get
            {
                // Each read builds a new this^ node.
                return _builder.CreateDeRefAccessExpression(null, _builder.CreateThisExpression(null));
            }
        }


        /// <summary>
        /// True
        /// </summary>
        public IExpression Value_TRUE_Literal
        {
            get
            {
                return _builder.CreateLiteralExpression(null, true);
            }
        }

        /// <summary>
        /// False
        /// </summary>
        public IExpression Value_FALSE_Literal
        {
            get
            {
                return _builder.CreateLiteralExpression(null, false);
            }
        }

        /// <summary>
        /// Creates a wrapper around a position a pos can be shared by several parents Expressements
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        internal IExprementPosition CreateSourcePositionStatement(VisualSourcePosition pos)
        {
            // There is no null check here, so pos must not be null. The returned position may be
            // shared by several parent exprements.
            return _builder.CreateExprementPosition(pos.Position);
        }


        internal IExpression GetBooleanLiteral(bool bSet)
        {
            // Returns a freshly built literal each time, through the literal properties.
            if (!bSet)
            {
                return Value_FALSE_Literal;
            }
            return Value_TRUE_Literal;
        }

    }
}

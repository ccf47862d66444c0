/*
 * Defines a simple record for a generated variable and a helper that wraps a language model
 * builder to emit code. LBHVariable keeps a name, a type string, a variable flag and, optionally,
 * an initial expression and a blob flag; only the initial value can change after construction.
 * LanguageModelHelper holds one builder, one language model and one builder helper. Its
 * constructors set all three before any method runs. Its methods build assignments, literals,
 * method calls, sequences, compiler-message statements and qualified names under the Datasources
 * namespace, as expression trees or as plain strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// The debugger shows each instance by its name and type string.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("LBHVariable {_name}: {_type}")]
    public class LBHVariable
    {
        private readonly string _name;
        private readonly string _type;
        private readonly VarFlag _varType;

        /// <summary>
        /// Chains to the three-argument constructor, so name, type and flag are set before the
        /// optional initial value and blob flag are stored.
        /// </summary>
        internal LBHVariable(string name, string type, VarFlag varType, IExpression optInitial, bool bAttributeBlobInitConst)
            : this(name, type, varType)
        {
            _optInitial = optInitial;
            _bAttributeBlobInitConst = bAttributeBlobInitConst;
        }

        /// <summary>
        /// Stays null when the three-argument constructor is used; it is the only field that can
        /// change later, through OptInitialValue.
        /// </summary>
        private IExpression _optInitial;
        private bool _bAttributeBlobInitConst;
        private readonly SortedSet<Attribute> _attributes = new SortedSet<Attribute>();

        internal LBHVariable(string name, string type, VarFlag varType)
        {
            _name = name;
            _type = type;
            _varType = varType;
        }

        internal string Name
        {
            get { return _name; }
        }

        internal string Type
        {
            get { return _type; }
        }

        internal VarFlag VarType
        {
            get { return _varType; }
        }


        internal IExpression OptInitialValue
        {
                get { return _optInitial; }
            set { _optInitial = value; }
        }


        internal bool AttributeBlobInitConst
        {
            get { return _bAttributeBlobInitConst; }
        }

        }

    /// <summary>
    /// Every builder call below goes through _lmb or _lmbh, so a helper is ready only after a
    /// constructor has created and initialized _lmbh.
    /// </summary>
    internal class LanguageModelHelper
    {
        private readonly ILanguageModelBuilder6 _lmb;
        private readonly ILanguageModel _lm;
        private readonly ILanguageModelBuilderHelper _lmbh;

        /// <summary>
        /// Creates a fresh language model. A library project passes its own id, any other project
        /// an empty id. The model is keyed by the nearest parent application object's guid, or
        /// Guid.Empty when there is none, and by objectGuid. The builder helper is then initialized
        /// for the same project and object.
        /// </summary>
        internal LanguageModelHelper(ILanguageModelBuilder6 lmb, int projectHandle, Guid objectGuid)
        {
            var prj = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            var prjId = (prj.Library) ? prj.Id : string.Empty;
            var appObject = Utilities.FindFirstParentOfType<IApplicationObject>(projectHandle, objectGuid);
            _lmb = lmb;
            _lm = _lmb.CreateLanguageModel(appObject != null ? appObject.ObjectGuid : Guid.Empty, Guid.Empty, objectGuid, prjId);
            _lmbh = APEnvironment.CreateLanguageModelBuilderHelper();
            _lmbh.Initialize(_lmb, projectHandle, objectGuid);
        }

        /// <summary>
        /// Wraps an existing language model instead of creating one, but still creates and
        /// initializes its own builder helper.
        /// </summary>
        internal LanguageModelHelper(ILanguageModelBuilder6 lmb, ILanguageModel lm, int projectHandle, Guid objectGuid)
        {
            var prj = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            var prjId = (prj.Library) ? prj.Id : string.Empty;
            var appObject = Utilities.FindFirstParentOfType<IApplicationObject>(projectHandle, objectGuid);
            _lmb = lmb;
            _lm = lm;
            _lmbh = APEnvironment.CreateLanguageModelBuilderHelper();
            _lmbh.Initialize(_lmb, projectHandle, objectGuid);
        }

        internal ILanguageModelBuilder6 LMB
        {
            get { return _lmb; }
        }

        internal ILanguageModel LanguageModel
        {
            get { return _lm; }
        }

        internal void AddToLanguageModel(IHasVarDeclaration pou)
        {
            pou.AddToLanguageModel(null, _lm);
        }

        /// <summary>
        /// Uses the language model's own object guid as the message guid.
        /// </summary>
        internal IProgramBuilder CreateProgramBuilder(string name, Guid lmGuid)
        {
            return CreateProgramBuilder(name, lmGuid, _lm.LanguageModelObject);
        }

        /// <summary>
        /// The builder is initialized with the shared builder before its name is set.
        /// </summary>
        internal IProgramBuilder CreateProgramBuilder(string name, Guid lmGuid, Guid gdMessage)
        {
            var pb = APEnvironment.CreateProgramBuilder();
            pb.Initialize(_lmb, lmGuid, gdMessage);
            pb.Name = name;
            return pb;
        }

        internal ILanguageModelBuilderHelper LMBH
        {
            get { return _lmbh; }
        }

        /// <summary>
        /// Emits leftSide.identRight := assignmentValue.
        /// </summary>
        internal IStatement CreateAssignToCompo(IExpression leftSide, string identRight, IExpression assignmentValue)
        {
            return _lmb.CreateAssignmentStatement(null, _lmbh.Compo(leftSide, identRight), assignmentValue);
        }

        /// <summary>
        /// Emits lvalue := ADR(rvalue).
        /// </summary>
        internal IStatement CreateAssignmentOfAdr(IExpression lvalue, IExpression rvalue)
        {
            return _lmb.CreateAssignmentStatement(null, lvalue, _lmbh.Adr(rvalue));
        }

        internal IExpression CreateLiteralArrayAccess(string arrayIdent, int index)
        {
            return _lmbh.CreateLiteralArrayAccess(arrayIdent, index);
        }

        internal ILiteralExpression LIT(string value)
        {
            return _lmb.CreateLiteralExpression(null, value);
        }

        /// <summary>
        /// Wraps the call expression in an expression statement so it can stand on its own in a
        /// statement list.
        /// </summary>
        internal IStatement CreateMethodCallStatement(IExpression objectExpr, string methodName, params IExpression[] arguments)
        {
            return _lmb.CreateExpressionStatement(_lmbh.CreateMethodCallExpression(objectExpr, methodName, arguments));
        }

        /// <summary>
        /// Copies the params array into a list because the builder takes a list.
        /// </summary>
        internal ISequenceStatement2 CreateSequenceStatement(params IStatement[] statements)
        {
            var stmts = new List<IStatement>(statements);
            return _lmb.CreateSequenceStatement(null, stmts);
        }

        internal IExpression DSItfsVar(string expr, ILanguageModelBuilderHelper lmbh)
        {
            return DSSubLibsVar("IDatasources", expr, lmbh);
        }

        /// <summary>
        /// Builds Datasources.&lt;subNamespace&gt;.&lt;expr&gt; as nested component accesses; for
        /// example, "SymbolicVarsBase" and "X" give Datasources.SymbolicVarsBase.X.
        /// </summary>
        private IExpression DSSubLibsVar(string subNamespace, string expr, ILanguageModelBuilderHelper lmbh)
        {
            var expr1 = lmbh.Compo("Datasources", subNamespace);
            return _lmb.CreateCompoAccessExpression(null, expr1, lmbh.Var(expr));
        }

        /// <summary>
        /// Gives the same path as text, such as "Datasources.IDatasources.X", for use where a
        /// string is needed instead of an expression.
        /// </summary>
        internal string DSSubLibsVarAsString(string subNamespace, string expr)
        {
            return String.Format("{0}.{1}.{2}", "Datasources", subNamespace, expr);
        }

        internal string DSVarAsString(string expr)
        {
            return String.Format("{0}.{1}", "Datasources", expr);
        }

        internal IExpression SymbolicVarsBaseVar(string expr, ILanguageModelBuilderHelper lmbh)
        {
            return DSSubLibsVar("SymbolicVarsBase", expr, lmbh);
        }

        internal string SymbolicVarsBaseVarString(string expr)
        {
            return DSSubLibsVarAsString("SymbolicVarsBase", expr);
        }

        /// <summary>
        /// Adds two levels under SymbolicVarsBase; for example, stType "INT" gives
        /// Datasources.SymbolicVarsBase.TypeClass.TYPE_INT.
        /// </summary>
        internal IExpression SymbolicVarsBaseClass(string stType, ILanguageModelBuilderHelper lmbh)
        {
            const string stTypeClass = "TypeClass";
            string stTypeClassType = string.Format("TYPE_{0}", stType);

            var expr1 = lmbh.Compo("Datasources", "SymbolicVarsBase");
            expr1 = _lmb.CreateCompoAccessExpression(null, expr1, lmbh.Var(stTypeClass));
            return _lmb.CreateCompoAccessExpression(null, expr1, lmbh.Var(stTypeClassType));
        }

        internal IStatement CreateMessageStatement(string msg, Severity sev, bool showCompileOnly)
        {
            return CreateMessageStatement(msg, sev, null, showCompileOnly);
        }

        /// <summary>
        /// The message is attached to an empty statement, so it is emitted wherever that statement
        /// is placed. The flag switches the display attribute between ShowCompilerOnly and None.
        /// </summary>
        internal IStatement CreateMessageStatement(string msg, Severity sev, IExprementPosition optPos, bool showCompileOnly)
        {
            var st = _lmb.CreateEmptyStatement(optPos);
            _lmb.CreateCompilerMessage(optPos, st, msg, sev, showCompileOnly ? ShowAttribute.ShowCompilerOnly : ShowAttribute.None);
            return st;
        }

        /// <summary>
        /// One position object is created from the raw position and shared by both the statement
        /// and its message.
        /// </summary>
        internal IStatement CreateMessageStatement(string msg, Severity sev, long position, bool showCompileOnly)
        {
            var exprementPosition = _lmb.CreateExprementPosition(position);
            var st = _lmb.CreateEmptyStatement(exprementPosition);
            _lmb.CreateCompilerMessage(exprementPosition, st, msg, sev, showCompileOnly ? ShowAttribute.ShowCompilerOnly : ShowAttribute.None);
            return st;
        }

        /// <summary>
        /// Same as the overload above, but it also passes a message id and a prefix to the compiler
        /// message.
        /// </summary>
        internal IStatement CreateMessageStatement(string msg, Severity sev, long position, bool showCompileOnly, uint uiMessageId, string stMessagePrefix)
        {
            var exprementPosition = _lmb.CreateExprementPosition(position);
            var st = _lmb.CreateEmptyStatement(exprementPosition);
            _lmb.CreateCompilerMessage(exprementPosition, st, msg, sev, showCompileOnly ? ShowAttribute.ShowCompilerOnly : ShowAttribute.None, uiMessageId, stMessagePrefix);
            return st;
        }
    }
}

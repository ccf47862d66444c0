/*
 * Rebuilds variable declaration text from a visual object's interface and adds declarations for
 * variables that a subclass decides are missing. The constructor parses the interface once, and
 * the Interface getter regenerates the sections from that parse tree. On its first read, the
 * getter calls itself once to collect every declared name and pass them to
 * DetermineVariablesToDeclare. The outer pass then appends the subclass's declarations through
 * AppendVariablesToDeclare, either inside the existing VAR section or in a new one at the end.
 * Subclasses use DetermineVariable and AppendVarDeclaration to choose and format the added lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    internal abstract class AbstractVisualInterfaceModifier
    {
        #region Fields

        /// <summary>
        /// Parsed once in the constructor; later changes to the object's interface text are not
        /// reflected.
        /// </summary>
        private IStatement _varDeclaration;

        /// <summary>
        /// False until DetermineVariablesToDeclare has run; after that, each read of Interface
        /// includes the added declarations.
        /// </summary>
        private bool _bVariableToDeclareAlreadyDetermined;
        /// <summary>
        /// Marks the inner call made by Interface so that it does not recurse again.
        /// </summary>
        private bool _bDuringRecursiveCall;

        #endregion // Fields

        #region Methods

        internal AbstractVisualInterfaceModifier(IVisualObject vo)
        {
            _bVariableToDeclareAlreadyDetermined = false;
            _bDuringRecursiveCall = false;

            string stVarDeclaration = vo.Interface.Text;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stVarDeclaration, true, false, false, false);
            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
            _varDeclaration = parser.ParseVariableDeclarationList();
        }

        /// <summary>
        /// Returns the name only when it is non-empty, not yet declared and contains no dot;
        /// otherwise returns null. With the dictionary built by Interface, lookups ignore case: if
        /// xNext is declared, "XNEXT" gives null, "a.b" gives null and "xNew" gives "xNew".
        /// </summary>
        protected string DetermineVariable(string stVariable, Dictionary<string, object> alreadyDeclaredVariables)
        {
            string stDetermined = null;
            if (!string.IsNullOrEmpty(stVariable))
            {
                object objForDummyKey = null;
                if (!alreadyDeclaredVariables.TryGetValue(stVariable, out objForDummyKey))
                {
                    if (!stVariable.Contains("."))
                    {
                        stDetermined = stVariable;
                    }
                }
            }
            return stDetermined;
        }

        /// <summary>
        /// Writes a line such as "\txNew : BOOL;". A null or empty name, which DetermineVariable
        /// returns for variables that need no declaration, writes nothing.
        /// </summary>
        protected void AppendVarDeclaration(StringBuilder sb, string stVariable, string stType)
        {
            if (!string.IsNullOrEmpty(stVariable))
            {
                sb.AppendLine(string.Format("\t{0} : {1};", stVariable, stType));
            }
        }

        protected abstract void DetermineVariablesToDeclare(Dictionary<string, object> variables);
        protected abstract void AppendVariablesToDeclare(StringBuilder sb);

        #endregion // Methods

        #region Properties

        internal string Interface
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (!_bVariableToDeclareAlreadyDetermined && !_bDuringRecursiveCall)
                {
                    _bDuringRecursiveCall = true;
                    // The text built here is discarded. The call runs only so that the names are
                    // determined at its end, before this outer pass appends the declarations.
                    string stTest = this.Interface;
                }

                // When the parse result is not a sequence, the getter returns an empty string and
                // no variables are determined.
                if (_varDeclaration is ISequenceStatement)
                {
                    ISequenceStatement stat = (ISequenceStatement)_varDeclaration;
                    Dictionary<string, object> declaredVariables = 
                        new Dictionary<string,object>(StringComparer.OrdinalIgnoreCase);
                    bool bIsVarSectionDeclared = false;
                    foreach (IStatement item in stat.Statements)
                    {
                        if (item is IVariableDeclarationListStatement)
                        {
                            IVariableDeclarationListStatement varDecl = (IVariableDeclarationListStatement)item;
                            switch (varDecl.Flags)
                            {
                                case VarFlag.Local:
                                    sb.AppendLine("VAR");
                                    bIsVarSectionDeclared = true;
                                    break;
                                case VarFlag.Input:
                                    sb.AppendLine("VAR_INPUT");
                                    break;
                                case VarFlag.InOut:
                                    sb.AppendLine("VAR_IN_OUT");
                                    break;
                                case VarFlag.Output:
                                    sb.AppendLine("VAR_OUTPUT");
                                    break;
                                default:
                                    break;
                            }

                            // Each declaration is written back as its names joined with ", ", the
                            // type and an optional initializer, for example "\ta, b : INT := 5;".
                            foreach (IVariableDeclarationStatement varStat in varDecl.Declarations)
                            {
                                sb.Append("\t");
                                for (int i = 0; i < varStat.VariableNames.Length; i++)
                                {
                                    if (0 < i)
                                    {
                                        sb.Append(", ");
                                    }
                                    sb.Append(varStat.VariableNames[i]);

                                    string stDummyKey = ((IExprement)varStat.VariableNames[i]).ToString();
                                    // A name declared twice is recorded only once.
                                    if (!declaredVariables.ContainsKey(stDummyKey))
                                    {
                                        declaredVariables.Add(stDummyKey, null);
                                    }
                                }
                                sb.AppendFormat(" : {0}", ((IExprement)varStat.DeclaredType).ToString());
                                if (varStat.InitializationExpression != null)
                                {
                                    sb.AppendFormat(" := {0}", ((IExprement)varStat.InitializationExpression).ToString());
                                }
                                sb.AppendLine(";");
                            }
                            // The added declarations go into the local section, just before its
                            // END_VAR.
                            if (VarFlag.Local == varDecl.Flags && _bVariableToDeclareAlreadyDetermined)
                            {
                                this.AppendVariablesToDeclare(sb);
                            }
                            sb.AppendLine("END_VAR");
                        }
                    }
                    // Without a local section, a new VAR section holding the added declarations is
                    // appended after all the others.
                    if (!bIsVarSectionDeclared && _bVariableToDeclareAlreadyDetermined)
                    {
                        sb.AppendLine("VAR");
                        this.AppendVariablesToDeclare(sb);
                        sb.AppendLine("END_VAR");
                    }

                    // Runs only on the inner pass, with every name seen in all sections.
                    if (!_bVariableToDeclareAlreadyDetermined)
                    {
                        this.DetermineVariablesToDeclare(declaredVariables);
                        _bVariableToDeclareAlreadyDetermined = true;
                    }
                }
                return sb.ToString();
            }
        }

        #endregion // Properties
    }
}

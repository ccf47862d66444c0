using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// A signature whose variables are exported as top-level symbols (a program, a global
    /// variable list, or the statics of a type): its namespace in the symbol tree and the
    /// qualified prefix of its instances.
    /// </summary>
    internal abstract class AbstractTopLevelSignature
        : AbstractExportSignature<AbstractExportedVariable, ExportedCallPropertyVariable, ExportedExecutableVariable, AbstractTopLevelSignature>
    {
        /// <summary>
        /// The name of the branch that an empty 'namespace' attribute puts its variables in.
        /// </summary>
        internal const string EMPTY_NODE_NAME = "";

        internal static readonly string[] EMPTY_NODE_NAMESPACE = { EMPTY_NODE_NAME };

        /// <summary>
        /// The namespace of the compiler's own types.
        /// </summary>
        internal const string SYSTEM_NAMESPACE = "__SYSTEM";

        internal readonly ISignature6 Signature;

        /// <summary>
        /// The namespace given by the signature's 'namespace' attribute (or the model's empty
        /// default), null where none is given.
        /// </summary>
        internal readonly string[] ModifiedNamespace;

        private string[] _defaultNamespace;
        private string[] _libraryNamespace;

        internal AbstractTopLevelSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature.OrgName, CommentAndAttributeInfo.CreateForSignatureIf(model, signature, false))
        {
            Signature = signature;
            string ns = GetNamespaceForSignature(model, signature);
            if (ns == "")
            {
                ModifiedNamespace = EMPTY_NODE_NAMESPACE;
            }
            else if (ns != null)
            {
                ModifiedNamespace = ns.Split('.');
                VerifyNameSpaceComponents(ModifiedNamespace, signature);
            }
        }

        internal bool HasModifiedNamespace
        {
            get { return ModifiedNamespace != null; }
        }

        internal bool LibrarySignature
        {
            get { return !string.IsNullOrEmpty(Signature.LibraryPath); }
        }

        internal bool SystemNameSpaceForced
        {
            get { return string.Equals(Signature.LibraryPath, SYSTEM_NAMESPACE, StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// The namespace of the signature's library, empty outside libraries.
        /// </summary>
        internal string[] LibraryNamespace
        {
            get
            {
                if (_libraryNamespace == null)
                {
                    _libraryNamespace = LibrarySignature && !SystemNameSpaceForced
                        ? ((INamespaceDerivation)Model.NamespaceDerivation).GetNamespace(Signature.LibraryPath)
                        : new string[0];
                }
                return _libraryNamespace;
            }
        }

        /// <summary>
        /// The branches the signature's variables go below when no namespace is given: the
        /// application's name, then the library's namespace.
        /// </summary>
        internal string[] DefaultNamespace
        {
            get
            {
                if (_defaultNamespace == null)
                {
                    _defaultNamespace = Model.AppNameSplit.Concat(LibraryNamespace).ToArray();
                }
                return _defaultNamespace;
            }
        }

        internal static bool IsEmptyNodeNamespace(string[] ns)
        {
            return ns != null && ns.Length == 1 && ns[0] == EMPTY_NODE_NAME;
        }

        /// <summary>
        /// The qualified prefix of the signature's instances, ending in a dot: "GVL.", "Lib.GVL.",
        /// "__SYSTEM.T.". A sub-signature (a method of a program) is reached through its parent.
        /// </summary>
        internal string GetVerifiedFullQualifiedInstanceIdentifiers(ISignature signature)
        {
            var sb = new StringBuilder();
            if (SystemNameSpaceForced)
            {
                sb.Append(SYSTEM_NAMESPACE).Append('.');
            }
            else
            {
                Common.AppendNamespace(sb, LibraryNamespace);
            }
            if (signature == null || signature != Signature)
            {
                sb.Append(Signature.OrgName).Append('.');
            }
            return sb.ToString();
        }

        internal string GetVerifiedFullQualifiedInstanceIdentifiers(IVariable variable)
        {
            return GetVerifiedFullQualifiedInstanceIdentifiers((ISignature)null);
        }

        /// <summary>
        /// The index the next variable takes among the signature's variables or properties.
        /// </summary>
        protected AbstractExportedVariable CreateVariable(IVariable4 variable, SymbolAccess access, bool byteAddressed, bool bHidden)
        {
            if (SymbolConfigObject.IsValidCallProperty(variable))
            {
                var property = new ExportedCallPropertyVariable(this, variable, ExportedProps.Count, access);
                ExportedProps.Add(property);
                return property;
            }
            AbstractExportedVariable exported;
            if (SymbolConfigObject.CheckPropertyMonitoringType(variable) == SymbolConfigObject.PropertyMonitoringKind.VariableMonitored)
                exported = new ExportedVariablePropertyVariable(this, variable, ExportedVars.Count, access, byteAddressed, bHidden);
            else
                exported = new ExportedVariable(this, variable, ExportedVars.Count, access, byteAddressed, bHidden);
            ExportedVars.Add(exported);
            return exported;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A program or global variable list with its exported variables and callables.
    /// </summary>
    internal sealed class TopLevelSignature : AbstractTopLevelSignature
    {
        private readonly LList<ExportedExecutableVariable> _exportedExecutables = new LList<ExportedExecutableVariable>();

        internal TopLevelSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature)
        {
        }

        internal override IList<ExportedExecutableVariable> ExportedExecutables
        {
            get { return _exportedExecutables; }
        }

        internal AbstractExportedVariable AddVariable(IVariable4 variable, SymbolAccess access, bool byteAddressed, bool bHidden)
        {
            return CreateVariable(variable, access, byteAddressed, bHidden);
        }

        /// <summary>
        /// Exports a callable of the signature (its body under the given name, or one of its
        /// methods) as an executable symbol.
        /// </summary>
        internal ExportedExecutableVariable AddExecutableMember(ISignature callable, string stName)
        {
            ExportedExecutableSignature callSig = ExportedExecutableSignature.EnsurePresent(Model, (ISignature6)callable, this);
            var executable = new ExportedExecutableVariable(this, callSig, _exportedExecutables.Count, stName);
            _exportedExecutables.Add(executable);
            return executable;
        }
    }

    /// <summary>
    /// The static variables of a user defined type, exported once at the top level; the type's
    /// members point to them.
    /// </summary>
    internal sealed class StaticVariableSignature : AbstractTopLevelSignature
    {
        internal StaticVariableSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature)
        {
        }

        internal ExportedStaticVariable AddVariable(IVariable4 variable, SymbolAccess access)
        {
            var exported = new ExportedStaticVariable(this, variable, ExportedVars.Count, access);
            ExportedVars.Add(exported);
            return exported;
        }
    }
}

/*
 * Wraps a compiled signature, and the variables and callables it can export, into the objects the
 * configuration editor works with. SymbolConfigCompilerSignature passes name, library and identity
 * through from the wrapped ISignature6 and hands out its entry list.
 * AbstractSymbolConfigCompilerVariable holds the settable state both kinds of entry share.
 * SymbolConfigCompilerVariable reads a compiler variable, and SymbolConfigCallableCompilerVariable
 * reads an exported executable signature, reporting Execute as its highest access and listing the
 * parameters that cannot be passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// A signature of the compiled application that the editor may configure, with the
    /// variables (and callables) it can export and the access they can have.
    /// </summary>
    internal sealed class SymbolConfigCompilerSignature : ISymbolConfigCompilerSignature
    {
        private readonly ISignature6 _signature;
        private readonly List<ISymbolConfigCompilerVariable> _variables;

        internal SymbolConfigCompilerSignature(ISignature6 signature, IEnumerable<AbstractSymbolConfigCompilerVariable> variables)
        {
            _signature = signature;
            // The entries are copied into a new list here, so later changes to the passed sequence
            // are not seen. The typed Variables property returns this same list, so anything added
            // through it changes the signature.
            _variables = variables.Cast<ISymbolConfigCompilerVariable>().ToList();
        }

        public ISignature6 CompilerSignature
        {
            get { return _signature; }
        }

        public string Name
        {
            get { return _signature.OrgName; }
        }

        public string LibraryId
        {
            get { return _signature.LibraryPath; }
        }

        public Guid SignatureGuid
        {
            get { return _signature.ObjectGuid; }
        }

        public IList<ISymbolConfigCompilerVariable> Variables
        {
            get { return _variables; }
        }

        IList<ISymbolConfigVariable> ISymbolConfigSignature.Variables
        {
            // This interface view builds a new list on every read, so additions made through it
            // are lost; only the typed Variables list is shared.
            get { return _variables.Cast<ISymbolConfigVariable>().ToList(); }
        }

        /// <summary>
        /// Only creates a SymbolVariable from the given values; it is not added to Variables, so
        /// keeping it is up to the caller.
        /// </summary>
        public ISymbolConfigVariable CreateVariable(string stName, string stType, SymbolAccess access, SymbolAccess maxAccess, Operator varType)
        {
            return new SymbolVariable(stName, stType, access, maxAccess, varType);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// What the editor shows of a variable or callable it may configure.
    /// </summary>
    internal abstract class AbstractSymbolConfigCompilerVariable : ISymbolConfigCompilerVariable
    {
        public abstract string Name { get; }
        public abstract string Type { get; }
        public abstract SymbolAccess Access { get; }
        public abstract SymbolAccess MaximalAccess { get; }
        public abstract Operator VariableType { get; }
        public abstract IVariable4 CompilerVariable { get; }

        /// <summary>
        /// These settable members start at their defaults (null, false, default SymbolAccess) until
        /// a caller assigns them; nothing in this class fills them.
        /// </summary>
        public string Comment { get; set; }
        public bool ExportedViaAttribute { get; set; }
        public SymbolAccess AttributeAccess { get; set; }
        public string TypeLibraryId { get; set; }
        public string FullQualifiedBaseType { get; set; }
        public string AliasType { get; set; }

        public override string ToString()
        {
            // For example, an entry named Speed whose type prints as INT gives "Speed: INT".
            return Name + ": " + Type;
        }
    }

    /// <summary>
    /// A variable of the compiled application: the access its attributes give and the most it
    /// can have.
    /// </summary>
    internal sealed class SymbolConfigCompilerVariable : AbstractSymbolConfigCompilerVariable
    {
        private readonly IVariable3 _variable;
        private readonly SymbolAccess _access;
        private readonly SymbolAccess _maxAccess;

        internal SymbolConfigCompilerVariable(IVariable3 variable, SymbolAccess attributeAccess, SymbolAccess maximalAccess)
        {
            _variable = variable;
            _access = attributeAccess;
            _maxAccess = maximalAccess;
        }

        public override string Name
        {
            get { return _variable.OrgName; }
        }

        public override string Type
        {
            get { return ((object)_variable.Type).ToString(); }
        }

        public override SymbolAccess Access
        {
            get { return _access; }
        }

        public override SymbolAccess MaximalAccess
        {
            get { return _maxAccess; }
        }

        public override Operator VariableType
        {
            // Derived again from the wrapped variable on every read rather than stored.
            get { return SymbolConfigObject.DeriveVariableType(_variable); }
        }

        public override IVariable4 CompilerVariable
        {
            // Null when the wrapped variable does not also implement IVariable4, because the as
            // cast yields null instead of throwing.
            get { return _variable as IVariable4; }
        }
    }

    /// <summary>
    /// A callable the configuration can export (named with "()"), and whether its parameters
    /// can be passed through the variable access.
    /// </summary>
    internal sealed class SymbolConfigCallableCompilerVariable : AbstractSymbolConfigCompilerVariable, ISymbolConfigCallableCompilerVariable
    {
        internal const string CALLABLE_SUFFIX = "()";

        private readonly ExportedExecutableSignature _callable;

        internal SymbolConfigCallableCompilerVariable(ExportedExecutableSignature callable)
        {
            _callable = callable;
        }

        public override string Name
        {
            // A callable named Init is listed as "Init()".
            get { return _callable.Name + CALLABLE_SUFFIX; }
        }

        public override string Type
        {
            get { return _callable.GetFullQualifiedInstanceIdentifier(null); }
        }

        public override SymbolAccess Access
        {
            // A callable gets no access from attributes, so it reports Undefined here, while
            // MaximalAccess below allows only execution.
            get { return SymbolAccess.Undefined; }
        }

        public override SymbolAccess MaximalAccess
        {
            get { return SymbolAccess.Execute; }
        }

        public override Operator VariableType
        {
            get { return _callable.Signature.POUType; }
        }

        public override IVariable4 CompilerVariable
        {
            // Callables have no compiler variable, so code reading CompilerVariable must handle
            // null for this kind of entry.
            get { return null; }
        }

        public ISignature6 CompilerSignature
        {
            get { return _callable.Signature; }
        }

        public bool IsExportable
        {
            // ExportObstacles lists the parameters that are marked unsuitable as call parameters.
            get { return _callable.ParameterSetAllowsCallViaIecVarAccess; }
        }

        /// <summary>
        /// The parameters that cannot be passed, comma separated; empty where there are none.
        /// </summary>
        public string ExportObstacles
        {
            // For parameters a, b and c where only b and c are unsuitable, the result is "b, c";
            // the names keep the order of the parameter set.
            get { return string.Join(", ", _callable.ParameterSet.Where(p => !p.IsSuitableAsCallParameter).Select(p => p.Name)); }
        }
    }
}

using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Base of every exported member, of a top-level signature or of an exported type: the
    /// compiler variable (null for executables), its position in its parent, the access it is
    /// exported with and the exported type it has.
    /// </summary>
    [DebuggerStepThrough]
    internal abstract class AbstractExportMember<TVariable, TPropertyVariable, TExecutableMember, TSignature> : ExportElement
            where TVariable : AbstractExportMember<TVariable, TPropertyVariable, TExecutableMember, TSignature>
            where TPropertyVariable : TVariable
            where TExecutableMember : TVariable
            where TSignature : AbstractExportSignature<TVariable, TPropertyVariable, TExecutableMember, TSignature>
    {
        /// <summary>
        /// The compiler generates the value of a property that is monitored as variable into a
        /// variable of the same signature named by this prefix and the property's name.
        /// </summary>
        internal const string SHADOW_VARIABLE_PREFIX = "__shadow_";

        internal readonly TSignature Parent;
        internal readonly IVariable4 Variable;
        /// <summary>
        /// The signature that declares the variable (for an inherited member the base type), or
        /// the called signature of an executable.
        /// </summary>
        internal readonly ISignature ContextSignature;
        internal readonly int IndexInParent;
        internal readonly SymbolAccess EffectiveAccess;
        internal readonly ExportedTypesSignature ExportedTypesSignature;

        /// <summary>
        /// A declared variable: its type is made present in the model (as a byte addressed I/O
        /// area, a bit field at its bit offset, or its unified type).
        /// </summary>
        internal AbstractExportMember(TSignature parent, IVariable4 variable, ISignature contextSignature, int index,
                                      SymbolAccess effectiveAccess, CommentAndAttributeInfo commentsAndAttributes, bool byteAddressed)
            : base(parent.Model, variable.OrgName, commentsAndAttributes, parent.InstanceBaseName + "_" + variable.OrgName)
        {
            Parent = parent;
            Variable = variable;
            ContextSignature = contextSignature;
            IndexInParent = index;
            EffectiveAccess = effectiveAccess;
            if (byteAddressed)
            {
                ExportedTypesSignature = Model.EnsureByteAddressedArrayTypesPresent(variable, contextSignature);
            }
            else
            {
                ExportedTypesSignature = Model.EnsureTypesPresent(variable, contextSignature, Model.GetBitOffset(variable, contextSignature));
            }
        }

        /// <summary>
        /// A copy of a member with another type (a dereferenced parameter).
        /// </summary>
        internal AbstractExportMember(TSignature parent, TVariable originalMember, ExportedTypesSignature dereferencedType)
            : base(parent.Model, originalMember.Name, originalMember.CommentsAndAttributes, originalMember.InstanceBaseName)
        {
            Parent = parent;
            Variable = originalMember.Variable;
            ContextSignature = originalMember.ContextSignature;
            IndexInParent = originalMember.IndexInParent;
            EffectiveAccess = originalMember.EffectiveAccess;
            ExportedTypesSignature = dereferencedType;
        }

        /// <summary>
        /// An executable member: the callable signature is its type.
        /// </summary>
        internal AbstractExportMember(TSignature parent, ExportedExecutableSignature callSig, int index, SymbolAccess effectiveAccess, string name)
            : base(parent.Model, name, callSig.CommentsAndAttributes, parent.InstanceBaseName + "_" + name)
        {
            Parent = parent;
            Variable = null;
            ContextSignature = callSig.Signature;
            IndexInParent = index;
            EffectiveAccess = effectiveAccess;
            ExportedTypesSignature = callSig;
        }

        internal virtual IDataLocation DataLocation
        {
            get { return Variable == null ? null : Variable.DataLocation; }
        }

        internal virtual IDirectVariable Address
        {
            get { return Variable == null ? null : Variable.Address; }
        }

        /// <summary>
        /// The variable that holds the value of a property monitored as variable; the property
        /// itself where the signature has none.
        /// </summary>
        protected static IVariable4 GetShadowVariable(ISignature signature, IVariable4 variable)
        {
            foreach (IVariable candidate in signature.All)
            {
                if (string.Equals(candidate.Name, SHADOW_VARIABLE_PREFIX + variable.Name, StringComparison.OrdinalIgnoreCase))
                    return (IVariable4)candidate;
            }
            return variable;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

/*
 * Models members of exported user-defined types: plain members, parameters, variable-backed
 * properties, call properties and executables, all built on a shared abstract base. The base keeps
 * the parent, the originating signature, a client offset, a cached lowercase name and the
 * call-parameter suitability checks. Each subclass sends Visit to the matching visitor overload
 * and either forwards the two recursive type checks to its type signature or handles them itself.
 * Through IndexInComponentTable, a parent's component table lists variables first, then call
 * properties, then executables. Parameters of reference or pointer type are recorded in the model
 * and can produce a dereferenced copy that carries the base type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    #region Internal classes

    internal abstract class AbstractExportedTypeMember
        : AbstractExportMember<AbstractExportedTypeMember, ExportedCallPropertyTypeMember, ExportedExecutableTypeMember,
                              ExportedTypesSignature>
    {
        /// <summary>
        /// Signature the member was declared in; the first constructor hands its Signature to the
        /// base, and the dereferencing copy keeps it unchanged.
        /// </summary>
        internal readonly AbstractExportedUserDefTypeSignature OriginatingSignature;
        /// <summary>
        /// Cache for LowerCaseName, null until that property is first read.
        /// </summary>
        private string _lowerCaseName;
        #region Properties

        /// <summary>
        /// Slot in the parent's component table; call properties and executables add the sizes of
        /// the groups stored before them.
        /// </summary>
        public abstract int IndexInComponentTable { get; }

        #endregion

        /// <summary>
        /// In the call-property override, usedTypes is the set whose membership marks a cycle;
        /// every override in this file passes checkedTypes through untouched.
        /// </summary>
        internal abstract void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes);
        internal abstract void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                                     HashSet<ExportedTypesSignature> checkedTypes);

        public abstract void Visit(IExportedTypeMemberVisitor visitor);

        /// <summary>
        /// Assigned from outside; parameter members return it as their CompilerOffset instead of a
        /// data-location offset.
        /// </summary>
        internal int ClientOffset { get; set; }

        protected AbstractExportedUserDefTypeSignature Parent { get; private set; }

        #region Constructors

        internal AbstractExportedTypeMember(AbstractExportedUserDefTypeSignature parent,
                                            IVariable4 variable, int index, SymbolAccess effectiveAccess,
                                            AbstractExportedUserDefTypeSignature originatingSignature)
            : base(parent, variable, originatingSignature.Signature, index, effectiveAccess,
                   CommentAndAttributeInfo.CreateForTypeTreeIf(parent.Model, variable), false)
        {
            Parent = parent;
            OriginatingSignature = originatingSignature;
        }

        /// <summary>
        /// Copy constructor used by dereferencing: it keeps parent and originating signature but
        /// swaps the member's type for dereferencedType.
        /// </summary>
        public AbstractExportedTypeMember(AbstractExportedTypeMember originalMember, ExportedTypesSignature dereferencedType)
            : base(originalMember.Parent, originalMember, dereferencedType)
        {
            Parent = originalMember.Parent;
            OriginatingSignature = originalMember.OriginatingSignature;
        }

        /// <summary>
        /// Executable members have no variable, so they are built from a call signature and an
        /// explicit name.
        /// </summary>
        public AbstractExportedTypeMember(ExportedUserDefTypeSignature parent,
            ExportedExecutableSignature callSig, int index, SymbolAccess effectiveAccess, string name, AbstractExportedUserDefTypeSignature originatingSignature)
            : base(parent, callSig, index, effectiveAccess, name)
        {
            Parent = parent;
            OriginatingSignature = originatingSignature;
        }

        #endregion

        #region Methods

        internal string LowerCaseName
        {
            // Computed once per instance with the invariant culture (e.g. "MyVar" becomes
            // "myvar"); later reads return the cached string.
            get { return _lowerCaseName ?? (_lowerCaseName = Name.ToLowerInvariant()); }
        }

        internal virtual int CompilerOffset
        {
            get
            {
                IDataLocation dataLoc = DataLocation;
                // -1 stands for "no data location", so callers must treat negative results as no
                // offset.
                return dataLoc == null ? -1 : dataLoc.Offset;
            }
        }

        internal bool IsSuitableAsCallParameter
        {
            // Suitability requires both some effective access and a type that allows use as a call
            // parameter; None access rules a member out whatever its type.
            get { return EffectiveAccess != SymbolAccess.None && ExportedTypesSignature.IsSuitableAsCallParameter; }
        }

        internal bool IsSuitableAsCallParameterMember
        {
            get { return EffectiveAccess != SymbolAccess.None && ExportedTypesSignature.IsSuitableAsCallParameterMember; }
        }

        #endregion
    }

    internal sealed class ExportedTypeMember : AbstractExportedTypeMember
    {
        #region Properties

        /// <summary>
        /// Settable by other code; nothing in this file assigns it.
        /// </summary>
        internal ExportedStaticVariable RedirectToStaticVar { get; set; }

        #endregion

        #region Constructors

        internal ExportedTypeMember(AbstractExportedUserDefTypeSignature parent,
                                    IVariable4 variable, int index, SymbolAccess effectiveAccess,
                                    AbstractExportedUserDefTypeSignature originatingSignature)
            : base(parent, variable, index, effectiveAccess, originatingSignature)
        {
        }

        #endregion

        public override int IndexInComponentTable
        {
            // Plain members use their own index directly, with no offset from other member groups.
            get { return IndexInParent; }
        }

        public override void Visit(IExportedTypeMemberVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively(usedTypes);
        }

        internal override void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                                     HashSet<ExportedTypesSignature> checkedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively2(usedTypes, checkedTypes);
        }
    }

    internal sealed class ExportedParameterTypeMember : AbstractExportedTypeMember
    {
        #region Fields

        /// <summary>
        /// True only on copies made by Dereference; members built from a variable start as false.
        /// </summary>
        internal bool DeReferenced;

        #endregion

        #region Constructors

        internal ExportedParameterTypeMember(AbstractExportedUserDefTypeSignature parent, IVariable4 variable,
                                             int index, SymbolAccess effectiveAccess,
                                             AbstractExportedUserDefTypeSignature originatingSignature)
            : base(parent, variable, index, effectiveAccess, originatingSignature)
        {
            DeReferenced = false;
            // Parameters of reference or pointer type have their type signature added to the
            // model's PotentiallyIngorableDereferencedParameterTypes collection when they are
            // built.
            if (NeedsDereference)
            {
                Model.PotentiallyIngorableDereferencedParameterTypes.Add(ExportedTypesSignature);
            }
        }

        #endregion

        private ExportedParameterTypeMember(ExportedParameterTypeMember originalMember, ExportedTypesSignature dereferencedType)
            : base(originalMember, dereferencedType)
        {
            DeReferenced = true;
        }

        public override int IndexInComponentTable
        {
            get { return IndexInParent; }
        }

        internal bool NeedsDereference
        {
            get
            {
                return ExportedTypesSignature.TypeClass == TypeClass.Reference ||
                       ExportedTypesSignature.TypeClass == TypeClass.Pointer;
            }
        }

        internal ExportedParameterTypeMember Dereference()
        {
            // Callers must check NeedsDereference first; the cast below relies on reference and
            // pointer signatures being ExportedSignatureWithBaseType.
            Trace.Assert(NeedsDereference);
            var sig = (ExportedSignatureWithBaseType)ExportedTypesSignature;
            // Returns a new member and leaves this one unchanged; for a pointer to a pointer, the
            // result still needs dereferencing, so each call removes one level.
            return new ExportedParameterTypeMember(this, sig.BaseSignature);
        }

        public override void Visit(IExportedTypeMemberVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively(usedTypes);
        }

        internal override void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                                     HashSet<ExportedTypesSignature> checkedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively2(usedTypes, checkedTypes);
        }

        internal override int CompilerOffset
        {
            // Parameters report ClientOffset, so it must be assigned before CompilerOffset is read
            // for them.
            get { return ClientOffset; }
        }
    }

    internal sealed class ExportedVariablePropertyTypeMember : AbstractExportedTypeMember
    {
        #region Fields

        /// <summary>
        /// Counterpart variable found through GetShadowVariable; DataLocation and Address switch to
        /// it when the model's PropertyFixForSp10 is set.
        /// </summary>
        internal readonly IVariable4 ShadowVariable;

        #endregion

        #region Properties

        public override int IndexInComponentTable
        {
            get { return IndexInParent; }
        }

        #endregion

        #region Constructors

        internal ExportedVariablePropertyTypeMember(AbstractExportedUserDefTypeSignature parent,
                                                    IVariable4 variable, int index, SymbolAccess effectiveAccess,
                                                    AbstractExportedUserDefTypeSignature originatingSignature)
            : base(parent, variable, index, effectiveAccess, originatingSignature)
        {
            ShadowVariable = GetShadowVariable(parent.Signature, variable);
        }

        #endregion

        internal override IDataLocation DataLocation
        {
            get
            {
                // The base CompilerOffset reads this property, so the model flag also changes
                // which offset this member reports.
                return Model.PropertyFixForSp10
                     ? ShadowVariable.DataLocation
                     : base.DataLocation;
            }
        }

        internal override IDirectVariable Address
        {
            get
            {
                return Model.PropertyFixForSp10
                     ? ShadowVariable.Address
                     : base.Address;
            }
        }

        public override void Visit(IExportedTypeMemberVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively(usedTypes);
        }

        internal override void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                                     HashSet<ExportedTypesSignature> checkedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively2(usedTypes, checkedTypes);
        }
    }

    internal sealed class ExportedCallPropertyTypeMember : AbstractExportedTypeMember
    {
        #region Fields

        /// <summary>
        /// Set by either recursive check when the property's type is already in usedTypes.
        /// </summary>
        internal bool CreatesCycle;
        /// <summary>
        /// Accessor offsets stay 0 when the version gate is off, when no scope could be made, or
        /// when the accessor has no data location.
        /// </summary>
        internal int PropOffsetGet;
        internal int PropOffsetSet;

        #endregion

        #region Properties

        public override int IndexInComponentTable
        {
            // Call properties follow the parent's exported variables: with 3 exported variables,
            // the property at index 1 gets slot 4.
            get { return IndexInParent + Parent.ExportedVars.Count; }
        }

        #endregion

        #region Constructors

        internal ExportedCallPropertyTypeMember(AbstractExportedUserDefTypeSignature parent, IVariable4 variable,
                                                int index, SymbolAccess effectiveAccess,
                                                AbstractExportedUserDefTypeSignature inherited)
            : base(parent, variable, index, effectiveAccess, inherited)
        {
            // Accessor offsets are looked up only when CompilerVersions.GE_V35_14_0 holds.
            if (CompilerVersions.GE_V35_14_0)
            {
                IScope5 stat = null;
                // A scope is made only for readable or writable properties, and only when the
                // application has a compile context.
                if (effectiveAccess.HasFlag(SymbolAccess.Read) || effectiveAccess.HasFlag(SymbolAccess.Write))
                {
                    ICompileContext cct = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(Model.ApplicationMos.ObjectGuid);
                    if (cct != null)
                    {
                        stat = cct.CreateIScope(ContextSignature.Id) as IScope5;
                    }
                }
                if (stat != null && effectiveAccess.HasFlag(SymbolAccess.Read))
                {
                    // The getter is searched under "__get" plus the name, e.g. Name "Speed" gives
                    // "__getSpeed".
                    string get = "__get" + Name;
                    IVariable o = stat.FindSignatureLocal(get)[get];
                    if (o?.DataLocation != null)
                    {
                        PropOffsetGet = o.DataLocation.Offset;
                    }
                }
                // The setter offset is read only for writable properties, from the signature-local
                // scope found under "__set" plus the name.
                if (stat != null && effectiveAccess.HasFlag(SymbolAccess.Write))
                {
                    string set = "__set" + Name;
                    IVariable o = stat.FindSignatureLocal(set)[Name];
                    if (o?.DataLocation != null)
                    {
                        PropOffsetSet = o.DataLocation.Offset;
                    }
                }
            }
        }

        #endregion

        internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            // If the type is already in usedTypes, the error is reported and recursion stops,
            // which prevents endless descent through self-referencing property types.
            if (usedTypes.Contains(ExportedTypesSignature))
            {
                CreatesCycle = true;
                Model.AddMessage("Property creates cycle reference, skipped!", Variable, Severity.Error);
            }
            else
            {
                ExportedTypesSignature.CheckTypeRecursively(usedTypes);
            }
        }

        internal override void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                                     HashSet<ExportedTypesSignature> checkedTypes)
        {
            // Same cycle rule as the first check, applied before descending with checkedTypes.
            if (usedTypes.Contains(ExportedTypesSignature))
            {
                CreatesCycle = true;
                Model.AddMessage("Property creates cycle reference, skipped!", Variable, Severity.Error);
            }
            else
            {
                ExportedTypesSignature.CheckTypeRecursively2(usedTypes, checkedTypes);
            }
        }

        public override void Visit(IExportedTypeMemberVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Builds the qualified name: "__SYSTEM." when forced, otherwise the namespace derived from
        /// the library path (if any), then the type's OrgName, a dot, the optional prefix and Name;
        /// e.g. no library, "FB_Motor", prefix "__get", Name "Speed" gives "FB_Motor.__getSpeed".
        /// </summary>
        public string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix)
        {
            var sb = new StringBuilder();
            if (Parent.SystemNameSpaceForced)
            {
                sb.Append("__SYSTEM.");
            }
            else if (!String.IsNullOrEmpty(Parent.Signature.LibraryPath))
            {
                string[] ns = ((INamespaceDerivation)Model.NamespaceDerivation).GetNamespace(Parent.Signature.LibraryPath);
                Common.AppendNamespace(sb, ns);
            }

            sb.Append(Parent.Signature.OrgName);
            sb.Append('.');
            if (stGetSetPrefix != null)
            {
                sb.Append(stGetSetPrefix);
            }
            sb.Append(Name);

            return sb.ToString();
        }
    }

    internal sealed class ExportedExecutableTypeMember : AbstractExportedTypeMember
    {
        #region Constructors

        public ExportedExecutableTypeMember(ExportedUserDefTypeSignature parent,
            ExportedExecutableSignature callSig, int index, string name, AbstractExportedUserDefTypeSignature originatingSignature)
            : base(parent, callSig, index, SymbolAccess.Execute, name, originatingSignature)
        {
        }

        #endregion

        public override int IndexInComponentTable
        {
            // Executables follow variables and properties: with 3 variables and 2 properties, the
            // executable at index 0 gets slot 5.
            get { return IndexInParent + Parent.ExportedVars.Count + Parent.ExportedProps.Count; }
        }

        public override void Visit(IExportedTypeMemberVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Executables have no data type to descend into, so both recursive checks do nothing.
        /// </summary>
        internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
        }

        internal override void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                                     HashSet<ExportedTypesSignature> checkedTypes)
        {
        }
    }

    #endregion
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// An exported type: its kind, its sizes as the compiler lays it out (native) and as the
    /// client sees it (output), its rank in the type list and the types it refers to.
    /// </summary>
    internal abstract class ExportedTypesSignature
        : AbstractExportSignature<AbstractExportedTypeMember, ExportedCallPropertyTypeMember, ExportedExecutableTypeMember, ExportedTypesSignature>
    {
        private int _sortOrderRank = -1;

        internal ExportedTypesSignature(SymbolConfigDataModel model, string name, CommentAndAttributeInfo commentsAndAttributes)
            : base(model, name, commentsAndAttributes)
        {
        }

        internal abstract TypeClass TypeClass { get; }

        internal abstract int NativeSize { get; }

        internal int OutputDataSize { get; set; }
        internal byte OutputAlignment { get; set; }
        internal byte OutputSwapSize { get; set; }

        internal abstract void Visit(IExportedTypeSignatureVisitor visitor);

        /// <summary>
        /// Makes the types this type refers to present in the model; called once, after the
        /// type is registered, so that a type reaching itself finds its own entry.
        /// </summary>
        internal virtual void EnsureMembersAndSubTypes()
        {
        }

        /// <summary>
        /// The IEC name of the type as clients write it; the prefix, where given, goes before
        /// its last name part.
        /// </summary>
        internal virtual string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return InsertPrefix(Name, stPrefix);
        }

        protected static string InsertPrefix(string stQualified, string stPrefix)
        {
            if (string.IsNullOrEmpty(stPrefix))
                return stQualified;
            int pos = stQualified.LastIndexOf('.');
            return stQualified.Substring(0, pos + 1) + stPrefix + stQualified.Substring(pos + 1);
        }

        /// <summary>
        /// The type an alias stands for; the type itself for all others.
        /// </summary>
        internal virtual ExportedTypesSignature EffectiveType
        {
            get { return this; }
        }

        /// <summary>
        /// Whether a callable may take a parameter of this type through the variable access.
        /// </summary>
        internal virtual bool IsSuitableAsCallParameter
        {
            get { return true; }
        }

        /// <summary>
        /// Whether a structured parameter may hold a member of this type.
        /// </summary>
        internal virtual bool IsSuitableAsCallParameterMember
        {
            get { return IsSuitableAsCallParameter; }
        }

        /// <summary>
        /// The types whose layout this type's layout depends on.
        /// </summary>
        internal virtual IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return ExportedMembers.Select(m => m.ExportedTypesSignature); }
        }

        #region sort order

        /// <summary>
        /// 0 for a type that depends on no other, else one more than its highest dependency; a
        /// dependency already on the path counts 0.
        /// </summary>
        internal int CalculateSortOrderRank(HashSet<ExportedTypesSignature> calculatedTypes)
        {
            if (_sortOrderRank >= 0)
                return _sortOrderRank;
            if (!calculatedTypes.Add(this))
                return 0;
            int rank = 0;
            foreach (var dependency in LayoutDependencies)
            {
                if (dependency != null && !ReferenceEquals(dependency, this))
                    rank = Math.Max(rank, dependency.CalculateSortOrderRank(calculatedTypes) + 1);
            }
            _sortOrderRank = rank;
            return rank;
        }

        internal int SortOrderRank
        {
            get { return _sortOrderRank; }
        }

        /// <summary>
        /// By rank, then by instance name (unique in the model), so the order does not depend on
        /// the order the types were found in.
        /// </summary>
        internal static int CompareBySortOrderRank(ExportedTypesSignature x, ExportedTypesSignature y)
        {
            int diff = x._sortOrderRank.CompareTo(y._sortOrderRank);
            if (diff == 0)
                diff = StringComparer.Ordinal.Compare(x.InstanceBaseName, y.InstanceBaseName);
            return diff;
        }

        #endregion

        #region cycles

        /// <summary>
        /// Walks the types reachable from this one; the path is in usedTypes, so references and
        /// properties can see whether they lead back.
        /// </summary>
        internal virtual void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            if (!usedTypes.Add(this))
                return;
            foreach (var member in ExportedMembers)
                member.CheckTypeRecursively(usedTypes);
            CheckOtherTypesRecursively(usedTypes, null);
            usedTypes.Remove(this);
        }

        /// <summary>
        /// As CheckTypeRecursively, but each type is walked only once (checkedTypes).
        /// </summary>
        internal virtual void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
            if (checkedTypes.Contains(this) || !usedTypes.Add(this))
                return;
            foreach (var member in ExportedMembers)
                member.CheckTypeRecursively2(usedTypes, checkedTypes);
            CheckOtherTypesRecursively(usedTypes, checkedTypes);
            usedTypes.Remove(this);
            checkedTypes.Add(this);
        }

        /// <summary>
        /// The types other than the members' types (a base type) that the walk goes on to.
        /// </summary>
        protected virtual void CheckOtherTypesRecursively(HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
        }

        protected static void CheckRecursively(ExportedTypesSignature type, HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
            if (type == null)
                return;
            if (checkedTypes == null)
                type.CheckTypeRecursively(usedTypes);
            else
                type.CheckTypeRecursively2(usedTypes, checkedTypes);
        }

        #endregion

        /// <summary>
        /// The name qualified by the namespace of the signature's library ("Lib.T"), or by the
        /// system namespace.
        /// </summary>
        protected string GetQualifiedSignatureName(ISignature signature)
        {
            var sb = new StringBuilder();
            if (string.Equals(signature.LibraryPath, AbstractTopLevelSignature.SYSTEM_NAMESPACE, StringComparison.OrdinalIgnoreCase))
                sb.Append(AbstractTopLevelSignature.SYSTEM_NAMESPACE).Append('.');
            else if (!string.IsNullOrEmpty(signature.LibraryPath))
                Common.AppendNamespace(sb, ((INamespaceDerivation)Model.NamespaceDerivation).GetNamespace(signature.LibraryPath));
            sb.Append(signature.OrgName);
            return sb.ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A type the compiler describes by a type object (elementary, pointer, array, enum ...).
    /// </summary>
    internal abstract class ExportedCompiledTypeSignature : ExportedTypesSignature
    {
        internal readonly IType CompilerType;
        internal readonly ISignature ContextSignature;

        internal ExportedCompiledTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, string name,
                                               CommentAndAttributeInfo commentsAndAttributes = null)
            : base(model, name, commentsAndAttributes)
        {
            CompilerType = compilerType;
            ContextSignature = contextSignature;
        }

        internal override TypeClass TypeClass
        {
            get { return CompilerType.Class; }
        }

        internal override int NativeSize
        {
            get { return Model.GetSize(CompilerType, ContextSignature); }
        }
    }

    /// <summary>
    /// An elementary type (BOOL, INT, STRING(80) ...).
    /// </summary>
    internal sealed class ExportedSimpleSignature : ExportedCompiledTypeSignature
    {
        internal ExportedSimpleSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature, compilerType.ToString())
        {
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// An interface or an interface union: exported as a plain value of its native size.
    /// </summary>
    internal sealed class ExportedInterfaceUnionSignature : ExportedCompiledTypeSignature
    {
        internal ExportedInterfaceUnionSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature, compilerType.ToString())
        {
        }

        internal override bool IsSuitableAsCallParameter
        {
            get { return false; }
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A subrange of an integer type with its evaluated borders.
    /// </summary>
    internal sealed class ExportedSubrangeSignature : ExportedCompiledTypeSignature
    {
        internal ExportedTypesSignature BaseSignature { get; private set; }
        internal ILiteralValue LowerBorder;
        internal ILiteralValue UpperBorder;

        internal ExportedSubrangeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature, compilerType.ToString())
        {
        }

        internal override void EnsureMembersAndSubTypes()
        {
            BaseSignature = Model.EnsureTypesPresent(Model.GetBaseType(CompilerType), ContextSignature);
            Model.GetSubrangeBorders((ISubrangeType)CompilerType, ContextSignature, out LowerBorder, out UpperBorder);
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return new[] { BaseSignature }; }
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// An enumeration: its base type, its members and their values.
    /// </summary>
    internal sealed class ExportedEnumSignature : ExportedCompiledTypeSignature
    {
        internal readonly ISignature Signature;
        internal IType BaseType { get; private set; }
        internal ExportedTypesSignature BaseSignature { get; private set; }
        internal IVariable[] EnumMembers { get; private set; }
        internal ILiteralValue[] InitialValues { get; private set; }
        internal CommentAndAttributeInfo[] MemberCommentsAndAttributes { get; private set; }

        internal ExportedEnumSignature(SymbolConfigDataModel model, IType compilerType, ISignature signature, ISignature contextSignature)
            : base(model, compilerType, contextSignature, signature.OrgName, CommentAndAttributeInfo.CreateForSignatureIf(model, signature, true))
        {
            Signature = signature;
        }

        internal override void EnsureMembersAndSubTypes()
        {
            BaseType = Model.GetBaseTypeForEnumType(CompilerType, Signature);
            BaseSignature = Model.EnsureTypesPresent(BaseType, ContextSignature);
            EnumMembers = Signature.All ?? new IVariable[0];
            Func<IVariable, ILiteralValue> getInitialValue = Model.CreateEnumInitialValueGetter(Signature);
            InitialValues = EnumMembers.Select(member => member.Initial == null ? null : getInitialValue(member)).ToArray();
            if (Model.NeedTypeNodeCommentsOrAttributes)
            {
                MemberCommentsAndAttributes = EnumMembers.Select(member => CommentAndAttributeInfo.CreateForTypeTreeIf(Model, (IVariable4)member)).ToArray();
            }
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return InsertPrefix(GetQualifiedSignatureName(Signature), stPrefix);
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return new[] { BaseSignature }; }
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A type made of one other type: pointers, references, aliases, properties, arrays.
    /// </summary>
    internal abstract class ExportedSignatureWithBaseType : ExportedCompiledTypeSignature
    {
        internal ExportedTypesSignature BaseSignature { get; set; }

        internal ExportedSignatureWithBaseType(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, string name,
                                               CommentAndAttributeInfo commentsAndAttributes = null)
            : base(model, compilerType, contextSignature, name, commentsAndAttributes)
        {
        }

        internal override void EnsureMembersAndSubTypes()
        {
            BaseSignature = Model.EnsureTypesPresent(Model.GetBaseType(CompilerType), ContextSignature);
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return new[] { BaseSignature }; }
        }

        protected override void CheckOtherTypesRecursively(HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
            CheckRecursively(BaseSignature, usedTypes, checkedTypes);
        }
    }

    /// <summary>
    /// A pointer: a plain address to the client, so it neither depends on nor leads to the
    /// layout of what it points to.
    /// </summary>
    internal sealed class ExportedPointerSignature : ExportedSignatureWithBaseType
    {
        internal ExportedPointerSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature, compilerType.ToString())
        {
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return Enumerable.Empty<ExportedTypesSignature>(); }
        }

        protected override void CheckOtherTypesRecursively(HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return "POINTER TO " + BaseSignature.GetFullQualifiedInstanceIdentifier(stPrefix);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A reference: the client sees the referenced value, unless the reference leads back to a
    /// type it is part of (CreatesCycle), then it is a plain address.
    /// </summary>
    internal sealed class ExportedReferenceSignature : ExportedSignatureWithBaseType
    {
        internal bool CreatesCycle;

        internal ExportedReferenceSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature, compilerType.ToString())
        {
        }

        /// <summary>
        /// 1 for a reference to a value, one more for each reference or property it leads on to.
        /// </summary>
        internal int MaxPropertyReferenceNestingDepth
        {
            get { return ExportedPropertySignature.NestingDepth(this, BaseSignature); }
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return CreatesCycle ? Enumerable.Empty<ExportedTypesSignature>() : new[] { BaseSignature }; }
        }

        protected override void CheckOtherTypesRecursively(HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
            if (usedTypes.Contains(BaseSignature))
                CreatesCycle = true;
            else
                CheckRecursively(BaseSignature, usedTypes, checkedTypes);
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return "REFERENCE TO " + BaseSignature.GetFullQualifiedInstanceIdentifier(stPrefix);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// An alias type (TYPE A : INT; END_TYPE), laid out as the type it stands for.
    /// </summary>
    internal sealed class ExportedAliasTypeSignature : ExportedSignatureWithBaseType
    {
        internal readonly ISignature Signature;

        internal ExportedAliasTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature signature, ISignature contextSignature)
            : base(model, compilerType, contextSignature, signature.OrgName, CommentAndAttributeInfo.CreateForSignatureIf(model, signature, true))
        {
            Signature = signature;
        }

        internal override void EnsureMembersAndSubTypes()
        {
            BaseSignature = Model.EnsureTypesPresent(Model.GetBaseTypeForAliasType(CompilerType, Signature), ContextSignature);
        }

        internal override ExportedTypesSignature EffectiveType
        {
            get { return BaseSignature == null ? this : BaseSignature.EffectiveType; }
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return InsertPrefix(GetQualifiedSignatureName(Signature), stPrefix);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// The value of a property that is called (monitoring 'call'): the client reads and writes
    /// it through the property's accessors; its layout is that of the property's type.
    /// </summary>
    internal sealed class ExportedPropertySignature : ExportedSignatureWithBaseType
    {
        internal readonly IVariable PropertyVariable;
        internal bool CreatesCycle;

        internal ExportedPropertySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, IVariable variable)
            : base(model, compilerType, contextSignature, "PROPERTY " + compilerType)
        {
            PropertyVariable = variable;
        }

        /// <summary>
        /// The property's value is its type as a plain type.
        /// </summary>
        internal override void EnsureMembersAndSubTypes()
        {
            BaseSignature = Model.EnsureTypesPresent(CompilerType, ContextSignature);
        }

        internal override bool IsSuitableAsCallParameter
        {
            get { return false; }
        }

        internal int MaxPropertyReferenceNestingDepth
        {
            get { return NestingDepth(this, BaseSignature); }
        }

        /// <summary>
        /// 1, plus the depth of a reference or property the base leads on to.
        /// </summary>
        internal static int NestingDepth(ExportedTypesSignature start, ExportedTypesSignature baseSignature)
        {
            int depth = 1;
            var visited = new HashSet<ExportedTypesSignature> { start };
            for (var current = baseSignature; current != null && visited.Add(current);)
            {
                var reference = current as ExportedReferenceSignature;
                var property = current as ExportedPropertySignature;
                if (reference != null && !reference.CreatesCycle)
                    current = reference.BaseSignature;
                else if (property != null && !property.CreatesCycle)
                    current = property.BaseSignature;
                else
                    break;
                depth++;
            }
            return depth;
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get { return CreatesCycle ? Enumerable.Empty<ExportedTypesSignature>() : new[] { BaseSignature }; }
        }

        protected override void CheckOtherTypesRecursively(HashSet<ExportedTypesSignature> usedTypes, HashSet<ExportedTypesSignature> checkedTypes)
        {
            if (usedTypes.Contains(BaseSignature))
                CreatesCycle = true;
            else
                CheckRecursively(BaseSignature, usedTypes, checkedTypes);
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return BaseSignature.GetFullQualifiedInstanceIdentifier(stPrefix);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// An array: its dimensions with their borders and its element type.
    /// </summary>
    internal abstract class ExportedAbstractArraySignature : ExportedSignatureWithBaseType
    {
        internal int[] LowerBounds { get; private set; }
        internal int[] UpperBounds { get; private set; }

        internal ExportedAbstractArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature, model.CreateArrayName(compilerType, contextSignature))
        {
        }

        internal override void EnsureMembersAndSubTypes()
        {
            base.EnsureMembersAndSubTypes();
            IArrayDimension[] dimensions = ((IArrayType)CompilerType).Dimensions;
            if (dimensions.Length > Model.MaximumArrayDimensions)
            {
                Model.AddMessage(string.Format(CultureInfo.InvariantCulture, "Array '{0}' has more than {1} dimensions.", Name, Model.MaximumArrayDimensions),
                    ContextSignature, Core.Messages.Severity.Error);
            }
            var lower = new int[dimensions.Length];
            var upper = new int[dimensions.Length];
            for (int i = 0; i < dimensions.Length; i++)
            {
                Model.GetArrayBorders(dimensions[i], ContextSignature, out lower[i], out upper[i]);
            }
            SetBounds(lower, upper);
        }

        protected virtual void SetBounds(int[] lower, int[] upper)
        {
            LowerBounds = lower;
            UpperBounds = upper;
        }

        /// <summary>
        /// The number of elements of all dimensions; 0 where a dimension is empty.
        /// </summary>
        internal int TotalCount
        {
            get
            {
                int count = 1;
                for (int i = 0; i < UpperBounds.Length; i++)
                {
                    long extent = (long)UpperBounds[i] - LowerBounds[i] + 1;
                    if (extent <= 0)
                        return 0;
                    count = checked((int)(count * extent));
                }
                return count;
            }
        }
    }

    internal sealed class ExportedArraySignature : ExportedAbstractArraySignature
    {
        internal ExportedArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature)
        {
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A direct I/O area read element by element at any byte offset: an element starts at each
    /// byte, so the indexes run over the bytes of the area less one element.
    /// </summary>
    internal sealed class ExportedByteAddressedIOArraySignature : ExportedAbstractArraySignature
    {
        internal ExportedByteAddressedIOArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
            : base(model, compilerType, contextSignature)
        {
        }

        protected override void SetBounds(int[] lower, int[] upper)
        {
            int elementSize = Math.Max(1, BaseSignature.NativeSize);
            var byteUpper = new int[upper.Length];
            for (int i = 0; i < upper.Length; i++)
            {
                byteUpper[i] = lower[i] + (upper[i] - lower[i] + 1) * elementSize - elementSize;
            }
            base.SetBounds(lower, byteUpper);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// The bit of a bit field member (BIT in a structure) at its offset in the byte.
    /// </summary>
    internal sealed class ExportedBitFieldSignature : ExportedTypesSignature
    {
        internal readonly IType CompilerType;
        internal readonly byte BitOffset;

        internal ExportedBitFieldSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, byte bitOffset)
            : base(model, "BIT" + bitOffset.ToString(CultureInfo.InvariantCulture), null)
        {
            CompilerType = compilerType;
            BitOffset = bitOffset;
        }

        internal override TypeClass TypeClass
        {
            get { return TypeClass.Bit; }
        }

        internal override int NativeSize
        {
            get { return 1; }
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return InsertPrefix("BIT", stPrefix);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A structured type of a signature (structure, union, function block, or the parameters of
    /// a callable): its exported members and its base type.
    /// </summary>
    internal abstract class AbstractExportedUserDefTypeSignature : ExportedTypesSignature
    {
        internal readonly ISignature6 Signature;
        internal AbstractExportedUserDefTypeSignature BaseSignature { get; private set; }

        internal AbstractExportedUserDefTypeSignature(SymbolConfigDataModel model, ISignature6 signature, string name, CommentAndAttributeInfo commentsAndAttributes)
            : base(model, name, commentsAndAttributes)
        {
            Signature = signature;
        }

        internal override TypeClass TypeClass
        {
            get { return TypeClass.Userdef; }
        }

        internal override int NativeSize
        {
            get { return Signature.Size; }
        }

        internal bool SystemNameSpaceForced
        {
            get { return string.Equals(Signature.LibraryPath, AbstractTopLevelSignature.SYSTEM_NAMESPACE, StringComparison.OrdinalIgnoreCase); }
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            return InsertPrefix(GetQualifiedSignatureName(Signature), stPrefix);
        }

        internal override IEnumerable<ExportedTypesSignature> LayoutDependencies
        {
            get
            {
                IEnumerable<ExportedTypesSignature> members = base.LayoutDependencies;
                return BaseSignature == null ? members : members.Concat(new[] { BaseSignature });
            }
        }

        internal override bool IsSuitableAsCallParameter
        {
            get { return IsSuitableAsCallParameterMember; }
        }

        private bool _bCheckingSuitability;

        /// <summary>
        /// A structure is passed when all its members can be (a structure holding itself through
        /// a pointer counts as passable).
        /// </summary>
        internal override bool IsSuitableAsCallParameterMember
        {
            get
            {
                if (_bCheckingSuitability)
                    return true;
                _bCheckingSuitability = true;
                try
                {
                    return ExportedProps.Count == 0 && ExportedVars.All(m => m.IsSuitableAsCallParameterMember);
                }
                finally
                {
                    _bCheckingSuitability = false;
                }
            }
        }

        /// <summary>
        /// The members in the order of their lower case names (ordinal).
        /// </summary>
        internal IEnumerable<AbstractExportedTypeMember> AlphabeticallySortedTypeMembers
        {
            get { return ExportedMembers.OrderBy(m => m.LowerCaseName, StringComparer.Ordinal); }
        }

        internal bool MembersAreAlphabeticallySortedByChance
        {
            get { return ExportedMembers.SequenceEqual(AlphabeticallySortedTypeMembers); }
        }

        internal override void EnsureMembersAndSubTypes()
        {
            ISignature6 baseSignature = Model.GetBaseSignature(Signature);
            if (baseSignature != null)
                BaseSignature = Model.EnsureTypesPresent(baseSignature);

            var variables = new LList<KeyValuePair<IVariable3, ISignature>>();
            SymbolConfigObject.GetAllVariables(variables, Signature, Model.GetBaseSignature);
            foreach (var entry in variables)
            {
                var variable = (IVariable4)entry.Key;
                SymbolAccess access;
                if (!SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess(Model.GetSignature, Model.GetBaseSignature, Signature, variable,
                        Model.ConfiguredTypes, Model, out access, Model.SimulationModeInputsAreWriteable, Model.IncludeExecutables))
                    continue;
                AbstractExportedUserDefTypeSignature originating = entry.Value == Signature || !(entry.Value is ISignature6)
                    ? this : Model.EnsureTypesPresent((ISignature6)entry.Value);
                AddMember(variable, access, originating);
            }
        }

        protected void AddMember(IVariable4 variable, SymbolAccess access, AbstractExportedUserDefTypeSignature originating)
        {
            if (SymbolConfigObject.IsValidCallProperty(variable))
            {
                ExportedProps.Add(new ExportedCallPropertyTypeMember(this, variable, ExportedProps.Count, access, originating));
            }
            else if (SymbolConfigObject.CheckPropertyMonitoringType(variable) == SymbolConfigObject.PropertyMonitoringKind.VariableMonitored)
            {
                ExportedVars.Add(new ExportedVariablePropertyTypeMember(this, variable, ExportedVars.Count, access, originating));
            }
            else
            {
                var member = new ExportedTypeMember(this, variable, ExportedVars.Count, access, originating);
                ExportedVars.Add(member);
                if (variable.HasFlag(VarFlag.Static))
                    Model.AddStaticVariable(this, member, variable, access);
            }
        }
    }

    /// <summary>
    /// A structure or function block (or a transient union).
    /// </summary>
    internal sealed class ExportedUserDefTypeSignature : AbstractExportedUserDefTypeSignature
    {
        internal const string BODY_NAME = "__Main";

        private readonly LList<ExportedExecutableTypeMember> _exportedExecutables = new LList<ExportedExecutableTypeMember>();

        internal ExportedUserDefTypeSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature, signature.OrgName, CommentAndAttributeInfo.CreateForSignatureIf(model, signature, true))
        {
        }

        internal override IList<ExportedExecutableTypeMember> ExportedExecutables
        {
            get { return _exportedExecutables; }
        }

        /// <summary>
        /// A function block also exports its body and its callable methods, where executables are
        /// exported and the type's configuration names them (or unconfigured ones are included).
        /// </summary>
        internal override void EnsureMembersAndSubTypes()
        {
            base.EnsureMembersAndSubTypes();
            if (!Model.IncludeExecutables || Signature.POUType != Operator.FunctionBlock)
                return;
            Func<string, bool> isConfigured = Model.ConfiguredTypes.GetMemberMatcher(Signature, "()");
            if (isConfigured == null && !Model.IncludeUnconfiguredExecutables)
                return;
            Func<string, bool> include = name => Model.IncludeUnconfiguredExecutables || isConfigured(name);
            if (include(BODY_NAME))
                AddExecutable(Signature, BODY_NAME);
            foreach (ISignature6 method in (Signature.SubSignatures ?? ExportElement.NO_SIGNATURES).Where(Model.IsCallableMethod).Cast<ISignature6>())
            {
                if (include(method.Name))
                    AddExecutable(method, method.OrgName);
            }
        }

        private void AddExecutable(ISignature6 callable, string stName)
        {
            ExportedExecutableSignature callSig = ExportedExecutableSignature.EnsurePresent(Model, callable, this);
            _exportedExecutables.Add(new ExportedExecutableTypeMember(this, callSig, _exportedExecutables.Count, stName, this));
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A union; the client reaches its members through the union's element.
    /// </summary>
    internal sealed class ExportedUnionTypeSignature : AbstractExportedUserDefTypeSignature
    {
        internal ExportedUnionTypeSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature, signature.OrgName, CommentAndAttributeInfo.CreateForSignatureIf(model, signature, true))
        {
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A callable (a program's or function block's body, a method, a function): its parameters
    /// are its members, laid out as the call's argument buffer.
    /// </summary>
    internal sealed class ExportedExecutableSignature : AbstractExportedUserDefTypeSignature
    {
        /// <summary>
        /// The exported program or type the callable belongs to.
        /// </summary>
        internal readonly ExportElement ContainingSignature;

        internal int ExecutableIndex { get; private set; }

        internal ExportedParameterSet ParameterSet { get; private set; }

        private ExportedExecutableSignature(SymbolConfigDataModel model, ISignature6 signature, ExportElement containingSignature)
            : base(model, signature, signature.OrgName, CommentAndAttributeInfo.CreateForSignatureIf(model, signature, true))
        {
            ContainingSignature = containingSignature;
        }

        /// <summary>
        /// The callable of the signature, created and registered on first use.
        /// </summary>
        internal static ExportedExecutableSignature EnsurePresent(SymbolConfigDataModel model, ISignature6 signature, ExportElement containingSignature)
        {
            ExportedExecutableSignature callable;
            if (model.ExportedExecutableTypes.TryGetValue(signature, out callable))
                return callable;
            callable = new ExportedExecutableSignature(model, signature, containingSignature);
            model.AddExportedExecutableSignature(callable);
            callable.EnsureMembersAndSubTypes();
            return callable;
        }

        internal void SetCallableIndex(int index)
        {
            ExecutableIndex = index;
        }

        /// <summary>
        /// The parameters: inputs, outputs, in-outs and a function's result; a pointer or
        /// reference parameter is passed as the value it leads to.
        /// </summary>
        internal override void EnsureMembersAndSubTypes()
        {
            foreach (IVariable4 variable in (Signature.All ?? new IVariable[0]).Cast<IVariable4>())
            {
                bool isResult = Signature.POUType == Operator.Function && string.Equals(variable.Name, Signature.Name, StringComparison.OrdinalIgnoreCase);
                if (!isResult && !variable.HasFlag(VarFlag.Input) && !variable.HasFlag(VarFlag.Output) && !variable.HasFlag(VarFlag.Ref))
                    continue;
                var parameter = new ExportedParameterTypeMember(this, variable, ExportedVars.Count, SymbolAccess.ReadWrite, this);
                ExportedVars.Add(parameter.NeedsDereference ? parameter.Dereference() : parameter);
            }
            ParameterSet = new ExportedParameterSet(ExportedVars.Cast<ExportedParameterTypeMember>());
        }

        internal bool ParameterSetAllowsCallViaIecVarAccess
        {
            get { return ParameterSet.All(p => p.IsSuitableAsCallParameter); }
        }

        internal override bool IsSuitableAsCallParameter
        {
            get { return false; }
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stPrefix = null)
        {
            var containingType = ContainingSignature as ExportedTypesSignature;
            if (containingType != null && Signature.POUType == Operator.Method)
                return containingType.GetFullQualifiedInstanceIdentifier(null) + "." + InsertPrefix(Signature.OrgName, stPrefix);
            return base.GetFullQualifiedInstanceIdentifier(stPrefix);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// The parameters of a callable in their order; two callables with equal parameters (name,
    /// type and direction) share one parameter structure.
    /// </summary>
    internal sealed class ExportedParameterSet : IEnumerable<ExportedParameterTypeMember>, IEquatable<ExportedParameterSet>
    {
        private readonly ExportedParameterTypeMember[] _parameters;

        internal ExportedParameterSet(IEnumerable<ExportedParameterTypeMember> parameters)
        {
            _parameters = parameters.ToArray();
        }

        internal int Count
        {
            get { return _parameters.Length; }
        }

        internal ExportedParameterTypeMember LastParameter
        {
            get { return _parameters.Length == 0 ? null : _parameters[_parameters.Length - 1]; }
        }

        private static string KeyOf(ExportedParameterTypeMember parameter)
        {
            return parameter.LowerCaseName + ":" + parameter.ExportedTypesSignature.InstanceBaseName + ":"
                + (parameter.Variable.HasFlag(VarFlag.Output) ? "out" : "in");
        }

        public bool Equals(ExportedParameterSet other)
        {
            return other != null && _parameters.Select(KeyOf).SequenceEqual(other._parameters.Select(KeyOf));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ExportedParameterSet);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (var parameter in _parameters)
                hash = unchecked(hash * 31 + StringComparer.Ordinal.GetHashCode(KeyOf(parameter)));
            return hash;
        }

        public IEnumerator<ExportedParameterTypeMember> GetEnumerator()
        {
            return ((IEnumerable<ExportedParameterTypeMember>)_parameters).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Holds the values needed to create one init value node: index, expression text, initial and
 * default value expressions, type, struct-member flag, enum identifier strings, comment,
 * namespace, inherited namespace and, in one form, a dynamic array dimension count. Both internal
 * constructors pass their values to one private constructor. Which internal constructor is called
 * decides AreChildNodesAllowed.
 */
namespace PELTELOR.ElreVia.AutoDeclare
{
    internal class InitValueNodeCreateParameters
    {
        /// <summary>
        /// Full form: child nodes are allowed, and DynamicArrayDimensionCount stays null.
        /// </summary>
        internal InitValueNodeCreateParameters(int nIndex, string stExpression, ElreVia.Core.LanguageModel.IExpression initValue, ElreVia.Core.LanguageModel.IExpression defaultInitValue, ElreVia.Core.LanguageModel.IType type, bool bStructMember, string[] iiisEnums, string stComment, string stNamespace, string stInheritedNamespace) : this(nIndex, stExpression, initValue, defaultInitValue, type, bStructMember, iiisEnums, stComment, stNamespace, true, stInheritedNamespace) { }

        /// <summary>
        /// Private, so AreChildNodesAllowed can only be set through the two internal constructors
        /// above and below.
        /// </summary>
        private InitValueNodeCreateParameters(int nIndex, string stExpression, ElreVia.Core.LanguageModel.IExpression initValue, ElreVia.Core.LanguageModel.IExpression defaultInitValue, ElreVia.Core.LanguageModel.IType type, bool bStructMember, string[] iiisEnums, string stComment, string stNamespace, bool bChildNodesAllowed, string stInheritedNamespace)
        {
            Index = nIndex;
            Expression = stExpression;
            InitValue = initValue;
            DefaultInitValue = defaultInitValue;
            Type = type;
            IsStructMember = bStructMember;
            EnumIdentifierInfos = iiisEnums;
            Comment = stComment;
            Namespace = stNamespace;
            AreChildNodesAllowed = bChildNodesAllowed;
            InheritedNamespace = stInheritedNamespace;
        }

        /// <summary>
        /// Form without values: InitValue, DefaultInitValue and InheritedNamespace are null, and
        /// child nodes are not allowed. Only this form sets DynamicArrayDimensionCount, which may
        /// itself be null.
        /// </summary>
        internal InitValueNodeCreateParameters(int nIndex, string stExpression, ElreVia.Core.LanguageModel.IType type, bool bStructMember, string[] iiisEnums, string stComment, string stNamespace, int? iDynamicArrayDimensionCount) : this(nIndex, stExpression, null, null, type, bStructMember, iiisEnums, stComment, stNamespace, false, null)
        {
            DynamicArrayDimensionCount = iDynamicArrayDimensionCount;
        }

        /// <summary>
        /// Every property has a private setter that is assigned only in the constructor, so an
        /// instance keeps its values once it has been created.
        /// </summary>
        internal int Index
        {
            get;
            private set;
        }

        internal string Expression
        {
            get;
            private set;
        }

        internal ElreVia.Core.LanguageModel.IExpression InitValue
        {
            get;
            private set;
        }

        internal ElreVia.Core.LanguageModel.IExpression DefaultInitValue
        {
            get;
            private set;
        }

        internal ElreVia.Core.LanguageModel.IType Type
        {
            get;
            private set;
        }

        internal bool IsStructMember
        {
            get;
            private set;
        }

        internal string[] EnumIdentifierInfos
        {
            get;
            private set;
        }

        internal string Comment
        {
            get;
            private set;
        }

        internal string Namespace
        {
            get;
            private set;
        }

        internal bool AreChildNodesAllowed
        {
            get;
            private set;
        }

        internal int? DynamicArrayDimensionCount
        {
            get;
            private set;
        }

        internal string InheritedNamespace
        {
            get;
            private set;
        }
    }
}

/*
 * Models top-level exported variables for the namespace tree: plain, static, call-property,
 * variable-property and executable variants. The base constructor resolves any namespace override,
 * either for the variable or for the call signature, and then works out the effective namespace
 * from that override, the parent's override, or the parent's default namespace plus the parent's
 * name. It also precomputes a direct-address string. Each subclass adds its own namespace node
 * flag and visitor dispatch. RegisterVariableNode links an instance to its tree node once, and the
 * executable variant also marks that node's parent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    #region Internal classes

    internal abstract class AbstractExportedVariable
        : AbstractExportMember<AbstractExportedVariable, ExportedCallPropertyVariable,
                               ExportedExecutableVariable, AbstractTopLevelSignature>
    {
        #region Fields

        /// <summary>
        /// Null means no override; "" becomes EMPTY_NODE_NAMESPACE; any other text is split into
        /// its dot-separated components.
        /// </summary>
        internal readonly string[] ModifiedNameSpace;
        internal readonly string[] EffectiveNameSpace;
        /// <summary>
        /// True when either this variable's own override or the parent's override decided the
        /// effective namespace.
        /// </summary>
        internal readonly bool HasModifiedNameSpace;
        /// <summary>
        /// Null when there is no variable or no direct address, and otherwise a string such as
        /// "%IX0.1".
        /// </summary>
        internal readonly string DirectAddress;
        #endregion

        public abstract void Visit(IExportedTopLevelVariableVisitor visitor);

        #region Properties

        /// <summary>
        /// Assigned once by RegisterVariableNode.
        /// </summary>
        internal NameSpaceLeafNode NameSpaceNode { get; private set; }
        internal NamespaceNodeFlags NamespaceNodeFlags { get; set; }

        #endregion

        #region Constructor

        internal AbstractExportedVariable(AbstractTopLevelSignature parent, IVariable4 variable, int index,
                                          SymbolAccess effectiveAccess,
                                          bool byteAddressed = false,
                                          bool bHidden = false)
            : base(parent, variable, parent.Signature, index, effectiveAccess,
                   CommentAndAttributeInfo.CreateForNamespaceTreeIf(parent.Model, variable, false), byteAddressed)
        {
            if (bHidden)
            {
                // The hidden bit is set before the subclass constructors add their own flags, so
                // both bits end up combined.
                NamespaceNodeFlags |= NamespaceNodeFlags.NodeFlagHidden;
            }

            string ns = ExportElement.GetNamespaceForVariable(Model, variable);
            // The empty string and null mean different things here: "" asks for an explicitly
            // empty node namespace, while null means there is no override.
            if (ns == "")
            {
                ModifiedNameSpace = AbstractTopLevelSignature.EMPTY_NODE_NAMESPACE;
            }
            else if (ns != null)
            {
                // e.g. "A.B" becomes ["A", "B"], and those components are checked against the
                // parent signature.
                ModifiedNameSpace = ns.Split('.');
                VerifyNameSpaceComponents(ModifiedNameSpace, parent.Signature, variable);
            }

            // Must run after ModifiedNameSpace is assigned, because it reads that field.
            EffectiveNameSpace = CalculateEffectiveNameSpace(out HasModifiedNameSpace);
            DirectAddress = CalculateDirectAddress();
        }

        public AbstractExportedVariable(TopLevelSignature parent, ExportedExecutableSignature callSig,
                                        int index, SymbolAccess effectiveAccess, string name)
            : base(parent, callSig, index, effectiveAccess, name)
        {
            // For executables, the override comes from the call signature instead of a variable.
            string ns = ExportElement.GetNamespaceForSignature(Model, callSig.Signature);
            if (ns == "")
            {
                ModifiedNameSpace = AbstractTopLevelSignature.EMPTY_NODE_NAMESPACE;
            }
            else if (ns != null)
            {
                ModifiedNameSpace = ns.Split('.');
                VerifyNameSpaceComponents(ModifiedNameSpace, parent.Signature);
            }

            EffectiveNameSpace = CalculateEffectiveNameSpace(out HasModifiedNameSpace);
            DirectAddress = CalculateDirectAddress();
        }

        #endregion

        #region Methods

        private string CalculateDirectAddress()
        {
            if (Variable == null)
            {
                return null;
            }

            IDirectVariable address = Variable.Address;
            if (Variable.Address == null)
            {
                return null;
            }

            // Assemble address string
            // Base address ("%I*")
            var sb = new System.Text.StringBuilder();
            // Locations other than Flag, Input and Output add no prefix letter.
            switch (Variable.Address.Location)
            {
                case DirectVariableLocation.Flag:
                    sb.Append("%M");
                    break;
                case DirectVariableLocation.Input:
                    sb.Append("%I");
                    break;
                case DirectVariableLocation.Output:
                    sb.Append("%Q");
                    break;
            }
            // Size ("%*X" or "%*B" or "%*D" or "%*L")
            sb.Append(Variable.Address.Size);
            // Position ("%*.0" or "%*.0.1" or ...)
            for (int i = 0; i < address.Components.Length; i++)
            {
                int val = address.Components[i];
                if (i > 0)
                {
                    sb.Append('.');
                }
                sb.Append(val.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return sb.ToString();
        }

        internal bool HasDirectAddress
        {
            // Treats both null and empty as having no address.
            get { return !string.IsNullOrEmpty(DirectAddress); }
        }

        /// <summary>
        /// Order of precedence: the variable's own override wins; next comes the parent's override
        /// (used alone for programs, only the parent name if that override is the empty node
        /// namespace, otherwise override plus parent name); last comes the parent's default
        /// namespace plus its name, e.g. default ["Lib"] and parent "Inst" give ["Lib", "Inst"].
        /// </summary>
        private string[] CalculateEffectiveNameSpace(out bool hasModifiedNameSpace)
        {
            if (ModifiedNameSpace != null)
            {
                hasModifiedNameSpace = true;
                return ModifiedNameSpace;
            }

            if (Parent.ModifiedNamespace != null)
            {
                hasModifiedNameSpace = true;
                if (Parent.Signature.POUType == Operator.Program)
                {
                    return Parent.ModifiedNamespace;
                }

                if (AbstractTopLevelSignature.IsEmptyNodeNamespace(Parent.ModifiedNamespace))
                {
                    return new[] { Parent.Name };
                }

                var list = new List<string>(Parent.ModifiedNamespace.Length + 1);
                list.AddRange(Parent.ModifiedNamespace);
                list.Add(Parent.Name);
                return list.ToArray();
            }

            hasModifiedNameSpace = false;
            var nsList = new List<string>(Parent.DefaultNamespace.Length + 1);
            nsList.AddRange(Parent.DefaultNamespace);
            nsList.Add(Parent.Name);
            return nsList.ToArray();
        }

        internal virtual void RegisterVariableNode(NameSpaceLeafNode node)
        {
            // A variable links to one tree node only, and a second registration fails the
            // assertion.
            Trace.Assert(NameSpaceNode == null);
            Trace.Assert(node != null);
            NameSpaceNode = node;
        }

        internal bool SystemNameSpaceForced
        {
            get { return Parent.SystemNameSpaceForced; }
        }

        #endregion


        internal void CheckTypeRecursively2(HashSet<ExportedTypesSignature> usedTypes,
                                            HashSet<ExportedTypesSignature> checkedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively2(usedTypes, checkedTypes);
        }

        internal void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
        {
            ExportedTypesSignature.CheckTypeRecursively(usedTypes);
        }

        public virtual string GetFullyQualifiedVariableIdentifier()
        {
            // The identifier is the parent's verified qualified prefix for this variable followed
            // by the variable's OrgName.
            return Parent.GetVerifiedFullQualifiedInstanceIdentifiers(Variable)
                + Variable.OrgName;
        }
    }

    internal class ExportedVariable : AbstractExportedVariable
    {
        #region Constructor
        internal ExportedVariable(AbstractTopLevelSignature parent, IVariable4 variable,
                                  int index, SymbolAccess effectiveAccess,
                                  bool byteAddressed, bool bHidden)
            : base(parent, variable, index, effectiveAccess, byteAddressed, bHidden)
        {
            // Adds the exported-variable bit to any hidden bit already set by the base
            // constructor.
            NamespaceNodeFlags |= NamespaceNodeFlags.ExportedVariable;
        }
        #endregion

        public override void Visit(IExportedTopLevelVariableVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    internal class ExportedStaticVariable : AbstractExportedVariable
    {
        #region Constructor
        internal ExportedStaticVariable(AbstractTopLevelSignature parent, IVariable4 variable,
                                        int index, SymbolAccess effectiveAccess)
            : base(parent, variable, index, effectiveAccess, false, false)
        {
            NamespaceNodeFlags |= NamespaceNodeFlags.ExportedStaticVariable;
        }
        #endregion

        public override void Visit(IExportedTopLevelVariableVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    internal class ExportedCallPropertyVariable : AbstractExportedVariable
    {
        #region Constructor
        internal ExportedCallPropertyVariable(AbstractTopLevelSignature parent, IVariable4 variable,
                                              int index, SymbolAccess effectiveAccess)
            : base(parent, variable, index, effectiveAccess, false, false)
        {
            NamespaceNodeFlags |= NamespaceNodeFlags.ExportedPropertyVariable;
        }
        #endregion

        public override void Visit(IExportedTopLevelVariableVisitor visitor)
        {
            visitor.Visit(this);
        }

        public virtual string GetFullyQualifiedVariablePrefix()
        {
            // Gives only the qualified prefix; the caller appends the property name or accessor.
            return Parent.GetVerifiedFullQualifiedInstanceIdentifiers(Variable);
        }
    }

    internal class ExportedVariablePropertyVariable : AbstractExportedVariable
    {
        #region Constructor

        /// <summary>
        /// Counterpart variable that holds the property's data under PropertyFixForSp10.
        /// </summary>
        internal readonly IVariable4 ShadowVariable;

        internal ExportedVariablePropertyVariable(AbstractTopLevelSignature parent, IVariable4 variable,
                                                  int index, SymbolAccess effectiveAccess,
                                                  bool byteAddressed, bool bHidden)
            : base(parent, variable, index, effectiveAccess, byteAddressed, bHidden)
        {
            NamespaceNodeFlags |= NamespaceNodeFlags.ExportedPropertyVariable;
            // Uses Parent.Signature from the base, which the base constructor has already set up.
            ShadowVariable = GetShadowVariable(Parent.Signature, variable);
        }

        #endregion

        public override void Visit(IExportedTopLevelVariableVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string GetFullyQualifiedVariableIdentifier()
        {
            // With the model flag set, both the prefix and the name come from the shadow variable,
            // so the identifier refers to the variable that holds the data.
            return Model.PropertyFixForSp10
                 ? Parent.GetVerifiedFullQualifiedInstanceIdentifiers(ShadowVariable) + ShadowVariable.OrgName
                 : base.GetFullyQualifiedVariableIdentifier();
        }

        internal override IDataLocation DataLocation
        {
            get
            {
                // The flag also changes what CompilerOffset-style readers of DataLocation and
                // Address see for this variable.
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
    }

    internal class ExportedExecutableVariable : AbstractExportedVariable
    {
        #region Fields

        internal readonly ExportedExecutableSignature ExecutableSignature;
        #endregion

        #region Constructor

        public ExportedExecutableVariable(TopLevelSignature parent,
            ExportedExecutableSignature callSig, int index, string name)
            : base(parent, callSig, index, SymbolAccess.Execute, name)
        {
            ExecutableSignature = callSig;
        }

        #endregion

        public override void Visit(IExportedTopLevelVariableVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string GetFullyQualifiedVariableIdentifier()
        {
            // Qualifies by the executable's signature, because there is no variable to name.
            return Parent.GetVerifiedFullQualifiedInstanceIdentifiers(ExecutableSignature.Signature) +
                   ExecutableSignature.Signature.OrgName;
        }

        internal override void RegisterVariableNode(NameSpaceLeafNode node)
        {
            base.RegisterVariableNode(node);
            // After linking, marks the parent node as having executable children; this requires
            // node.ParentNode to be non-null.
            node.ParentNode.NamespaceNodeFlagsValue |= NamespaceNodeFlags.NodeHasExecutableChildren;
        }
    }

    #endregion
}

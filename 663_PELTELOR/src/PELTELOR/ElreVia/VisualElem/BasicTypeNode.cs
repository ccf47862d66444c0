using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Permissions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    #region IBasicTypeNode
    /// <summary>
    /// Represents a basic typenode (i.e. int, real) from node type 'BasicTypeNode' with some additional functionality
    /// </summary>
    [Core.Components.TypeGuid("{F7E1E748-EA0F-4fcb-B563-94837EE17E8D}")]
    [StorageVersion("3.3.0.0")]
	public class BasicTypeNode : TypeNode, IBasicTypeNode4
	{
        /// <summary>
        /// Used to store the value.
        /// </summary>
        [DefaultSerialization("BasicTypeNodeValue"), StorageVersion("3.3.0.0"), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private object m_Value;
        /// <summary>
        /// Used to store whether the property can accept an expression.
        /// </summary>
        [DefaultSerialization("BasicTypeNodeAcceptsExpression"), StorageVersion("3.3.0.0"), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private bool m_bAcceptsExpression;
        /// <summary>
        /// A string which enables fast access to the property via WBM.
        /// </summary>
        [DefaultSerialization("BasicTypeNodeFastAccess"), StorageVersion("3.3.0.0"), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private string m_stFastAccessString;
        /// <summary>
        /// All enum values.
        /// </summary>
        [DefaultSerialization("BasicTypeNodeEnumValues"), StorageVersion("3.3.0.0"), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValues = new string[0];
        /// <summary>
        /// The DisplayTextIds of the m_stsEnumValues.
        /// </summary>
        [DefaultSerialization("EnumValueDisplayTextIds"), StorageVersion("3.4.3.0"), StorageDefaultValue(null), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValueDisplayTextIds;
        /// <summary>
        /// The <see cref="IEnumValue2.VisibilityAttributeValue"/>s of the m_stsEnumValues.
        /// </summary>
        [DefaultSerialization("EnumValueVisibilityAttributeValues"), StorageVersion("3.5.8.0"), StorageDefaultValue(null), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValueVisibilityAttributeValues;
        /// <summary>
        /// Library GUID for enum value display text, if different from the project default.
        /// </summary>
        [DefaultSerialization("EnumValueLibraryId"), StorageVersion("3.4.3.0"), StorageDefaultValue(null), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [Obsolete("Access only for (de)serialization")]
        private string m_stEnumValueLibraryId;
        /// <summary>
        /// The <see cref="IEnumValueInformation.DynamicEnumMemberVisibilityCheckerTypeGuid"/> of the enum member.
        /// </summary>
        [DefaultSerialization("DynamicEnumMemberVisibilityCheckerTypeGuid"), StorageVersion("3.5.8.0"), StorageDefaultValue(null), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [Obsolete("Access only for (de)serialization")]
        private string m_stDynamicEnumMemberVisibilityCheckerTypeGuid;
        /// <summary>
        /// The <see cref="IEnumValue3.DisplayName"/> of the m_stsEnumValues.
        /// </summary>
        [DefaultSerialization("EnumValueDisplayName"), StorageVersion("4.2.0.0"), StorageDefaultValue(null), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValueDisplayName;
        private EnumValueInformation _enumInfo;
        private BasicTypeNodeFlags _flags;
        private readonly bool m_bUsedInHierarchicalProperties;
        private readonly FrameInterfaceVariablesScope _referencedVisuScope;

        /// <summary>
        /// The flags travel through storage as a long but are narrowed to int on both read and
        /// write, so only the low 32 bits of a stored value survive loading.
        /// </summary>
        [DefaultSerialization("Flags"), StorageVersion("3.3.0.0"), DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private long SerializeFlags
        {
            get
            {
                return (int)_flags;
            }
            set
            {
                _flags = (BasicTypeNodeFlags)(int)value;
            }
        }

        /// <summary>
        /// For deserialization use only.
        /// </summary>
        public BasicTypeNode()
        {
        }

        /// <summary>
        /// Constructs a new node.
        /// </summary>
        /// <param name="parent">Parent node.</param>
        /// <param name="stName">Name of the new node.</param>
        /// <param name="type">Type of the variable.</param>
        /// <param name="bAccExpression">True, if the new node can accept expressions.</param>
        /// <param name="ids">Identifier generator.</param>
        /// <param name="localizationInfo">localizationInfo</param>
        /// <param name="bUsedInHierarchicalProperties">True, if the new node is used by the hierarchical properties view.</param>
        public BasicTypeNode(TypeNode parent, string stName, ITypeNodeType type, bool bAccExpression, TypeNodeIDManager ids, LocalizationInfo localizationInfo, bool bUsedInHierarchicalProperties = false)
            : this(parent, stName, type, bAccExpression, ids, localizationInfo, null, bUsedInHierarchicalProperties)
        {
        }

        /// <summary>
        /// Constructs a new node.
        /// </summary>
        /// <param name="parent">Parent node.</param>
		/// <param name="stName">Name of the new node.</param>
		/// <param name="type">Type of the variable.</param>
        /// <param name="bAccExpression">True, if the new node can accept expressions.</param>
        /// <param name="ids">Identifier generator.</param>
        /// <param name="localizationInfo">localizationInfo</param>
        /// <param name="referencedVisuScope">Frame(not necessarily the one to which this node belongs to) containing the variables referenced by this node. (can be null if this node cannot reference variables).</param>
        /// <param name="bUsedInHierarchicalProperties">True, if the new node is used by the hierarchical properties view.</param>
        public BasicTypeNode(TypeNode parent, string stName, ITypeNodeType type, bool bAccExpression, TypeNodeIDManager ids, LocalizationInfo localizationInfo, FrameInterfaceVariablesScope referencedVisuScope, bool bUsedInHierarchicalProperties = false) : base(parent, type, stName, ids, localizationInfo)
		{
			m_bAcceptsExpression = bAccExpression;
            m_bUsedInHierarchicalProperties = bUsedInHierarchicalProperties;
            _referencedVisuScope = referencedVisuScope;
            // Enum choices are built only for nodes that cannot take an expression, or for entries
            // of a dynamic array that has an insert button; other expression nodes keep free text
            // and get no enum information.
            if(!m_bAcceptsExpression || (HasAttributeRecursive(parent, "ProvideInsertButton") && HasAttributeRecursive(parent, "DynamicArray")))
            {
                CheckForEnumValue();
            }
        }

        /// <summary>
        /// Sets the value of a node without memberassign
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="bAssignToMemberIfPossible">If true, the value is assigned to the member immediatly</param>
        public void SetValue(object value, bool bAssignToMemberIfPossible)
        {
            m_Value = value;
            if (bAssignToMemberIfPossible)
            {
                AssignToElemMemberAndInvalidate();
            }
        }

        /// <summary>
        /// The value is pushed into the element member only when an owner exists and knows this
        /// node's id; Invalidate runs in every case.
        /// </summary>
        private void AssignToElemMemberAndInvalidate()
        {
            // update data in elem member if possible
            if (_owner != null)
            {
                IVisualElemMember member = _owner.GetVisualElemMember(_lId, null);
                if (member != null)
                {
                    member.Value = m_Value;
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Runs the same type rules as the Value setter but leaves the element member untouched.
        /// </summary>
        internal void SetValueWithoutMemberAssign(object value)
        {
            AssignValue(value, false);
        }

        /// <summary>
        /// Picks how a new value is stored. Enum names are matched case-insensitively and stored in
        /// the declared spelling, so "TRUE" becomes "True" if that is the member name; a string
        /// matching no enum member is dropped without any change or error.
        /// </summary>
        private void AssignValue(object value, bool bAssignToMemberIfPossible)
        {
            // Enum matching applies only when the incoming value is exactly a string; any other
            // value falls through to the later checks.
            if (_enumInfo != null && value != null && value.GetType() == typeof(string))
            {
                string valueAsString = (string)value;
                for (int i = 0; i < _enumInfo.EnumValues.Length; i++)
                {
                    if (String.Equals(_enumInfo.EnumValues[i].ValueName, valueAsString,
                                      StringComparison.OrdinalIgnoreCase))
                    {
                        SetValue(_enumInfo.EnumValues[i].ValueName, bAssignToMemberIfPossible);
                        return;
                    }
                }
            }
            else if(value is IConstantWithOptionalExpression)
            {
                SetValue(value, bAssignToMemberIfPossible);
            } 
            else if (m_Value != null && value != null && m_Value.GetType() == value.GetType())
            {
                SetValue(value, bAssignToMemberIfPossible);
            }
            else if (m_bAcceptsExpression)
            {
                SetValue(value, bAssignToMemberIfPossible);
            }
            else if (IECTypeConverter.IsDirectAssignToValueAllowed(Type.Class))
            {
                SetValue(value, bAssignToMemberIfPossible);
            }
            else if (IECTypeConverter.IsIntType(Type.Class))
            {
                // A null value would fail here, since only the earlier checks test for null.
                if(!value.GetType().IsPrimitive && (value is INamedStyleColor || value is System.Drawing.Color))
                {
                    SetValue(value, bAssignToMemberIfPossible);
                    return;
                }
                if (m_Value is INamedStyleColor || m_Value is System.Drawing.Color)
                {
                    SetValue(value, bAssignToMemberIfPossible);
                    return;
                }
                TypeSafeInteger typeSafeInteger = new TypeSafeInteger(this);
                typeSafeInteger.Assign(value);
                if (bAssignToMemberIfPossible)
                {
                    AssignToElemMemberAndInvalidate();
                }
            }
            else
            {
                // Reached when the value fits none of the rules above, for example a string for a
                // non-enum numeric type that does not accept expressions.
                throw new ArgumentException("An unknown Type can't be set for a BasicTypeNode.Value");
            }
        }

        /// <summary>
        /// Value of the node
        /// </summary>
        public object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                AssignValue(value, true);
            }
        }

        /// <summary>
        /// True, if the node can accept expressions
        /// </summary>
        public bool AcceptsExpression
        {
            get
            {
                return m_bAcceptsExpression;
            }
        }

        /// <summary>
        /// All enum values that are allowed for this property
        /// </summary>
        public string[] EnumValues
        {
            get
            {
                if (_enumInfo == null)
                {
                    return new string[0];
                }
                string[] result = new string[_enumInfo.EnumValues.Length];
                for (int i = 0; i < _enumInfo.EnumValues.Length; i++)
                {
                    result[i] = _enumInfo.EnumValues[i].ValueName;
                }
                return result;
            }
        }

        /// <summary>
        /// String for fast access
        /// </summary>
        public string FastAccessString
        {
            get
            {
                return m_stFastAccessString;
            }
            set
            {
                m_stFastAccessString = value;
            }
        }

		/// <summary>
		/// A flat copy of this node.
		/// 
		/// This node has no parent.
		/// </summary>
		public override ITypeNode FlatCopy
		{
			get
			{
				// The copy has no parent and no id manager; ids and a deep copy of the attributes
				// are carried over, but the value, enum information and flags are not.
				return new BasicTypeNode(null, m_stName, m_TypeNodeType, m_bAcceptsExpression, null, this.LocalizationInfo)
				{
					_sId = this._sId,
					_sIdUnique = this._sIdUnique,
					m_Attributes = this.m_Attributes.DeepCopy
				};
			}
		}

		/// <summary>
		/// Calls visitor's visit-method.
		/// </summary>
		/// <param name="vis">Visitor to visit.</param>
        public override void Accept(ITypeNodeVisitor vis)
        {
            vis.visit(this);
        }

        /// <summary>
        /// Creates an empty value content. (Used to create value content if it does not already exist)
        /// </summary>
		public void CreateValueContent()
		{
			// Replaces any current value with the empty value for the IEC type, so it should only
			// be called when no value exists yet.
			m_Value = IECTypeConverter.GetObjectFromIECType(Type.Class);
        }

        /// <summary>
        /// Description is inherited.
        /// </summary>
        protected override void MergeNode(TypeNode tnOld)
        {
            System.Diagnostics.Debug.Assert(tnOld is BasicTypeNode);
            // Note: there is no need to merge enum values. Values types for basictypenodes cannot be declared as enums.
            m_Value = ((BasicTypeNode)tnOld).m_Value;
        }

        /// <summary>
        /// Description is inherited.
        /// </summary>
        public override void AfterClone()
        {
            base.AfterClone();
            // The length and first-letter tests are a cheap filter in front of the exact name
            // comparison; all three names start with 'p' and have at least 8 characters.
            if ( (m_Value != null) &&
                 (m_stName.Length >= 8 ) &&
                 (m_stName[0] == 'p') &&     
                 ((m_stName == "pVariable") || (m_stName == "pVarText") || (m_stName == "pVarTooltip")) )
            {   // fix old projects (e.g. 'ADR(Variable1)' -> 'Variable1')
                // Removes an ADR wrapper from old values, e.g. " ADR(Var1) " becomes "Var1". Every
                // "ADR" in the text is removed, not only the leading one.
                if (m_Value is string && ((string)m_Value).Trim().StartsWith("ADR"))
                {
                    string newValue = (string)m_Value;
                    newValue = newValue.Replace("ADR", "");
                    if (newValue.Trim().StartsWith("("))
                    {
                        newValue = newValue.Trim().Remove(0, 1);
                    }
                    if (newValue.Trim().EndsWith(")"))
                    {
                        // The trimmed length is taken again because the string may have been
                        // trimmed and shortened by the step above.
                        newValue = newValue.Trim().Remove(newValue.Trim().Length - 1, 1);
                    }
                    m_Value = newValue;
                }
            }
        }

        /// <summary>
        /// Description is inherited.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            if ((m_Value is string) &&
                (m_stName.Length >= 8) &&
                (m_stName[0] == 'p') &&
                ((m_stName == "pVariable") || (m_stName == "pVarText") || (m_stName == "pVarTooltip")))
            {   // fix old projects (e.g. 'ADR(Variable1)' -> 'Variable1')
                if (((string)m_Value).Trim().StartsWith("ADR"))
                {
                    string newValue = (string)m_Value;
                    newValue = newValue.Replace("ADR", "");
                    if (newValue.Trim().StartsWith("("))
                    {
                        newValue = newValue.Trim().Remove(0, 1);
                    }
                    if (newValue.Trim().EndsWith(")"))
                    {
                        newValue = newValue.Trim().Remove(newValue.Trim().Length - 1, 1);
                    }
                    m_Value = newValue;
                }
            }
            // Enum information is rebuilt from the flat stored arrays only after the value fix,
            // and only when at least one enum value was stored.
            DeserializeEnums();
        }

        private void DeserializeEnums()
        {
            if (m_stsEnumValues != null && m_stsEnumValues.Length > 0)
            {
                List<EnumValue> enumValues = new List<EnumValue>();
                for (int i = 0; i < m_stsEnumValues.Length; i++)
                {
                    // Newer arrays can be missing or shorter than the value names in older files;
                    // a missing entry becomes null instead of an index error.
                    string displayTextId = m_stsEnumValueDisplayTextIds?.Length > i ? m_stsEnumValueDisplayTextIds[i] : null;
                    string visibilityAttributeValue = null;
                    string displayName = null;
                    if (m_stsEnumValueVisibilityAttributeValues?.Length > i)
                    {
                        visibilityAttributeValue = m_stsEnumValueVisibilityAttributeValues[i];
                    }
                    if (m_stsEnumValueDisplayName?.Length > i)
                    {
                        displayName = m_stsEnumValueDisplayName[i];
                    }
                    enumValues.Add(new EnumValue(m_stsEnumValues[i], displayName, displayTextId, visibilityAttributeValue));
                }
                _enumInfo = new EnumValueInformation(enumValues, m_stEnumValueLibraryId,
                    m_stDynamicEnumMemberVisibilityCheckerTypeGuid);
            }
        }

        /// <summary>
        /// Description is inherited.
        /// </summary>
        public override void BeforeSerialize()
        {
            base.BeforeSerialize();
            if (_enumInfo != null)
            {
                List<string> enumValues = new List<string>(_enumInfo.EnumValues.Length);
                List<string> textIds = new List<string>(_enumInfo.EnumValues.Length);
                List<string> visibilityAttributes = new List<string>(_enumInfo.EnumValues.Length);
                List<string> displayNames = new List<string>(_enumInfo.EnumValues.Length);
                foreach (IEnumValue enumValue in _enumInfo.EnumValues)
                {
                    enumValues.Add(enumValue.ValueName);
                    textIds.Add(enumValue.DisplayTextId);
                    if (enumValue is IEnumValue2 enumValue2)
                    {
                        visibilityAttributes.Add(enumValue2.VisibilityAttributeValue);
                    }
                    else
                    {
                        // A null is still added so that all arrays keep the same length and stay
                        // aligned by index.
                        visibilityAttributes.Add(null);
                    }
                    if (enumValue is IEnumValue3 enumValue3)
                    {
                        displayNames.Add(enumValue3.DisplayName);
                    }
                    else
                    {
                        displayNames.Add(null);
                    }
                }
                m_stsEnumValues = enumValues.ToArray();
                m_stsEnumValueDisplayTextIds = textIds.ToArray();
                m_stEnumValueLibraryId = _enumInfo.LibraryId;
                m_stDynamicEnumMemberVisibilityCheckerTypeGuid = _enumInfo.DynamicEnumMemberVisibilityCheckerTypeGuid;
                m_stsEnumValueVisibilityAttributeValues = visibilityAttributes.ToArray();
                m_stsEnumValueDisplayName = displayNames.ToArray();
            }
            else
            {
                // The visibility array is not reset here and keeps whatever it held before;
                // reading it back has no effect because enum information is built only when
                // m_stsEnumValues is not empty.
                m_stsEnumValues = new string[0];
                m_stsEnumValueDisplayTextIds = null;
                m_stEnumValueLibraryId = null;
                m_stsEnumValueDisplayName = null;
                m_stDynamicEnumMemberVisibilityCheckerTypeGuid = null;
            }
        }

        /// <summary>
        /// Makes a deep copy of the instance.
        /// </summary>
        /// <returns>Copy</returns>
        public override object Clone()
        {
            BasicTypeNode result = new BasicTypeNode();
            CloneIntoTypeNode(result);

            // The value is copied through CloneHelper, so the clone does not share a changeable
            // value object with this node.
            if (m_Value != null)
            {
                result.m_Value = CloneHelper.CloneBasicTypeNodeValue(m_Value);
            }
            else
            {
                result.m_Value = null;
            }
            result.m_bAcceptsExpression = m_bAcceptsExpression;
            result.m_stFastAccessString = m_stFastAccessString;
            if (_enumInfo != null)
            {
                result._enumInfo = (EnumValueInformation) _enumInfo.Clone();
            }

            result._flags = _flags;

            // AfterClone also applies the ADR cleanup to the copied value.
            result.AfterClone();
            return result;
        }

        /// <summary>
        /// Prefixes the name with the library namespace of the referenced scope when there is one,
        /// e.g. "Lib" and "Color" give "Lib.Color".
        /// </summary>
        private string GetQualifiedName(string varName)
        {
            if(!String.IsNullOrWhiteSpace(_referencedVisuScope?.LibNamespace))
            {
                return _referencedVisuScope.LibNamespace + "." + varName;
            }
            return varName;
        }

        /// <summary>
        /// Creates Enum values, if a valid expression exists.
        /// </summary>
        private void CheckForEnumValue()
        {
            ISignature sign;
            // With a referenced scope the signature is looked up in that application's precompile
            // context; without one, it is searched globally.
            if(_referencedVisuScope != null)
            {
                var context = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(_referencedVisuScope.AppGuid);
                sign = VisuUtilities.LanguageModelUtils.GetEnumSignatureFromPrecompileContext(context, GetQualifiedName(Type.Name));
            }
            else
            {
                sign = LanguageModelUtilities.FindSignatureGlobally(Type.Name);
            }
            // Only signatures flagged as enums produce enum values; any other type leaves
            // _enumInfo null.
            if (sign == null || !sign.GetFlag(SignatureFlag.VotedEnum))
            {
                return;
            }

            string dynamicEnumMemberVisibilityCheckerTypeGuid = null;
            if (sign.HasAttribute("DynamicEnumMemberVisibilityChecker"))
            {
                dynamicEnumMemberVisibilityCheckerTypeGuid = sign.GetAttributeValue("DynamicEnumMemberVisibilityChecker");
            }

            List<EnumValue> enumValues = CreateEnumValues(sign);
            _enumInfo = new EnumValueInformation(enumValues, sign.LibraryPath, dynamicEnumMemberVisibilityCheckerTypeGuid);
        }

        private List<EnumValue> CreateEnumValues(ISignature sign)
        {
            List<EnumValue> enumValues = new List<EnumValue>(sign.All.Length);
            foreach (IVariable var in sign.All)
            {
                // Members with no Visible attribute are included; a member that has one is
                // included only if its value is exactly "True".
                if (!var.HasAttribute("Visible") || var.GetAttributeValue("Visible") == "True")
                {
                    string enumMemberName = var.Name;
                    // In the hierarchical view a plain member name is qualified by type and
                    // namespace, e.g. "Lib.Color.Red", while the display name stays "Red".
                    if (m_bUsedInHierarchicalProperties && !var.Name.Contains("."))
                    {
                        enumMemberName = GetQualifiedName(Type.Name + "." + var.Name);
                    }
                    string enumDisplayTextId = GetDisplayTextIdFromVariable(var);
                    string visibilityAttributeValue = null;
                    if (var.HasAttribute("VisibleIf"))
                    {
                        visibilityAttributeValue = var.GetAttributeValue("VisibleIf");
                    }
                    enumValues.Add(new EnumValue(enumMemberName, var.Name, enumDisplayTextId, visibilityAttributeValue));
                }
            }
            return enumValues;
        }

        private string GetDisplayTextIdFromVariable(IVariable var)
        {
            string result = null;
            if (var.HasAttribute("DisplayTextId"))
            {
                result = var.GetAttributeValue("DisplayTextId");
            }
            // In the hierarchical view a missing text id falls back to "Type.Member".
            if (m_bUsedInHierarchicalProperties && result == null)
            {
                result = Type.Name + "." + var.Name;
            }
            return result;
        }

        /// <inheritdoc />
        public BasicTypeNodeFlags Flags
        {
            get => _flags;
            internal set => _flags = value;
        }

        /// <inheritdoc />
        public bool HasFlag(BasicTypeNodeFlags flag)
        {
            // True when any bit of the given mask is set, not only when all of them are.
            return (_flags & flag) != 0;
        }
        
        /// <inheritdoc />
        public IEnumValueInformation EnumInfo
        {
            get
            {
                return _enumInfo;
            }
        }
    }
    #endregion

    #region IDynamicArrayNode
    /// <summary>
    /// Represents a dynamic array node (i.e. displaying a range of variables, adjustable by buttons) from node type 'DynamicArrayNode'.
    /// </summary>
    [Core.Components.TypeGuid("{6C16F79C-DD98-4c29-B3BA-7042E3055542}")]
    [StorageVersion("3.3.0.0")]
    public class DynamicArrayNode : TypeNode, IDynamicArrayNode
    {
        /// <summary>
        /// The node tells us how many items we have to show and when new items added/removed, we can count
        /// our items with this node.
        /// </summary>
        [DefaultSerialization("DynamicArrayNodeCounterNode")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private IBasicTypeNode m_CounterNode;

        /// <summary>
        /// A string which enables fast access to the property via WBM.
        /// </summary>
        [DefaultSerialization("DynamicArrayNodeFastAccess")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private string m_stFastAccessString;

        /// <summary>
        /// We create new elements if we add items.
        /// </summary>
        [DefaultSerialization("ChildTemplate")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private TypeNode _tnChildTemplate;

        /// <summary>
        /// For deserialization use only
        /// </summary>
        public DynamicArrayNode() : base()
        {
        }

        /// <summary>
        /// constructs a new node
        /// </summary>
        /// <param name="parent">parent node</param>
        /// <param name="type">type</param>
        /// <param name="stName">name of the new node</param>
        /// <param name="ids">id generator</param>
        /// <param name="localizationInfo">localizationInfo</param>
        public DynamicArrayNode(TypeNode parent, ITypeNodeType type, string stName, TypeNodeIDManager ids,
            LocalizationInfo localizationInfo)
            : base(parent, type, stName, ids, localizationInfo)
        {
            // The template is built once at construction; every added entry is cloned from it.
            TypeTreeGenerator generator = new TypeTreeGenerator(null);
            _tnChildTemplate = generator.CreateTypeNodeByTypeNodeType(this, m_TypeNodeType, localizationInfo != null ? localizationInfo.LibraryId : null);
            _tnChildTemplate._Attributes.AttributeConversionDone = true;
        }

        /// <summary>
        /// returns the child template whose clone will be added if the "add-button" in a dynamic-array value-node is clicked
        /// </summary>
        public ITypeNode GetChildTemplate()
        {
            return _tnChildTemplate;
        }

        /// <summary>
        /// <b>Don't use this method to add a child...!</b> Sets children counter. 
        /// </summary>
        /// <param name="child">child to add</param>
        public override void AddChild(TypeNode child)
        {
            // Entries added this way are named by their position, e.g. the fourth becomes "[3]",
            // and the counter is increased by one. The counter must already hold a value.
            child.BeforeUpdate();

            base.AddChild(child);
            child.Name = String.Format("[{0}]", ChildCount - 1);

            child.AfterUpdate();

            TypeSafeInteger typeSafeInteger = new TypeSafeInteger(m_CounterNode);
            int value = typeSafeInteger.AsInt;
            // The counter is increased here because base.AddChild does not change it.
            m_CounterNode.Value =  typeSafeInteger + 1;
        }

        /// <summary>
        /// Adds multiple childs
        /// </summary>
        public void AddChildren(int iCount)
        {
            for (int i = 0; i < iCount; ++i)
            {
                AddChild();
            }
        }

        /// <summary>
        /// The counter is reset to 0 together with the children so that the two stay in step.
        /// </summary>
        public override void RemoveAllChilds()
        {
            base.RemoveAllChilds();
            m_CounterNode.Value = 0;
        }

        /// <summary>
        /// Adds a new element with complete subnodes. Does not work during recursion.
        /// </summary>
        public void AddChild()
        {
            // An empty counter is created first so that TypeSafeInteger can read it; the name of
            // the new entry uses the count before it was increased.
            System.Diagnostics.Debug.Assert(m_CounterNode != null);
            if (m_CounterNode.Value == null)
            {
                m_CounterNode.CreateValueContent();
            }
            TypeSafeInteger typeSafeInteger = new TypeSafeInteger(m_CounterNode);
            int value = typeSafeInteger.AsInt;
            m_CounterNode.Value =  typeSafeInteger + 1;

            TypeNode resultNode;

            // When serializing, the template gets lost, but we need it. E.g. Opening a 3.2.5.6 project
            if (_tnChildTemplate == null)
            {
                ProjectLoadHelper ph = new ProjectLoadHelper();
                if (ph.HaveToLoadProjects)
                {
                    ph.FinishLoadNeededVisuProjects();
                }

                TypeTreeGenerator generator = new TypeTreeGenerator(null);
                resultNode = generator.CreateTypeNodeByTypeNodeType(this, m_TypeNodeType, _stLibraryId);
                resultNode._Attributes.AttributeConversionDone = true;
            }
            else
            {
                resultNode = (TypeNode)_tnChildTemplate.Clone();
                // A clone of the template is not yet attached, so it is given this node as its
                // parent before it is added.
                resultNode.Parent = this;
            }
            resultNode.BeforeUpdate();
            resultNode.Name = "[" + value.ToString() + "]";
            // this is used as a simple id
            resultNode.UpdateCRCIdNumber();
            base.AddChild(resultNode);

            resultNode.AfterUpdate();
        }

        /// <summary>
        /// Node which counts how many items exists
        /// </summary>
        public IBasicTypeNode CounterNode
        {
            get
            {
                return m_CounterNode;
            }
            set
            {
                m_CounterNode = value;
            }
        }

        /// <summary>
        /// template of the child node which we instantiate on each create-request
        /// </summary>
        public ITypeNode ChildTemplate
        {
            get
            {
                return _tnChildTemplate;
            }
            set
            {
                _tnChildTemplate = (TypeNode)value;
            }
        }

        /// <summary>
        /// Removes a child of the node and reduces counter with 1 if counter is bigger than 0. At the end renames all
        /// children so that indexes are still 0!
        /// </summary>
        /// <param name="iNumber">Index of the child to remove</param>
        internal void RemoveChildWithUpdateInfo(int iNumber, bool bUpdateNameAndCrc)
        {
            // The counter is decreased first; a short counter below zero is set back to 0. For
            // other integer types nothing stops a negative value here, but the check at the end
            // resets the counter once no children remain.
            TypeSafeInteger typeSafeInteger = new TypeSafeInteger(m_CounterNode);
            m_CounterNode.Value = typeSafeInteger - 1;
            if (m_CounterNode.Value is short && (short)m_CounterNode.Value < 0)
            {
                m_CounterNode.Value = 0;
            }

            // really delete element
            base.RemoveChild(iNumber);
            // After a removal the remaining entries are renamed to "[0]" up to "[n-1]" and their
            // CRC ids recalculated; if the caller skips this step, names can have gaps.
            if (bUpdateNameAndCrc)
            {
                // reorganize element names from 0
                for (int j = 0; j < ChildCount; j++)
                {
                    TypeNode dada = (TypeNode)m_alChildren[j];
                    dada.Name = String.Format("[{0}]", j);
                    dada.UpdateCRCIdNumber();
                }
            }

            if (ChildCount == 0)
            {
                m_CounterNode.Value = 0;
            }
        }

        public void RemoveChild(int iNumber)
        {
            RemoveChildWithUpdateInfo(iNumber, true);
        }

        /// <summary>
        /// Calls visitor's visit-method.
        /// </summary>
        /// <param name="vis">visitor to visit</param>
        public override void Accept(ITypeNodeVisitor vis)
        {
            vis.visit(this);
        }

        /// <summary>
        /// String that can be used to access that node directly (e.g. with WBM-Administration) from other nodes
        /// </summary>
        public string FastAccessString
        {
            get
            {
                return m_stFastAccessString;
            }
            set
            {
                m_stFastAccessString = value;
            }
        }

		/// <summary>
		/// A flat copy of this node.
		/// 
		/// This node has no parent.
		/// </summary>
		public override ITypeNode FlatCopy
		{
			get
			{
				// The counter node is copied together with its whole chain of parents, each as a
				// flat copy, so the copied counter keeps a path of ancestors that is independent
				// of the source tree.
				DynamicArrayNode result = new DynamicArrayNode(null, m_TypeNodeType, m_stName, null, this.LocalizationInfo);
				result._sId = this._sId;
				result._sIdUnique = this._sIdUnique;
				result.m_Attributes = this.m_Attributes.DeepCopy;

				result.m_CounterNode = (IBasicTypeNode)m_CounterNode.FlatCopy;

				ITypeNode newNode = result.m_CounterNode;
				ITypeNode oldNode = (ITypeNode)m_CounterNode;
				while ((oldNode = oldNode.Parent) != null)
				{
					newNode.Parent = oldNode.FlatCopy;
					newNode = newNode.Parent;
				}

				return result;
			}
        }

        /// <summary>
        ///  Description is inherited.
        /// </summary>
        protected override void MergeNode(TypeNode tnOld)
        {
            System.Diagnostics.Debug.Assert(tnOld is DynamicArrayNode);
            // dynamic array nodes don't hold values.
            // Node that their children arrays are merged by OnBeforeMerge.
            if (m_CounterNode is BasicTypeNode)
            {
                BasicTypeNode counterNode = m_CounterNode as BasicTypeNode;
                DynamicArrayNode newOldnode = tnOld as DynamicArrayNode;
                // The counter is merged only when both nodes hold a BasicTypeNode counter with the
                // same name.
                if (newOldnode.CounterNode is BasicTypeNode && newOldnode.CounterNode.Name == CounterNode.Name)
                {
                    counterNode.Merge((BasicTypeNode)newOldnode.CounterNode);
                }
            }
        }

        /// <summary>
        ///  Description is inherited.
        /// </summary>
        protected override void OnBeforeMerge(TypeNode tnOld)
        {
            // Adds entries until the count matches the old node, so that children can be merged by
            // position. If the old node has fewer entries the difference is negative and nothing
            // is added; extra entries are not removed.
            AddChildren(tnOld.ChildCount - ChildCount);
        }

        /// <summary>
        /// Makes a deep copy of the instance.
        /// </summary>
        /// <returns>Copy</returns>
        public override object Clone()
        {
            DynamicArrayNode result = new DynamicArrayNode();
            CloneIntoTypeNode(result);

            // The counter node is copied through CloneHelper instead of being shared between the
            // two nodes.
            result.m_CounterNode = CloneHelper.CloneBasicTypeNode(m_CounterNode);
            result.m_stFastAccessString = m_stFastAccessString;
            if (_tnChildTemplate != null)
            {
                result._tnChildTemplate = (TypeNode)_tnChildTemplate.Clone();
                result._tnChildTemplate.Parent = result;
            }

            result.AfterClone();
            // The parent is set after AfterClone, so AfterClone runs while the clone has no
            // parent.
            result.Parent = this.Parent;
            return result;
        }

        /// <summary>
        /// Description is inherited.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            // The stored template does not keep its parent link through serialization, so the link
            // is set again here.
            if (_tnChildTemplate != null)
            {
                _tnChildTemplate.Parent = this;
            }
        }
    }
    #endregion
}

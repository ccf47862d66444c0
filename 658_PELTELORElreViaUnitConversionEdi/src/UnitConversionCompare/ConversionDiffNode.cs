/*
 * Builds the node tree that the generic project compare walks for one unit conversion. A
 * ConversionDiffNode is the root for each conversion and holds two labelled category nodes, one
 * with the conversion type and its setting, the other with the condition type and condition value.
 * Every node answers EqualsFlat and GetString for matching and display. The leaves and the root
 * also expose Value, and they can write a value back through ConversionModifiableNode.AssignValue,
 * which finds the conversion with the same name in the object being modified. One content provider
 * is handed down to every node and returned through Provider.
 */
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IECTypes;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Session;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
	sealed class ConversionDiffNode : ConversionModifiableNode, IDiffGenericListMemberNode
	{
		#region Constructors
		/// <summary>
		/// Starts at -1 and changes only through the VirtualIndex setter; nothing in these node
		/// classes reads it.
		/// </summary>
		private int _virtualIndex = -1;

		/// <summary>
		/// The children are built in a fixed order: the type and setting category first, then the
		/// condition category. This is the order in which ChildNodes returns them.
		/// </summary>
		internal ConversionDiffNode(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider, conversion)
		{
			// The category label joins two column headings with " + ", so it reads as the type
			// heading, then " + ", then the setting heading.
			string stCategory = string.Format("{0} + {1}", Strings.ColumnType, Strings.ColumnSetting);
			AddCategoryNode(stCategory, new SingleNodeConversionType(provider, conversion), new SingleNodeTypeSetting(provider, conversion));

			stCategory = string.Format("{0} + {1}", Strings.ColumnCondBase, Strings.ColumnSetting);
			AddCategoryNode(stCategory, new SingleNodeConditionType(provider, conversion), new SingleNodeConditionSetting(provider, conversion));
		}

		#endregion // Constructors

		#region Properties

		internal IUnitConversionBase Conversion
		{
			get { return _conversion; }
		}
		
		#endregion // Properties

		#region IDiffGenericNode implementation

		/// <summary>
		/// Two root nodes match flatly when their conversion names match. Differences in type,
		/// setting or condition are left to the child nodes.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			ConversionDiffNode other = other_ as ConversionDiffNode;
			if (other == null)
				return false;

			return GetString() == other.GetString();
		}

		/// <summary>
		/// Returns an empty string when the node has no conversion, so name comparison and display
		/// never see null from here.
		/// </summary>
		public override string GetString()
		{
			if (_conversion != null)
				return _conversion.ConversionName;
			return string.Empty;
		}

		/// <summary>
		/// Wraps the two leaves under one labelled category node and attaches it to this node. The
		/// leaves keep the order in which they are added.
		/// </summary>
		private void AddCategoryNode(string category, UnitConversionRelatedDiffNode nodeType, UnitConversionRelatedDiffNode nodeSetting)
		{
			UnitConversionSettingsNode typeCategory =
				new UnitConversionSettingsNode(_provider, category);
			typeCategory.AddChild(nodeType);
			typeCategory.AddChild(nodeSetting);
			AddChild(typeCategory);
		}
		#endregion

		#region IDiffGenericNodeWithSimpleValue implementation
		/// <summary>
		/// The root's value is the whole conversion object, not a single field.
		/// </summary>
		public override object Value
		{
			get { return _conversion; }
		}

		/// <summary>
		/// The value must be an IUnitConversionBase. Only its ConversionName is copied onto the
		/// target conversion, and all other fields are left as they are.
		/// </summary>
		protected override void AssignValue(IUnitConversionBase conversion, object value)
		{
			IUnitConversionBase converstionToModify = value as IUnitConversionBase;
			conversion.ConversionName = converstionToModify.ConversionName;
		}
		#endregion // IDiffGenericNodeWithSimpleValue implementation

		/// <summary>
		/// Plain storage for callers; the getter returns exactly what was last set, or -1.
		/// </summary>
		public int VirtualIndex
		{
			get { return _virtualIndex; }
			set { _virtualIndex = value; }
		}
	}

	/// <summary>
	/// Base for nodes whose value can be written back. The public AssignValue resolves the target
	/// conversion by name, and each subclass's protected AssignValue then sets its own field.
	/// </summary>
	abstract class ConversionModifiableNode : UnitConversionRelatedDiffNode, IDiffGenericNodeWithSimpleValue
	{
		#region Constructors
		internal ConversionModifiableNode(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider, conversion)
		{
		}
		#endregion

		#region Properties
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
		public abstract object Value { get; }
		#endregion

		#region Methods
		/// <summary>
		/// Assigns the value.
		/// </summary>
		/// <param name="conversion">The source conversion.</param>
		/// <param name="value">The value of the conversion to set.</param>
		protected abstract void AssignValue(IUnitConversionBase conversion, object value);
		#endregion

		#region IDiffGenericNodeWithSimpleValue implementation
		/// <summary>
		/// Throws ArgumentException unless the object is an IUnitConversionObject. It then
		/// delegates to the subclass overload to change one field.
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			IUnitConversionObject unitConversionObject = modifiableObject as IUnitConversionObject;
			if (!(modifiableObject is IUnitConversionObject))
			{
				throw new System.ArgumentException("Wrong object type for UnitConversionObject");
			}

			// The lookup uses the name of the conversion this node was built from. For example, a
			// node built from "Speed" writes into the conversion named "Speed" in the modifiable
			// object.
			IUnitConversionBase conversion = unitConversionObject.GetConversion(_conversion.ConversionName);

			AssignValue(conversion, value);
		}
		#endregion
	}

	/// <summary>
	/// Base node of all diff nodes
	/// You can add children to build a tree
	/// The flat data that is like *NOT* in the tree is created in the diff viewer
	/// </summary>
	abstract class DiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
	{
		/// <summary>
		/// The same provider instance is shared by every node of a tree and is returned through
		/// Provider.
		/// </summary>
		protected readonly UnitConversionDiffContentProvider _provider;
		#region IDiffGenericNode implementation
		public abstract bool EqualsFlat(IDiffGenericNode other);
		#endregion

		#region IDiffGenericNode implementation
		public abstract string GetString();
		#endregion
		protected DiffNodeBase(UnitConversionDiffContentProvider provider)
		{
			_provider = provider;
		}
		/// <summary>
		/// Children are kept in insertion order. ChildNodes returns this same list instance, not a
		/// copy.
		/// </summary>
		private readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
		internal void AddChild(IDiffGenericNode node)
		{
			_children.Add(node);
		}

		#region IDiffGenericNode Members

		public IList<IDiffGenericNode> ChildNodes
		{
			get { return _children; }
		}

		/// <summary>
		/// No icon by default; SingleNodeConversionType overrides this to show its type's small
		/// icon.
		/// </summary>
		public virtual Icon Icon
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region IDiffGenericNodeWithProvider Members

        /// <summary>
        /// Provider for the parent object that contains the conversion
        /// The provider is needed to assigned another value to the conversion
        /// </summary>
		public IDiffGenericContentProviderBase Provider
		{
			get { return _provider; }
		}
		#endregion
	}

	/// <summary>
	/// Holds the conversion that each derived node reads its value from.
	/// </summary>
	abstract class UnitConversionRelatedDiffNode : DiffNodeBase
	{
		#region Constructors
		protected UnitConversionRelatedDiffNode(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider)
		{
			_conversion = conversion;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Set once by the constructor. Several GetString overrides still check it for null before
		/// use.
		/// </summary>
		protected IUnitConversionBase _conversion;
		#endregion // Fields
	}

	/// <summary>
	/// Label-only category node with no conversion of its own; it matches another node by exact
	/// type and label text.
	/// </summary>
	sealed class UnitConversionSettingsNode : DiffNodeBase
	{
		private string _text;

		internal UnitConversionSettingsNode(UnitConversionDiffContentProvider provider, string text)
			: base(provider)
		{
			_text = text;
		}

		#region IDiffGenericNode implementation
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			// The exact-type check runs before the cast, so the cast below cannot fail.
			if (GetType() != other.GetType())
				return false;
			return ((UnitConversionSettingsNode)other)._text == _text;
		}

		public override string GetString() { return _text; }
		#endregion // IDiffGenericNode implementation
	}

	/// <summary>
	/// Leaf for the conversion's type; it compares and displays by the type's Name.
	/// </summary>
	sealed class SingleNodeConversionType : ConversionModifiableNode
	{
		internal SingleNodeConversionType(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider, conversion)
		{
		}

		#region IDiffGenericNodeWithSimpleValue implementation
		public override object Value
		{
			get
			{
				return _conversion.ConversionType;
			}
		}

		protected override void AssignValue(IUnitConversionBase conversion, object value)
		{
			// The value must be an IConversionType, otherwise the cast throws
			// InvalidCastException.
			conversion.ConversionType = (IConversionType)value;
		}
		#endregion

		#region IDiffGenericNode implementation
		/// <summary>
		/// Null handling: if both types are null the nodes are equal, and if exactly one is null
		/// they differ. Otherwise the two Name values decide, so two distinct type objects with
		/// equal names count as equal.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			SingleNodeConversionType other = other_ as SingleNodeConversionType;
			if (other == null)
				return false;

			if (_conversion.ConversionType == null &&  other._conversion.ConversionType != null)
				return false;

			if (_conversion.ConversionType != null && other._conversion.ConversionType == null)
				return false;

			if (_conversion.ConversionType == null &&  other._conversion.ConversionType == null)
				return true;

			return _conversion.ConversionType.Name == other._conversion.ConversionType.Name;
		}

		/// <summary>
		/// Shows the type's name, or an empty string when there is no conversion or no type.
		/// </summary>
		public override string GetString()
		{
			if (_conversion != null && _conversion.ConversionType != null)
				return _conversion.ConversionType.Name.ToString();
			return string.Empty;
		}

		/// <summary>
		/// Returns the type's SmallIcon when there is a type and it has one, and null in every
		/// other case.
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get
			{
				if (_conversion.ConversionType != null)
				{
					System.Drawing.Icon icon = _conversion.ConversionType.SmallIcon;
					if (icon != null)
						return icon;
				}
				return null;
			}
		}
		#endregion
	}

	/// <summary>
	/// Leaf for the free-text setting of the conversion type.
	/// </summary>
	sealed class SingleNodeTypeSetting : ConversionModifiableNode
	{
		internal SingleNodeTypeSetting(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider, conversion)
		{
		}

		#region IDiffGenericNodeWithSimpleValue implementation
		public override object Value
		{
			get
			{
				return _conversion.ConversionSetting;
			}
		}

		protected override void AssignValue(IUnitConversionBase conversion, object value)
		{
			// The value must be a string or null; any other type makes the cast throw.
			conversion.ConversionSetting = (string)value;
		}
		#endregion

		#region IDiffGenericNode implementation
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			SingleNodeTypeSetting other = other_ as SingleNodeTypeSetting;
			if (other == null)
				return false;

			// String == compares ordinally, and two null settings count as equal.
			return _conversion.ConversionSetting == other._conversion.ConversionSetting;
		}

		public override string GetString()
		{
			if (_conversion != null && _conversion.ConversionSetting != null)
				return _conversion.ConversionSetting;
			return string.Empty;
		}
		#endregion
	}

	/// <summary>
	/// Leaf for the kind of condition that gates the conversion.
	/// </summary>
	sealed class SingleNodeConditionType : ConversionModifiableNode
	{
		internal SingleNodeConditionType(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider, conversion)
		{
		}

		#region IDiffGenericNodeWithSimpleValue implementation
		public override object Value
		{
			get
			{
				return _conversion.ConversionCondition;
			}
		}
		protected override void AssignValue(IUnitConversionBase conversion, object value)
		{
			conversion.ConversionCondition = (ConversionCondition)value;
		}
		#endregion

		#region IDiffGenericNode implementation
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			SingleNodeConditionType other = other_ as SingleNodeConditionType;
			if (other == null)
				return false;

			// Compares the two condition values directly with ==.
			return _conversion.ConversionCondition == other._conversion.ConversionCondition;
		}

		/// <summary>
		/// Maps NO_CONDITION to the literal "TRUE" and maps VARIABLE and IECLANGUAGE to localized
		/// texts. Any other value falls back to its ToString().
		/// </summary>
		public override string GetString()
		{
			if (_conversion != null)
			{
				if (_conversion.ConversionCondition == ConversionCondition.NO_CONDITION)
				{
					return "TRUE";
				}
				else if (_conversion.ConversionCondition == ConversionCondition.VARIABLE)
				{
					return Strings.ConditionVariable;
				}
                else if (_conversion.ConversionCondition == ConversionCondition.IECLANGUAGE)
                {
                    return Strings.ConditionLanguage;
                }
				else
				{
					return _conversion.ConversionCondition.ToString();
				}
			}
			return string.Empty;
		}
		#endregion

	}

	/// <summary>
	/// Leaf for the condition value. Some conversion types take this value from the type itself
	/// rather than from ConditionValue.
	/// </summary>
	sealed class SingleNodeConditionSetting : ConversionModifiableNode
	{
		internal SingleNodeConditionSetting(UnitConversionDiffContentProvider provider, IUnitConversionBase conversion)
			: base(provider, conversion)
		{
		}

		#region IDiffGenericNodeWithSimpleValue implementation
		public override object Value
		{
			get
			{
				return _conversion.ConditionValue;
			}
		}

		protected override void AssignValue(IUnitConversionBase conversion, object value)
		{
			conversion.ConditionValue = (string)value;
		}

		#endregion

		#region IDiffGenericNode implementation
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			SingleNodeConditionSetting other = other_ as SingleNodeConditionSetting;
			if (other == null)
				return false;

			// Only this node's conversion type is tested. For example, if the left type supplies
			// values ["a", "b"] and the right type does not implement the interface, the
			// comparison is "(a), (b)" against "", which is unequal.
			if (_conversion.ConversionType is IConversionTypeUsesConditionSetting2)
			{
				return GetValueForConversionTypeThatHandlesCondition(_conversion) ==
				       GetValueForConversionTypeThatHandlesCondition(other._conversion);
			}
			else
			{
				return _conversion.ConditionValue == other._conversion.ConditionValue;
			}
		}

		/// <summary>
		/// Shows the type-supplied values when the type implements
		/// IConversionTypeUsesConditionSetting2. Otherwise it shows ConditionValue, or an empty
		/// string when that is null.
		/// </summary>
		public override string GetString()
		{
			if (_conversion != null)
			{
				if (_conversion.ConversionType is IConversionTypeUsesConditionSetting2)
				{
					return GetValueForConversionTypeThatHandlesCondition(_conversion);
				}
				else if (_conversion.ConditionValue != null)
				{
					return _conversion.ConditionValue;
				}
			}
			return string.Empty;
		}
		#endregion // IDiffGenericNode implementation

		/// <summary>
		/// Reads the values from the conversion's type, not from the conversion. It wraps each
		/// value in brackets and joins them with ", ", so ["x&gt;1", "y"] becomes "(x&gt;1), (y)".
		/// An empty sequence or a type without the interface gives "".
		/// </summary>
		private string GetValueForConversionTypeThatHandlesCondition(IUnitConversionBase conversion)
		{
			string stValue = string.Empty;
			if (conversion.ConversionType is IConversionTypeUsesConditionSetting2)
			{
				foreach (string stV in (conversion.ConversionType as IConversionTypeUsesConditionSetting2).GetConditionValue())
				{
					stValue += "(";
					stValue += stV;
					stValue += ")";
					stValue += ", ";
				}
				// Cuts the trailing ", " added after the last value. The guard keeps Remove from
				// running on an empty string, where Length - 2 would be out of range.
				if (!string.IsNullOrEmpty(stValue))
					stValue = stValue.Remove(stValue.Length - 2, 2);
			}

			return stValue;
		}
	}
}

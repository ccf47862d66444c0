/*
 * Defines the node types that make up a text list comparison tree. Every node keeps its content
 * provider and a child list filled through AddChild, and subclasses decide equality in EqualsFlat
 * and display text in GetString. Value-carrying nodes implement IDiffGenericNodeWithSimpleValue.
 * For these, GetString prefers a value held for the node in the modifications table over the
 * node's own value. AssignValue writes an accepted value into the object being modified, after
 * resolving it to an ITextListObject through the provider's GetTextListObject. Row-based nodes
 * find their target row either by its stored index or by its row ID.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using System.Drawing;

namespace PELTELOR.ElreVia.TextList
{
	#region Node classes
		/// <summary>
		/// Common base of every node in the tree: it holds the content provider and the child list
		/// exposed through ChildNodes, and returns no icon unless a subclass overrides Icon.
		/// </summary>
		internal abstract class TextListDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
		{
		#region Data members

			/// <summary>
			/// The associated content provider.
			/// </summary>
			protected IDiffGenericContentProviderBase _provider;

		#endregion Data members

		#region Abstract and virtual methods

			/// <summary>
			/// Tells whether the parameter node is of the same type and has
			/// the same content as this node. And only this node. It doesn't use
			/// the <see cref="ChildNodes"/> information.
			/// </summary>
			/// <param name="other">The <see cref="IDiffGenericNode"/> to compare</param>
			/// <returns><c>True</c> if this node an the parameter nodes are equal, and only those nodes</returns>
			abstract public bool EqualsFlat(IDiffGenericNode other);

		#endregion //Abstract and virtual methods


		
		#region Node helper functions

			/// <summary>
			/// The categories
			/// </summary>
			protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();

		#endregion Node helper functions

		#region Constructor


		/// <summary>
		/// Initializes a new instance of the <see cref="TextListDiffNodeBase"/> class.
		/// </summary>
		/// <param name="provider">The provider.</param>
		protected TextListDiffNodeBase(IDiffGenericContentProviderBase provider)
		{
			// Checked only in debug builds; in a release build a null provider is stored, and
			// Provider and ProviderIntern then return null.
			Debug.Assert(provider != null, "provider != null");
			_provider = provider;
		}

		#endregion

		#region IDiffGenericNode Members

		/// <summary>
		/// The string that is the basis for comparison
		/// as well as the display to the user.
		/// </summary>
		/// <returns>StringRepresentation to compare and display</returns>
		abstract public String GetString();

		/// <summary>
		/// The categories
		/// </summary>
		public IList<IDiffGenericNode> ChildNodes
		{
			get
			{
				// Returns the field itself, not a copy, so anything added through ChildNodes
				// becomes a child of this node.
				return _children;
			}
		}

		/// <summary>
		/// Gets the icon for this node.
		/// </summary>
		/// <remarks>
		/// May be <c>null</c>, but can be provided for nodes in case
		/// they need an icon.
		/// </remarks>
		public virtual Icon Icon
		{
			get
			{
				return null;
			}
		}

		internal void AddChild(IDiffGenericNode node)
		{
			// Null children are rejected only by this debug assertion; a release build adds them
			// to the list.
			Debug.Assert(node != null, "node != null");
			_children.Add(node);
		}

		#endregion //IDiffGenericNode Members

		#region IDiffGenericNodeWithProvider Members

		public IDiffGenericContentProviderBase Provider
		{
			get
			{
				return _provider;
			}
		}

		internal TextListBaseDiffContentProvider ProviderIntern
		{
			get
			{
				// Uses an as-cast, so a provider of any other type yields null; the AssignValue
				// methods below call GetTextListObject through this property.
				return _provider as TextListBaseDiffContentProvider;
			}
		}
		#endregion //IDiffGenericNodeWithProvider
		}

		/// <summary>
		/// Sentinel node
		/// </summary>
		internal sealed class SentinelDiffNode : TextListDiffNodeBase
		{
		#region Constructor

			internal SentinelDiffNode(IDiffGenericContentProviderBase provider) : base(provider) { }

		#endregion Constructor

		#region TextListDiffNodeBase Members

			public override bool EqualsFlat(IDiffGenericNode other)
			{
				// Never reports equality, not even when compared with another sentinel.
				return false;
			}

			public override string GetString()
			{
				throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
			}

		#endregion //TextListDiffNodeBase Members
		}

		/// <summary>
		/// A node displayed as a fixed string with an optional icon; equality depends only on the
		/// runtime type and the string.
		/// </summary>
		abstract internal class IconStringDiffNode : TextListDiffNodeBase
		{
		#region Data members

			private readonly String _string;
			private readonly Icon _icon;

		#endregion Data members

		#region Constructor

		internal IconStringDiffNode(IDiffGenericContentProviderBase provider, string @string, Icon icon)
			: base(provider)
		{
			Debug.Assert(@string != null, "@string != null");
			_string = @string;
			_icon = icon;
		}

		#endregion

		#region TextListDiffNodeBase Members

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			// The check requires the exact same runtime type, so a CategoryDiffNode and a
			// SentinelCategoryDiffNode with the same text are not equal.
			if (GetType() != other_.GetType())
			{
				return false;
			}
			IconStringDiffNode other = other_ as IconStringDiffNode;
			// String equality here is ordinal and case-sensitive, so "Items" and "items" count as
			// different.
			return other != null && other._string == _string;
		}

		public override string GetString()
		{
			return _string;
		}

		#endregion //TextListDiffNodeBase Members

		#region IDiffGenericNode Members

		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		#endregion //IDiffGenericNode Members
		}

		/// <summary>
		/// A heading for the categories and languages
		/// </summary>
		internal class CategoryDiffNode : IconStringDiffNode
		{
		#region Constructor

			internal CategoryDiffNode(IDiffGenericContentProviderBase provider, string category, Icon icon)
				: base(provider, category, icon)
			{ }

		#endregion Constructor
		}

		/// <summary>
		/// Category heading that also carries a simple value, which is initially the category text.
		/// </summary>
		internal class SentinelCategoryDiffNode : CategoryDiffNode,
		IDiffGenericNodeOpposeDespiteChanges, IDiffGenericNodeWithSimpleValue
		{
		#region Data members

			private Object _value;

		#endregion Data members

		#region Constructor

			internal SentinelCategoryDiffNode(IDiffGenericContentProviderBase provider, string category, Icon icon)
				: base(provider, category, icon)
			{
				_value = category;
			}

		#endregion Constructor

		#region IDiffGenericNodeWithSimpleValue Members

			public void AssignValue(IObject modifiableObject, Object value)
			{
				// Only the node's stored value is replaced; the modifiable object passed in is not
				// touched.
				_value = value;
			}

			public object Value
			{
				get
				{
					return _value;
				}
			}

		#endregion //IDiffGenericNodeWithSimpleValue Members
		}

		/// <summary>
		/// Heading with the text list icon. The first constructor adds no child, the second adds
		/// the node it is given, and the third adds a ValueDiffNode built from a value and a
		/// delegate. Only the third constructor uses the modifications table.
		/// </summary>
		internal sealed class SettingDiffNode : IconStringDiffNode
		{
		#region Constructor

			internal SettingDiffNode(IDiffGenericContentProviderBase provider,
				IDiffGenericModificationsTable modificationsTable, String setting)
				: base(provider, setting, Icons.TextListSmall) { }

			internal SettingDiffNode(IDiffGenericContentProviderBase provider,
				IDiffGenericModificationsTable modificationsTable, String setting, IDiffGenericNode node)
				: base(provider, setting, Icons.TextListSmall)
			{
				AddChild(node);
			}
		internal SettingDiffNode(IDiffGenericContentProviderBase provider,
			IDiffGenericModificationsTable modificationsTable, String setting,
			Object value, AssignmentDelegate assignDelegate)
			: base(provider, setting, Icons.TextListSmall)
			{
				AddChild(new ValueDiffNode(provider, modificationsTable, value, assignDelegate));
			}
		#endregion Constructor

		}

		/// <summary>
		/// Leaf that holds a value together with the delegate that writes an accepted value into
		/// the text list.
		/// </summary>
		internal sealed class ValueDiffNode : TextListDiffNodeBase, IDiffGenericNodeWithSimpleValue
		{
		#region Data members

			private readonly object _value;
			private readonly IDiffGenericModificationsTable _modificationsTable;
			private readonly AssignmentDelegate _delegate;

		#endregion Data members

		#region Constructor

			internal ValueDiffNode(IDiffGenericContentProviderBase provider,
				IDiffGenericModificationsTable modificationsTable, Object value, AssignmentDelegate assignDelegate)
				: base(provider)
			{
				Debug.Assert(modificationsTable != null, "modificationsTable != null");
				Debug.Assert(assignDelegate != null, "assignDelegate != null");
				_modificationsTable = modificationsTable;
				_value = value;
				_delegate = assignDelegate;
			}

		#endregion Constructor

		#region TextListDiffNodeBase Members

			public override bool EqualsFlat(IDiffGenericNode other_)
			{
				ValueDiffNode other = other_ as ValueDiffNode;
				if (other == null)
				{
					return false;
				}
				// Object.Equals treats two nulls as equal and otherwise calls the value's own
				// Equals, so two separately boxed 3s are equal.
				return Object.Equals(_value, other._value);
			}

			public override string GetString()
			{
				object acceptValue;
				// A value accepted for this node in the modifications table takes precedence for
				// display; a null value in either place shows as an empty string.
				if (_modificationsTable.TryGetAcceptValue(this, out acceptValue))
				{
					return GetString(acceptValue);
				}
				return GetString(_value);
			}

			private string GetString(object effectiveValue)
			{
				if (effectiveValue == null)
				{
					return "";
				}
				return effectiveValue.ToString();
			}

		#endregion //TextListDiffNodeBase Members

		#region IDiffGenericNodeWithSimpleValue Members

			public void AssignValue(IObject modifiableObject, object value)
			{
				// The delegate receives the text list resolved from the object being modified,
				// along with the accepted value; the node's own stored value is not used here.
				ITextListObject textList = ProviderIntern.GetTextListObject(modifiableObject);
				Debug.Assert(textList != null, "textList != null");
				_delegate.Invoke(textList, value);
			}

			public object Value
			{
				get
				{
					return _value;
				}
			}

		#endregion //IDiffGenericNodeWithSimpleValue Members
		}

		/// <summary>
		/// Base for row nodes that have no value to assign; it keeps the row and the modifications
		/// table for its subclasses.
		/// </summary>
		abstract internal class TextListNotModifiableNode : TextListDiffNodeBase
		{
		#region Data members

			/// <summary>
			/// _textListItem
			/// </summary>
			protected ITextListRow _textListRow;

			/// <summary>
			/// _modificationsTable
			/// </summary>
			protected readonly IDiffGenericModificationsTable _modificationsTable;

		#endregion Data members

		#region Constructor

			/// <summary>
			/// TextListNotModifiableNode
			/// </summary>
		internal TextListNotModifiableNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, ITextListRow textListRow)
				: base(provider)
			{
				_textListRow = textListRow;
				_modificationsTable = modificationsTable;
			}

		#endregion Constructor
		}

		/// <summary>
		/// Base for nodes that edit one field of a row. Value reads that field from the row
		/// captured when the tree was built, while AssignValue looks up a row again by its stored
		/// index in the object being modified.
		/// </summary>
		abstract internal class TextListModifiableNode : TextListDiffNodeBase, IDiffGenericNodeWithSimpleValue
		{
		#region Data members

			/// <summary>
			/// _modificationsTable
			/// </summary>
			protected readonly IDiffGenericModificationsTable _modificationsTable;

			/// <summary>
			/// _textListItem
			/// </summary>
			protected ITextListRow _textListRow;

			/// <summary>
			/// _iIndex
			/// </summary>
			protected int _iIndex;

		#endregion Data members

		#region Constructor

			/// <summary>
			/// TextListModifiableNode
			/// </summary>
			internal TextListModifiableNode(IDiffGenericContentProviderBase provider,
				IDiffGenericModificationsTable modificationsTable, ITextListRow textListRow, int iIndex)
				: base(provider)
			{
				_modificationsTable = modificationsTable;
				_textListRow = textListRow;
				_iIndex = iIndex;
			}

		#endregion Constructor

		#region IDiffGenericNodeWithSimpleValue Members
			public abstract object Value
			{
				get;
			}

			protected abstract void AssignValue(ITextListRow textListRow, object value);

			public void AssignValue(IObject modifiableObject, object value)
			{
				// Retrieving the TextListObject...
				ITextListObject textList = ProviderIntern.GetTextListObject(modifiableObject);
				Debug.Assert(textList != null, "textList != null");

				// Retrieving the textListItem...
				ITextListRow textListRow = textList.GetTextListRowAt(_iIndex);
				Debug.Assert(textListRow != null, "textListRow != null");

				AssignValue(textListRow, value);
			}

			public override String GetString()
			{
				object acceptValue;
				// Value is abstract here, so each subclass decides which row field is displayed
				// when no accepted value exists in the modifications table.
				if (_modificationsTable.TryGetAcceptValue(this, out acceptValue))
				{
					return GetString(acceptValue);
				}
				return GetString(Value);
			}

			private string GetString(object effectiveValue)
			{
				if (effectiveValue == null)
				{
					return "";
				}
				return effectiveValue.ToString();
			}
		#endregion //IDiffGenericNodeWithSimpleValue Members
		}

		internal sealed class TextListIdNode : TextListModifiableNode
		{
		#region Constructor
			/// <summary>
			/// TextListIdNode
			/// </summary>
			internal TextListIdNode(IDiffGenericContentProviderBase provider,
				IDiffGenericModificationsTable modificationsTable, ITextListRow textListRow, int iIndex)
				: base(provider, modificationsTable, textListRow, iIndex)
			{ }

		#endregion Constructor

		#region TextListNotModifiableNode Members

			public override bool EqualsFlat(IDiffGenericNode other_)
			{
				TextListIdNode other = other_ as TextListIdNode;
				if (other == null)
				{
					return false;
				}
				// Equality compares only the two rows' IDs and ignores their other fields.
				return _textListRow.ID == other._textListRow.ID;
			}

		#endregion //TextListNotModifiableNode Members

		#region IDiffGenericNodeWithSimpleValue Members

			protected override void AssignValue(ITextListRow textListRow, object value)
			{
				Debug.Assert(textListRow != null, "textListRow != null");
				// The cast throws InvalidCastException when the accepted value is not a string; a
				// null value passes the cast and is assigned.
				textListRow.ID = (string)value;
			}

			public override object Value
			{
				get
				{
					return _textListRow.ID;
				}
			}

		#endregion //IDiffGenericNodeWithSimpleValue Members
		}

		internal sealed class TextListDefaultNode : TextListModifiableNode
		{
		#region Constructor
			/// <summary>
			/// TextListDefaultNode
			/// </summary>
			internal TextListDefaultNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, ITextListRow textListRow, int iIndex)
				: base(provider, modificationsTable, textListRow, iIndex)
			{ }

		#endregion Constructor

		#region TextListNotModifiableNode Members

			public override bool EqualsFlat(IDiffGenericNode other_)
			{
				TextListDefaultNode other = other_ as TextListDefaultNode;
				if (other == null)
				{
					return false;
				}
				// Equality compares only the rows' Default values, not their display text.
				return _textListRow.Default == other._textListRow.Default;
			}

		#endregion //TextListNotModifiableNode Members

		#region IDiffGenericNodeWithSimpleValue Members

			protected override void AssignValue(ITextListRow textListRow, object value)
			{
				Debug.Assert(textListRow != null, "textListRow != null");
				textListRow.Default = (string)value;
			}

			public override object Value
			{
				get
				{
					return _textListRow.Default;
				}
			}

		#endregion //IDiffGenericNodeWithSimpleValue Members
		}

		/// <summary>
		/// Leaf for one language's text in one row. Unlike the modifiable nodes, it locates its row
		/// by ID when a value is assigned, not by index.
		/// </summary>
		internal sealed class LanguageValueNode : TextListDiffNodeBase, IDiffGenericNodeWithSimpleValue
		{
		#region Constructor

		internal static bool CanAcceptSingle(LanguageValueNode left, LanguageValueNode right)
		{
			// Compares only the two nodes' language names; their values are not checked.
			return left._stLanguage == right._stLanguage;
		}

		internal LanguageValueNode(IDiffGenericContentProviderBase provider,
											IDiffGenericModificationsTable modificationsTable,
											ITextListRow textListRow, string stLanguage, int iIndex, object value)
			: base(provider)
		{
			_modificationsTable = modificationsTable;
			_textListRow = textListRow;
			_stLanguage = stLanguage;
			_iIndex = iIndex;
			_value = value;
		}
		#endregion Constructor

		#region Data members

		private readonly IDiffGenericModificationsTable _modificationsTable;
		private ITextListRow _textListRow;
		private string _stLanguage;
		private int _iIndex;
		private object _value;
		#endregion Data members

		#region TextListDiffNodeBase Members

		/// <summary>
		/// Tells whether the parameter node is of the same type and has
		/// the same content as this node. And only this node. It doesn't use
		/// the <see cref="ChildNodes"/> information.
		/// </summary>
		/// <param name="other">The <see cref="IDiffGenericNode"/> to compare</param>
		/// <returns><c>True</c> if this node an the parameter nodes are equal, and only those nodes</returns>
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			LanguageValueNode other = other_ as LanguageValueNode;
			if (other == null)
			{
				return false;
			}
			// Comparing display strings means a null value and an empty string count as equal. An
			// accepted value in the modifications table also takes part in the comparison.
			return (GetString() == other.GetString());
		}

		#endregion //TextListDiffNodeBase Members
		#region IDiffGenericNodeWithSimpleValue Members


		/// <summary>
		/// Assign the value to some object
		/// </summary>
		/// <param name="modifiableObject">The object to modify.</param>
		/// <param name="value">The value to assign to it</param>
		public void AssignValue(IObject modifiableObject, object value)
		{
			ITextListObject textList = ProviderIntern.GetTextListObject(modifiableObject);
			Debug.Assert(textList != null, "textList != null");

			int index = -1;
			// If the modifiable object has no row with this node's row ID, the method returns
			// without writing anything.
			if(textList.ContainsText(_textListRow.ID, 0, out index))
			{
				ITextListRow row = textList.GetTextListRowAt(index);
				Debug.Assert(row != null, "textListRow != null");

				ArrayList languages = textList.Languages;
					
				int i = 0;
				// The language's position in the Languages list gives the column. With the
				// languages en, de and fr, a value for fr is written to LanguageTexts[2] as a
				// string, and a null value is written as an empty string. A language that is not
				// in the list writes nothing.
				foreach(string language in languages)
				{
					if(_stLanguage == language)
					{
						row.LanguageTexts[i] =  GetString(value);
						return;
					}
					i++;
				}
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		public object Value
		{
			get
			{
				// Returns the value captured when the node was built; any value accepted in the
				// modifications table is only reflected in GetString.
				return _value;
			}
		}

		#endregion //IDiffGenericNodeWithSimpleValue Members

		#region TextListDiffNodeBase Members

		public override string GetString()
		{
			object acceptValue;
			// The same lookup order as in the other value nodes: an accepted value first, then the
			// stored value, with null shown as an empty string.
			if (_modificationsTable.TryGetAcceptValue(this, out acceptValue))
			{
				return GetString(acceptValue);
			}
			return GetString(_value);
		}

		private string GetString(object effectiveValue)
		{
			if (effectiveValue == null)
			{
				return "";
			}
			return effectiveValue.ToString();
		}


		#endregion TextListDiffNodeBase
	}

	#endregion Node classes



}

/*
 * Defines the nodes that a generic project-compare tree is built from for a visual object. The
 * node kinds are labels (plain, category, setting and sentinel nodes), value nodes for interface
 * lines and the named background color, and a node for a parameter on a frame visualization. Every
 * node keeps the content provider it was created with and an ordered list of child nodes. The diff
 * engine pairs nodes through EqualsFlat and shows them through GetString; value nodes first ask
 * the modifications table for an accepted value and fall back to their stored one. Merged results
 * go back into the visual object through AssignValue or, for the interface list, through
 * InsertAndDeleteFromList.
 */
#pragma warning disable 1591 // Missing XML Kommentar

namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;

    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualElem;

    using VisualObject;
    using PropertyView;

    /// <summary>
    /// Common base of all nodes here: it holds the provider and the child list and leaves flat
    /// comparison and display text to subclasses.
    /// </summary>
    internal abstract class VisualDiffNodeBase : _3S.ElreVia.ProjectCompare.IDiffGenericNode, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithProvider
	{
		#region class variables

		/// <summary>
		/// Source VisualObject
		/// </summary>
		protected _3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase _provider;

		#endregion

		#region constructor

		/// <summary>
		/// The null check is a Debug.Assert only, so a release build stores a null provider without
		/// complaint.
		/// </summary>
		protected VisualDiffNodeBase(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider)
		{
			Debug.Assert(provider != null, "provider != null");

			_provider = provider;
		}

		#endregion


		#region class _children

		/// <summary>
		/// ChildNodes returns this same list instance rather than a copy, so anything added through
		/// it changes this node's children directly.
		/// </summary>
		protected LList<_3S.ElreVia.ProjectCompare.IDiffGenericNode> _children =
			new LList<_3S.ElreVia.ProjectCompare.IDiffGenericNode>();
		public IList<_3S.ElreVia.ProjectCompare.IDiffGenericNode> ChildNodes { get { return _children; } }

		/// <summary>
		/// Without an override a node has no icon; IconStringDiffNode returns the icon it was
		/// given.
		/// </summary>
		public virtual Icon Icon { get { return null; } }

		public abstract bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other);
		public abstract string GetString();

		/// <summary>
		/// Children keep the order in which they are added; InterfaceListNode relies on that order
		/// when it walks children by rising virtual index.
		/// </summary>
		internal void AddChild(_3S.ElreVia.ProjectCompare.IDiffGenericNode node)
		{
			Debug.Assert(node != null, "node != null");

			this._children.Add(node);
		}
		#endregion
		#region IDiffGenericNodeWithProvider Member

		/// <summary>
		/// Returns the provider passed to the constructor; InterfaceListNode checks it for a
		/// VisualDiffContentProvider to set a flag.
		/// </summary>
		public _3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase Provider
		{
			get { return this._provider; }
		}
		#endregion
	}

    /// <summary>
    /// Nodes, die das Ende einer Liste markieren und nicht angezeigt werden sollen.
    /// </summary>
    internal sealed class SentinelDiffNode : VisualDiffNodeBase
    {
		#region constructor
		internal SentinelDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider)
			: base(provider) { }
		#endregion

		/// <summary>
		/// Returning false even for another sentinel means the engine never pairs a sentinel with
		/// anything.
		/// </summary>
		public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other)
		{
			return false;
		}
		/// <summary>
		/// Sentinels only mark a list end, so asking for display text is treated as a usage error.
		/// </summary>
		public override string GetString()
		{
			throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
		}

    }

    /// <summary>
    /// This is a string node which can have an icon on the left.
    /// </summary>
    internal class IconStringDiffNode : VisualDiffNodeBase
    {
		#region class variables

		/// <summary>
		/// This text serves as display string, compare key and Name, so changing Name also changes
		/// later EqualsFlat results.
		/// </summary>
		protected string _string;
		private readonly Icon _icon;
		#endregion

		#region constructor
		internal IconStringDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, string @string, Icon icon)
			: base(provider)
		{
			Debug.Assert(@string != null, "@string != null");

			this._string = @string;
			this._icon = icon;
		}
		#endregion

		#region DiffNode Members

		/// <summary>
		/// Two nodes match only if their runtime types are exactly the same and their texts are
		/// equal by ordinal comparison; the icon is ignored. A CategoryDiffNode and a plain
		/// IconStringDiffNode with the same text therefore do not match.
		/// </summary>
		public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
		{
			if (this.GetType() != other_.GetType())
				return false;

			IconStringDiffNode other = other_ as IconStringDiffNode;
			return other != null && other._string == this._string;
		}
		#endregion

		public override string GetString()
		{
			return this._string;
		}

		internal string Name
		{
            get { return this._string; }
            set { this._string = value; }
        }
		public override Icon Icon
		{
			get { return this._icon; }
		}
	}

	/// <summary>
	/// Category node (for example "interface" or "settings"). When unmodified in the diff tool, a category node contains all the
    /// information about modifications under it.
	/// </summary>
	internal class CategoryDiffNode : IconStringDiffNode
	{
		/// <summary>
		/// Adds no behaviour of its own; the separate type keeps categories apart from other labels
		/// in the exact-type check of EqualsFlat.
		/// </summary>
		internal CategoryDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, string category, Icon icon)
			: base(provider, category, icon)
		{ }
	}

    /// <summary>
    /// Node that represents the "nonexisting element". This could be interpreted as a status if this existed as a
    /// value type; but since this is a reference type it can also exist "in between" value types as the sentinel for
    /// a list.
    /// </summary>
    internal class SentinelCategoryDiffNode : CategoryDiffNode, _3S.ElreVia.ProjectCompare.IDiffGenericNodeOpposeDespiteChanges, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Starts out as the category text and is replaced by whatever AssignValue is given.
        /// </summary>
        private object _value;

		internal SentinelCategoryDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, string category, Icon icon)
            : base(provider, category, icon)
        {
            this._value = category;
        }

        #region IDiffGenericNodeWithSimpleValue Member

        /// <summary>
        /// Only this node's value changes; the modifiable object argument is ignored.
        /// </summary>
        public void AssignValue(Core.Objects.IObject modifiableObject, object value)
        {
            this._value = value;
        }

        public object Value
        {
            get { return this._value; }
        }
        #endregion
    }

    /// <summary>
    /// Decorator for CategoryDiffNode that make it a list node
    /// </summary>
    internal class ListCategoryNodeWrapper : CategoryDiffNode, _3S.ElreVia.ProjectCompare.IDiffGenericListNode
    {
		/// <summary>
		/// Stays null until SetBaseList is called, and every list operation is forwarded to it, so
		/// SetBaseList must come first.
		/// </summary>
		private _3S.ElreVia.ProjectCompare.IDiffGenericListNode _listNode;

		internal ListCategoryNodeWrapper(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, string category, Icon icon)
			: base(provider, category, icon)
		{ }

		internal void SetBaseList(_3S.ElreVia.ProjectCompare.IDiffGenericListNode listNode)
		{
			Debug.Assert(listNode != null, "listNode != null");
			this._listNode = listNode;
		}

		#region IDiffGenericNodeList Member

		public void InsertAndDeleteFromList(Core.Objects.IObject obj, IEnumerable<_3S.ElreVia.ProjectCompare.IDiffGenericListMemberNode> insertions, IEnumerable<_3S.ElreVia.ProjectCompare.IDiffGenericListMemberNode> deletions)
		{
			this._listNode.InsertAndDeleteFromList(obj, insertions, deletions);
		}
		#endregion
	}

    /// <summary>
    /// Setting node (i.e. "Frame").
    /// </summary>
    internal sealed class SettingDiffNode : IconStringDiffNode
    {
        /// <summary>
        /// The label carries no icon and has exactly one child, the given node.
        /// </summary>
        internal SettingDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, string setting, _3S.ElreVia.ProjectCompare.IDiffGenericNode node)
			: base(provider, setting, null)
		{
			this.AddChild(node);
		}

		internal SettingDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, string setting, object value, AssignmentDelegate assignDelegate)
			: base(provider, setting, null)
		{
			// The value child carries the modifications table and the assignment delegate, so the
			// setting can be compared and written back through it.
			ValueDiffNode vdn = new ValueDiffNode(provider, modificationsTable, value, assignDelegate);
			this.AddChild(vdn);
		}
    }

	/// <summary>
	/// Node that represents the interface of a node ("InterfaceControl").
	/// </summary>
	internal sealed class InterfaceListNode : IconStringDiffNode, _3S.ElreVia.ProjectCompare.IDiffGenericListNode
	{
		internal InterfaceListNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, string @string, Icon icon)
			: base(provider, @string, icon)
		{ }

		/// <summary>
		/// Force a flat comparison to always succeed. This way we can print an old interface and a new interface if someone
		/// has modified the interface.
		/// </summary>
		public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other)
		{
			return true;
		}

		#region IDiffGenericNodeList Member

		/// <summary>
		/// Rebuilds the whole interface text from the children in order, leaving out deleted lines
		/// and placing each insertion by virtual index. Example: children at 0, 2 and 4, a deletion
		/// at 2 and an insertion at 3 give child 0, then insertion 3, then child 4. Each line's
		/// text comes from Value, not from the value accepted in the modifications table.
		/// </summary>
		public void InsertAndDeleteFromList(Core.Objects.IObject obj, IEnumerable<_3S.ElreVia.ProjectCompare.IDiffGenericListMemberNode> insertions, IEnumerable<_3S.ElreVia.ProjectCompare.IDiffGenericListMemberNode> deletions)
		{
			IVisualObject visualObject = obj as IVisualObject;
			Debug.Assert(visualObject != null, "visualObject != null");
			ITextDocument interfaceDocument = visualObject.Interface;
			System.Text.StringBuilder text = new StringBuilder(200);
			int lastIndex = -1;
			// The foreach casts every child to InterfaceValueNode, so any other child type throws
			// InvalidCastException.
			foreach (InterfaceValueNode varDeclNode in this.ChildNodes)
			{
				bool deleted = false;
				if (deletions != null)
				{
					// Deletions are matched by virtual index only, not by their text.
					foreach (InterfaceValueNode deletion in deletions)
					{
						if (varDeclNode.VirtualIndex == deletion.VirtualIndex)
						{
							deleted = true;
						}
					}
				}
				if (insertions != null)
				{
					foreach (InterfaceValueNode insertion in insertions)
					{
						// Writes insertions that fall strictly between the previous child's index
						// and this child's index ahead of this child. They are written in the
						// order the insertions enumerate, not sorted by index.
						if (lastIndex < insertion.VirtualIndex && insertion.VirtualIndex < varDeclNode.VirtualIndex)
						{
							text.Append(insertion.Value.ToString() + "\n");
						}
					}
				}

				// A deleted child writes nothing, but its index still becomes lastIndex, so
				// insertions just after it keep their place.
				if (!deleted)
				{
					text.Append(varDeclNode.Value.ToString() + "\n");
				}
				lastIndex = varDeclNode.VirtualIndex;
			}
			// Writes insertions beyond the last child's index. With no children lastIndex stays
			// -1, so every insertion with a non-negative index ends up here.
			if (insertions != null)
			{
				foreach (InterfaceValueNode insertion in insertions)
				{
					if (lastIndex < insertion.VirtualIndex)
					{
						text.Append(insertion.Value.ToString() + "\n");
					}
				}
			}
			string s = text.ToString();
			// Every line was written with a trailing newline; trimming drops the last one and any
			// empty lines at the end.
			interfaceDocument.Text = s.TrimEnd('\n');
			// Only a VisualDiffContentProvider gets the flag that records this method ran.
			VisualDiffContentProvider value = this.Provider as VisualDiffContentProvider;
			if (value!=null)
				value.InterfaceListNodeCalled = true;
		}
		#endregion
	}

    internal sealed class NamedColorBackgroundValueNode : VisualDiffNodeBase, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue
    {
		#region class variables

        /// <summary>
        /// Asked first on every GetString for a value the user has accepted for this node.
        /// </summary>
        private readonly _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable _modificationsTable;
        private object _value;
        private int _virtualIndex = -1;
		#endregion

        #region constructor

		internal NamedColorBackgroundValueNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, object value)
			: base(provider)
        {
            this._modificationsTable = modificationsTable;
            this._value = value;
        }
        #endregion
        #region DiffNode Members

        public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
        {
            NamedColorBackgroundValueNode other = other_ as NamedColorBackgroundValueNode;
            if (other == null)
                return false;
			return this.GetString() == other.GetString();
        }
        #endregion
        public override string GetString()
        {
            object effectiveValue;
            // The accepted value from the modifications table wins over the value given at
            // construction.
            if (this._modificationsTable.TryGetAcceptValue(this, out effectiveValue))
                return GetString(effectiveValue);
            else
                return GetString(this._value);
        }
        /// <summary>
        /// An object array is joined with ", " and its null items become empty, so {"Red", null, 5}
        /// gives "Red, , 5". An empty array falls through to the array's own ToString, and null
        /// gives "".
        /// </summary>
        private string GetString(object effectiveValue)
        {
            if (effectiveValue == null)
                return "";
            object[] parameterList = effectiveValue as object[];
            if (parameterList != null && parameterList.Length > 0)
            {
                String returnValue = parameterList[0] == null ? "" : parameterList[0].ToString();
                for (int i = 1; i < parameterList.Length; ++i)
                {
                    returnValue = returnValue + ", " + (parameterList[i] == null ? "" : parameterList[i].ToString());
                }
                return returnValue;
            }
            return effectiveValue.ToString();
        }
        #region IDiffGenericNodeWithSimpleValue Member

        /// <summary>
        /// Writes the value straight into the visual object's background settings and leaves this
        /// node's own value as it is. The cast to IVisualElemList3 throws if the element list
        /// doesn't implement it, and a background that isn't IBackgroundSettings2 is left
        /// unchanged.
        /// </summary>
        public void AssignValue(Core.Objects.IObject modifiableObject, object value)
        {
            IVisualObject vo = modifiableObject as IVisualObject;
            Debug.Assert(vo != null, "vo != null");
            IBackgroundSettings2 bs = ((IVisualElemList3)vo.VisualElemList).Background as IBackgroundSettings2;
            if (bs != null)
                bs.NamedBackgroundColor = value;
        }

        public object Value
        {
            get { return this._value; }
        }
        #endregion
        #region IDiffGenericNodeList Member


		public int VirtualIndex
		{
			get { return this._virtualIndex; }
			set { this._virtualIndex = value; }
		}
		#endregion
	}

    /// <summary>
    /// One line of the interface text; its virtual index places it among its siblings when
    /// InterfaceListNode rebuilds the text.
    /// </summary>
    internal sealed class InterfaceValueNode : VisualDiffNodeBase, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue, _3S.ElreVia.ProjectCompare.IDiffGenericListMemberNode
    {
		#region class variables

        private readonly _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable _modificationsTable;
        private object _value;
        private int _virtualIndex = -1;
		#endregion

        #region constructor

		internal InterfaceValueNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, object value)
			: base(provider)
        {
            this._modificationsTable = modificationsTable;
            this._value = value;
        }
        #endregion
        #region DiffNode Members

        /// <summary>
        /// Lines pair up when their effective texts are equal, so a line whose accepted value
        /// matches the other side counts as unchanged.
        /// </summary>
        public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
        {
            InterfaceValueNode other = other_ as InterfaceValueNode;
            if (other == null)
                return false;
			return this.GetString() == other.GetString();
        }
        #endregion
        public override string GetString()
        {
            object effectiveValue;
            if (this._modificationsTable.TryGetAcceptValue(this, out effectiveValue))
                return GetString(effectiveValue);
            else
                return GetString(this._value);
        }
		private string GetString(object effectiveValue)
		{
			if (effectiveValue == null)
				return "";
			return effectiveValue.ToString();
		}
		#region IDiffGenericNodeWithSimpleValue Member

		/// <summary>
		/// Only the stored value changes; the interface document changes only when
		/// InterfaceListNode rebuilds the text from Value.
		/// </summary>
		public void AssignValue(Core.Objects.IObject modifiableObject, object value)
		{
			this._value = value;
		}

		public object Value
		{
			get { return this._value; }
		}
		#endregion
		#region IDiffGenericNodeList Member


		/// <summary>
		/// Starts at -1 until a caller sets it; InterfaceListNode compares these indices to place
		/// insertions and find deletions.
		/// </summary>
		public int VirtualIndex
		{
			get { return this._virtualIndex; }
			set { this._virtualIndex = value; }
		}
		#endregion
	}

    /// <summary>
    /// A DiffNode for a parameter on a FrameVisualization
    /// </summary>
    internal sealed class FrameParameterDiffNode : PropertyDiffNode, _3S.ElreVia.ProjectCompare.IDiffGenericNodeOpposeDespiteChanges, IDiffVisualNodeWithSimpleValue, _3S.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// The visualization node whose referenced declarations AssignValue updates.
        /// </summary>
        private IVisualizationNode vnRefNode;

        public FrameParameterDiffNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable modificationsTable, PELTELOR.ElreVia.PropertyView.IPropertyViewNode3 node, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject, IVisualElem visualElem,
            string stElement, int iID, bool bInit, bool bLeft, bool bEmptyValue, ref int[] iIndexInParent, IVisualizationNode vnRefNode)
            : base(provider, modificationsTable, node, visualObject, visualElem, stElement, iID, bInit, bLeft, bEmptyValue, ref iIndexInParent)
        {
            this.vnRefNode= vnRefNode;
        }

        #region IDiffGenericNodeWithSimpleValue Member

        /// <summary>
        /// The value handed out is the name of the property view item, not the parameter's assigned
        /// content.
        /// </summary>
        public object Value { get { return PropertyViewNode.Item.Name; } }

        public void AssignValue(Core.Objects.IObject modifiableObject, object value)
        {
            AssignValue(modifiableObject, value, false);
        }

        /// <summary>
        /// Does anything only when the reference node is an IVisualizationNode5 and the target is a
        /// visual object. It finds the element whose Identification matches this node's element and
        /// that implements IVisualElem5, and returns quietly if there is none. It then rewrites the
        /// declaration identified by the CRC number to the new value's text, on the reference node
        /// and on the element's members.
        /// </summary>
        public void AssignValue(Core.Objects.IObject modifiableObject, object value, bool bUseGivenValue)
        {
            if(this.vnRefNode is IVisualizationNode5 && modifiableObject is PELTELOR.ElreVia.VisualObject.IVisualObject)
            {
                // The basic type node comes from the item's Tag; the null check is a Debug.Assert
                // only.
                IBasicTypeNode btn=PropertyViewNode?.Item.Tag as IBasicTypeNode;
                PELTELOR.ElreVia.VisualObject.IVisualObject vo= modifiableObject as PELTELOR.ElreVia.VisualObject.IVisualObject;
                Debug.Assert(btn!=null, "btn != null");
                IVisualElem5 ve = null;
                foreach(IVisualElem velem in vo.VisualElemList)
                {
                    if(velem.Identification == this.VisualElem.Identification && velem is IVisualElem5)
                    {
                        ve= velem as IVisualElem5;
                        break;
                    }
                }
                if(ve== null)
                    return;
                // This CRC number picks out which referenced declaration each
                // UpdateReferencedDeclaration call replaces.
                long m_iCrcNr= btn.CRCIdNumber;
                (this.vnRefNode as IVisualizationNode5).UpdateReferencedDeclaration(m_iCrcNr, value.ToString(), ve);
                IVisualElemMemberList vMemberList = ve.MemberList;
                for(int vElement = 0; vElement < vMemberList.Count; vElement++)
                {
                    IVisualElemMember vMember = vMemberList.GetVisualElemMember(vElement);
                    // Since && binds tighter than ||, a member qualifies if it is a structured
                    // node named "m_References" or if it is an IVisualizationNode5.
                    if(vMember.Value is IStructuredTypeNode && (vMember.Value as IStructuredTypeNode).Name == "m_References" || vMember.Value is IVisualizationNode5)
                    {
                        if (vMember.Value is IVisualizationNode5)
                            (vMember.Value as IVisualizationNode5).UpdateReferencedDeclaration(m_iCrcNr, value.ToString(), ve);
                        else if (vMember.Value is IStructuredTypeNode)
                        {
                            // Inside "m_References" only children that are dynamic arrays are
                            // searched, and only their IVisualizationNode5 items are updated.
                            for (int iSubTypeCount = 0; iSubTypeCount < (vMember.Value as IStructuredTypeNode).ChildCount; iSubTypeCount++)
                            {
                                if ((vMember.Value as IStructuredTypeNode).GetChild(iSubTypeCount) is IDynamicArrayNode)
                                {
                                    foreach (ITypeNode value2 in (vMember.Value as IStructuredTypeNode).GetChild(iSubTypeCount) as IDynamicArrayNode)
                                    {
                                        if (value2 is IVisualizationNode5)
                                            (value2 as IVisualizationNode5).UpdateReferencedDeclaration(m_iCrcNr, value.ToString(), ve);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two parameter nodes match when their display strings are equal.
        /// </summary>
        public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
        {
			FrameParameterDiffNode other = other_ as FrameParameterDiffNode;
            if (other == null)
                return false;

			if (this.GetString() != other.GetString())
                return false;

            return true;

        }
        #endregion
    }
}
#pragma warning restore 1591

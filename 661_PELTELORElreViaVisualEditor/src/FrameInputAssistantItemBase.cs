namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.InputAssistant;

	/// <summary>
	/// The FrameInputAssistantItem
	/// </summary>
	public abstract class FrameInputAssistantItemBase : IInputAssistantItem, IInputAssistantItemSupportsDocumentation
	{
		private string _stName;
		private FrameInputAssistantItemBase _parent;

		/// <summary>
		/// Gets a value indicating whether this <see cref="FrameInputAssistantItemBase" /> is selectable.
		/// </summary>
		/// <value><c>true</c> if selectable; otherwise, <c>false</c>.</value>
		public abstract bool Selectable { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="FrameInputAssistantItemBase"/> class.
		/// </summary>
		/// <param name="stName">Name of the <see cref="FrameInputAssistantItemBase"/>.</param>
		/// <param name="parent">The <see cref="FrameInputAssistantItemBase"/> parent.</param>
		/// <param name="frameType">Type of the frame.</param>
		public FrameInputAssistantItemBase(string stName, FrameInputAssistantItemBase parent, FrameType frameType)
			: this(stName, parent, frameType, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FrameInputAssistantItemBase"/> class.
		/// </summary>
		/// <param name="stName">Name of the <see cref="FrameInputAssistantItemBase"/>.</param>
		/// <param name="parent">The <see cref="FrameInputAssistantItemBase"/> parent.</param>
		/// <param name="frameType">Type of the frame.</param>
		/// <param name="bInstance">if set to <c>true</c> the node is an instance of a visualization.</param>
		public FrameInputAssistantItemBase(string stName, FrameInputAssistantItemBase parent, FrameType frameType, bool bInstance)
		{
			_parent = parent;
			_stName = stName;
			this.FrameType = frameType;
			this.InstanceNode = bInstance;
		}

		/// <summary>
		/// States the type of the stored frame
		/// </summary>
		public FrameType FrameType { get; }

		/// <summary>
		/// Gets a value indicating whether this is an instance node.
		/// </summary>
		protected bool InstanceNode { get; }

		#region IInputAssistantItemSupportsDocumentation Members

		/// <see cref="IInputAssistantItemSupportsDocumentation.HtmlDocumentation" />
		public string HtmlDocumentation
		{
			get { return null; }
		}

		#endregion

		internal void SetParent(FrameInputAssistantItemBase parent)
		{
			_parent = parent;
		}

		internal void AddChildItem(FrameInputAssistantItemBase item)
		{
			// AddChildItem and RemoveChildItem work on whatever list SetChildItems last installed,
			// and that list is shared with its creator.
			_children.Add(item);
		}

		internal void RemoveChildItem(FrameInputAssistantItemBase item)
		{
			_children.Remove(item);
		}

		internal void SetChildItems(List<FrameInputAssistantItemBase> items)
		{
			_children = items;
		}

		/// <see cref="IInputAssistantItem.GetItems()"/>
		public IInputAssistantItem[] GetItems()
		{
			// This returns a copy, so callers cannot change the child list through the result.
			IInputAssistantItem[] items = _children.ToArray();
			return items;
		}

		/// <summary>
		/// Retransfers the amout of child nodes.
		/// </summary>
		public int ChildCount
		{
			get { return _children.Count; }
		}

		#region IInputAssistantItem Members

		/// <see cref="IInputAssistantItem.Name" />
		public string Name
		{
			get { return _stName; }
		}

		/// <see cref="IInputAssistantItem.Type" />
		public string Type
		{
			get { return null; }
		}

		/// <see cref="IInputAssistantItem.Icon" />
		public Icon Icon
		{
			get
			{
				if (this.FrameType == FrameType.Frame)
				{
					return Icons.FrameIconSmall;
				}
				else if (this.FrameType == FrameType.TabControl)
				{
					return Icons.TabControlIconSmall;
				}
				else
				{
					if (this.InstanceNode)
					{
						return Icons.VarIconSmall;
					}

					return Icons.VisuIconSmall;
				}
			}
		}

		/// <see cref="IInputAssistantItem.QualifiedName" />
		public string QualifiedName
		{
			get
			{
				FrameInputAssistantItemBase parent = _parent;
				string tmp = _stName;

				// An instance node shows only its own name. Other nodes join all their ancestors
				// with dots, for example "Main.Frame1.Visu".
				if (!this.InstanceNode)
				{
					while (parent != null)
					{
						tmp = string.Format("{0}.{1}", parent._stName, tmp);
						parent = parent._parent;
					}
				}

				return tmp;
			}
		}

		/// <summary>
		/// Gets the name of this item prefixed by the name of its direct parent.
		/// </summary>
		public string TopLevelName
		{
			get
			{
				FrameInputAssistantItemBase parent = _parent;
				string tmp = _stName;

				// This adds only the direct parent, with no further ancestors. For example
				// "Frame1.Visu", even when the item sits deeper in the tree.
				if (parent != null)
				{
					tmp = string.Format("{0}.{1}", parent._stName, tmp);
				}

				return tmp;
			}
		}

		#endregion

		#region IInputAssistantItemSupportsDocumentation Members

		/// <see cref="IInputAssistantItemSupportsDocumentation.Documentation"/>
		public string Documentation
		{
			get { return Strings.FrameInputAssistantItem_Documentation; }
		}

		/// <see cref="IInputAssistantItemSupportsDocumentation.InputsOutputs"/>
		public IEnumerable<IDocumentationItem> InputsOutputs
		{
			get { return null; }
		}

		#endregion

		internal void RemoveEmptyVisuNodes()
		{
			// Children are cleaned first. A visualization node that is left empty below can then
			// be removed at this level too.
			foreach (FrameInputAssistantItemBase item in this._children)
			{
				item.RemoveEmptyVisuNodes();
			}

			// This removes only plain visualization nodes (FrameType.None) that have no children.
			// Frame and tab control nodes stay even when they are empty.
			this._children.RemoveAll(current => current.FrameType == FrameType.None &&	current.ChildCount == 0);
		}

		/// <summary>
		/// This counts the ancestors, so a root returns 0.
		/// </summary>
		internal int GetLevels()
		{
			int levels = 0;
			FrameInputAssistantItemBase parent = this._parent;
			while (parent != null)
			{
				levels++;
				parent = parent._parent;
			}

			return levels;
		}

		internal int GetChildLevels()
		{
			int maxlevel = 0;
			foreach (FrameInputAssistantItemBase child in this.GetItems())
			{
				this.GetMaxChildLevel(child, ref maxlevel);
			}

			// This is the depth of the deepest descendant relative to this item. Own depth 1 and
			// deepest grandchild depth 3 give 2. It returns 0 or less when there are no children.
			return maxlevel - this.GetLevels();
		}

		private void GetMaxChildLevel(FrameInputAssistantItemBase item, ref int nLevel)
		{
			nLevel = Math.Max(item.GetLevels(), nLevel);

			foreach (FrameInputAssistantItemBase child in item.GetItems())
			{
				this.GetMaxChildLevel(child, ref nLevel);
			}
		}

		private List<FrameInputAssistantItemBase> _children = new List<FrameInputAssistantItemBase>();
	}
}

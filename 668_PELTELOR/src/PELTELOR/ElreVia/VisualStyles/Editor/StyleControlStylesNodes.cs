/*
 * Builds the node model behind a tree-table view of a visual style's entries, along with the
 * renderer and editor that pick per-cell behavior by entry type. The entry-tree nodes (virtual,
 * sentinel, flat, tokenized) adapt style entries to IStyleEntriesTreeNode. StyleControlStylesNode
 * wraps one of them and mirrors its children into the view model, reporting inserts and removals
 * through the shared StyleControlStylesModel. Cell edits are never written to entries here:
 * SetValue checks and converts the value, then passes it to the model's Raise...Changed methods.
 * GenericRenderer and GenericEditor map a view node back to its model node and dispatch on
 * StyleEntry.Type, falling back to a label renderer and a text box editor.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
	/// <summary>
	/// [.VisualStyles.StyleEntriesTreeNode]: Special IStyleEntriesTreeNode implementation which
	/// represents virtual nodes (which are not contained in the style's enties list).
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("EntriesTreeNode (virtual): {NodeName}, ChildCount: {_children.Count}")]
	internal class StyleVirtualEntriesTreeNode : StyleEntriesHierarchicalNodeBase, IStyleEntriesTreeNode
	{
		/// <summary>
		/// Display name of the node; it is set at construction and replaced as a whole by
		/// SetNameToken.
		/// </summary>
		private string _token;

		// construction
		internal StyleVirtualEntriesTreeNode(string nodeName)
		{
			_token = nodeName;
		}

		// IStyleEntriesTreeNode implementation
		public override string NodeName
		{
			get	{ return _token; }
		}
		/// <summary>
		/// A virtual node only groups children and has no entry of its own, so its row in
		/// StyleControlStylesNode shows empty cells except the name.
		/// </summary>
		public override StyleDataEntry Entry
		{
			get { return null; }
		}
		/// <summary>
		/// The index is ignored because a virtual node holds a single token, its own name, which is
		/// replaced outright.
		/// </summary>
		public override void SetNameToken(string value, int index)
		{
			_token = value;
		}
	}

	/// <summary>
	/// [.VisualStyles.StyleEntriesSentinelNode]: Special IStyleEntriesTreeNode used as original root
	/// of the hierarchy. Its direct children are the first level tokens of the style's entries.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("EntriesTreeNode SENTINEL")]
	internal class StyleEntriesSentinelNode : StyleEntriesHierarchicalNodeBase, IStyleEntriesTreeNode
	{
		// IStyleEntriesTreeNode implementation
		public override string NodeName
		{
			// Fixed placeholder name, since the sentinel stands for the hidden root rather than an
			// entry.
			get	{ return "<SENTINEL>"; }
		}
		public override StyleDataEntry Entry
		{
			get { return null; }
		}
		/// <summary>
		/// Renaming the sentinel has no effect; its name stays the fixed placeholder.
		/// </summary>
		public override void SetNameToken(string value, int index)
		{
		}
	}

	/// <summary>
	/// [.VisualStyles.StyleFlatEntriesNode]: Special IStyleEntriesTreeNode implementation which 
	/// represents nodes in a flat tree.
	/// </summary>
   [System.Diagnostics.DebuggerDisplay("EntriesTreeNode (flat): {NodeName}")]
   internal class StyleFlatEntriesNode : IStyleEntriesTreeNode
   {
      /// <summary>
      /// The wrapped entry: NodeName and SetNameToken read and write its Name directly, so renaming
      /// a flat node renames the entry itself.
      /// </summary>
      private StyleDataEntry _entry;

      internal StyleFlatEntriesNode(StyleDataEntry entry)
      {
         _entry = entry;
      }

      #region IStyleEntriesTreeNode Members

      public string NodeName
      {
         get { return _entry.Name; }
      }

      public StyleDataEntry Entry
      {
         get { return _entry; }
      }

      /// <summary>
      /// The index is ignored because in a flat tree the whole entry name is treated as one token.
      /// </summary>
      public void SetNameToken(string value, int index)
      {
         _entry.Name = value;         
      }

      /// <summary>
      /// Flat nodes have no children; both enumerators yield an empty sequence, so the recursive
      /// StyleControlStylesNode constructor adds nothing below them.
      /// </summary>
      public System.Collections.Generic.IEnumerator<IStyleEntriesTreeNode> GetEnumerator()
      {
         return new System.Collections.Generic.List<IStyleEntriesTreeNode>().GetEnumerator();
      }

      #endregion


      #region IEnumerable Members

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return new IStyleEntriesTreeNode[0].GetEnumerator();
      }

      #endregion
   }
   
	/// <summary>
	/// [.VisualStyles.StyleEntriesTreeNode]: Special IStyleEntriesTreeNode implementation which 
	/// represents nodes which are contained in the style's entries list.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("EntriesTreeNode: {NodeName}, ChildCount: {_children.Count}")]
	internal class StyleEntriesTreeNode : StyleEntriesHierarchicalNodeBase, IStyleEntriesTreeNode
	{
		/// <summary>
		/// Tokenized form of the entry; Entry returns the underlying StyleDataEntry, and the name
		/// is read from and written to its tokens.
		/// </summary>
		private TokenizedEntry _optEntry;

		// construction
		internal StyleEntriesTreeNode(TokenizedEntry entry)
		{
			_optEntry = entry;
		}

		// IStyleEntriesTreeNode implementation
		public override StyleDataEntry Entry
		{
			get { return _optEntry.StyleEntry; }
		}
		public override string NodeName
		{
			// The last token is this node's own name; with three tokens, GetToken(2) is shown.
			get	{ return _optEntry.GetToken(_optEntry.TokenCount - 1); }
		}

		/// <summary>
		/// iIndex selects the token to replace, so a rename at depth 1 changes the second token;
		/// StyleControlStylesNode.TokenIndex supplies that depth.
		/// </summary>
		public override void SetNameToken(string value, int iIndex)
		{
			 _optEntry.SetToken(value, iIndex);
		}
	}

	/// <summary>
	/// [.VisualStyles.StyleControlNodeBase]: Base class for node in a styles tree in the VisualStyle editor.
	/// </summary>
	internal abstract class StyleControlNodeBase : ITreeTableNode
	{
		// fields
		private StyleControlNodeBase _parent;
		/// <summary>
		/// Shared model that issues node ids and receives every insert, remove and value-change
		/// notification of the tree.
		/// </summary>
		private StyleControlStylesModel _model;
		private System.Collections.Generic.List<ITreeTableNode> _children = new System.Collections.Generic.List<ITreeTableNode>();
		/// <summary>
		/// Taken from model.UniqueId() at construction; the setter allows it to be reassigned
		/// later.
		/// </summary>
		private long _lNodeId;

		public StyleControlNodeBase(StyleControlStylesModel model)
		{
			_model = model;
		  _lNodeId = model.UniqueId();
		}

		/// <summary>
		/// The parent link is set before the notification so handlers see the node attached; the
		/// reported index is Count - 1 after Add, i.e. the appended position.
		/// </summary>
		internal void AddChild(StyleControlNodeBase node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			node._parent = this;
			_children.Add(node);
			_model.RaiseInserted(new TreeTableModelEventArgs(this, _children.Count - 1, node));
		}
		/// <summary>
		/// The index may equal ChildCount to append; the notification reports the index that was
		/// given.
		/// </summary>
		internal void InsertChild(int index, StyleControlNodeBase node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			node._parent = this;
			_children.Insert(index, node);
			_model.RaiseInserted(new TreeTableModelEventArgs(this, index, node));
		}
		/// <summary>
		/// GetChild checks the index first, so a bad index throws before anything changes; the
		/// removed node loses its parent link and the event carries its old index.
		/// </summary>
		internal void RemoveAt(int index)
		{
			ITreeTableNode removed = GetChild(index);
			_children.RemoveAt(index);
			StyleControlNodeBase node = removed as StyleControlNodeBase;
			if (node != null)
			{
				node._parent = null;
			}
			_model.RaiseRemoved(new TreeTableModelEventArgs(this, index, removed));
		}

		internal long NodeId
		{
		  get { return _lNodeId; }
			set { _lNodeId = value; }
		}
		/// <summary>
		/// Typed access to the parent for internal callers, while Parent exposes the same field as
		/// ITreeTableNode.
		/// </summary>
		internal StyleControlNodeBase _Parent
		{
			get { return _parent; }
		}
		protected StyleControlStylesModel Model
		{
			get { return _model; }
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			if (nIndex < 0 || nIndex >= _children.Count)
			{
				throw new ArgumentOutOfRangeException("nIndex");
			}
			return _children[nIndex];
		}

		/// <summary>
		/// List.IndexOf semantics: -1 when the node is not a direct child.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public abstract object GetValue(int nColumnIndex);
		public virtual bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public virtual void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("Tried to modify a readonly node");
		}

		/// <summary>
		/// Exchanges two children in place after checking both indexes; equal indexes leave the
		/// order unchanged. Unlike AddChild and RemoveAt, nothing is raised through the model.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			if (nIndex1 < 0 || nIndex1 >= _children.Count)
			{
				throw new ArgumentOutOfRangeException("nIndex1");
			}
			if (nIndex2 < 0 || nIndex2 >= _children.Count)
			{
				throw new ArgumentOutOfRangeException("nIndex2");
			}
			ITreeTableNode node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}

		#endregion
	}

	/// <summary>
	/// One view row per entries-tree node; the column constants below index GetValue, IsEditable
	/// and SetValue.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("StyleControlStylesNode: {_entriesNode.NodeName}, ChildCount: {_children.Count}")]
	internal class StyleControlStylesNode : StyleControlNodeBase
	{
		/// <summary>
		/// Column indexes are shared with StyleControlStylesCategoryNode, which uses NAME_COLUMN
		/// for its title.
		/// </summary>
		internal const int NAME_COLUMN = 0;
		internal const int VALUE_COLUMN = 1;
		internal const int TYPE_COLUMN = 2;
		internal const int ATTRIBUTES_COLUMN = 3;
		internal const int USED_BY_COLUMN = 4;
		internal const int COMMENT_COLUMN = 5;

		private IStyleEntriesTreeNode _entriesNode;

		/// <summary>
		/// Builds the whole subtree eagerly: each child of treeNode becomes a
		/// StyleControlStylesNode through this same constructor, so one call on a sentinel mirrors
		/// the full hierarchy, and every AddChild raises an insert through the model.
		/// </summary>
		public StyleControlStylesNode(StyleControlStylesModel model, IStyleEntriesTreeNode treeNode) : base (model)
		{
			if (treeNode == null)
				throw new System.ArgumentNullException("treeNode");
			_entriesNode = treeNode;
			foreach (IStyleEntriesTreeNode childNode in treeNode)
			{
				this.AddChild(new StyleControlStylesNode(model, childNode));
			}
		}
		/// <summary>
		/// Creates a childless row for a single entry; hierarchical models wrap it in a tokenized
		/// node, any other model type in a flat node.
		/// </summary>
		public StyleControlStylesNode(StyleControlStylesModel model, StyleDataEntry dataEntry) : base (model)
		{
			if (dataEntry == null)
				throw new System.ArgumentNullException("dataEntry");

         if (Model.ModelType == StyleControlStylesModelType.Hierarchical)
         {
            _entriesNode = new StyleEntriesTreeNode(new TokenizedEntry(dataEntry));
         }
         else
         {
            _entriesNode = new StyleFlatEntriesNode(dataEntry);
         }
		}

		public StyleDataEntry StyleEntry
		{
			get { return _entriesNode.Entry; }
		}

		internal string Name
		{
			get { return _entriesNode.NodeName; }
		}
		internal void SetNameToken(string value, int iIndex)
		{
			_entriesNode.SetNameToken(value, iIndex);
		}

		#region instance MyNode members: overrides StyleControlNodeBase

      /// <summary>
      /// Rows without an entry (virtual or sentinel-backed) return an empty string for every column
      /// except the name; unknown column indexes throw.
      /// </summary>
      public override object GetValue(int nColumnIndex)
      {
          switch (nColumnIndex)
          {
              case NAME_COLUMN:
                  return _entriesNode.NodeName;
              case VALUE_COLUMN:
                  if (StyleEntry != null)
                  {
                     switch (StyleEntry.Type)
                     {
                        case VisualizationStyleEntryType.Color:
                           return StyleEntry.Value;
                        case VisualizationStyleEntryType.ImagePath:
                           // Image cells display RelativePath when the value is a
                           // VisualizationStyleImage whose relative path differs, otherwise the
                           // full file path; the icon is looked up in Model.ImagesCache by the
                           // full path.
                           IVisualizationStyleImage imgObj = (IVisualizationStyleImage)StyleEntry.Value;
                           VisualizationStyleImage img = imgObj as VisualizationStyleImage;
                           string stDisplayPath = imgObj.ImageFilePath;
                           if (img != null && img.RelativePath != stDisplayPath)
                              stDisplayPath = img.RelativePath;
                           return new MyIconLabelCellData(Model.ImagesCache[imgObj.ImageFilePath], stDisplayPath);
                        case VisualizationStyleEntryType.Font:
                           IVisualizationStyleFont font = (IVisualizationStyleFont)StyleEntry.Value;
                           // Fonts are displayed in points, drawn black; a stored 16-pixel font is
                           // shown as a 12-point font through AssureFontOfType.
                           return new ColorFont(Color.Black, AssureFontOfType(font.CreateFont(), GraphicsUnit.Point));
                        default:
                           return StyleEntry.Value;
                     }
                  }
                  return string.Empty;
              case TYPE_COLUMN:
                  // Only special types get a value here, as an index; SetValue turns the edited
                  // index back into a type with TypeFromIndex.
                  if (StyleEntry != null && SpecialTypeStyleEntriesHelper.IsSpecialType(StyleEntry.Type))
                  {
                     return SpecialTypeStyleEntriesHelper.IndexFromType(StyleEntry.Type);
                  }
                  return string.Empty;
              case ATTRIBUTES_COLUMN:
                  if (StyleEntry != null)
                  {
                     // The cell shows a hide-control value derived from the attributes; SetValue
                     // maps the chosen index back against the current attributes.
                     return StyleAttributesHelper.HideControlValueFromAttributes(StyleEntry.Attributes);
                  }
                  return string.Empty;
              case USED_BY_COLUMN:
                  if (StyleEntry != null)
                  {
                     return Model.GetUsingElementsString(StyleEntry.Name);
                  }
                  return string.Empty;
              case COMMENT_COLUMN:
                  if (StyleEntry != null)
					{
						 return StyleEntry.Comment;
					}
					return string.Empty;
				default:
					throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
			}
		}

      /// <summary>
      /// A read-only model blocks every column. The name of an entry row is editable unless the
      /// entry comes from the base style; an entry-less row is editable unless all descendant
      /// entries come from the base style.
      /// </summary>
      public override bool IsEditable(int nColumnIndex)
      {
         if (Model.ReadOnly)
         {
            return false;
         }

         switch (nColumnIndex)
         {
            case NAME_COLUMN:
               if (StyleEntry == null)
               {
                  return !ContainsOnlyBaseChildren();
               }
               return !StyleEntry.FromBaseStyle;
				case VALUE_COLUMN:
					if (StyleEntry == null)
					{
						return false;
					}
					return true;
				case TYPE_COLUMN:
					return StyleEntry != null && SpecialTypeStyleEntriesHelper.IsSpecialType(StyleEntry.Type);
				case ATTRIBUTES_COLUMN:
					return StyleEntry != null;
            case COMMENT_COLUMN:
					return StyleEntry != null;
				case USED_BY_COLUMN:
					return false; // must never be editable
				default:
					throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
			}
		}

		/// <summary>
		/// Each branch checks the value's type, converts where needed and reports through a
		/// Model.Raise...Changed call; the entry is not changed here.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
         switch (nColumnIndex)
			{
				case NAME_COLUMN:
					if (value == null)
					{
						throw new System.ArgumentNullException("value");
					}
					if (!(value is string))
					{
						throw new InvalidOperationException("Tried to assign an unexpected type to a name in a node: " + value.GetType());
					}
					// TokenIndex tells the model which name token this row owns, so only that
					// segment is renamed.
					Model.RaiseNameChanged(this, TokenIndex, (string)value);
					break;
				case VALUE_COLUMN:
					if (StyleEntry == null)
					{
						throw new InvalidOperationException("Tried to modify a readonly value in a node");
					}
					if (value == null)
					{
						throw new System.ArgumentNullException("value");
					}
					object newValue = null;
					switch (StyleEntry.Type)
					{
						case VisualizationStyleEntryType.Color:
						case VisualizationStyleEntryType.HexString:
						case VisualizationStyleEntryType.Other:
						case VisualizationStyleEntryType.String:
							newValue = value; // supported value types, no further conversion needed
							break;
						case VisualizationStyleEntryType.Font:
							ColorFont colorFontValue = value as ColorFont;
							if (colorFontValue == null)
							{
								throw new InvalidOperationException("Tried to assign an unexpected value to a font value in a node: " + value.GetType());
							}
							if (colorFontValue.Font == null)
							{
								throw new ArgumentException("Tried to assign ColorFont without a font", "value");
							}
							// Edited fonts are stored in pixels with the size truncated to int: 12
							// pt becomes 16 px, and 11 pt gives 14.67, stored as 14.
							Font convertedFont = AssureFontOfType(colorFontValue.Font, GraphicsUnit.Pixel);
							newValue = new VisualizationStyleFont(convertedFont.Name, (int)convertedFont.Size, convertedFont.Style);
							break;
						case VisualizationStyleEntryType.ImagePath:
							// The text is parsed as a Uri; parse failure is swallowed and leaves
							// imgPathUri null, which the code below treats as a relative path.
							string newImagePath = value.ToString();
							string relativePath = newImagePath;
							Uri imgPathUri = null;
							try
							{
								imgPathUri = new Uri(newImagePath);
							}
							catch
							{
							}
							// With a known style file, an absolute path that
							// Utilities.IsRelativePathBelow places under its folder gets a
							// relative path by removing the folder plus one separator
							// (C:\s\img\a.png under C:\s gives img\a.png); non-Uri text is
							// combined with the folder and keeps the typed text as relative path.
							// Without a style file both stay as typed.
							if (Model.OptionalStyleFilePath != null)
							{
								if (imgPathUri != null)
								{
									string libFolder = Path.GetDirectoryName(Model.OptionalStyleFilePath);
									if (Utilities.IsRelativePathBelow(libFolder, imgPathUri.LocalPath))
										relativePath = imgPathUri.LocalPath.Remove(0, libFolder.Length + 1);
								}
								else
									newImagePath = Path.Combine(Path.GetDirectoryName(Model.OptionalStyleFilePath), newImagePath);
							}
							newValue = new VisualizationStyleImage(newImagePath, relativePath);
							break;
						default:
							throw new InvalidOperationException("Assignment to type " + StyleEntry.Type.ToString() + " not implemented");
					}
					Model.RaiseValueChanged(this, newValue);
					break;
				case TYPE_COLUMN:
					if (StyleEntry == null)
					{
						throw new InvalidOperationException("Tried to modify a readonly type in a node");
					}
					if (value == null)
					{
						throw new System.ArgumentNullException("value");
					}
					if (!(value is int))
					{
						throw new InvalidOperationException("Tried to assign an unexpected type to a type in a node: " + value.GetType());
					}
					// The editor supplies an index, which is converted to an entry type before it
					// reaches the model.
					Model.RaiseTypeChanged(this, SpecialTypeStyleEntriesHelper.TypeFromIndex((int)value));
					break;
				case ATTRIBUTES_COLUMN:
					if (StyleEntry == null)
					{
						throw new InvalidOperationException("Tried to modify readonly attributes in a node");
					}
					if (value == null)
					{
						throw new System.ArgumentNullException("value");
					}
					if (!(value is int))
					{
						throw new InvalidOperationException("Tried to assign an unexpected type to attributes in a node: " + value.GetType());
					}
					// The new attributes are computed from the chosen index together with the
					// current attributes.
					Model.RaiseAttributesChanged(this, StyleAttributesHelper.AttributeValuesFromHideControlIndex((int)value, StyleEntry.Attributes));
					break;
				case COMMENT_COLUMN:
					if (StyleEntry == null)
					{
						throw new InvalidOperationException("Tried to modify a readonly comment in a node");
					}
					if (value == null)
					{
						throw new System.ArgumentNullException("value");
					}
					if (!(value is string))
					{
						throw new InvalidOperationException("Tried to assign an unexpected type to a comment in a node: " + value.GetType());
					}
					Model.RaiseCommentChanged(this, (string)value);
					break;
				default:
					throw new InvalidOperationException(string.Format("Access to column {0} not allowed", nColumnIndex));
			}
		}

		#endregion // MyNode members: overrides StyleControlNodeBase

		/// <summary>
		/// Counts StyleControlStylesNode ancestors: a row whose parent is missing or of another
		/// node type (such as a category) has index 0, its child 1, a grandchild 2.
		/// </summary>
		internal int TokenIndex
		{
			get
			{
				int index = 0;
				ITreeTableNode node = this;
				while (node.Parent != null && node.Parent is StyleControlStylesNode)
				{
					node = node.Parent;
					index++;
				}
				return index;
			}
		}
		/// <summary>
		/// Recursive check that returns false at the first descendant whose entry is not from the
		/// base style; rows without an entry are skipped, and a childless row returns true.
		/// </summary>
		internal bool ContainsOnlyBaseChildren()
		{
			for (int i = 0; i < ChildCount; ++i)
			{
				StyleControlStylesNode child = GetChild(i) as StyleControlStylesNode;
				if (child != null)
				{ 
					if (!child.ContainsOnlyBaseChildren())
					{
						return false;
					}
				}
				if (child != null && child.StyleEntry != null)
				{
					if (!child.StyleEntry.FromBaseStyle)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Converts between points and pixels with the factor 4/3 in either direction; the same
		/// unit returns the original instance, and any other unit pair also returns it unchanged.
		/// </summary>
		private Font AssureFontOfType(Font orgFont, GraphicsUnit requestedUnit)
		{
			// precondition: font is either in points or in pixels
			if (orgFont.Unit == requestedUnit) { return orgFont; }
			if (orgFont.Unit == GraphicsUnit.Point && requestedUnit == GraphicsUnit.Pixel)
			{
				return new Font(orgFont.Name, (orgFont.Size * 4) / 3, orgFont.Style, GraphicsUnit.Pixel);
			}
			if (orgFont.Unit == GraphicsUnit.Pixel && requestedUnit == GraphicsUnit.Point)
			{
				return new Font(orgFont.Name, (orgFont.Size * 3) / 4, orgFont.Style, GraphicsUnit.Point);
			}
			// other cases should not occur, because otherwise the precondition is invalid
			return orgFont;			
		}
	}

	internal class MyIconLabelCellData : IconLabelTreeTableViewCellData
	{
		internal MyIconLabelCellData(Image image, string stText)
			: base(image, stText)
		{
		}

		/// <summary>
		/// The text form of an image cell is its label, i.e. the displayed path.
		/// </summary>
		public override string ToString()
		{
			return Label.ToString();
		}
	}

	/// <summary>
	/// Grouping row that keeps a title and an entry type; only the name column has content, and it
	/// inherits read-only behavior and the throwing SetValue from the base.
	/// </summary>
	internal class StyleControlStylesCategoryNode : StyleControlNodeBase
	{
		private string _stText;
		private VisualizationStyleEntryType _type;

		internal StyleControlStylesCategoryNode(StyleControlStylesModel model, string stTitle, VisualizationStyleEntryType type)
			: base(model)
		{
			_stText = stTitle;
			_type = type;
		}

		internal string Category
		{
			get { return _stText; }
		}
		internal VisualizationStyleEntryType CategoryType
		{
			get { return _type; }
		}

		#region instance members: implements MyNode

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == StyleControlStylesNode.NAME_COLUMN)
			{
				return _stText;
			}
			return string.Empty;
		}

		#endregion // instance members: implements MyNode
	}

	/// <summary>
	/// Each type-specific renderer is created once per instance and reused for every cell it draws.
	/// </summary>
	internal class GenericRenderer : ITreeTableViewRenderer2
	{
		#region Fields
		private readonly ColoredFontViewRenderer FontRenderer = new BaseStyleAwareFontRenderer();
		private readonly BaseStyleAwareColorRenderer ColorRenderer = new BaseStyleAwareColorRenderer();
		private readonly BaseStyleAwareIconLabelRenderer ImageRenderer = new BaseStyleAwareIconLabelRenderer();
		#endregion


		#region ITreeTableViewRenderer2 Members

		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			// A tooltip is reported only when the chosen renderer implements
			// ITreeTableViewRenderer2; otherwise false.
			ITreeTableViewRenderer2 renderer = GetRendererFromNode(node, nColumnIndex) as ITreeTableViewRenderer2;
			return renderer != null ? renderer.NeedsTooltip(node, nColumnIndex) : false;
		}

		#endregion

		#region ITreeTableViewRenderer Members

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			ITreeTableViewRenderer renderer = GetRendererFromNode(node, nColumnIndex);
			renderer.DrawCell(node, nColumnIndex, g);
		}

		public System.Drawing.Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			ITreeTableViewRenderer renderer = GetRendererFromNode(node, nColumnIndex);
			return renderer.GetEditableArea(node, nColumnIndex, g);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			ITreeTableViewRenderer renderer = GetRendererFromNode(node, nColumnIndex);
			return renderer.GetPreferredWidth(node, nColumnIndex, g);
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableViewRenderer renderer = GetRendererFromNode(node, nColumnIndex);
			return renderer.GetStringRepresentation(node, nColumnIndex);
		}

		#endregion


		/// <summary>
		/// Only StyleControlStylesNode rows with a Font, Color or ImagePath entry get a special
		/// renderer; categories, entry-less rows and other types use
		/// CategoryAwareLabelRenderer.Singleton. The column index plays no part in the choice, so
		/// every cell of a row uses the same renderer.
		/// </summary>
		private ITreeTableViewRenderer GetRendererFromNode(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
			{
				throw new ArgumentNullException("null");
			}
			if (node.View == null)
			{
				throw new ArgumentException("The node is not associated with a view", "node");
			}

			StyleControlStylesNode modelnode = node.View.GetModelNode(node) as StyleControlStylesNode;
			if (modelnode != null && modelnode.StyleEntry != null)
			{
				switch (modelnode.StyleEntry.Type)
				{
					case VisualizationStyleEntryType.Font:
						return FontRenderer;
					case VisualizationStyleEntryType.Color:
						return ColorRenderer;
					case VisualizationStyleEntryType.ImagePath:
						return ImageRenderer;
				}
			}
			return CategoryAwareLabelRenderer.Singleton;
		}
	}

   /// <summary>
   /// Editing counterpart of GenericRenderer, choosing an editor per row by entry type.
   /// </summary>
   internal class GenericEditor : ITreeTableViewEditor
   {
      #region Fields
      readonly ColoredFontTreeTableViewEditor FontEditor = new ColoredFontTreeTableViewEditor(false); 
      /// <summary>
      /// Image edits use a file editor set up with dialog filter and title from resources and a
      /// fixed Guid.
      /// </summary>
      readonly FileTreeTableViewEditor ImageFileEditor = new FileTreeTableViewEditor(
         Resources.Strings.ImageFileDlgFilter,
         Resources.Strings.ImageFileDlgTitle,
         new Guid("{B5739374-87A3-4960-AF7A-B43B332CC68E}"));
      #endregion

      #region ITreeTableViewEditor Members

      public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
      {
         return GetEditorFromNode(node).AcceptEdit(node, control);
      }

      public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         return GetEditorFromNode(node).BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
      }
      

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
      {
         return GetEditorFromNode(node).OneClickEdit(node, nColumnIndex);
      }

      #endregion

      /// <summary>
      /// Colors use the shared ColorAndAlphaTreeTableViewEditor.ColorEditor, fonts and images this
      /// instance's editors, and everything else the text box editor; since the choice ignores the
      /// column, AcceptEdit can resolve the same editor from the node alone.
      /// </summary>
      ITreeTableViewEditor GetEditorFromNode(TreeTableViewNode node)
      {
         if (node == null)
         {
            throw new ArgumentNullException("null");
         }
         if (node.View == null)
         {
            throw new ArgumentException("The node is not associated with a view", "node");
         }

         StyleControlStylesNode modelnode = node.View.GetModelNode(node) as StyleControlStylesNode;
         if (modelnode != null && modelnode.StyleEntry != null)
         {
            switch (modelnode.StyleEntry.Type)
            {
               case VisualizationStyleEntryType.Color:
                  return ColorAndAlphaTreeTableViewEditor.ColorEditor;
               case VisualizationStyleEntryType.Font:
                  return FontEditor;
               case VisualizationStyleEntryType.ImagePath:
                  return this.ImageFileEditor;
            }
         }
         return TextBoxTreeTableViewEditor.TextBox;
      }
   }
}

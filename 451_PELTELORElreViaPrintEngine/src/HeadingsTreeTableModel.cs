using System;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// The model class of the TreeTableView used to display and edit the fonts of the table of contents.
    /// </summary>
    class HeadingsTreeTableModel : DefaultTreeTableModel
    {
        private DocumentSettings _documentSettings;

        /// <summary>
        /// Creates a new instance of the <see cref="HeadingsTreeTableModel"/> class.
        /// </summary>
        /// <param name="documentSettings">The <see cref="DocumentSettings"/> object holding the required data.</param>
        public HeadingsTreeTableModel(DocumentSettings documentSettings)
        {
            if (documentSettings == null)
            {
                throw new ArgumentNullException("documentSettings");
            }

            this._documentSettings = documentSettings;

            // Two columns, the level label and the font description, in the order that GetValue of
            // the node expects.
            AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Root nodes are added in level order, so the root index of a node equals its heading
            // level. EditLevel and RemoveLevel rely on this.
            for (int i = 0; i < this._documentSettings.HeadingCount; ++i)
            {
                AddRootNode(new HeadingsTreeTableNode(this._documentSettings, i));
            }
        }

        /// <summary>
        /// Gets whether the last level can be removed.
        /// </summary>
        public bool CanRemoveLevel
        {
            get
            {
                // True only while more than one level exists, so at least one level is kept.
                // RemoveLevel does not check this itself.
                return _documentSettings.HeadingCount > 1;
            }
        }

        /// <summary>
        /// Adds a new level.
        /// </summary>
        public void AddLevel()
        {
            // The heading is added first, so that HeadingCount - 1 is the index of the new level
            // when its node is built.
            _documentSettings.AddHeadingLevel();
            AddRootNode(new HeadingsTreeTableNode(_documentSettings, _documentSettings.HeadingCount - 1));
        }

        /// <summary>
        /// Removes the last level.
        /// </summary>
        public void RemoveLevel()
        {
            // The node is removed before the settings shrink, because HeadingCount - 1 must still
            // point at the last level. Swapping the two calls would remove the node one above the
            // last.
            RemoveRootNode(_documentSettings.HeadingCount - 1);
            _documentSettings.RemoveHeadingLevel();
        }

        /// <summary>
        /// Sets the font of the specified level.
        /// </summary>
        /// <param name="nLevel">A zero based index of the level.</param>
        /// <param name="font">A new font object, whose settings should be reused.</param>
        public void EditLevel(int nLevel, Font font)
        {
            _documentSettings.SetHeadingFont(nLevel, font);
            // The event names the sentinel as parent and the node at nLevel as child, so only that
            // row is reported as changed. The node reads the new font on its next GetValue.
            RaiseChanged(new TreeTableModelEventArgs(Sentinel, nLevel, Sentinel.GetChild(nLevel)));
        }
    }

    /// <summary>
    /// The node class of the TreeTableView used to display and edit the fonts of the table of contents.
    /// </summary>
    class HeadingsTreeTableNode : ITreeTableNode
    {
        private DocumentSettings _documentSettings;
        private int _nLevel;

        /// <summary>
        /// Creates a new instance of the <see cref="HeadingsTreeTableNode"/> class.
        /// </summary>
        /// <param name="documentSettings">The <see cref="DocumentSettings"/> object holding the required data.</param>
        /// <param name="nLevel">The level of the node.</param>
        public HeadingsTreeTableNode(DocumentSettings documentSettings, int nLevel)
        {
            if (documentSettings == null)
            {
                throw new ArgumentNullException("documentSettings");
            }
            
            this._documentSettings = documentSettings;
            this._nLevel = nLevel;
        }

        /// <summary>
        /// Returns whether the node has children.
        /// </summary>
        /// <remarks>This node has no children.</remarks>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the number of child nodes.
        /// </summary>
        /// <remarks>This node has no children.</remarks>
        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the value of the node.
        /// </summary>
        /// <param name="nColumnIndex">The zero based index of the column for whicht the value should be provided.</param>
        /// <returns>The value of the given column, or null.</returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Levels are shown one based, so level index 0 appears as 1.
                    return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Level"), _nLevel + 1);
                case 1:
                    // The font is read from the settings on every call rather than stored in the
                    // node, so the row reflects SetHeadingFont without a new node.
                    return Common.GetFontString(_documentSettings.GetHeadingFont(_nLevel));
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Sets the value of the node.
        /// </summary>
        /// <param name="nColumnIndex">The zero based index of the column for whicht the value should be provided.</param>
        /// <param name="value">The value.</param>
        /// <remarks>This node is readonly.</remarks>
        public void SetValue(int nColumnIndex, object value)
        {
            // Matches IsEditable, which returns false for every column; fonts change through
            // EditLevel of the model.
            throw new InvalidOperationException("This node is readonly.");
        }

        /// <summary>
        /// Returns the position of the node among its siblings.
        /// </summary>
        /// <param name="node">The node whose position should be returned.</param>
        /// <returns>This node has no siblings.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // The node has no children, so no node can be found among them.
            return -1;
        }

        /// <summary>
        /// Swaps the specified children.
        /// </summary>
        /// <param name="nIndex1">The index of the first child.</param>
        /// <param name="nIndex2">The index of the second child.</param>
        /// <returns >This node has no children.</returns>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        /// <summary>
        /// Returns the child at the specified index.
        /// </summary>
        /// <param name="nIndex">The index of the child.</param>
        /// <returns>Throws exception as this node has no children.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Returns whether the the specified column of the node is editable.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <returns>Readonly node, returns false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns the parent of the node, if any.
        /// </summary>
        /// <returns>Returns null as no parent exists for this node.</returns>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
    }
}

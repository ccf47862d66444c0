/*
 * Shows a log of string pairs, a group text and a message text, as a two-level tree: one bold root
 * per distinct group, titled with its child count, and one regular child per message. All nodes
 * live in one table in LogModel keyed by string hash codes: a group is keyed by the hash of its
 * group text and a message by that hash XORed with the message hash. Group nodes store only these
 * keys by position, and GetChild resolves them through GetLogNode. LogNodeRenderer draws each cell
 * as one trimmed line and picks bold for roots.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class LogModel : AbstractTreeTableModel
	{
        /// <summary>
        /// One shared lookup for both levels, keyed by hash code rather than by row position.
        /// </summary>
        private LDictionary<int, LogNode> _logNodes;

        public LogModel(LList<Tuple<string, string>> userLog)
		{
            this._logNodes = new LDictionary<int, LogNode>();
            this.UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, new LogNodeRenderer(), TextBoxTreeTableViewEditor.TextBox, false);

            // For entries (A,x), (A,y), (B,z) the loop makes roots A and B in first-seen order; A
            // gets x and y at positions 0 and 1, B gets z at 0, and the roots read "A (2)" and "B
            // (1)".
            foreach (Tuple<string, string> entry in userLog)
            {
                LogNode groupNode = null;

                // Finds an existing group, so all messages with the same group text end up under
                // one root.
                this._logNodes.TryGetValue(entry.Item1.GetHashCode(), out groupNode);
                if (groupNode == null)
                {
                    // The group node's own index is the hash of the whole pair that created it,
                    // while its lookup key below is the hash of the group text alone.
                    groupNode = new LogNode(this, entry.Item1, entry.GetHashCode(), null);
                    this.UnderlyingModel.AddRootNode(groupNode);

                    this._logNodes[entry.Item1.GetHashCode()] = groupNode; // lookup
                }

                LogNode infoNode = new LogNode(this, entry.Item2, entry.Item2.GetHashCode(), groupNode);
                // The group records only the key; the node itself is stored in the lookup on the
                // next line. A repeated pair adds another child slot, while the indexer overwrites
                // the stored node, so both slots resolve to the latest node.
                groupNode.AddChild(entry.Item1.GetHashCode() ^ entry.Item2.GetHashCode());

                this._logNodes[entry.Item1.GetHashCode() ^ entry.Item2.GetHashCode()] = infoNode; // lookup
            }
        }

        /// <summary>
        /// Takes a hash key, not a row index, and returns null when nothing is stored under that
        /// key.
        /// </summary>
        internal ITreeTableNode GetLogNode(int nIndex)
        {
            LogNode node = null;
            _logNodes.TryGetValue(nIndex, out node);
            return node;
        }
    }

	/// <summary>
	/// Node for either level, where a null Parent marks a group. Children are held as
	/// position-to-key pairs and fetched from the model, so a node works only with the model that
	/// stores its children.
	/// </summary>
	internal class LogNode : ITreeTableNode
	{
        #region Fields

        const int COLUMNINDEX_TEXT = 0;

        private LogModel _model;
        private string _stText;
        private int _nIndex;
        /// <summary>
        /// Maps child positions 0, 1, 2 and so on to each child's lookup key; AddChild adds
        /// positions in sequence, so Count is also the next free position.
        /// </summary>
        private LDictionary<int, int> _childsIndexToHash;
        private ITreeTableNode _parent;

        #endregion

        #region Constructors

        public LogNode(LogModel model, string stText, int nIndex, ITreeTableNode parent)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // Empty text is refused as well as null, so a pair with an empty group or message
            // stops the whole LogModel construction.
            if (String.IsNullOrEmpty(stText))
                throw new ArgumentNullException("parameter");

            this._model = model;
            this._stText = stText;
            this._nIndex = nIndex;
            this._childsIndexToHash = new LDictionary<int, int>();
            this._parent = parent;
        }

        #endregion

        #region Implements interface ITreeTableNode

        public int ChildCount
		{
            get { return this._childsIndexToHash.Count; } 
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            Int32 hash;
            // A position with no entry yields null rather than throwing.
            if (this._childsIndexToHash.TryGetValue(nIndex, out hash))
            {
                return _model.GetLogNode(hash);
            }
            return null;
        }

        public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

        public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == COLUMNINDEX_TEXT)
            {
                // Roots show their child count, for example "Warnings (3)"; children show their
                // plain text.
                if (this.Parent == null)
                {
					// display number of childs
                    return string.Format("{0} ({1})", this._stText, this._childsIndexToHash.Count.ToString());
                }
                else
                {    
					// display message text
                    return this._stText;
                }
			}
			else
				throw new ArgumentOutOfRangeException("nColumnIndex");
		}

        public bool HasChildren
		{
            get { return this._childsIndexToHash.Count > 0; }
        }

        public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

        public ITreeTableNode Parent
		{
			get { return this._parent; }
        }

        public void SetValue(int nColumnIndex, object value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (nColumnIndex == COLUMNINDEX_TEXT)
            {
                this._stText = value.ToString();
                // The event carries a null parent and the node's stored index, which is the pair
                // hash for roots and the message hash for children.
                this._model.RaiseChanged(new TreeTableModelEventArgs(null, this._nIndex, this));
            }
			else
				throw new InvalidOperationException("This cell is read-only.");
		}
        
        public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

        #endregion
        
        #region Methods

        /// <summary>
        /// Appends the key at position Count and returns that position, so the third call returns
        /// 2.
        /// </summary>
        public int AddChild(int nHash)
        {
            if (this._childsIndexToHash == null)
                this._childsIndexToHash = new LDictionary<Int32, Int32>();
            this._childsIndexToHash.Add(this._childsIndexToHash.Count, nHash);
            return this._childsIndexToHash.Count - 1;
        }

        #endregion
    }

	/// <summary>
	/// Draws log cells as one unwrapped line, vertically centred and cut with an ellipsis when too
	/// wide; cells are never edited here, as GetEditableArea returns an empty rectangle.
	/// </summary>
	internal class LogNodeRenderer : ITreeTableViewRenderer
	{
        readonly StringFormat STRING_FORMAT;
        
        public LogNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericDefault);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }

        private string ConvertToString(object value)
        {
            if (value != null)
            {
                // Uses the value's type converter, so any type that converts to string can be
                // drawn; a null value, or a type whose converter cannot produce a string, draws
                // nothing.
                TypeConverter typeConverter = TypeDescriptor.GetConverter(value);
                if (typeConverter != null && typeConverter.CanConvertTo(typeof(string)) == true)
                {
                    return typeConverter.ConvertToString(value);
                }
            }
            return null;
        }

        #region Implements interface ITreeTableViewRenderer

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;

            string stDrawValue = this.ConvertToString(node.CellValues[nColumnIndex]);
            if (stDrawValue != null)
            {
                Rectangle rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                // Text starts 2 pixels inside the cell, and the width shrinks by the same 2, so
                // the right edge stays in place.
                rcCell.X += 2;
                rcCell.Width -= 2;

                // Brushes and fonts are created for each draw and disposed right away.
                using (Brush backcolor = GetBackColorBrush(node, nColumnIndex))
                {
                    g.FillRectangle(backcolor, rcCell);
                }
                using (Brush forecolor = this.GetForeColorBrush(node, nColumnIndex))
                {
                    using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    {
                        g.DrawString(stDrawValue, font, forecolor, rcCell, STRING_FORMAT);
                    }
                }
            }
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return Rectangle.Empty;
        }
    
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // Width is measured with the same bold or regular style used for drawing, so a root
            // measures wider than the same text in regular style.
            using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
            {
                String value = node.CellValues[nColumnIndex].ToString();
                SizeF size = g.MeasureString(value, font);
                Size sz = size.ToSize();
                return sz.Width;
            }
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            object value = node.CellValues[nColumnIndex];
            if (value == null)
                return String.Empty;
            return value.ToString();
        }

        #endregion

        #region Methods

        private Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // A transparent fill leaves visible whatever background the view has already painted.
            return new SolidBrush(Color.Transparent);
        }

        private Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(node.View.ForeColor);
        }

        private FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Bold goes to nodes without a parent, that is, to group rows.
            if (node.Parent == null)
                return FontStyle.Bold;
            return FontStyle.Regular;
        }

        #endregion
    }
}

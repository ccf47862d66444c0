/*
 * Prints a visualization followed by a tree of its differences, page by page. VisualPrintPainter
 * paints the picture once on the first page, then hands the rest of the page to
 * DiffGenericNodePainter, which walks the diff tree from a sentinel node. That walk cannot pause
 * midway, so each later page re-walks from the sentinel and skips nodes until it reaches the last
 * node it drew. The consumed height is passed through both painters, so the tree starts below the
 * picture. Callers repeat PrintPage until it returns false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Print
{
	/// <summary>
	/// Print painter for a visualization and its diff tree.
	/// </summary>
	internal class VisualPrintPainter : IPrintPainter
	{
        /// <summary>
        /// The visualization passed to the constructor, painted once on the first page.
        /// </summary>
        IVisualObject _vo;
        /// <summary>
        /// Created in the constructor over the object's left diff tree, and kept across pages so it
        /// can resume where the previous page stopped.
        /// </summary>
        DiffGenericNodePainter _nodePainter;
        bool _bVisuPainted = false;
        bool _bAllNodesPainted = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualPrintPainter"/> class.
		/// </summary>
		internal VisualPrintPainter(IVisualObject vo)
		{
            if (vo == null)
                throw new ArgumentNullException("vo");

			_vo = vo;

            // Opens the object by project handle and guid in a separate compound editor, which
            // serves as the source of the diff tree and of the print font.
            CompoundVisualEditor diffEditor = new CompoundVisualEditor();
            diffEditor.SetObjectDirect(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, true, -1, Guid.Empty);

            VisualDiffContentProvider provider = new VisualDiffContentProvider(vo.MetaObject, null, diffEditor, null, null, false);
            // The left tree's root is the sentinel from which every page's walk starts.
            IDiffGenericNode leftSentinel = provider.GetLeftTree();
            _nodePainter = new DiffGenericNodePainter();
            _nodePainter.Initialize(leftSentinel, diffEditor.Font);
            provider.InvalidateChangedObjects(true);
		}


        #region IPrintPainter Members

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            // Height used on this page, starting at the page top. Only the first page adds the
            // picture's height before the tree is drawn.
            int nUsedHeight = 0;
            // print visu
            if (!_bVisuPainted)
            {
               
                // vo must also implement IGraphicalPreviewProvider; if it does not, gpp is null
                // and the Paint calls below throw NullReferenceException.
                IGraphicalPreviewProvider gpp = _vo as IGraphicalPreviewProvider;
                Size visuSize = _vo.Size;
                // Both dimensions must be strictly smaller than the page. For example, a 400x300
                // picture on a 600x800 page is drawn at its own size and sets the used height to
                // 300. Otherwise the picture gets the whole page rectangle, and the used height
                // equals the page height, so the tree starts on the next page.
                if (visuSize.Width < pageRect.Width && visuSize.Height < pageRect.Height)
                {
                    nUsedHeight = visuSize.Height;
                    gpp.Paint(g, new Rectangle(pageRect.X, pageRect.Y, visuSize.Width, visuSize.Height));
                }
                else
                {
                    nUsedHeight = pageRect.Height;
                    gpp.Paint(g, pageRect);
                }
                // Runs once, right after the picture is painted, and updates every element of the
                // flattened element list with StopVariableUsage.
                IFlatVisualElementList elems = APEnvironment.CreateFlatVisualElementWrapper();
                elems.Initialize(_vo.VisualElemList);
                foreach (IVisualElem elem in elems)
                {
                    elem.Update(VisualUpdateFlags.StopVariableUsage);
                }
                _bVisuPainted = true;
            }
            // print code
            _bAllNodesPainted = !_nodePainter.PrintPage(g, pageRect, ref nUsedHeight);

            
            nConsumedHeight = nUsedHeight;
            // True means more pages are needed; nConsumedHeight includes the picture height on the
            // first page.
            return !_bAllNodesPainted;

        }

        #endregion
    }

    /// <summary>
	/// Simple painter responsible for painting diff nodes including hierarchical info.
	/// </summary>
    [TypeGuid("{2FB843D0-9885-49C9-996C-6C6852E160E5}")]
    internal class DiffGenericNodePainter : IDiffGenericNodePrintPainter
	{
		/// <summary>
		/// The string format used for rendering.
		/// </summary>
		private readonly StringFormat STRING_FORMAT;
		/// <summary>
		/// Fill color for each printed row.
		/// </summary>
		private Color _backColor = Color.White;
		/// <summary>
		/// Text color for each printed row.
		/// </summary>
		private Color _foreColor = Color.Black;
        /// <summary>
        /// False while the walk skips nodes already printed on earlier pages, and true once the
        /// resume point is reached.
        /// </summary>
        bool _bPrintNode = false;
		/// <summary>
		/// -1 until the first PrintPage call measures the line height; the value is then reused for
		/// every page.
		/// </summary>
		int _iLineHeight = -1;
        /// <summary>
        /// Current tree depth during the walk; each level indents a row by 20 pixels.
        /// </summary>
        int _iLevel = 0;
        Font _font = null;
        IDiffGenericNode _sentinel = null;
        /// <summary>
        /// Resume marker: null before anything is printed, and afterwards the most recently drawn
        /// node.
        /// </summary>
        IDiffGenericNode _lastPrintedNode = null;
        /// <summary>
        /// Set only when a walk from the sentinel finishes without running out of page.
        /// </summary>
        bool _bAllNodesPainted = false;
		// ------------------------------------------------------------------
		  /// <summary>
		/// Initializes a new instance of the <see cref="DiffGenericNodePainter"/> class.
		/// </summary>
		public DiffGenericNodePainter()
		{
			STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			STRING_FORMAT.Alignment = StringAlignment.Near;
			// NoWrap together with ellipsis trimming keeps every node on a single line, and text
			// that is too wide ends in an ellipsis.
			STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

            // The first tab stop is at 50 and the next is 50 further on.
            float[] tabStop = { 50, 50 };
            STRING_FORMAT.SetTabStops(0, tabStop);
		}

		/// <summary>
		/// Sets the sentinel node and the font.
		/// </summary>
		/// <param name="sentinel">The sentinel node.</param>
		/// <param name="font">The font.</param>
		public void Initialize(IDiffGenericNode sentinel, Font font)
		{
			// Initialize must run before PrintPage, because the walk starts at _sentinel and the
			// rows are drawn with _font.
			if (sentinel == null)
				throw new ArgumentNullException("sentinel");
            if (font == null)
                throw new ArgumentNullException("font");
			_sentinel = sentinel;
            _font = font;
		}
        /// <summary>
        /// Print the next page.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="pageRect">The page rect.</param>
        /// <param name="nConsumedHeight">Height of the n consumed.</param>
        /// <returns>true if there is more content to be printed, false if all content is printed</returns>
        public bool PrintPage(Graphics g, Rectangle pageRect, ref int nConsumedHeight)
        {
            if (_iLineHeight == -1)
            {
                // Measures a string of letters, digits and underscore once, so that every row gets
                // the same height.
                string stTestString = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
                _iLineHeight = g.MeasureString(stTestString, _font).ToSize().Height + 1; //+1 is optical condition
            }
            // Each page begins in skip mode. DrawDiffNodes switches to printing at the resume
            // node, or at once while nothing has been printed yet.
            _bPrintNode = false;
            int nHeight = nConsumedHeight;
            DrawDiffNodes(_sentinel, pageRect, g, ref nHeight);
            nConsumedHeight = nHeight;
            return !_bAllNodesPainted;
        }

		/// <summary>
		/// Draws the diff node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="bounds">The bounds.</param>
        /// <param name="g">The graphics to use.</param>
        /// <param name="iConsumedHeight">Height of the i consumed.</param>
        public bool DrawCell(IDiffGenericNode node, Rectangle bounds, Graphics g, ref int iConsumedHeight)
		{
            // In skip mode nothing is drawn and no height is consumed; returning false makes the
            // caller descend into the children instead.
            if(!_bPrintNode)
                return false;

			if (node == null)
				throw new System.ArgumentNullException("node");
            if (g == null)
                throw new System.ArgumentNullException("g");
            bool bHasPrintedValue = false;
            // Each printed row advances the height by the line height plus a 2 pixel gap.
            iConsumedHeight += bounds.Height + 2;
            _lastPrintedNode = node;
            using (Brush brush = new SolidBrush(_backColor))
			{
				g.FillRectangle(brush, bounds);
			}
			// 2 pixel left padding inside the filled row.
			bounds.X += 2;			
			bounds.Width -= 2;

			// The icon is drawn only if the row is wider than a small system icon plus 4 pixels;
			// the text then moves past the icon and a further 4 pixel gap.
			if (node.Icon != null &&
				bounds.Width > SystemInformation.SmallIconSize.Width + 4)
			{
				Rectangle iconBounds = bounds;
				iconBounds.Y += (bounds.Height - node.Icon.Height) / 2;
				iconBounds.Height = node.Icon.Height;
				// Width is set to the icon height, which makes the icon area square and vertically
				// centered in the row.
				iconBounds.Width = node.Icon.Height;
				g.DrawIcon(node.Icon, iconBounds);

				bounds.X += node.Icon.Width + 4;
				bounds.Width -= node.Icon.Width + 4;
			}

			using (Brush brush = new SolidBrush(_foreColor))
			{
                IList<IDiffGenericNode> children = node.ChildNodes;
                string stNodeString = node.GetString();
                // A node whose only child is a leaf is printed on one line, so a node "Width" with
                // a leaf child "100" prints "Width: 100". Returning true then stops the caller
                // from drawing that child again on its own row.
                if (children.Count == 1 && children[0].ChildNodes.Count == 0 ) //exactly 1 field with value
                {
                    stNodeString +=  ": " + children[0].GetString();
                    bHasPrintedValue = true;
                }
                g.DrawString(stNodeString, _font, brush, bounds, STRING_FORMAT);
			}
            return bHasPrintedValue;
		}

        /// <summary>
        /// Decides whether a subtree is worth printing. A node with exactly one leaf child counts
        /// only if that child's text is non-empty. Any other node counts if some descendant counts,
        /// or if the node is an InterfaceValueNode. A plain leaf therefore counts only when it is
        /// an InterfaceValueNode.
        /// </summary>
        bool HasValue(IDiffGenericNode node)
        {
            IList<IDiffGenericNode> children = node.ChildNodes;
            if (children.Count == 1 && children[0].ChildNodes.Count == 0) //exactly 1 field with value
            {
                
                return !string.IsNullOrEmpty(children[0].GetString());
            }
            
            bool bHasValue = false;
            foreach (IDiffGenericNode child in node.ChildNodes)
            {
                bHasValue |= HasValue(child);
            }
            if (node is InterfaceValueNode)
                return true;
            return bHasValue;
        }
         

        /// <summary>
		/// Draws the diff nodes.
		/// </summary>
		/// <param name="node">The node to start with.</param>
		private bool DrawDiffNodes(IDiffGenericNode node, Rectangle pageRect, Graphics g, ref int iConsumedHeight)
		{
            // When the next row would not fit, the method returns false. Because of the && at the
            // child loop, this false also stops the remaining siblings from being visited, which
            // ends the page.
            if (iConsumedHeight + _iLineHeight > pageRect.Height)
                return false; //page is full, return
            // Reaching the last drawn node switches to print mode; on the first page the null
            // marker switches it on at the sentinel.
            if(object.ReferenceEquals(_lastPrintedNode, node) || _lastPrintedNode == null) //reached last printed node... ready to go
                _bPrintNode = true;

            bool bAllChildrenPrinted = true;
            bool bValuePrinted = false;
            // Row bounds: indented 20 pixels per level and placed at the page top plus the height
            // consumed so far.
            Rectangle bounds = new Rectangle(pageRect.X + _iLevel * 20, pageRect.Y + iConsumedHeight, pageRect.Width - _iLevel * 20, _iLineHeight);
            bool bHasValue = HasValue(node);
            // The sentinel and category sentinels are structural and are never drawn. Nodes
            // without value are skipped, and the resume node itself is not redrawn on the new
            // page.
            if (node != _sentinel && !(node is SentinelCategoryDiffNode) && bHasValue && !object.ReferenceEquals(_lastPrintedNode, node))
            {
                bValuePrinted = DrawCell(node, bounds, g, ref iConsumedHeight);
            }
       
            _iLevel++;
            // Children are walked only if the subtree has value and the node did not already print
            // its single leaf inline.
            if (!bValuePrinted && bHasValue)
            {
                foreach (IDiffGenericNode child in node.ChildNodes)
                {
                    bAllChildrenPrinted = bAllChildrenPrinted && DrawDiffNodes(child, pageRect, g, ref  iConsumedHeight);
                }
            }
            _iLevel--;

            // A complete walk back at the sentinel means the whole tree has been printed, so
            // PrintPage returns false.
            if (bAllChildrenPrinted && node == _sentinel)
            {
                _bAllNodesPainted = true;
            }
            return bAllChildrenPrinted;
		}
    }

}

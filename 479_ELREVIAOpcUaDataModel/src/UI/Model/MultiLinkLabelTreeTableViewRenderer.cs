using System;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;


namespace ELREVIA.OpcUaDataModel.UI.Model
{
	/// <summary>
	/// ILabelTreeTableViewRenderer for ILinkLabelControlContentProvider
	/// </summary>
	public class MultiLinkLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MultiLinkLabelTreeTableViewRenderer() : base(false)
		{
		}

		/// <summary>
		/// As my control does not provide multi link label functionality by default, I had to implement it.
		/// If the content text of a cell, e.g. "<A><B><C>", exceeds the cell width, it is shortened by ellipsis,
		/// e.g. "<A><B><...>", which is nonsense in our case. Using this function, the shortening is suppressed.
		/// The text is partly cut off at the end of the cell. 
		/// Disadvantage: The default grid renderer suppresses shortening by setting the scrolling size of the control
		/// to larger values. Then we have lines, which are too long for the grid. We cannot see the end. As I
		/// have overwritten this here, the lines are shortened by ellipsis.
		/// </summary>
		void DrawStringTokens(TreeTableView view, TreeTableViewNode node, int nModelColumnIndex, Graphics g, Rectangle bounds, 
			ILinkLabelControlContentProvider contentProvider, int iAvailableWidth)
		{
			// The format comes from the column, so alignment and trimming follow the base
			// renderer's settings for that column.
			var format = GetStringFormat(view, nModelColumnIndex);
			var tokens = contentProvider.GetStringTokens();
			// The base brush and font style are kept for plain tokens so non-link text looks like
			// any other cell; link tokens differ only in blue color and underline.
			using var brush = GetForeColorBrush(node, nModelColumnIndex);
			using var linkBrush = new SolidBrush(Color.Blue);
			var fontStyle = GetFontStyle(node, nModelColumnIndex);
			using var normalFont = new Font(view.Font, fontStyle);
			using var linkFont = new Font(view.Font, fontStyle | FontStyle.Underline);
			foreach (var token in tokens)
			{
				var currentBrush = token.DrawAsLinkLabel ? linkBrush : brush;
				var currentFont = token.DrawAsLinkLabel ? linkFont : normalFont;
				// Every token is drawn into the remaining bounds, so a token that does not fit is
				// trimmed by the format rather than wrapping onto the next token.
				g.DrawString(token.Text, currentFont, currentBrush, bounds, format);
				// MeasureString pads its result, so measuring "<text>" minus "<>" cancels the
				// padding. For example, if "<Int32>" measures 40 and "<>" measures 12, the token
				// advances by 28.
				var width = GetTextWidth(token.Text, g, currentFont, bounds.Width, format);
				// Bounds shrink from the left by each token's width; once the width reaches zero
				// or goes negative, later tokens get an empty or inverted rectangle.
				bounds = new Rectangle(bounds.X + width, bounds.Y, bounds.Width - width, bounds.Height);
				iAvailableWidth -= width;
			}
		}

		static int GetTextWidth(string stText, Graphics g, Font font, int iWidth, StringFormat format)
		{
			// The cast truncates, so each token loses under one pixel and a long run of tokens can
			// drift slightly left.
			return (int)(g.MeasureString("<" + stText + ">", font, iWidth, format).Width - g.MeasureString("<>", font, iWidth, format).Width);
		}

		/// <summary>
		/// Implementation of interface ITreeTableViewRenderer
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
		{
			if (null == node) throw new ArgumentNullException("node");
			if (null == g) throw new ArgumentNullException("g");
			var view = node.View;
			if (null == view) throw new ArgumentException("The node is not associated with a view.");
			var bounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.ContentArea);
			// The 3 pixel indent is applied before the emptiness check, so a cell narrower than 3
			// pixels falls back to the base renderer.
			bounds.X += 3;
			var modelNode = view.GetModelNode(node);
			// With no model node or an empty content area, the base renderer draws the cell, so a
			// background or selection is still painted.
			if (null == modelNode || (0 >= bounds.Width) || (0 >= bounds.Height))
			{
				// Prepare drawing by calling the base class.
				base.DrawCell(node, nModelColumnIndex, g);
				return;
			}
			// Only cells whose value is a link provider get token drawing. AdressSpaceNode returns
			// itself for the element column.
			var contentProvider = node.CellValues[nModelColumnIndex]
				as ILinkLabelControlContentProvider;
			if (null == contentProvider)
			{
				// Draw simple text
				base.DrawCell(node, nModelColumnIndex, g);
				return;
			}
			var availableWidth = bounds.Width;
			DrawStringTokens(view, node, nModelColumnIndex, g, bounds, contentProvider, availableWidth);
		}

		/// <summary>
		/// Implementation of interface ITreeTableViewRenderer
		/// </summary>
		public override string GetStringRepresentation(TreeTableViewNode node, int nModelColumnIndex)
		{
			if (null == node) throw new ArgumentNullException("node");
			var view = node.View;
			if (null == view) throw new ArgumentException("The node is not associated with a view.");
			var modelNode = view.GetModelNode(node);
			// This reads the value from the model node rather than node.CellValues as DrawCell
			// does; a null model node falls back to the base representation.
			var contentProvider = modelNode?.GetValue(nModelColumnIndex) 
				as ILinkLabelControlContentProvider;
			if (null == contentProvider)
			{
				return base.GetStringRepresentation(node, nModelColumnIndex);
			}
			// Tokens are joined without separators, so copy or search text is the plain
			// concatenation of the token texts.
			var text = new StringBuilder();
			foreach (var token in contentProvider.GetStringTokens())
			{
				text.Append(token.Text);
			}
			return text.ToString();
		}

		/// <summary>
		/// Returns the custom renderer as singleton object.
		/// </summary>
		public static ITreeTableViewRenderer Renderer => s_renderer;
		/// <summary>
		/// A single shared instance; the renderer holds no per-cell state, so all columns can use
		/// it.
		/// </summary>
		static readonly ITreeTableViewRenderer s_renderer = new MultiLinkLabelTreeTableViewRenderer();
	}
}

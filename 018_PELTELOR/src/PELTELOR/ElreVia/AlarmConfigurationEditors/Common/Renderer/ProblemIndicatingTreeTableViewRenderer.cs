/*
 * Renders tree table cells that may carry a problem, which subclasses report per cell through
 * ExistsProblem. Such cells get a grey brush, extra preferred width for the problem icon, the icon
 * drawn at the right edge, and text shortened with an ellipsis to fit. A disabled renderer greys
 * every cell, and stored column widths take precedence over computed ones.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer{
	internal abstract class ProblemIndicatingTreeTableViewRenderer: ColumnWidthPreservingTreeTableRenderer{
		private readonly Bitmap						PROBLEM_BITMAP;
		private readonly int						PROBLEM_BITMAP_WIDTH;

		private int									_iMinWidth;
		private bool								_bDisabled;

		protected abstract bool ExistsProblem(TreeTableViewNode node, int nColumnIndex);

		/// <summary>
		/// Each access creates a new SolidBrush.
		/// </summary>
		internal static Brush ProblemIndicatingBrush{
			get{return new SolidBrush(Color.DarkGray);}
		}

		/// <summary>
		/// Loads the default problem icon from an embedded resource; the other constructor takes a
		/// caller-supplied icon. Its width is cached for truncation.
		/// </summary>
		private protected ProblemIndicatingTreeTableViewRenderer(int iMinWidth, bool bDisabled): base(true) {
			_iMinWidth = iMinWidth;
			_bDisabled = bDisabled;
			PROBLEM_BITMAP = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ProblemIndicatingTreeTableViewRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Problem.png");
			PROBLEM_BITMAP_WIDTH = PROBLEM_BITMAP.Size.Width;
		}

		private protected ProblemIndicatingTreeTableViewRenderer(int iMinWidth, bool bDisabled, Bitmap icon): base(true) {
			_iMinWidth = iMinWidth;
			_bDisabled = bDisabled;
			PROBLEM_BITMAP = icon;
			PROBLEM_BITMAP_WIDTH = PROBLEM_BITMAP.Size.Width;
		}

		internal bool Disabled{
			set{_bDisabled = value;}
		}

		/// <summary>
		/// Example: a base width of 80 with a 16-pixel icon gives 100, then the minimum width
		/// applies when it is larger.
		/// </summary>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (IsStoredColumnWidthAvailable(node, nColumnIndex))
				return base.GetPreferredWidth(node, nColumnIndex, g);

			int iStrLen = base.GetPreferredWidth(node, nColumnIndex, g);
			if (ExistsProblem(node, nColumnIndex))
				iStrLen += PROBLEM_BITMAP.Size.Width + 4;
			return Math.Max(_iMinWidth, iStrLen);
		}

		/// <summary>
		/// A disabled renderer or a problem cell uses the grey brush; GetForeColorBrushNormal
		/// bypasses this check.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			if (_bDisabled || ExistsProblem(node, nColumnIndex))
				return ProblemIndicatingBrush;
			return base.GetForeColorBrush(node, nColumnIndex);
		}

		protected Brush GetForeColorBrushNormal(TreeTableViewNode node, int nColumnIndex)
		{
			return base.GetForeColorBrush(node, nColumnIndex);
		}

		protected void DrawCellProblemIndicating(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Null nodes, graphics or views are skipped instead of drawn.
			if (node != null && g != null && node.View != null && ExistsProblem(node, nColumnIndex))
				DrawIconRightJustified(PROBLEM_BITMAP, node, nColumnIndex, g);
		}

		/// <summary>
		/// The icon sits 2 pixels from the cell's right edge and 1 pixel below its top.
		/// </summary>
		protected void DrawIconRightJustified(Bitmap bitmap, TreeTableViewNode node, int nColumnIndex, Graphics g) {
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
			g.DrawImage(bitmap, bounds.Left + bounds.Width - bitmap.Width - 2, bounds.Top + 1, bitmap.Size.Width, bitmap.Size.Height);
		}

		protected string GetTruncatedText(TreeTableView view, TreeTableViewNode node, int nColumnIndex, int iColWidth) {
			return GetTruncatedText(view, node, nColumnIndex, iColWidth, null);
		}

		protected string GetTruncatedText(TreeTableView view, TreeTableViewNode node, int nColumnIndex, int iColWidth, string stProblemText) {
			string stText = GetStringRepresentation(node, nColumnIndex);
			return GetTruncatedText(view, node, nColumnIndex, iColWidth, stText, stProblemText);
		}

		/// <summary>
		/// For a problem cell, non-empty problem text replaces the cell text and the available
		/// width shrinks by the icon width before truncating.
		/// </summary>
		protected string GetTruncatedText(TreeTableView view, TreeTableViewNode node, int nColumnIndex, int iColWidth, string stText, string stProblemText)
		{
			using (Font fontToUse = new Font(view.Font, GetFontStyle(node, nColumnIndex))) {
				if (ExistsProblem(node, nColumnIndex)) {
					if(!string.IsNullOrEmpty(stProblemText))
						stText = stProblemText;
					iColWidth -= PROBLEM_BITMAP_WIDTH;
				}
				stText = GetTruncatedText(stText, iColWidth, fontToUse);
			}
			return stText;
		}

		/// <summary>
		/// Text that fits is returned unchanged without an ellipsis. Otherwise "..." is appended
		/// and characters are removed from the end of the original text one at a time: "Alarm"
		/// becomes "Alar...", then "Ala...", until it fits. If nothing fits, only "..." remains.
		/// </summary>
		internal static string GetTruncatedText(string stText, int iColWidth, Font font) {
			int textLen = TextRenderer.MeasureText(stText, font).Width;
			if (textLen > iColWidth) {
				StringBuilder strB = new StringBuilder();
				strB.Append(stText).Append("...");

				for (int idx = stText.Length - 1; textLen > iColWidth && idx >= 0; idx--) {
					strB.Remove(idx, 1);
					stText = strB.ToString();
					textLen = TextRenderer.MeasureText(stText, font).Width;
				}
			}
			return stText;
		}
	}
}

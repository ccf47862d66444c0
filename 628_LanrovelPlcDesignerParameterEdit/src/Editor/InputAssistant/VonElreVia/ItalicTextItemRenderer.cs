/*
 * Draws tree table cells in italic text with a transparent background and a foreground lightened
 * from the view's own ForeColor, so these rows look secondary to normal ones.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	internal class ItalicTextItemRenderer: LabelTreeTableViewRenderer
	{
		private TreeTableView _view;

		public ItalicTextItemRenderer(TreeTableView view)
			: base(false)
		{
			_view = view;
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return FontStyle.Italic;
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// Reads the view's current ForeColor on each call, so a later color change is picked
			// up.
			return new SolidBrush(System.Windows.Forms.ControlPaint.LightLight(((Control)_view).ForeColor));
		}

		protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return new SolidBrush(Color.Transparent);
		}
	}
}

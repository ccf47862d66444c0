/*
 * Draws a column cell in italic with a much lighter shade of the view's text color on a
 * transparent background, for the Type, Address and Origin columns. The view given to the
 * constructor supplies that color at each paint.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.InputAssistant
{
    internal class ItalicTextItemRenderer : LabelTreeTableViewRenderer
    {
        TreeTableView _view;
        public ItalicTextItemRenderer(TreeTableView view)
            :base(false)
        {
            _view = view;
        }
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return FontStyle.Italic;
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // A new brush is created on every call, based on the view's current fore color.
            return new SolidBrush(ControlPaint.LightLight(_view.ForeColor));
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(Color.Transparent);
        }
    }
}

using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The label renderer of the part's tree tables: the text of a read-only view is greyed (written from its callers).</summary>
    internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private static readonly ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);

        public MyLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        public static ITreeTableViewRenderer NormalString => s_normalString;

        protected override Brush GetForeColorBrush(ITreeTableViewNode node, int nColumnIndex)
        {
            if (node.View.ReadOnly)
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }
}

/*
 * Renders user-mode cells as labels, showing placeholder text for null values, italic for values
 * starting with "UserDefined" and bold for everything else.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.UserModes
{
    internal class UserModeViewRenderer : LabelTreeTableViewRenderer
    {
        public UserModeViewRenderer() : base(true)
        {
        }

        protected override string ConvertToString(object value)
        {
            if(value == null)
                return "Not defined.";
            return value.ToString();
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode nodeCurrent = node.View.GetModelNode(node);
           // When the model node is missing, the comparison yields false and the cell falls back
           // to bold.
           if (nodeCurrent?.GetValue(nColumnIndex).ToString().StartsWith("UserDefined") == true)
                return FontStyle.Italic;
           return FontStyle.Bold;
        }
    }
}

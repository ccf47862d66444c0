// The member of VarInfoInterfaceHelper that the hierarchical properties' value comparer calls, moved unchanged out of
// VarInfoInterfaceHelper.cs, which waits on the code generator (out for now, 164/OutForNow.props).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualObject
{
    public partial class VarInfoInterfaceHelper
    {
        internal static Color GetColorFromDataEntry(IHierarchicalGenericValue genericValue)
        {
            if (genericValue.Value is Color)
            {
                Color defaultColor = (Color)genericValue.Value;
                return defaultColor;
            }

            if (NamedColorHelper.IsNamedColor(genericValue.Value))
                return NamedColorHelper.GetColor(genericValue.Value as object[]);

            // A value that is neither a Color nor a named color falls back to black.
            return Color.Black;
        }
    }
}

/*
 * Named colours for update-frame parameter states; the fields are static but not readonly, so they
 * can be reassigned.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    public static class UpdateFrameParametersColors
    {
        public static Color NothingToDo = Color.White;
        public static Color OldValueCopied = Color.LightYellow;
        public static Color ValueEdited = Color.LightGreen;
        public static Color NothingConfiguredYet = Color.WhiteSmoke;
    }
}

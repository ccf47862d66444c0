/*
 * Helpers for UI Automation providers: extending a runtime id and converting a drawing rectangle
 * to a WPF Rect.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal static class UIAUtils
    {
        /// <summary>
        /// UIA property id of the provider description (UIA_ProviderDescriptionPropertyId).
        /// </summary>
        internal const int ProviderDescriptionPropertyId = 30107;

        /// <summary>
        /// Returns a new array, e.g. {0, 0} with 2 gives {0, 0, 2}; ids itself is left unchanged.
        /// </summary>
        internal static int[] JoinIds(int[] ids, int toAdd)
        {
            Debug.Assert(ids != null, "ids != null");
            return ids.Concat(new int[] { toAdd }).ToArray();
        }

        internal static Rect Rect(System.Drawing.Rectangle r)
        {
            return new Rect(r.Left, r.Top, r.Width, r.Height);
        }
    }
}

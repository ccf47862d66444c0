/*
 * Loads an icon from the editor's embedded resources by prefixing the local name with the
 * resources namespace, so MoveUp.ico is requested as
 * PELTELOR.VisualStylesEditor.Resources.MoveUp.ico.
 */
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.VisualStylesEditor.Properties;

namespace PELTELOR.VisualStylesEditor.Commands
{
    public static class IconHelper
    {
        public static Icon GetIcon(string stLocalName)
        {
            Debug.Assert(stLocalName != null, "stLocalName != null");
            return SystemInstances.Engine.ResourceManager.GetIcon(typeof(Resources), "PELTELOR.VisualStylesEditor.Resources." + stLocalName);
        }
    }
}

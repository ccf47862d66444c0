using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.Html5ControlEditor.Commands
{
    /// <summary>
    /// Loads icons embedded in this assembly's Resources folder.
    /// </summary>
    public static class IconHelper
    {
        /// <summary>
        /// Gets an icon.
        /// </summary>
        /// <param name="stLocalName"></param>
        /// <returns>the icon, if the specified name resolves to an icon; null else</returns>
        public static Icon GetIcon(string stLocalName)
        {
            Debug.Assert(stLocalName != null, "stLocalName != null");

            // The resource name is formed as "PELTELOR.Html5ControlEditor.Resources." plus the
            // file name, so the file must be embedded under that namespace.
            return SystemInstances.Engine.ResourceManager.GetIcon(typeof(_3S.Html5ControlEditor.Properties.Resources),
                "PELTELOR.Html5ControlEditor.Resources." + stLocalName);
        }
    }
}

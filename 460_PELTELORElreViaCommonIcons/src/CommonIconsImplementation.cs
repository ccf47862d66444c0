/*
 * Loads icons by short name from this assembly's embedded resources, using the engine's resource
 * manager reached through the static environment.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.CommonIcons
{
    [TypeGuid("{dfc507ec-a172-4d74-806c-991cb526148b}")]
    public class CommonIconsImplementation : ICommonIconsProvider
    {
        public CommonIconsImplementation()
        {
        }

        public Icon GetIcon(string stIconName)
        {
            // For example, "Save" becomes PELTELOR.ElreVia.CommonIcons.Resources.Save.ico.
            string stFullResourceName = typeof(CommonIconsImplementation).Namespace + ".Resources." + stIconName + ".ico";
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), stFullResourceName);
        }
    }
}

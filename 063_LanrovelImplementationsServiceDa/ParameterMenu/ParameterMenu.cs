using System.Collections.Generic;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Model.Device;
using Unity;

namespace Lanrovel.Implementations.ParameterMenu
{
    /// <summary>
    /// Builds a device's parameter menu from the Menu of its device description (LXD) and lists
    /// the device parameters that a menu's Code and Object references name.
    /// </summary>
    [Component]
    public class ParameterMenu : IParameterMenu
    {
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IMenuDescription GetParameterMenu(IDevice device)
        {
            LXDMenu menu = device == null ? null : LxdDescriptionManager.GetLxd(device)?.Menu;
            return menu == null ? null : new MenuDescription(device.DisplayName, menu);
        }

        /// <summary>
        /// The parameters in the order of the menu's references; references the device does not
        /// have are left out.
        /// </summary>
        public ReadOnlyCollection<IParameter> GetParameters(IDevice device, IMenuDescription menu)
        {
            var result = new List<IParameter>();
            LXDSubMenu subMenu = (menu as MenuDescription)?.LxdMenu as LXDSubMenu;
            if (device == null || subMenu == null)
            {
                return new ReadOnlyCollection<IParameter>(result);
            }

            ReadOnlyCollection<IParameter> parameters = ParameterManager.GetParameters(device);
            foreach (LXDCodeRef code in subMenu.Codes)
            {
                result.AddRange(parameters.OfType<ICodeParameter>().Where(p => p.Code == code.Number && p.SubCode == code.SubCode));
            }

            foreach (LXDObjectRef lxdObject in subMenu.Objects)
            {
                result.AddRange(parameters.OfType<IIndexParameter>().Where(p => p.Index == lxdObject.Index && p.SubIndex == lxdObject.SubIndex));
            }

            return new ReadOnlyCollection<IParameter>(result);
        }
    }
}

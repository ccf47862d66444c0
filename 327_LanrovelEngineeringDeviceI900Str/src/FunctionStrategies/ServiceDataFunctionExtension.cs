/*
 * Collects the identification parameters of a device from its parameter menu tree.
 * GetParametersToRead looks at the top menu's submenus and their direct children, which is two
 * levels, for menus whose text contains "Identi". GetIdentificationParameters then takes either
 * the matching menu's own parameters or those of its children, skipping children whose text starts
 * with "All". The list is rebuilt on every read of IdentificationParameters.
 */
using System;
using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    public class ServiceDataFunctionExtension : IServiceDataFunctionExtension
    {
        public ServiceDataFunctionExtension(IDevice device)
        {
            // The device is stored as the untyped Context; GetParametersToRead yields nothing
            // unless it is an IDevice.
            Context = device;
        }

        #region IFunctionStrategy implementation
        public object Context { get; set; }
        #endregion

        /// <summary>
        /// Not cached, so each access walks the menu again.
        /// </summary>
        public IList<IParameter> IdentificationParameters => GetParametersToRead();

        private IList<IParameter> GetParametersToRead()
        {
            var parameters = new List<IParameter>();
            var context = Context as IDevice;
            if (context != null)
            {
                var topMenu = ParameterMenu.GetParameterMenu(context);

                if (topMenu == null)
                {
                    // exit function and return empty list if topMenu is null
                    // otherwise null reference acess
                    return parameters;
                }

                // Both levels are checked independently. If a menu and one of its children both
                // match, that child's parameters can be added twice, because the list is not
                // deduplicated.
                foreach (var submenu in topMenu.SubMenus)
                {
                    if (IsIdentificationMenu(submenu))
                    {
                        parameters.AddRange(GetIdentificationParameters(submenu, context));
                    }
                    foreach (var submenu2 in submenu.SubMenus)
                    {
                        if (IsIdentificationMenu(submenu2))
                        {
                            parameters.AddRange(GetIdentificationParameters(submenu2, context));
                        }
                    }
                }
            }
            return parameters;
        }

        private bool IsIdentificationMenu(IMenuDescription menu)
        {
            // The match is case-sensitive and also succeeds for longer words that contain
            // "Identi".
            return menu != null && !string.IsNullOrEmpty(menu.Text) && menu.Text.Contains("Identi");
        }

        private IEnumerable<IParameter> GetIdentificationParameters(IMenuDescription menu, IDevice device)
        {
            var parameters = new List<IParameter>();
            if (menu.SubMenus.Count > 0)
            {
                foreach (var submenu in menu.SubMenus)
                {
                    // The "All" prefix test ignores case, so a child named "all" or "ALL" is
                    // skipped as well.
                    if (!submenu.Text.StartsWith("All", StringComparison.OrdinalIgnoreCase))
                    {
                        parameters.AddRange(ParameterMenu.GetParameters(device, submenu));
                    }
                }
            }
            else
            {
                parameters.AddRange(ParameterMenu.GetParameters(device, menu));
            }

            return parameters;
        }

        private IParameterMenu ParameterMenu
        {
            // Fetched from SystemManager on first use and then cached.
            get { return parameterMenu ?? (parameterMenu = SystemManager.GetService<IParameterMenu>()); }
        }

        private IParameterMenu parameterMenu;
    }
}

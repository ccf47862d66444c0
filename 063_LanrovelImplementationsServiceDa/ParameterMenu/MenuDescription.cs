using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;

namespace Lanrovel.Implementations.ParameterMenu
{
    /// <summary>
    /// A menu of the device description (LXD Menu or SubMenu) with its text and submenus.
    /// </summary>
    internal class MenuDescription : IMenuDescription
    {
        public MenuDescription(string text, LXDElement lxdMenu)
        {
            Text = text;
            LxdMenu = lxdMenu;
            SubMenus = new List<IMenuDescription>();
            // GetChilds gives null, not an empty list, for a menu without submenus.
            foreach (LXDElement child in lxdMenu.GetChilds(LXDSubMenu.LXD_SUBMENU) ?? new List<LXDElement>())
            {
                LXDSubMenu subMenu = (LXDSubMenu)child;
                SubMenus.Add(new MenuDescription(subMenu.Name, subMenu));
            }
        }

        public string Text { get; }

        public IList<IMenuDescription> SubMenus { get; }

        internal LXDElement LxdMenu { get; }
    }
}

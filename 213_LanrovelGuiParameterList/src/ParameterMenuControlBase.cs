using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// What the jalousie and the tree of the parameter menu share: the selected menu with its
    /// changing/changed events, the parameter last current in each menu, and the menu's hierarchy
    /// name.
    /// </summary>
    public abstract class ParameterMenuControlBase : UserControl
    {
        private readonly Dictionary<IMenuDescription, ParameterId> currentParameters = new Dictionary<IMenuDescription, ParameterId>();

        public event EventHandler SelectedItemChanging;

        public event EventHandler SelectedItemChanged;

        public IMenuDescription SelectedItem { get; private set; }

        protected IMenuDescription RootMenu { get; private set; }

        /// <summary>
        /// Reads the device's menu from the parameter menu service and shows it; no service or no
        /// menu shows an empty control.
        /// </summary>
        public void Initialize(IDevice device)
        {
            RootMenu = SystemManager.GetService<IParameterMenu>()?.GetParameterMenu(device);
            currentParameters.Clear();
            SelectedItem = null;
            ShowMenu(RootMenu);
        }

        public void SetCurrentParameter(IMenuDescription menu, ParameterId parameterId)
        {
            currentParameters[menu] = parameterId;
        }

        /// <summary>
        /// The parameter that was current when the menu was left, or null.
        /// </summary>
        public ParameterId GetCurrentParameter(IMenuDescription menu)
        {
            ParameterId parameterId;
            return menu != null && currentParameters.TryGetValue(menu, out parameterId) ? parameterId : null;
        }

        /// <summary>
        /// The texts of the menus from the first level down to the menu, joined by " - ", headed by
        /// the device name when withDeviceName is set. The menu is looked up in this control's menu,
        /// or in the device's menu when this control shows none; null if it is in neither.
        /// </summary>
        public string GetHierarchyName(IDevice device, IMenuDescription menu, bool withDeviceName)
        {
            IMenuDescription root = RootMenu ?? SystemManager.GetService<IParameterMenu>()?.GetParameterMenu(device);
            List<IMenuDescription> path = root == null || menu == null ? null : FindPath(root, menu);
            if (path == null)
            {
                return null;
            }

            IEnumerable<string> names = path.Skip(1).Select(item => item.Text);
            if (withDeviceName && device != null)
            {
                names = new[] { device.DisplayName }.Concat(names);
            }

            return string.Join(" - ", names);
        }

        protected abstract void ShowMenu(IMenuDescription rootMenu);

        /// <summary>
        /// Raises SelectedItemChanging while the old menu is still selected, then selects the new
        /// one and raises SelectedItemChanged; selecting the selected menu again does nothing.
        /// </summary>
        protected void SelectMenu(IMenuDescription menu)
        {
            if (menu == SelectedItem)
            {
                return;
            }

            SelectedItemChanging?.Invoke(this, EventArgs.Empty);
            SelectedItem = menu;
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The menus from the root to the menu; a menu of another read of the same device menu
        /// matches by its text.
        /// </summary>
        private static List<IMenuDescription> FindPath(IMenuDescription node, IMenuDescription menu)
        {
            if (node == menu || node.Text == menu.Text)
            {
                return new List<IMenuDescription> { node };
            }

            foreach (IMenuDescription subMenu in node.SubMenus)
            {
                List<IMenuDescription> path = FindPath(subMenu, menu);
                if (path != null)
                {
                    path.Insert(0, node);
                    return path;
                }
            }

            return null;
        }
    }
}

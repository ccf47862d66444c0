using System.Collections.Generic;
using System.Linq;

namespace Iodd.Abstractions.Menu
{
    /// <summary>
    /// MenuCollection class.
    /// </summary>
    public class MenuCollection
    {
        /// <summary>
        /// list of menu objects. (The IODD term for this would have been menu collection items, but that doesn't mean anything.)
        /// </summary>
        private readonly Dictionary<string, Menu> menus = new Dictionary<string, Menu>();

        /// <summary>
        /// Reads data from IODD of menu collection.
        /// </summary>
        /// <param name="ioLinkDeviceDescription">IO-Link device description aggregator class</param>
        /// <param name="userInterfaceT">user interface</param>
        /// <param name="languageId">language ID for localized data</param>
        /// <returns>menu collection</returns>
        internal static MenuCollection Read(IoLinkDeviceDescription ioLinkDeviceDescription,
            UserInterfaceT userInterfaceT, string languageId)
        {
            var menuCollection = new MenuCollection();
            // Menus are read in IODD order and stored by ID.
            foreach (var menuItem in userInterfaceT.MenuCollection.MenuItems)
            {
                var menu = Menu.Read(ioLinkDeviceDescription, menuItem, languageId);
                // Dictionary.Add throws on a duplicate menu ID, so a file that repeats an ID fails
                // the whole read.
                menuCollection.menus.Add(menu.Id, menu);
            }

            return menuCollection;
        }

        /// <summary>
        /// returns a menu from the list of menus in this collection by its ID.
        /// </summary>
        /// <param name="id">ID of the menu</param>
        /// <returns>menu with given ID, or null if not found</returns>
        public Menu GetMenu(string id)
        {
            // A missing ID returns null rather than throwing; a null id still throws from
            // TryGetValue.
            return !this.menus.TryGetValue(id, out var menu) ? null : menu;
        }
    }
}

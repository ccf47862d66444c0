/*
 * Builds a menu tree in which each Menu holds lazily created lists of sub-menus and entries.
 * AddSubMenu links a child back to its parent, and that link is what makes IsRoot false for the
 * child. An optional MenuCondition is fixed at construction and cannot be changed later.
 */
using System.Collections.Generic;

namespace Engineering.Model.IoLink.Menu
{
    public class Menu
    {
        public const string ConstMenuId = "MenuId";
        public const string ConstIdentificationMenuId = "STD_TN_MN_Identification";
        public const string ConstParameterMenuId = "STD_TN_MN_Parameter";
        public const string ConstObservationMenuId = "STD_TN_MN_Observation";
        public const string ConstDiagnosisMenuId = "STD_TN_MN_Diagnosis";


        public Menu(string name, string id)
        {
            Name = name;
            Id = id;
        }


        public Menu(string name, string id, MenuCondition condition) : this(name, id)
        {
            Condition = condition;
        }


        /// <summary>
        /// Adding the same menu to two parents leaves its Parent pointing at the last one, while
        /// both parents' lists still hold it.
        /// </summary>
        public void AddSubMenu(Menu subMenu)
        {
            if (SubMenus == null)
            {
                SubMenus = new List<Menu>();
            }

            SubMenus.Add(subMenu);
            subMenu.Parent = this; // Hier wird der Parent des Submenus auf das aktuelle Menü gesetzt
        }


        /// <summary>
        /// MenuEntries and SubMenus stay null until the first add unless set directly, so readers
        /// must check for null before iterating.
        /// </summary>
        public void AddMenuEntry(MenuEntry menuEntry)
        {
            if (MenuEntries == null)
            {
                MenuEntries = new List<MenuEntry>();
            }

            MenuEntries.Add(menuEntry);
        }


        public bool IsRoot => Parent == null;


        public Menu Parent { get; private set; }


        public string Name { get; set; }


        public string Id { get; set; }
        
        public IList<Menu> SubMenus { get; set; }

        public IList<MenuEntry> MenuEntries { get; set; }

        public MenuCondition Condition { get; }

        public bool RefersToNewValues { get; set; }
    }
}

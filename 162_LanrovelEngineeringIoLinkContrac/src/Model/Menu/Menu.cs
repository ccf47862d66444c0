using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.Menu
{
  /// <summary>
  /// A menu may have entries (parameters) and/or subentries (submenus)
  /// </summary>
  public class Menu
  {
    /// <summary>
    /// 
    /// </summary>
    public const string ConstMenuId = "MenuId";
    /// <summary>
    /// ID of the identification menu, provided by any Device Type Manager for every IO-Link Device
    /// </summary>
    public const string ConstIdentificationMenuId = "STD_TN_MN_Identification";
    /// <summary>
    /// ID of the standard parameter menu, provided by any Device Type Manager for every IO-Link Device
    /// </summary>
    public const string ConstParameterMenuId = "STD_TN_MN_Parameter";
    /// <summary>
    /// ID of the standard observation menu, provided by any Device Type Manager for every IO-Link Device
    /// </summary>
    public const string ConstObservationMenuId = "STD_TN_MN_Observation";
    /// <summary>
    /// ID of the standard diagnosis menu, provided by any Device Type Manager for every IO-Link Device
    /// </summary>
    public const string ConstDiagnosisMenuId = "STD_TN_MN_Diagnosis";

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    public Menu(string name, string id)
    {
      // Name and id are stored as given, with no check against the standard menu ids.
      this.Name = name;
      this.Id = id;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="condition"></param>
    public Menu(string name, string id, MenuCondition condition) : this(name, id)
    {
      // The condition is stored but only read back through Condition.
      this.Condition = condition;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="subMenu"></param>
    public void AddSubMenu(Menu subMenu)
    {
      // Submenu and entry lists stay null until the first item is added, so readers must handle
      // null.
      if (null == this.SubMenus)
      {
        this.SubMenus = new List<Menu>();
      }
      this.SubMenus.Add(subMenu);
      // Setting the parent here makes the added menu non-root; a menu added to two parents keeps
      // only the last one.
      subMenu.Parent = this;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="menuEntry"></param>
    public void AddMenuEntry(MenuEntry menuEntry)
    {
      if (null == this.MenuEntries)
      {
        this.MenuEntries = new List<MenuEntry>();
      }
      this.MenuEntries.Add(menuEntry);
    }

    /// <summary>
    /// 
    /// </summary>
    public bool IsRoot => (this.Parent == null);

    /// <summary>
    /// Returns the parent menu
    /// </summary>
    public Menu Parent { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public IList<Menu> SubMenus { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public IList<MenuEntry> MenuEntries { get; set; }

    /// <summary>
    /// Unsupported feature
    /// </summary>
    public MenuCondition Condition { get; }

    /// <summary>
    /// If true, there all terminals are functionalities is changed. 
    /// So recreate the navigation tree to get a new free pill menu (case of LS2, all modules are identical)
    /// </summary>
    public bool RefersToNewValues { get; set; }
  }
}

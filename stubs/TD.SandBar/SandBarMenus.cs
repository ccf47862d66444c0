// Stand-in for the TD.SandBar toolbar library (not served by a registry): the menu bar and its menu items,
// made on the WinForms MenuStrip and ToolStripMenuItem controls. Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandBar
{
   /// <summary>
   /// Base of the menu items: each is shown by one tool strip menu item and holds its sub-items.
   /// </summary>
   public abstract class MenuItemBase : ToolbarItemBase
   {
      private readonly ToolStripMenuItem _item = new ToolStripMenuItem();
      private Icon _icon;

      protected MenuItemBase()
      {
         Items = new MenuItemCollection(_item.DropDownItems);
         _item.Click += (sender, e) => Activate?.Invoke(this, e);
      }

      internal override ToolStripItem StripItem { get { return _item; } }

      internal ToolStripMenuItem MenuItem { get { return _item; } }

      public MenuItemCollection Items { get; }

      public Icon Icon
      {
         get { return _icon; }
         set
         {
            _icon = value;
            _item.Image = value?.ToBitmap();
         }
      }

      public Shortcut Shortcut
      {
         get { return (Shortcut)_item.ShortcutKeys; }
         set { _item.ShortcutKeys = (Keys)value; }
      }

      /// <summary>
      /// Raised when the item is clicked.
      /// </summary>
      public event EventHandler Activate;

      /// <summary>Handles a drop-down item's BeforePopup, raised before its sub-items are shown.</summary>
      public delegate void BeforePopupEventHandler(object sender, MenuPopupEventArgs e);
   }

   /// <summary>The arguments of BeforePopup.</summary>
   public class MenuPopupEventArgs : EventArgs
   {
   }

   /// <summary>
   /// A toolbar button that opens a drop-down list of menu items; BeforePopup is raised before it opens.
   /// </summary>
   public class DropDownMenuItem : ToolbarItemBase
   {
      private readonly ToolStripDropDownButton _button = new ToolStripDropDownButton();
      private Icon _icon;

      public DropDownMenuItem()
      {
         Items = new MenuItemCollection(_button.DropDownItems);
         _button.DropDownOpening += (sender, e) => BeforePopup?.Invoke(this, new MenuPopupEventArgs());
      }

      internal override ToolStripItem StripItem { get { return _button; } }

      public MenuItemCollection Items { get; }

      public Icon Icon
      {
         get { return _icon; }
         set
         {
            _icon = value;
            _button.Image = value?.ToBitmap();
         }
      }

      public event MenuItemBase.BeforePopupEventHandler BeforePopup;
   }

   /// <summary>
   /// A top-level entry of the menu bar.
   /// </summary>
   public class MenuBarItem : MenuItemBase
   {
      public MenuBarItem() { }

      public MenuBarItem(string text)
      {
         Text = text;
      }

      /// <summary>Raised before the item's sub-items are shown (the trace configuration editor's (663) context menu
      /// enables its entries then).</summary>
      public event MenuItemBase.BeforePopupEventHandler BeforePopup;

      /// <summary>
      /// Shows the item's sub-items as a drop-down menu at the point of the control; answers the
      /// item chosen before the menu closed, null for none.
      /// </summary>
      public MenuButtonItem Show(Control control, Point position)
      {
         MenuButtonItem chosen = null;
         bool bClosed = false;
         ToolStripItemClickedEventHandler clicked = (sender, e) => chosen = Items.OfType<MenuButtonItem>().FirstOrDefault(i => i.StripItem == e.ClickedItem);
         ToolStripDropDownClosedEventHandler closed = (sender, e) => bClosed = true;
         BeforePopup?.Invoke(this, new MenuPopupEventArgs());
         MenuItem.DropDown.ItemClicked += clicked;
         MenuItem.DropDown.Closed += closed;
         MenuItem.DropDown.Show(control, position);
         while (!bClosed && MenuItem.DropDown.Visible)
            Application.DoEvents();
         MenuItem.DropDown.ItemClicked -= clicked;
         MenuItem.DropDown.Closed -= closed;
         return chosen;
      }
   }

   /// <summary>
   /// A command entry of a menu.
   /// </summary>
   public class MenuButtonItem : MenuItemBase
   {
      public MenuButtonItem() { }

      public MenuButtonItem(string text)
      {
         Text = text;
      }

      /// <summary>An item of the text whose handler runs where it is chosen.</summary>
      public MenuButtonItem(string text, EventHandler activateHandler)
      {
         Text = text;
         Activate += activateHandler;
      }

      public bool Checked
      {
         get { return MenuItem.Checked; }
         set { MenuItem.Checked = value; }
      }
   }

   /// <summary>
   /// The items of a menu bar or menu, kept in step with the tool strip items that show them.
   /// </summary>
   public class MenuItemCollection : List<MenuItemBase>
   {
      private readonly ToolStripItemCollection _stripItems;

      internal MenuItemCollection(ToolStripItemCollection stripItems)
      {
         _stripItems = stripItems;
      }

      public new void Add(MenuItemBase item)
      {
         base.Add(item);
         if (item.BeginGroup && _stripItems.Count > 0)
            _stripItems.Add(new ToolStripSeparator());
         _stripItems.Add(item.StripItem);
      }

      /// <summary>Adds a menu button with that text and click handler.</summary>
      public MenuButtonItem Add(string text, EventHandler activateHandler)
      {
         MenuButtonItem item = new MenuButtonItem(text, activateHandler);
         Add(item);
         return item;
      }

      /// <summary>Adds the menu items of a toolbar item list (as the menu bar's designer code hands them).</summary>
      public void AddRange(IEnumerable<ToolbarItemBase> items)
      {
         foreach (ToolbarItemBase item in items)
            Add((MenuItemBase)item);
      }

      public new void Clear()
      {
         base.Clear();
         _stripItems.Clear();
      }
   }

   /// <summary>
   /// The menu bar of a form, shown as a menu strip.
   /// </summary>
   public class MenuBar : MenuStrip
   {
      public MenuBar()
      {
         Items = new MenuItemCollection(base.Items);
      }

      public new MenuItemCollection Items { get; }

      public bool AllowHorizontalDock { get; set; }

      public bool AllowVerticalDock { get; set; }

      public Guid Guid { get; set; }

      public bool Movable { get; set; }

      public Form OwnerForm { get; set; }

      public new WhidbeyRenderer Renderer { get; set; }

      public bool Resizable { get; set; }

      public bool ShowMdiSystemMenu { get; set; }

      /// <summary>Which buttons of a child window the bar shows.</summary>
      public enum MdiButtonDisplayMode
      {
         None,
         MinimizeAndClose,
         All,
         // The trace configuration editor's (663) name of no buttons.
         Never = None
      }

      public MdiButtonDisplayMode MdiButtonDisplay { get; set; }

      /// <summary>Makes the menu the context menu of the control: a right click shows it there.</summary>
      public void SetSandBarMenu(Control control, MenuBarItem menu)
      {
         control.MouseUp += (sender, e) =>
         {
            if (e.Button == MouseButtons.Right)
               menu.Show(control, e.Location);
         };
      }

      public bool Tearable { get; set; }
   }
}

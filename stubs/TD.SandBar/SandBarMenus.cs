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
   public abstract class MenuItemBase : Component
   {
      private readonly ToolStripMenuItem _item = new ToolStripMenuItem();
      private Icon _icon;

      protected MenuItemBase()
      {
         Items = new MenuItemCollection(_item.DropDownItems);
         _item.Click += (sender, e) => Activate?.Invoke(this, e);
      }

      internal ToolStripMenuItem StripItem { get { return _item; } }

      /// <summary>What the caller keeps with the item.</summary>
      public object Tag { get; set; }

      public MenuItemCollection Items { get; }

      public string Text
      {
         get { return _item.Text; }
         set { _item.Text = value; }
      }

      public string ToolTipText
      {
         get { return _item.ToolTipText; }
         set { _item.ToolTipText = value; }
      }

      public bool Enabled
      {
         get { return _item.Enabled; }
         set { _item.Enabled = value; }
      }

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
      /// A separator is drawn before an item that begins a group.
      /// </summary>
      public bool BeginGroup { get; set; }

      /// <summary>
      /// Raised when the item is clicked.
      /// </summary>
      public event EventHandler Activate;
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
         StripItem.DropDown.ItemClicked += clicked;
         StripItem.DropDown.Closed += closed;
         StripItem.DropDown.Show(control, position);
         while (!bClosed && StripItem.DropDown.Visible)
            Application.DoEvents();
         StripItem.DropDown.ItemClicked -= clicked;
         StripItem.DropDown.Closed -= closed;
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
         get { return StripItem.Checked; }
         set { StripItem.Checked = value; }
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

      public bool Tearable { get; set; }
   }
}

// Stand-in for the TD.SandBar toolbar library (not served by a registry): the manager, the toolbar
// containers, toolbars, button items and status bar that callers use, made on WinForms ToolStrip controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
   /// <summary>
   /// Draws toolbars in the look of the development environment of its time; the tool strips draw
   /// themselves here.
   /// </summary>
   public class WhidbeyRenderer
   {
   }

   /// <summary>
   /// Holds the form whose toolbars it manages.
   /// </summary>
   public class SandBarManager : Component
   {
      public SandBarManager(IContainer container)
      {
         container?.Add(this);
      }

      public Form OwnerForm { get; set; }

      public WhidbeyRenderer Renderer { get; set; }
   }

   /// <summary>
   /// An edge of the form where toolbars dock; it grows to the toolbars it holds.
   /// </summary>
   public class ToolBarContainer : Panel
   {
      public ToolBarContainer()
      {
         AutoSize = true;
         AutoSizeMode = AutoSizeMode.GrowAndShrink;
      }

      public Guid Guid { get; set; }

      public SandBarManager Manager { get; set; }
   }

   /// <summary>
   /// Base of the items on a toolbar or status bar: each is shown by one tool strip item.
   /// </summary>
   public abstract class ToolbarItemBase : Component
   {
      internal abstract ToolStripItem StripItem { get; }

      public string Text
      {
         get { return StripItem.Text; }
         set { StripItem.Text = value; }
      }

      public string ToolTipText
      {
         get { return StripItem.ToolTipText; }
         set { StripItem.ToolTipText = value; }
      }

      public bool Enabled
      {
         get { return StripItem.Enabled; }
         set { StripItem.Enabled = value; }
      }

      public bool Visible
      {
         get { return StripItem.Available; }
         set { StripItem.Available = value; }
      }

      /// <summary>
      /// A separator is drawn before an item that begins a group.
      /// </summary>
      public bool BeginGroup { get; set; }

      public object Tag
      {
         get { return StripItem.Tag; }
         set { StripItem.Tag = value; }
      }

      public Color ForeColor
      {
         get { return StripItem.ForeColor; }
         set { StripItem.ForeColor = value; }
      }
   }

   /// <summary>
   /// Whether a click on a button toggles its checked state.
   /// </summary>
   public enum AutoToggleType
   {
      None,
      Toggle
   }

   /// <summary>
   /// A toolbar button; a click raises Activate.
   /// </summary>
   public class ButtonItem : ToolbarItemBase
   {
      private readonly ToolStripButton _button = new ToolStripButton();
      private Icon _icon;

      public ButtonItem()
      {
         _button.Click += (sender, e) => Activate?.Invoke(this, e);
      }

      internal override ToolStripItem StripItem
      {
         get { return _button; }
      }

      public Icon Icon
      {
         get { return _icon; }
         set
         {
            _icon = value;
            _button.Image = value?.ToBitmap();
            _button.DisplayStyle = value != null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
         }
      }

      public bool Checked
      {
         get { return _button.Checked; }
         set { _button.Checked = value; }
      }

      public AutoToggleType AutoToggle
      {
         get { return _button.CheckOnClick ? AutoToggleType.Toggle : AutoToggleType.None; }
         set { _button.CheckOnClick = value == AutoToggleType.Toggle; }
      }

      public event EventHandler Activate;
   }

   /// <summary>
   /// A text field of the status bar; a stretched one takes the room left over.
   /// </summary>
   public class StatusBarItem : ToolbarItemBase
   {
      private readonly ToolStripStatusLabel _label = new ToolStripStatusLabel();

      internal override ToolStripItem StripItem
      {
         get { return _label; }
      }

      public bool Stretch
      {
         get { return _label.Spring; }
         set { _label.Spring = value; }
      }

      /// <summary>
      /// The least width of the field, in pixels.
      /// </summary>
      public int MinimumSize
      {
         get { return _label.Width; }
         set { _label.Width = value; }
      }
   }

   /// <summary>
   /// The items of a toolbar or status bar, kept in step with the tool strip that shows them.
   /// </summary>
   public class ToolbarItemCollection : List<ToolbarItemBase>
   {
      private readonly ToolStrip _strip;

      internal ToolbarItemCollection(ToolStrip strip)
      {
         _strip = strip;
      }

      public new void Add(ToolbarItemBase item)
      {
         base.Add(item);
         if (item.BeginGroup && _strip.Items.Count > 0)
            _strip.Items.Add(new ToolStripSeparator());
         _strip.Items.Add(item.StripItem);
      }

      public new void AddRange(IEnumerable<ToolbarItemBase> items)
      {
         foreach (ToolbarItemBase item in items)
            Add(item);
      }
   }

   /// <summary>
   /// A toolbar, shown as a tool strip in its container.
   /// </summary>
   public partial class ToolBar : ToolStrip
   {
      public ToolBar()
      {
         Items = new ToolbarItemCollection(this);
         Dock = DockStyle.Top;
      }

      public new ToolbarItemCollection Items { get; }

      public int DockLine { get; set; }

      public bool DrawActionsButton { get; set; }

      public Guid Guid { get; set; }

      public bool Movable
      {
         get { return GripStyle == ToolStripGripStyle.Visible; }
         set { GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden; }
      }

      public new WhidbeyRenderer Renderer { get; set; }

      public bool Tearable { get; set; }
   }

   /// <summary>
   /// The status bar at the foot of a form.
   /// </summary>
   public class StatusBar : StatusStrip
   {
      public StatusBar()
      {
         Items = new ToolbarItemCollection(this);
      }

      public new ToolbarItemCollection Items { get; }

      public Guid Guid { get; set; }

      public Form OwnerForm { get; set; }
   }
}

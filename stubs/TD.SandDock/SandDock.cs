// Stand-in for the TD.SandDock docking library (not served by a registry): the dock manager, dock
// containers, dockable windows and tabbed documents that callers use. A dock container is a WinForms
// TabControl docked at an edge of the form, each dockable window one of its tab pages; the tabbed
// documents are the pages of a tab control that fills the rest of the form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandDock
{
   /// <summary>
   /// How a window is opened; every method shows it and makes it the selected one here.
   /// </summary>
   public enum WindowOpenMethod
   {
      OnScreen,
      OnScreenSelect,
      OnScreenActivate
   }

   /// <summary>
   /// Base of the layout descriptions a dock container is given.
   /// </summary>
   public abstract class LayoutSystemBase
   {
      protected LayoutSystemBase(SizeF size)
      {
         WorkingSize = size;
      }

      public SizeF WorkingSize { get; }

      internal abstract DockControl SelectedControl { get; }
   }

   /// <summary>
   /// Windows side by side or one above the other.
   /// </summary>
   public class SplitLayoutSystem : LayoutSystemBase
   {
      public SplitLayoutSystem(SizeF size, Orientation orientation, LayoutSystemBase[] layoutSystems) : base(size)
      {
         SplitMode = orientation;
         LayoutSystems = layoutSystems;
      }

      public Orientation SplitMode { get; }

      public LayoutSystemBase[] LayoutSystems { get; }

      internal override DockControl SelectedControl
      {
         get { return LayoutSystems.Select(l => l.SelectedControl).FirstOrDefault(c => c != null); }
      }
   }

   /// <summary>
   /// Windows stacked as tabs, one of them selected.
   /// </summary>
   public class ControlLayoutSystem : LayoutSystemBase
   {
      public ControlLayoutSystem(SizeF size, DockControl[] controls, DockControl selectedControl) : base(size)
      {
         Controls = controls;
         SelectedControl = selectedControl;
      }

      public DockControl[] Controls { get; }

      internal override DockControl SelectedControl { get; }
   }

   /// <summary>
   /// A window that can be opened, selected and closed: a tab page of its container.
   /// </summary>
   public class DockControl : TabPage
   {
      private TabControl _home;

      public DockControl()
      {
      }

      public Guid Guid { get; set; }

      public Image TabImage { get; set; }

      public Control PrimaryControl { get; set; }

      public SandDockManager Manager { get; set; }

      public string TabText
      {
         get { return Text; }
         set { Text = value; }
      }

      /// <summary>
      /// True while the window stands in its container.
      /// </summary>
      public bool IsOpen
      {
         get { return Parent != null; }
      }

      /// <summary>
      /// Puts the window back into the container it was closed from (or the manager's document
      /// area) and selects it.
      /// </summary>
      public virtual void Open(WindowOpenMethod openMethod)
      {
         TabControl home = _home ?? Parent as TabControl;
         if (home == null)
            return;
         _home = home;
         if (!home.TabPages.Contains(this))
            home.TabPages.Add(this);
         (home as DockContainer)?.ClosedControls.Remove(this);
         home.Visible = true;
         home.SelectedTab = this;
         if (openMethod == WindowOpenMethod.OnScreenActivate)
            (PrimaryControl ?? (Controls.Count > 0 ? Controls[0] : this)).Focus();
      }

      public void Open()
      {
         Open(WindowOpenMethod.OnScreenActivate);
      }

      /// <summary>
      /// Takes the window out of its container; a container left empty is hidden.
      /// </summary>
      public virtual void Close()
      {
         TabControl home = Parent as TabControl;
         if (home == null)
            return;
         _home = home;
         home.TabPages.Remove(this);
         (home as DockContainer)?.ClosedControls.Add(this);
         if (home.TabPages.Count == 0 && home is DockContainer)
            home.Visible = false;
         OnClosed(EventArgs.Empty);
      }

      protected virtual void OnClosed(EventArgs e)
      {
         Closed?.Invoke(this, e);
      }

      internal void SetHome(TabControl home)
      {
         _home = home;
      }

      public event EventHandler Closed;
   }

   /// <summary>
   /// A tool window, such as a contents or search pane.
   /// </summary>
   public class DockableWindow : DockControl
   {
   }

   /// <summary>
   /// A document window in the middle of the form, holding one control.
   /// </summary>
   public class TabbedDocument : DockControl
   {
      public TabbedDocument(SandDockManager manager, Control control, string text)
      {
         Manager = manager;
         Text = text;
         control.Dock = DockStyle.Fill;
         Controls.Add(control);
         PrimaryControl = control;
         SetHome(manager.DocumentContainer);
      }

      /// <summary>
      /// A closed document is gone for good.
      /// </summary>
      public override void Close()
      {
         base.Close();
         Dispose();
      }
   }

   /// <summary>
   /// An edge of the form holding dockable windows as tabs.
   /// </summary>
   public class DockContainer : TabControl
   {
      private int _contentSize = 200;
      private LayoutSystemBase _layoutSystem;

      public DockContainer()
      {
         Dock = DockStyle.Left;
      }

      /// <summary>
      /// The width (docked left or right) or height (docked at top or bottom) of the container.
      /// </summary>
      public int ContentSize
      {
         get { return _contentSize; }
         set
         {
            _contentSize = value;
            ApplyContentSize();
         }
      }

      public SandDockManager Manager { get; set; }

      /// <summary>
      /// The windows closed from this container, which Open puts back.
      /// </summary>
      internal List<DockControl> ClosedControls { get; } = new List<DockControl>();

      public LayoutSystemBase LayoutSystem
      {
         get { return _layoutSystem; }
         set
         {
            _layoutSystem = value;
            DockControl selected = value?.SelectedControl;
            if (selected != null && TabPages.Contains(selected))
               SelectedTab = selected;
         }
      }

      protected override void OnDockChanged(EventArgs e)
      {
         base.OnDockChanged(e);
         ApplyContentSize();
      }

      protected override void OnControlAdded(ControlEventArgs e)
      {
         base.OnControlAdded(e);
         if (e.Control is DockControl dockControl)
            dockControl.Manager = Manager;
      }

      private void ApplyContentSize()
      {
         if (Dock == DockStyle.Left || Dock == DockStyle.Right)
            Width = _contentSize;
         else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
            Height = _contentSize;
      }
   }

   /// <summary>
   /// Knows the dock containers of a form and keeps its tabbed documents.
   /// </summary>
   public class SandDockManager : Component
   {
      private Control _dockSystemContainer;
      private TabControl _documentContainer;

      public SandDockManager()
      {
      }

      public Form OwnerForm { get; set; }

      /// <summary>
      /// The control whose free middle holds the tabbed documents.
      /// </summary>
      public Control DockSystemContainer
      {
         get { return _dockSystemContainer; }
         set { _dockSystemContainer = value; }
      }

      internal TabControl DocumentContainer
      {
         get
         {
            if (_documentContainer == null)
            {
               _documentContainer = new TabControl { Dock = DockStyle.Fill, Name = "documentContainer" };
               _dockSystemContainer.Controls.Add(_documentContainer);
               // Laid out last, so it fills what the docked bars and containers leave.
               _documentContainer.BringToFront();
            }
            return _documentContainer;
         }
      }

      /// <summary>
      /// The selected document, or null when no document is open.
      /// </summary>
      public DockControl ActiveTabbedDocument
      {
         get { return _documentContainer?.SelectedTab as DockControl; }
      }

      /// <summary>
      /// The windows of the form's dock containers.
      /// </summary>
      private IEnumerable<DockControl> GetDockControls()
      {
         if (_dockSystemContainer == null)
            return Enumerable.Empty<DockControl>();
         return _dockSystemContainer.Controls.OfType<DockContainer>()
            .SelectMany(c => c.Controls.OfType<DockControl>().Concat(c.ClosedControls));
      }

      /// <summary>
      /// The layout as text: one line a window, its guid and whether it is open.
      /// </summary>
      public string GetLayout()
      {
         return string.Join(Environment.NewLine, GetDockControls()
            .Where(c => c.Guid != Guid.Empty)
            .Select(c => c.Guid.ToString() + " " + (c.IsOpen ? "open" : "closed")));
      }

      /// <summary>
      /// Opens and closes the windows as a layout from GetLayout says; windows it does not name stay.
      /// </summary>
      public void SetLayout(string layout)
      {
         if (layout == null)
            throw new ArgumentNullException(nameof(layout));
         Dictionary<Guid, DockControl> controls = GetDockControls()
            .Where(c => c.Guid != Guid.Empty)
            .GroupBy(c => c.Guid).ToDictionary(g => g.Key, g => g.First());
         foreach (string line in layout.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
         {
            string[] parts = line.Trim().Split(' ');
            if (parts.Length != 2 || !Guid.TryParse(parts[0], out Guid guid))
               throw new FormatException("Not a dock layout: " + line);
            if (!controls.TryGetValue(guid, out DockControl control))
               continue;
            if (parts[1] == "open" && !control.IsOpen)
               control.Open(WindowOpenMethod.OnScreen);
            else if (parts[1] == "closed" && control.IsOpen)
               control.Close();
         }
      }
   }
}

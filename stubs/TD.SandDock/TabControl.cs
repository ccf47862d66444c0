// Stand-in for the TD.SandDock tab control (not served by a registry) that the HTML5 control editor (505) and the
// style editor (668) lay their pages on: a WinForms TabControl with the library's renderer and tab layout settings,
// which change nothing here.
using System;
using System.Windows.Forms;
using TD.SandDock.Rendering;

namespace TD.SandDock
{
   /// <summary>How the tabs are laid out.</summary>
   public enum TabLayout
   {
      SingleLineFixed,
      ScrollingTabs
   }

   /// <summary>A tab control drawn by a SandDock renderer; here the WinForms tab control.</summary>
   public class TabControl : System.Windows.Forms.TabControl
   {
      public RendererBase Renderer { get; set; }

      public TabLayout TabLayout { get; set; }

      /// <summary>The selected page (the WinForms selected tab).</summary>
      public TabPage SelectedPage
      {
         get { return (TabPage)SelectedTab; }
         set { SelectedTab = value; }
      }

      /// <summary>Raised when another page is selected.</summary>
      public event EventHandler SelectedPageChanged;

      protected override void OnSelectedIndexChanged(EventArgs e)
      {
         base.OnSelectedIndexChanged(e);
         SelectedPageChanged?.Invoke(this, e);
      }
   }

   /// <summary>A page of the SandDock tab control.</summary>
   public class TabPage : System.Windows.Forms.TabPage
   {
   }
}

namespace TD.SandDock.Rendering
{
   /// <summary>Base of the renderers that give the tab control its look.</summary>
   public abstract class RendererBase
   {
   }

   /// <summary>The renderer with the look of the Visual Studio 2005 ("Whidbey") tabs.</summary>
   public class WhidbeyRenderer : RendererBase
   {
   }
}

/*
 * Minimal host objects for tests. TestEngine answers the engine interface with no frame, message
 * service or resource manager, reports no stored values and runs delegates at once. TestDpiAdapter
 * leaves every control's size as it is. Each class carries the SystemInterface attribute that
 * names the interface it serves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace SecurityManager.Tests
{
   /// <summary>The host engine that the platform hands to its plug-ins: no frame.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization
   {
      public IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Calls the delegate at once on the calling thread, whatever bAsync says, and returns its
      /// result.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }

   /// <summary>The host's DPI adapter: controls keep their size.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Views.IDpiAdapter")]
   public class TestDpiAdapter : IDpiAdapter
   {
      public void AdaptControl(Control control) { }
      public void AdaptControl(Control control, ref Size size) { }
   }
}

using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace VisualEditor.Tests
{
   /// <summary>The host engine that the platform hands to its plug-ins (the project archive asks for it): no frame; its
   /// resource manager gives the text's name and a plain icon for the parts' embedded ones.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9, IEngine10, IOEMCustomization, IResourceManager
   {
      public event EngineStateHandler Initialized;
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      public string GetString(Type type, string stName) => stName;
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => stName;
      public System.Drawing.Icon GetIcon(Type type, string stResourceName) => System.Drawing.SystemIcons.Application;
      public System.Drawing.Bitmap GetBitmap(Type type, string stResourceName) => System.Drawing.SystemIcons.Application.ToBitmap();
      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => null;
      public object GetObject(Type type, string stName) => null;
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => null;
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }
}

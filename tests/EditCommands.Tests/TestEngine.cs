/*
 * Acts as the host engine that the platform looks up by interface name. It reports no frame and no
 * message service, and answers customization queries from a static dictionary. Primary-thread
 * invocations run at once on the caller's thread. Icons come back as null, while bitmaps, cursors,
 * objects and strings are read from the resources of the given type's assembly.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace EditCommands.Tests
{
   /// <summary>
   /// The host engine that the platform hands to its plug-ins: no frame (no main window), the
   /// installation's customization values from the tests.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization, IResourceManager
   {
      /// <summary>
      /// Shared by every instance and test; a key is the section and the key joined by a slash
      /// (section A, key B gives "A/B"). GetValue throws KeyNotFoundException for any key that
      /// HasValue reports missing.
      /// </summary>
      public static readonly Dictionary<string, object> Customization = new Dictionary<string, object>();

      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;

      public IMessageService MessageService => null;

      public IResourceManager ResourceManager => this;

      public IOEMCustomization OEMCustomization => this;

      public bool HasValue(string stSection, string stKey) => Customization.ContainsKey(stSection + "/" + stKey);

      public object GetValue(string stSection, string stKey) => Customization[stSection + "/" + stKey];

      /// <summary>
      /// bAsync is ignored: the delegate runs synchronously and its result is returned, so an
      /// exception it throws arrives wrapped in TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);

      public event ExitingEventHandler Exiting;

      public System.Drawing.Icon GetIcon(Type type, string stResourceName) => null;

      /// <summary>
      /// Handlers are discarded, so UIReady is never raised.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }

      public System.Drawing.Bitmap GetBitmap(Type type, string stResourceName) => new System.Drawing.Bitmap(type.Assembly.GetManifestResourceStream(stResourceName));

      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => new System.Windows.Forms.Cursor(type.Assembly.GetManifestResourceStream(stResourceName));

      public object GetObject(Type type, string stName) => GetObject(type, stName, null);

      /// <summary>
      /// Makes a new ResourceManager for the type's resources on every call; a null culture means
      /// the current UI culture.
      /// </summary>
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetObject(stName, culture);

      public string GetString(Type type, string stName) => GetString(type, stName, null);

      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetString(stName, culture);
   }
}

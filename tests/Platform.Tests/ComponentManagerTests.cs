/*
 * Checks that the platform's message service, taken from SystemInstances, is the keyed
 * implementation and passes errors on to the engine. TestEngine is the engine here: it acts as its
 * own message service and OEM customization source, records each message as text in a static list,
 * reads customization values from a static dictionary and runs primary-thread calls directly.
 * TestResourceManager serves icons, bitmaps, cursors, objects and strings from the resources
 * embedded in the assembly of the type passed in.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Platform.Tests
{
   public class ComponentManagerTests
   {
      [Fact]
      public void MessageServiceIsCreatedByTypeGuidAndReachesTheEngine()
      {
         IMessageServiceWithKeys2 service = (IMessageServiceWithKeys2)SystemInstances.MessageService;

         // The full type name is compared as a string, so renaming or moving the implementation
         // makes this test fail.
         Assert.Equal("PELTELOR.ElreVia.Core.MessageServiceWithKeys", service.GetType().FullName);
         // The null and EventArgs.Empty arguments and the "ErrDiskFull" key do not show in the
         // result: only "Error: " plus the message text reaches the engine.
         service.ErrorWithDetails("disk full", null, EventArgs.Empty, "ErrDiskFull");
         // Messages is static and shared by every test in the process, so this exact one-entry
         // match holds only if nothing else logged through the engine earlier.
         Assert.Equal(new[] { "Error: disk full" }, TestEngine.Messages);
         // The service reports no multiple-choice prompt support, and calling the prompt anyway
         // throws instead of returning a choice.
         Assert.False(service.SupportsMultipleChoicePrompt);
         Assert.Throws<NotImplementedException>(() => service.MultipleChoicePrompt("pick", new[] { "a", "b" }, 0, true, "Pick"));
      }
   }

   /// <summary>
   /// The host engine that the platform hands to its plug-ins, with a plain message service.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IMessageService, IOEMCustomization
   {
      /// <summary>
      /// Each Error, Warning and Information call appends one entry with its level as prefix, e.g.
      /// "Warning: low" for Warning("low"); nothing here ever clears it.
      /// </summary>
      public static readonly List<string> Messages = new List<string>();

      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;

      /// <summary>
      /// Returning this routes the platform's messages into Error, Warning and Information below.
      /// </summary>
      public IMessageService MessageService => this;

      public IResourceManager ResourceManager { get; } = new TestResourceManager();

      public event EngineStateHandler UIReady { add { } remove { } }

      /// <summary>
      /// Keys join section and key with a slash, so section "Features" with key "Timeout" is stored
      /// under "Features/Timeout".
      /// </summary>
      public static readonly Dictionary<string, object> Customization = new Dictionary<string, object>();

      public IOEMCustomization OEMCustomization => this;

      public bool HasValue(string stSection, string stKey) => Customization.ContainsKey(stSection + "/" + stKey);

      /// <summary>
      /// A missing key throws KeyNotFoundException from the dictionary indexer; HasValue tells
      /// beforehand whether the key exists.
      /// </summary>
      public object GetValue(string stSection, string stKey) => Customization[stSection + "/" + stKey];

      /// <summary>
      /// bAsync is ignored: the delegate always runs at once on the calling thread, and its result
      /// is returned.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);

      public event ExitingEventHandler Exiting;

      public void Error(string stMessage) => Messages.Add("Error: " + stMessage);

      public void Warning(string stMessage) => Messages.Add("Warning: " + stMessage);

      public void Information(string stMessage) => Messages.Add("Information: " + stMessage);

      /// <summary>
      /// Prompts never wait for a user and always answer with the default.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) => defaultResult;

      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
      {
         // The selection has one entry per item, all false.
         selection = new bool[items.Length];
         return defaultResult;
      }
   }

   /// <summary>
   /// The engine's resources: those the plug-in assemblies embed.
   /// </summary>
   public class TestResourceManager : IResourceManager
   {
      public System.Drawing.Icon GetIcon(Type type, string stResourceName)
      {
         using (var stream = type.Assembly.GetManifestResourceStream(stResourceName))
         {
            // A missing resource name gives a null stream and so a null icon instead of an
            // exception.
            return stream == null ? null : new System.Drawing.Icon(stream);
         }
      }

      public System.Drawing.Bitmap GetBitmap(Type type, string stResourceName) => new System.Drawing.Bitmap(type.Assembly.GetManifestResourceStream(stResourceName));

      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => new System.Windows.Forms.Cursor(type.Assembly.GetManifestResourceStream(stResourceName));

      public object GetObject(Type type, string stName) => GetObject(type, stName, null);

      /// <summary>
      /// Each call builds a new ResourceManager for the type, which looks up the resources named
      /// after that type in its assembly; a null culture means the current UI culture.
      /// </summary>
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetObject(stName, culture);

      public string GetString(Type type, string stName) => GetString(type, stName, null);

      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetString(stName, culture);
   }
}

// Stand-in for the IDE platform's trace editor plug-in (no part holds it; it is not rebuilt): the controller that
// the trace script driver (part 642) drives an opened trace editor through, and the colour palette the editor hands
// out for new trace variables. Called members only. The platform namespace ServiceProvider, which 642 names in a
// using line only, gets a placeholder (named for 642, so that another part's placeholder does not clash).
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceEditor
{
   /// <summary>An opened trace editor as a script drives it: download, start, stop, save and the online state.</summary>
   [ReleasedInterface]
   public interface ITraceEditorController
   {
      bool CanDownloadTrace { get; }
      void DownloadTrace();
      bool CanStart { get; }
      void Start();
      bool CanStop { get; }
      void Stop();
      bool IsOnline();
      bool IsLoggedIn();
      bool IsRunning();
      bool CanSaveTrace { get; }
      void SaveTrace(string stFileName);
      TriggerState GetTriggerState();
      ulong GetTriggerTimeStamp();
      DateTime GetTriggerStartDate();
      PacketState GetPacketState();
      ulong GetTraceStartTimeStamp();
      void ResetTrigger();
      IList<string> GetOnlineTraces();
      void UploadToDeviceTrace(string stPacketName);
   }

   /// <summary>The colours new trace variables are drawn in.</summary>
   [ReleasedInterface]
   public interface ITraceVariableColorPalette
   {
      /// <summary>A colour of the palette, as ARGB.</summary>
      int GetRandomColor();
   }

   /// <summary>The palette: distinct, well visible colours, one picked at random each time.</summary>
   [TypeGuid("{6D1C2B8E-0F4A-4E57-9B3D-7A2E5C81F6B4}")]
   [SystemInterface("PELTELOR.ElreVia.TraceEditor.ITraceVariableColorPalette")]
   public class TraceVariableColorPalette : ITraceVariableColorPalette
   {
      private static readonly Color[] COLORS = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Magenta, Color.DarkCyan, Color.Brown, Color.Purple };
      private readonly Random _random = new Random();

      public int GetRandomColor()
      {
         return COLORS[_random.Next(COLORS.Length)].ToArgb();
      }
   }
}

namespace PELTELOR.ElreVia.ServiceProvider
{
   internal static class ScriptDriverTraceNamespacePlaceholder { }
}

namespace PELTELOR.ElreVia.Core
{
   using PELTELOR.ElreVia.Core.Objects;
   using PELTELOR.ElreVia.Core.Views;

   /// <summary>The editors the engine creates without a frame (a script run without the user interface).</summary>
   public sealed class EditorFactoryManager
   {
      /// <summary>The editor factory plug-in with the type guid; null where no loaded plug-in has it.</summary>
      public EditorFactory GetFactory(Guid typeGuid)
      {
         IModelessEditorViewFactory factory = ComponentManager.Singleton.TryCreateInstance(typeGuid) as IModelessEditorViewFactory;
         return factory != null ? new EditorFactory(factory) : null;
      }
   }

   /// <summary>Creates the editors of one editor view factory.</summary>
   public sealed class EditorFactory
   {
      private readonly IModelessEditorViewFactory _factory;

      internal EditorFactory(IModelessEditorViewFactory factory)
      {
         _factory = factory;
      }

      public IEditor Create()
      {
         return _factory.Create().Editor;
      }
   }

   public static class EngineEditorFactories
   {
      extension(IEngine9 engine)
      {
         public EditorFactoryManager EditorFactoryManager => new EditorFactoryManager();
      }
   }
}

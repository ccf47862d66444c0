// Stand-in for the host pieces the visual styles editor's start-up and commands (669) call and no part declares
// (the host is not rebuilt): the progress callbacks of the plug-in cache and of creating the system instances
// (the stand-in reports no progress and never needs a restart), the dialog helpers' states kept in a stream
// (the option storage holds them between runs), and the prompt that names its dialog (the dialog id serves as
// the message key), and the compiler plug-ins' version provider interface, which the editor profile builder names.
// Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Components
{
   public delegate void InitializePlugInCacheCallback(int nCurrent, int nTotal);

   public delegate void CreateSystemInstancesCallback(string stName, Guid typeGuid, int nCurrentType, int nTotalTypes);

   public partial class ComponentManager
   {
      /// <summary>Reads the plug-ins into the cache; the stand-in's cache never asks for a restart.</summary>
      public void InitializePlugInCache(InitializePlugInCacheCallback callback, out bool bRestartRequired)
      {
         InitializePlugInCache(callback);
         bRestartRequired = false;
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class VisualStylesEditorMessageServiceExtensions
   {
      /// <summary>
      /// A prompt whose dialog is named by an id; the id is its message key where the service takes keys.
      /// </summary>
      public static PromptResult Prompt(this IMessageService messageService, string stMessage, PromptChoice choice, PromptResult defaultResult, string dialogId)
      {
         var keyed = messageService as IMessageService3;
         return keyed != null ? keyed.Prompt(stMessage, choice, defaultResult, dialogId, new object[0]) : messageService.Prompt(stMessage, choice, defaultResult);
      }

      /// <summary>A prompt whose dialog is named by an id; the id is its message key.</summary>
      public static PromptResult Prompt(this IMessageServiceWithKeys messageService, string stMessage, PromptChoice choice, PromptResult defaultResult, string dialogId)
      {
         return messageService.Prompt(stMessage, choice, defaultResult, dialogId, new object[0]);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Common
{
   public static partial class DialogHelper
   {
      /// <summary>Reads the stored dialog places, as SaveStatesToStream wrote them, over the current ones.</summary>
      public static void LoadStatesFromStream(Stream stream)
      {
         var reader = new BinaryReader(stream);
         for (int n = reader.ReadInt32(); n > 0; n--)
            s_states[new Guid(reader.ReadBytes(16))] = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
      }

      public static void SaveStatesToStream(Stream stream)
      {
         var writer = new BinaryWriter(stream);
         writer.Write(s_states.Count);
         foreach (KeyValuePair<Guid, Rectangle> state in s_states)
         {
            writer.Write(state.Key.ToByteArray());
            writer.Write(state.Value.X);
            writer.Write(state.Value.Y);
            writer.Write(state.Value.Width);
            writer.Write(state.Value.Height);
         }
         writer.Flush();
      }
   }

   public static partial class FileDialogHelper
   {
      /// <summary>Reads the stored folders and filters, as SaveStatesToStream wrote them, over the current ones.</summary>
      public static void LoadStatesFromStream(Stream stream)
      {
         var reader = new BinaryReader(stream);
         for (int n = reader.ReadInt32(); n > 0; n--)
            s_states[new Guid(reader.ReadBytes(16))] = Tuple.Create(reader.ReadString(), reader.ReadInt32());
      }

      public static void SaveStatesToStream(Stream stream)
      {
         var writer = new BinaryWriter(stream);
         writer.Write(s_states.Count);
         foreach (KeyValuePair<Guid, Tuple<string, int>> state in s_states)
         {
            writer.Write(state.Key.ToByteArray());
            writer.Write(state.Value.Item1 ?? string.Empty);
            writer.Write(state.Value.Item2);
         }
         writer.Flush();
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   /// <summary>The interface by which a compiler plug-in tells its versions (the editor profile builder looks for it by name).</summary>
   [ReleasedInterface]
   public interface _ICompilerVersionsProvider
   {
   }
}

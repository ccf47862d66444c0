// Stand-in for the IDE platform's engine and option-key members and the file dialog helper of
// its control library that the text editor base (187) uses (the host is not rebuilt). Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
   [Components.ReleasedDelegate]
   public delegate void EngineStateHandler();

   public partial interface IEngine
   {
      /// <summary>Raised once the main window and its views are up.</summary>
      event EngineStateHandler UIReady;
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   public partial interface IOptionKey
   {
      string[] ValueNames { get; }

      void DeleteValue(string stValueName);
   }

   public partial class OptionKey
   {
      public string[] ValueNames => _values.Keys.ToArray();

      public void DeleteValue(string stValueName)
      {
         _values.Remove(stValueName);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Common
{
   /// <summary>
   /// Keeps a file dialog's folder and filter per caller guid for the session.
   /// </summary>
   public static partial class FileDialogHelper
   {
      private static readonly Dictionary<Guid, Tuple<string, int>> s_states = new Dictionary<Guid, Tuple<string, int>>();

      public static void RestoreState(this FileDialog dialog, Guid guid)
      {
         Tuple<string, int> state;
         if (s_states.TryGetValue(guid, out state))
         {
            dialog.InitialDirectory = state.Item1;
            dialog.FilterIndex = state.Item2;
         }
      }

      public static void StoreState(this FileDialog dialog, Guid guid)
      {
         s_states[guid] = Tuple.Create(Path.GetDirectoryName(dialog.FileName), dialog.FilterIndex);
      }
   }
}

// Stand-in for the IDE platform's members that the workspace (project settings) editor (273) calls
// (the host that loads the plug-in parts is not rebuilt): the option pages found among the loaded
// plug-ins, a snapshot of an option root, and printable option pages. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>An option page that can print its settings.</summary>
   public interface IPrintableOptionEditor : IOptionEditor
   {
      /// <summary>Paints into the rectangle below nConsumedHeight; true while it needs another page.</summary>
      bool PrintPage(Graphics g, Rectangle pageRect, ref int nConsumedHeight);
   }

   public static class OptionStorageEditors
   {
      private static readonly ConditionalWeakTable<IOptionStorage, IOptionEditor[]> s_editors = new ConditionalWeakTable<IOptionStorage, IOptionEditor[]>();

      extension(IOptionStorage storage)
      {
         /// <summary>
         /// The option pages of the root: one instance of each loaded plug-in class that implements
         /// IOptionEditor for that root, created once per storage.
         /// </summary>
         public IOptionEditor[] GetEditors(OptionRoot root)
         {
            return s_editors.GetValue(storage, s => ComponentManager.Singleton.GetPlugInTypes(typeof(IOptionEditor))
               .Select(t => (IOptionEditor)Activator.CreateInstance(t, true)).ToArray()).Where(e => e.OptionRoot == root).ToArray();
         }

         /// <summary>Writes the values of the root (all its keys) into the stream.</summary>
         public void Save(OptionRoot root, Stream stream)
         {
            ((IOptionStorage2)storage).Save(storage.GetRootKey(root), stream);
         }

         /// <summary>Puts back the values that Save wrote; keys and values not in the stream are dropped.</summary>
         public void Load(OptionRoot root, Stream stream)
         {
            Replace(storage.GetRootKey(root), ((IOptionStorage2)storage).Load(stream));
         }
      }

      private static void Replace(IOptionKey key, IOptionKey written)
      {
         foreach (string stName in key.ValueNames.Except(written.ValueNames).ToList())
         {
            key.DeleteValue(stName);
         }
         foreach (string stName in key.SubKeyNames.Except(written.SubKeyNames).ToList())
         {
            key.DeleteSubKey(stName);
         }
         foreach (string stName in written.ValueNames)
         {
            key[stName] = written[stName];
         }
         foreach (string stName in written.SubKeyNames)
         {
            Replace(key.CreateSubKey(stName), written.OpenSubKey(stName));
         }
      }
   }

   public partial class OptionKey
   {
      internal Hashtable Snapshot()
      {
         Hashtable snapshot = new Hashtable();
         foreach (KeyValuePair<string, object> value in _values)
         {
            snapshot["v:" + value.Key] = value.Value;
         }
         foreach (KeyValuePair<string, OptionKey> subKey in _subKeys)
         {
            snapshot["k:" + subKey.Key] = subKey.Value.Snapshot();
         }
         return snapshot;
      }

      internal void Restore(Hashtable snapshot)
      {
         _values.Clear();
         foreach (DictionaryEntry entry in snapshot)
         {
            string stName = (string)entry.Key;
            if (stName.StartsWith("v:"))
            {
               _values[stName.Substring(2)] = entry.Value;
            }
         }
         foreach (string stName in _subKeys.Keys.ToList())
         {
            if (!snapshot.ContainsKey("k:" + stName))
            {
               _subKeys.Remove(stName);
            }
         }
         foreach (DictionaryEntry entry in snapshot)
         {
            string stName = (string)entry.Key;
            if (stName.StartsWith("k:"))
            {
               ((OptionKey)CreateSubKey(stName.Substring(2))).Restore((Hashtable)entry.Value);
            }
         }
      }
   }
}

namespace PELTELOR.ElreVia.WorkspaceObject
{
   public partial interface IWorkspaceObject
   {
      /// <summary>The project's option storage as the workspace editor saved it.</summary>
      byte[] OptionData { get; set; }
   }
}

// Stand-in for the IDE platform host members that the symbol configuration editor (part 234) calls and
// that no part declares (the host is not rebuilt). Called members only. Namespaces that 234 names only in
// using lines get a placeholder class (named for 234, so that another part's placeholder in the same
// namespace does not clash), so the using lines resolve.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.GUI.Services
{
   internal static class SymbolConfigEditorNamespacePlaceholder { }
}

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>Names the key, and the value (empty for all of them), of an option that changed.</summary>
   public class OptionEventArgs : EventArgs
   {
      public OptionEventArgs(IOptionKey optionKey, string stValue)
      {
         OptionKey = optionKey;
         Value = stValue;
      }

      public IOptionKey OptionKey { get; private set; }

      public string Value { get; private set; }
   }

   public delegate void OptionEventHandler(object sender, OptionEventArgs e);

   public partial interface IOptionStorage
   {
      event OptionEventHandler OptionChanged;

      event OptionEventHandler OptionDeleted;

      /// <summary>Raised when a value is set that the key did not hold before (read by the static analysis, 649).</summary>
      event OptionEventHandler OptionCreated;
   }

   public partial class OptionStorage
   {
      public event OptionEventHandler OptionChanged;

      public event OptionEventHandler OptionDeleted;

      public event OptionEventHandler OptionCreated;

      /// <summary>Tells the listeners that a value new to one of this storage's keys was set.</summary>
      internal void RaiseOptionCreated(IOptionKey key, string stValueName)
      {
         OptionCreated?.Invoke(this, new OptionEventArgs(key, stValueName));
      }

      /// <summary>Tells the listeners that a value of one of this storage's keys was set.</summary>
      internal void RaiseOptionChanged(IOptionKey key, string stValueName)
      {
         OptionChanged?.Invoke(this, new OptionEventArgs(key, stValueName));
      }
   }

   public partial class OptionKey
   {
      /// <summary>The storage the key belongs to; null for a key loaded from a stream.</summary>
      internal OptionStorage Storage;
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Tells that the compile context of a library was deleted.</summary>
   public class LibraryContextDeletedEventArgs : EventArgs
   {
   }

   public partial interface ILanguageModelManager30
   {
      event EventHandler<LibraryContextDeletedEventArgs> LibraryContextDeleted;

      event EventHandler<SignatureChangedEventArgs> SignatureDeleted;

      event CompileEventHandler AfterCompile;
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>Centres a cell's text both ways.</summary>
      protected static readonly StringFormat _centerFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public partial interface IPreCompileUtilities6
   {
      /// <summary>Loads the compile contexts of all libraries that are not loaded yet.</summary>
      void EnforcePresenceOfAllPreCompileContexts(PELTELOR.ElreVia.Core.IProgressCallback progressCallback);
   }
}

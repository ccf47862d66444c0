/*
 * Message category with one shared instance, reachable only through Singleton because the
 * constructor is private. Text is a localized string, and Icon loads the embedded download icon
 * from the resource manager on every access.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor
{
   [TypeGuid("{ED4C7A89-FAE3-43D1-9DA3-D5C37D139D0A}")]
   public class LibraryDownloadMessageCategory : IMessageCategory
   {
      private LibraryDownloadMessageCategory() { }

      internal static readonly IMessageCategory Singleton = new LibraryDownloadMessageCategory();

      public Icon Icon
      {
         get
         {
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.Download.ico");
         }
      }

      public string Text
      {
         get { return Strings.LibraryDownloadMessageCategory; }
      }
   }
}

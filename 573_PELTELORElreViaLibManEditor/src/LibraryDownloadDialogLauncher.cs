/*
 * Supplies a message details handler that pops up a one-item context menu at the mouse position
 * over the active view. Choosing the item finds the missing-libraries dialog command among the
 * registered commands and runs it with the message's project handle and object GUID.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor
{
   [TypeGuid("{D27BB34D-5BA8-4432-B31B-ACEF7A70D984}")]
   public class LibraryDownloadDialogLauncher : ILibraryDownloadDialogLauncher
   {
      private static IOpenDownloadMissingLibrariesDialogCommand _odmldCommand = null;

      public MessageDetailsHandler DetailsHandler
      {
         get
         {
            return new MessageDetailsHandler(LaunchLibraryDownloadDelegate);
         }
      }

      private static IOpenDownloadMissingLibrariesDialogCommand OpenDialogCommand
      {
         get 
         {
            // The found command is cached in a static field. When none is registered, the loop
            // ends with the field null, so the search is repeated on the next access.
            if (_odmldCommand == null)
            {
               // retrieve the OpenDownloadMissingLibrariesDialog as an optional command
               ICommand[] AllCommands = APEnvironment.Engine.CommandManager.Commands;
               bool bFound = false;
               for (int i = 0; (i < AllCommands.Length) && !bFound; i++)
               {
                  _odmldCommand = AllCommands[i] as IOpenDownloadMissingLibrariesDialogCommand;
                  bFound = _odmldCommand != null;
               }
            }
            return _odmldCommand;
         }
      }

      private void LaunchLibraryDownloadDelegate(IMessage msg, object data)
      {
         ContextMenu contextMenu = new ContextMenu();
         MenuItem openDownloadDialog = new MenuItem(Strings.DownloadMissingLibraries_Name);
         openDownloadDialog.Click += (sender, e) =>
         {
            if (OpenDialogCommand != null)
            {
               OpenDialogCommand.OpenDownloadMissingLibrariesDialog(msg.ProjectHandle, msg.ObjectGuid);
            }
         };
         contextMenu.MenuItems.Add(openDownloadDialog);
         Control control = APEnvironment.Engine.Frame.ActiveView as Control;
         // The menu appears only when the active view is a WinForms Control, since showing it
         // needs a control and client coordinates.
         if (control != null)
         {
            contextMenu.Show(control, control.PointToClient(Cursor.Position));
         }
      }
   }
}

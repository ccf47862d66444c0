/*
 * Supplies a details handler for library download messages. The handler pops up a one-item context
 * menu at the cursor over the active view; choosing the item opens the download dialog for the
 * message's project and object through the registered open-dialog command.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using MenuItem = System.Windows.Forms.MenuItem;


namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload {
	[TypeGuid("{D27BB34D-5BA8-4432-B31B-ACEF7A70D984}")]
	public class LibraryDownloadDialogLauncher : ILibraryDownloadDialogLauncher {

		public MessageDetailsHandler DetailsHandler =>
			new MessageDetailsHandler(LaunchLibraryDownloadDelegate);
		
		private static IOpenDownloadMissingLibrariesDialogCommand _odmldCommand;
		
		/// <summary>
		/// Found by scanning the command manager's commands and cached in a static field. While no
		/// such command exists, every access scans again and returns null.
		/// </summary>
		private static IOpenDownloadMissingLibrariesDialogCommand OpenDialogCommand {
			get {
				if (_odmldCommand == null) {
					foreach (var command in APEnvironment.Engine.CommandManager.Commands) {
						if ((_odmldCommand = command as IOpenDownloadMissingLibrariesDialogCommand) !=
						    null) {
							break;
						}
					}
				}
				return _odmldCommand;
			}
		}
		
		void LaunchLibraryDownloadDelegate(IMessage msg, object data) {

			var contextMenu = new System.Windows.Forms.ContextMenu();
			MenuItem downloadMenuItem =
				new MenuItem(LibManEditor.Strings.DownloadMissingLibraries_Name);
			downloadMenuItem.Click += (sender, e) => {
				if (OpenDialogCommand != null) {
					OpenDialogCommand.OpenDownloadMissingLibrariesDialog(msg.ProjectHandle, msg.ObjectGuid);
				}
			};
			contextMenu.MenuItems.Add(downloadMenuItem);
			// The menu is shown only when the active view is a Windows Forms control; otherwise
			// the handler does nothing.
			var control = APEnvironment.Engine.Frame.ActiveView as System.Windows.Forms.Control;
			if (control != null) {
				contextMenu.Show(control, control.PointToClient(System.Windows.Forms.Cursor.Position));
			}
		}
	}
}

/*
 * Shows modal WinForms message boxes, save and open file dialogs and a print window on behalf of
 * views. Each public method first calls the supplied paint delegate with false, shows the modal
 * UI, and then calls the delegate with true in a finally block, so painting resumes even if the
 * dialog throws. The file dialogs start in a folder named after the application under the
 * documents path. The save dialogs create that folder when it is missing, while the load dialogs
 * only use it if it already exists. The file dialogs return the chosen path, or an empty string
 * when the user cancels.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.View.Print;

using Environment = Lanrovel.Motion.Common.Environment;

namespace Lanrovel.Motion.Implementations.View.Dialogs
{
	public class DialogService : IDialogService, IService
	{
		#region Data

		/// <summary>
		/// Name of the subfolder under Environment.DocumentsPath that every file dialog opens in;
		/// it is read once, when the service is constructed.
		/// </summary>
		readonly string _dataDirectory = Environment.ApplicationName;
		#endregion

		#region IDialogService Members

		public bool ShowMessage(OverridePaintHandler operation, IView sender, string message, MessageType messageType)
		{
			try
			{
				// Any open context menu on the sender is closed before painting is paused and the
				// modal box appears.
				if (sender is IContextMenuSupported) ((sender as IContextMenuSupported)).CloseContextMenu();

				operation(sender, false);

				// Starts as true, so Error, Warning, Info and any unlisted message type all return
				// true; only the YesNo case can return false.
				bool result = true;
				switch (messageType)
				{
					case MessageType.Error:
						MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					case MessageType.Warning:
						MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						break;
					case MessageType.Info:
						MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;
					case MessageType.YesNo:
						// Although the type is YesNo, the box shows OK and Cancel buttons. The
						// result is true only when OK is clicked; Cancel or closing the box gives
						// false.
						result = MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
						break;
				}

				return result;
			}
			finally
			{
				// Runs whether the box returned normally or threw, so the view never stays with
				// painting paused.
				operation(sender, true);
			}
		}

		/// <summary>
		/// Pauses and resumes painting for paintResumeViews rather than the sender; the sender is
		/// used only to close its context menu.
		/// </summary>
		public bool ShowMessage(OverridePaintHandlerMultiView operation, IView sender, IView[] paintResumeViews, string message, MessageType messageType)
		{
			try
			{
				if (sender is IContextMenuSupported) ((sender as IContextMenuSupported)).CloseContextMenu();

				operation(paintResumeViews, false);

				bool result = true;
				switch (messageType)
				{
					case MessageType.Error:
						MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					case MessageType.Warning:
						MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						break;
					case MessageType.Info:
						MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;
					case MessageType.YesNo:
						result = MessageBox.Show(message, Environment.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
						break;
				}

				return result;
			}
			finally
			{
				operation(paintResumeViews, true);
			}
		}

		public string OpenSaveDialog(OverridePaintHandler operation, IView view)
		{
			try
			{
				operation(view, false);
				string baseDir = Environment.DocumentsPath;
				DirectoryInfo dataDir = new DirectoryInfo(Path.Combine(baseDir, _dataDirectory));

				if (!dataDir.Exists)
				{
					try
					{
						// On success baseDir becomes the newly created folder. If creation fails,
						// the exception is swallowed and the dialog falls back to the plain
						// documents path.
						baseDir = Directory.CreateDirectory(dataDir.FullName).FullName;
					}
					catch
					{
					}
				}
				else
				{
					baseDir = dataDir.FullName;
				}

				SaveFileDialog dialog = new SaveFileDialog();
				dialog.AddExtension = true;
				dialog.CheckPathExists = true;
				dialog.DefaultExt = "xml";
				// Suggests a name such as Cam_ followed by the current date as month-day-year with
				// two-digit month and day, formatted with the invariant culture so the separators
				// do not depend on the user's locale.
				dialog.FileName = "Cam_" + DateTime.Now.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture) + ".xml";
				// Filter strings are label|pattern pairs, so only .xml files are listed.
				dialog.Filter = Environment.ApplicationName + " " + Strings.ProjectFiles + "|*.xml";
				dialog.InitialDirectory = baseDir;
				dialog.OverwritePrompt = true;
				dialog.SupportMultiDottedExtensions = false;
				dialog.Title = Environment.ApplicationName + " - " + Strings.SaveProject;
				dialog.ValidateNames = true;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.FileName;
				}

				// Cancel yields String.Empty rather than null, so callers test for an empty
				// string.
				return String.Empty;
			}
			finally
			{
				operation(view, true);
			}
		}

		public string OpenSaveBinaryDialog(OverridePaintHandler operation, IView view, string extension)
		{
			try
			{
				operation(view, false);
				string baseDir = Environment.DocumentsPath;
				DirectoryInfo dataDir = new DirectoryInfo(Path.Combine(baseDir, _dataDirectory));

				if (!dataDir.Exists)
				{
					try
					{
						baseDir = Directory.CreateDirectory(dataDir.FullName).FullName;
					}
					catch
					{
					}
				}
				else
				{
					baseDir = dataDir.FullName;
				}

				SaveFileDialog dialog = new SaveFileDialog();
				dialog.AddExtension = true;
				dialog.CheckPathExists = true;
				dialog.DefaultExt = extension;
				// The method adds the dot itself, so extension is given without one; for example,
				// "bin" gives a name ending in ".bin" and the filter "*.bin".
				dialog.FileName = "Cam_" + DateTime.Now.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture) + "." + extension;
				dialog.Filter = Strings.LanrovelCamProfile + "|*." + extension;
				dialog.InitialDirectory = baseDir;
				dialog.OverwritePrompt = true;
				dialog.SupportMultiDottedExtensions = false;
				dialog.Title = Environment.ApplicationName + " - " + Strings.SaveProject;
				dialog.ValidateNames = true;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.FileName;
				}

				return String.Empty;
			}
			finally
			{
				operation(view, true);
			}
		}


		public string OpenLoadDialog(OverridePaintHandler operation, IView view)
		{
			try
			{
				operation(view, false);
				string baseDir = Environment.DocumentsPath;
				DirectoryInfo dataDir = new DirectoryInfo(Path.Combine(baseDir, _dataDirectory));

				// Unlike the save dialogs, loading never creates the folder; if it is missing, the
				// dialog opens in the documents path.
				if (dataDir.Exists)
				{
					baseDir = dataDir.FullName;
				}

				OpenFileDialog dialog = new OpenFileDialog();
				dialog.CheckFileExists = true;
				dialog.CheckPathExists = true;
				dialog.DefaultExt = "xml";
				dialog.Filter = Environment.ApplicationName + " " + Strings.ProjectFiles + "|*.xml";
				dialog.FilterIndex = 0;
				dialog.InitialDirectory = baseDir;
				// Puts the process's current directory back after the dialog closes, so browsing
				// here does not change later relative paths; the save dialogs do not set this.
				dialog.RestoreDirectory = true;
				dialog.Title = Environment.ApplicationName + " - " + Strings.LoadProject;
				dialog.ValidateNames = true;
				dialog.Multiselect = false;

				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.FileName;
				}

				return String.Empty;
			}
			finally
			{
				operation(view, true);
			}
		}

		public string OpenLoadBinaryDialog(OverridePaintHandler operation, IView view, string extension)
		{
			try
			{
				operation(view, false);
				string baseDir = Environment.DocumentsPath;
				DirectoryInfo dataDir = new DirectoryInfo(Path.Combine(baseDir, _dataDirectory));

				if (dataDir.Exists)
				{
					baseDir = dataDir.FullName;
				}

				// Same settings as OpenLoadDialog, but the filter and default extension come from
				// the extension argument.
				OpenFileDialog dialog = new OpenFileDialog()
				{
					CheckFileExists = true,
					CheckPathExists = true,
					DefaultExt = extension,
					Filter = Strings.LanrovelCamProfile + "|*." + extension,
					FilterIndex = 0,
					InitialDirectory = baseDir,
					RestoreDirectory = true,
					Title = Environment.ApplicationName + " - " + Strings.LoadProject,
					ValidateNames = true,
					Multiselect = false
				};

				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.FileName;
				}

				return String.Empty;
			}
			finally
			{
				operation(view, true);
			}
		}

		public void ShowPrintDialog(OverridePaintHandler operation, IView view, ICamTrackData printData)
		{
			try
			{
				operation(view, false);
				// The print window is built from the track data and shown modally; the method
				// returns nothing, whatever the user chooses.
				PrintWindow printWindow = new PrintWindow(printData);
				printWindow.ShowDialog();
			}
			finally
			{
				operation(view, true);
			}
		}

		#endregion
	}
}

/*
 * Provides a Windows Forms control for backing up and restoring a connected device. It can read
 * backup information from the device, or load a backup file from disc or from the device. The
 * files are shown grouped by component in a tree table. From there the user can create a backup
 * file on disc, copy that file to the device, or restore it to the device. Each read or load
 * stores its result in _lastBackupInfo and rebuilds the tree through Refill; Clear empties both
 * first. Each handler ends with UpdateControlStates, which derives button states and labels from
 * _model and _lastBackupInfo.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Works with an online device and a backup service handed in at construction; both are kept
	/// for the control's lifetime and used by the toolbar handlers.
	/// </summary>
	public class BackupAndRestoreControl :
		UserControl
	{
		/// <summary>
		/// Positions in _dropdownMode. They must match the order in which the constructor adds the
		/// four items, because CurrentMode and Refill translate between these indexes and
		/// BackupAndRestoreMode values.
		/// </summary>
		private const int INDEX_MODE_NOT_SUPPORTED = 0;
        
		private const int INDEX_MODE_APPLICATION = 1;

		private const int INDEX_MODE_FIRMWARE = 2;

		private const int INDEX_MODE_APPLICATION_AND_FIRMWARE = 3;

        /// <summary>
        /// Set by Refill when the loaded information has SimpleModeAllFiles mode.
        /// GetSelectedBackupInformationFromUI then reports SimpleModeAllFiles instead of the
        /// dropdown's mode, which Refill shows as Application.
        /// </summary>
        private bool _bSimpleMode = false;
		
		/// <summary>
		///  dispose flag.
		/// </summary>
		private bool _bShutdown = false;

		/// <summary>
		/// Passed to the model at construction so it knows whether rows may be checked by the user.
		/// </summary>
		private bool _bUserCanSelect = true;

		/// <summary>
		/// Service that performs reading, loading, creating and restoring of backups; set once in
		/// the constructor.
		/// </summary>
		private	BackupAndRestoreService _svc = null;
		
		/// <summary>
		/// Online device used for the running-application checks, the directory listing and the
		/// file transfer when copying a backup to the device.
		/// </summary>
		private IOnlineDevice10 _online = null;
		
		/// <summary>
		/// the tree model.
		/// </summary>
		private BackupAndRestoreModel _model = null;

		/// <summary>
		/// Result of the most recent read or load; null after Clear. Create, restore and
		/// copy-to-device all work from it, and UpdateControlStates bases every button state on it.
		/// </summary>
		private IBackupAndRestoreInformation _lastBackupInfo = null;
		
		/// <summary>
		/// the tree table view.
		/// </summary>
		private TreeTableView _treeTableView = new TreeTableView();

		/// <summary>
		/// Shared by all instances; the first constructor call creates all six images together from
		/// icon resources.
		/// </summary>
		private static Bitmap s_bmpLoadFromDisc;

		private static Bitmap s_bmpSaveFromDisc;

		private static Bitmap s_bmpChecked;

		private static Bitmap s_bmpUnchecked;

		/// <summary>
		/// Exposed through BmpActive and BmpEmpty. A file row whose first column holds the
		/// s_bmpEmpty instance is left out when the selection is collected.
		/// </summary>
		private static Bitmap s_bmpActive;

		private static Bitmap s_bmpEmpty;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripDropDownButton _toolStripBackup;
		private System.Windows.Forms.ToolStripDropDownButton _toolStripRestore;
		private System.Windows.Forms.ToolStripMenuItem _btnReadBackupInformationFromDevice;
		private System.Windows.Forms.ToolStripMenuItem _btnCreateBackupFileAndSaveToDisc;
		private System.Windows.Forms.ToolStripMenuItem _btnLoadBackupFileFromDisc;
		private System.Windows.Forms.ToolStripMenuItem _btnRestoreBackupToDevice;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Panel _panelTreeTableView;
		private System.Windows.Forms.Panel _panelInfo;
		private System.Windows.Forms.TextBox _tbInfo;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox _grbInfo;
		private System.Windows.Forms.Label _lbSelectedSize;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox _dropdownMode;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ToolStripMenuItem _btnLoadBackupFileFromDevice;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label _lbVersion;
		private System.Windows.Forms.Label _lbType;
		private System.Windows.Forms.Label _lbID;
		private System.Windows.Forms.GroupBox _gbTarget;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox _tbFileName;
		private System.Windows.Forms.Button _btnOpenDir;
		private System.Windows.Forms.ToolStripMenuItem _btnSaveBackupFileToDevice;

		/// <summary>
		/// default constructor.
		/// </summary>
		public BackupAndRestoreControl(IOnlineDevice10 online, bool bCanSelect, BackupAndRestoreService svc)
		{
			// Both collaborators are required; the assert only fires in debug builds.
			Debug.Assert(svc != null && online != null);
			
            InitializeComponent();

			_bUserCanSelect = bCanSelect;

			_svc = svc;
			
			_online = online;

			// Placeholder texts for the empty state; UpdateControlStates writes the same values
			// until backup information with a device identification exists.
			_lbID.Text = "-";

			_lbType.Text = "-";

			_lbVersion.Text = "-";
			
			_tbFileName.Text = "-";

			_tbFileName.ReadOnly = true;

			_lbSelectedSize.Text = "0 bytes";
			
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();

			_btnOpenDir.Enabled = false;
			
			// create the images.
			if (s_bmpLoadFromDisc == null)
			{
				// Only s_bmpLoadFromDisc is tested, which suffices because all six images are
				// assigned in this one block.
				s_bmpLoadFromDisc = Strings.IconLoadFromDisk.ToBitmap();

				s_bmpSaveFromDisc = Strings.IconSaveToDisk.ToBitmap();

				s_bmpChecked = Strings.IconChecked.ToBitmap();

				s_bmpUnchecked = Strings.IconUnchecked.ToBitmap();

				s_bmpActive = Strings.IconActive.ToBitmap();

				s_bmpEmpty = Strings.IconEmpty.ToBitmap();
			}

			_btnOpenDir.Image = s_bmpLoadFromDisc;

			_btnLoadBackupFileFromDisc.Image = s_bmpLoadFromDisc;

			_btnCreateBackupFileAndSaveToDisc.Image = s_bmpSaveFromDisc;

			// The order of these four items defines the INDEX_MODE_* constants.
			_dropdownMode.Items.Add(Strings.BackupAndRestore_NoInformation);

			_dropdownMode.Items.Add(Strings.BackupAndRestore_Application);

			_dropdownMode.Items.Add(Strings.BackupAndRestore_Firmware);

			_dropdownMode.Items.Add(Strings.BackupAndRestore_FirmwareAndApp);

			// The dropdown starts at the first item and is disabled, so its selection is only ever
			// set by Refill and Clear, not by the user.
			_dropdownMode.SelectedIndex = 0;

			_dropdownMode.Enabled = false;

			// create the model and initialize it with its sentinel.
			_model = new BackupAndRestoreModel(_bUserCanSelect);		

			// The tree table shows and edits the model's rows; check states live in the model and
			// are read back through GetValue(0).
			_treeTableView.Model = _model;

			_treeTableView.Dock = DockStyle.Fill;

			_treeTableView.KeepColumnWidthsAdjusted = true;		// the columns fit (proportional) in size
			_treeTableView.MultiSelect = false;					// multiple select not allowed
			_treeTableView.ShowLines = false;					// no lines
			_treeTableView.GridLines = true;					// grid lines
			_treeTableView.ShowRootLines = true;				// show top lines
			_treeTableView.OpenEditOnDblClk = false;			// no edit on double click
			_treeTableView.Indent = 20;							// the indent
			// Relative widths of the four columns, summing to 100.
			_treeTableView.DistributeColumnWidths(new int[] { 5, 45, 30, 20 }); // init column width
		    _panelTreeTableView.Controls.Add(_treeTableView);
		    // Keeps _lbSelectedSize up to date each time the model raises Changed.
		    _model.Changed += _model_Changed;
			// Puts buttons and labels into the no-information state before anything has been
			// loaded.
			UpdateControlStates();
        }

        /// <summary>
        /// Recomputes the selected byte count by walking the file rows under every component row. A
        /// file row counts unless its first column is the boolean false, so rows holding true or an
        /// image count. Unlike GetSelectedBackupInformationFromUI, the component row's own check is
        /// not consulted. Example: checked files of 1024 and 2048 bytes plus an unchecked 512-byte
        /// file give 3072.
        /// </summary>
        private void _model_Changed(object sender, TreeTableModelEventArgs e)
        {
            long nTotalFileSize = 0;
            long nFileSize = 0;
            // loop selected files and update selected size
            for (int i = 0; i < _model.Sentinel.ChildCount; i++)
            {
                ComponentNode compNode = (ComponentNode) _model.Sentinel.GetChild(i);
                for (int j = 0; j < compNode.ChildCount; j++)
                {
                    ComponentNode fileNode = (ComponentNode) compNode.GetChild(j);
                    object val = fileNode.GetValue(0);
                    if ((val is bool) && (bool) val == false) continue;
                    // Sizes that do not parse as a long add nothing instead of failing.
                    if (!long.TryParse(fileNode.Data.Size, out nFileSize)) continue;
                    nTotalFileSize += nFileSize;
                }
            }
            // BRHelper turns the raw byte count into the text shown in the label.
            _lbSelectedSize.Text = BRHelper.GetWellFormattedFileSize(nTotalFileSize);
        }

        /// <summary>
        /// Internal accessors to the shared images; they stay null until the first instance has
        /// been constructed.
        /// </summary>
        internal static Bitmap BmpActive
		{
			get { return s_bmpActive; }
		}

        internal static Bitmap BmpEmpty
		{
			get { return s_bmpEmpty; }
		}

        /// <summary>
        /// Idempotent: after the first call, further calls return at once.
        /// </summary>
        internal void Shutdown()
		{
			if (_bShutdown)
			{
				return;
			}

			_bShutdown = true;		
		}

		#region user event handlers

		/// <summary>
		/// Clears the previous result and then asks the device for its backup information. If
		/// BRHelper reports running applications, they are listed and the user may stop with No,
		/// which is also the default. A null result, a missing device identification or
		/// NotSupported mode resets the dropdown and informs the user. An empty file list only
		/// informs. Otherwise the tree is refilled. The finally block restores cursor and progress,
		/// including after the early return on No.
		/// </summary>
		private void _btnReadBackupInformationFromDevice_Click(object sender, EventArgs e)
		{
			// it's time to delete the last backup information
			Clear();
            
			Cursor oldCursor = Cursor.Current;

			IProgressCallback progress = null;
			
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Progress is started before the application check, so that check already runs
				// under the progress display.
				progress = APEnvironment.Engine.StartLengthyOperation();
			    progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);

                IList<string> previouslyActiveApps = new LList<string>();
			    IList<string> activatedBootApps = new LList<string>();
			    // The two lists are index-aligned: activatedBootApps[i] belongs to
			    // previouslyActiveApps[i], which the loop below relies on.
			    if (BRHelper.CheckIfAnyAppIsRunning(_online, out previouslyActiveApps, out activatedBootApps))
			    {
				    // The leading newline plus one per entry set the list apart from the prompt
				    // text; apps A with boot app B yield two newlines followed by "A (B)".
				    string activeApps = Environment.NewLine;
				    for (int i = 0; i < previouslyActiveApps.Count; i++)
					    activeApps += Environment.NewLine + previouslyActiveApps[i] + " (" + activatedBootApps[i] + ")";
				    string msg2 = string.Format(Strings.BackupAndRestore_SimpleBackup_PromptWrongAppState, activeApps);
				    if (PromptResult.No == APEnvironment.MessageService.Prompt(msg2, PromptChoice.YesNo, PromptResult.No, "BackupAndRestore_SimpleBackup_PromptWrongAppState"))
					    return;
			    }
            
				_lastBackupInfo = _svc.ReadBackupInformationFromDevice();

				// The null test comes first so the later property reads cannot dereference null.
				if (_lastBackupInfo == null || _lastBackupInfo.DeviceIdentification == null || _lastBackupInfo.Mode == BackupAndRestoreMode.NotSupported)
				{
					APEnvironment.MessageService.Information(Strings.BackupAndRestore_NotSupported, "BR_Not_supported");

					_dropdownMode.SelectedIndex = 0;
					
					_dropdownMode.Enabled = false;
				}
				else if (_lastBackupInfo.FileEntries == null || _lastBackupInfo.FileEntries.Count == 0)
				{
					APEnvironment.MessageService.Information(Strings.BackupAndRestore_NoFilesToBackup, "BR_No_Files_ForBackup");
				}
				else
				{
					Refill(_lastBackupInfo);
				}
			}
			catch (Exception ex)
			{
				// Any failure in the check or the read is shown as an error, and the tree stays
				// cleared.
				APEnvironment.MessageService.Error(ex.Message, "BR_Read_Backup_Info_Failed");
			}
			finally
			{
			    // Progress is null when StartLengthyOperation itself threw, so finishing it is
			    // guarded.
			    if (progress != null)
			    {
			        progress.NextTask(string.Empty, -1, string.Empty);
			        progress.Finish();
			    }

				Cursor.Current = oldCursor;

				UpdateControlStates();
			}
		}

		/// <summary>
		/// Copies the backup file named in _lastBackupInfo to the device as $TBF$/ plus its bare
		/// file name. It connects with a fresh holder and lists the root directory. If an entry
		/// $TBF$ with flag 2 is present, it lists that entry and asks before overwriting an entry
		/// of the same name with flag 0. This button is enabled exactly when restore is, so the
		/// file exists on disc.
		/// </summary>
		private void _btnSaveBackupFileToDevice_Click(object sender, EventArgs e)
		{
			IProgressCallback progress = null;
			
			// The same holder object is passed to SharedConnect here and to SharedDisconnect in
			// finally, pairing the two calls.
			object holder = new object();

			try
			{
				// Only the name part of the local path is used on the device; for example
				// C:\b\x.tbf is sent as $TBF$/x.tbf.
				string sFileName = Path.GetFileName(_lastBackupInfo.FileName);

				IDirectoryFunctionService svc = _online.CreateDirFunctionService();

				_online.SharedConnect(holder);

				IDirInfo[] list = BRHelper.GetDirectoryInfos(svc, string.Empty);

				bool bExists = false;

				// A null listing is treated like an empty one: no overwrite prompt, straight to
				// the transfer.
				if (list != null)
				{
					foreach (IDirInfo info in list)
					{
						if (info.Flag == 2 && info.Name == "$TBF$")
						{
							bExists = true;

							break;
						}
					}
				}

				if (bExists)
				{
					list = BRHelper.GetDirectoryInfos(svc, "$TBF$");

					if (list != null)
					{
						foreach (IDirInfo info in list)
						{
							if (info.Flag == 0 && info.Name == sFileName)
							{
								string sMsg = string.Format(Strings.Prompt_FileExists, sFileName);

								// Yes is the default; any answer other than No leaves the loop and
								// continues with the transfer.
								if (PromptResult.No != APEnvironment.MessageService.Prompt(sMsg, PromptChoice.YesNo, PromptResult.Yes, "BR_Prompt_Overwrite_Backup_File"))
								{
									break;
								}

								// On No the method returns before progress exists; finally still
								// disconnects and updates the controls.
								return;
							}
						}
					}
				}

				progress = APEnvironment.Engine.StartLengthyOperation();
                progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);

				BRHelper.ExecuteFileTransferToDevice(_online, _lastBackupInfo.FileName, "$TBF$/" + sFileName, progress);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "BR_Storing_Backup_On_Device_Failed");
			}
			finally
			{
			    if (progress != null)
			    {
			        progress.NextTask(string.Empty, -1, string.Empty);
			        progress.Finish();
			    }

				// Errors while disconnecting are swallowed so that UpdateControlStates always
				// runs.
				try
				{
					if (_online.IsConnected)
					{
						_online.SharedDisconnect(holder);
					}
				}
				catch
				{ }

				UpdateControlStates();
			}
		}

		/// <summary>
		/// Needs a filled tree and loaded information. After the user picks a target file, it
		/// builds information from the checked rows and copies the device identification. It then
		/// runs StartCreatingBackupFile and, on success, records the path and ends creation with
		/// false. On any exception EndCreatingBackupFile(true) is attempted and its own errors
		/// ignored. The success message comes after UpdateControlStates, so buttons already reflect
		/// the new file name.
		/// </summary>
		private void _btnCreateBackupFileAndSaveToDisc_Click(object sender, EventArgs e)
		{
			if (_model.Sentinel.ChildCount == 0 || _lastBackupInfo == null)
			{
				return;
			}

		    bool bSuccess = false;
		    
			IProgressCallback progress = null;
			
			Cursor oldCursor = Cursor.Current;

			try
			{
				SaveFileDialog sfd = new SaveFileDialog();

				sfd.AddExtension = true;

				// AddExtension appends .tbf when the user types a name without an extension.
				sfd.DefaultExt = ".tbf";

				sfd.Filter = "Backup Files|*.tbf|All files|*.*";

				sfd.OverwritePrompt = true;

				if (sfd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					IBackupAndRestoreInformation info = GetSelectedBackupInformationFromUI();

					if (_lastBackupInfo != null)
					{
						info.DeviceIdentification = _lastBackupInfo.DeviceIdentification;
					}

					progress = APEnvironment.Engine.StartLengthyOperation();
                    progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);

					Cursor.Current = Cursors.WaitCursor;
					
					_svc.StartCreatingBackupFile(info, sfd.FileName, progress);

					if (_lastBackupInfo != null)
					{
						// Setting FileName on _lastBackupInfo changes UpdateControlStates' view:
						// the comment box turns read-only and create is disabled, while restore
						// and copy-to-device depend on the file now existing.
						_lastBackupInfo.FileName = sfd.FileName;
					}
					info.FileName = sfd.FileName;

					_tbFileName.Text = sfd.FileName;
				
				    bSuccess = true;
					// Creation is only closed with false after the path has been recorded; the
					// catch path closes it with true instead.
					_svc.EndCreatingBackupFile(false);
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "BR_Creating_Backup_Failed");

				try
				{
					_svc.EndCreatingBackupFile(true);
				}
				catch { }
			}
			finally
			{
			    if (progress != null)
			    {
			        progress.NextTask(string.Empty, -1, string.Empty);
			        progress.Finish();
			    }

				Cursor.Current = oldCursor;

				UpdateControlStates();
				
				if (bSuccess)
				{
					APEnvironment.MessageService.Information(Strings.BackupAndRestore_Result_BackupOK, "BackupAndRestore_Result_BackupOK");
				}
			}
		}

		/// <summary>
		/// Clears the previous result and loads a backup file from the device under a progress
		/// display started before the try, so progress is never null here. A cancellation ends
		/// silently without a message. Any other error is reported, and a null result leaves the
		/// tree empty because Refill ignores null.
		/// </summary>
		private void _btnLoadBackupFileFromDevice_Click(object sender, EventArgs e)
		{
			// just to be sure
			Clear();

			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);

			Cursor oldCursor = Cursor.Current;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				_lastBackupInfo = _svc.LoadBackupFileFromDevice(progress);

				Refill(_lastBackupInfo);
			}
			catch (OperationCanceledException)
			{
				/// do nothing
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "BR_Load_Backup_From_Device_Failed");
			}
			finally
			{
			    if (progress != null)
			    {
			        progress.NextTask(string.Empty, -1, string.Empty);
			        progress.Finish();
			    }

				Cursor.Current = oldCursor;

				UpdateControlStates();
			}
		}

		/// <summary>
		/// Loads a backup file from disc without a progress display. Every exception is caught, so
		/// the final UpdateControlStates always runs even outside a finally block.
		/// </summary>
		private void _btnLoadBackupFileFromDisc_Click(object sender, EventArgs e)
		{
			// just to be sure
			Clear();

			try
			{
				_lastBackupInfo = _svc.LoadBackupFileFromDisc();

				Refill(_lastBackupInfo);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "BR_Load_Backup_From_Disc_Failed");
			}

			UpdateControlStates();
		}

		/// <summary>
		/// Needs a filled tree and loaded information, and asks for confirmation first; Cancel is
		/// the default. It then builds information from the checked rows and copies the device
		/// identification before starting the restore. Only in SimpleModeAllFiles mode are running
		/// applications checked and listed, and No stops the restore. On failure
		/// EndRestoreToDevice(false) is attempted. On success the message lists the activated
		/// applications, if any, and asks for a restart.
		/// </summary>
		private void _btnRestoreToDevice_Click(object sender, EventArgs e)
		{
			if (_model.Sentinel.ChildCount == 0 || _lastBackupInfo == null)
			{
				return;
			}

			if (PromptResult.Cancel == APEnvironment.MessageService.Prompt(Strings.BackupAndRestore_Prompt_StartRestore, PromptChoice.OKCancel, PromptResult.Cancel, "BackupAndRestore_Prompt_StartRestore"))
			{
				return;
			}

			Cursor oldCursor = Cursor.Current;

		    bool bSuccess = false;

            // Progress is created before the try, so the early returns inside it still finish it
            // in finally.
            IProgressCallback progressSaveBackupFile = APEnvironment.Engine.StartLengthyOperation();
		    progressSaveBackupFile.NextTask(Strings.FileTransferInitialize, -1, string.Empty);

            string activatedApps = string.Empty;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// goes to the backup file to the target and then restores the information there
				IBackupAndRestoreInformation info = GetSelectedBackupInformationFromUI();

				if (_lastBackupInfo != null)
				{
					info.DeviceIdentification = _lastBackupInfo.DeviceIdentification;
				}

                // usecase apps not currently active and not activated in bootproject after restore is finished
                IList<string> previouslyActiveApps = new LList<string>();
                IList<string> activatedBootApps = new LList<string>();
                if (info.Mode == BackupAndRestoreMode.SimpleModeAllFiles && BRHelper.CheckIfAnyAppIsRunning(_online, out previouslyActiveApps, out activatedBootApps))
                {
                    string activeApps = Environment.NewLine;
                    for (int i = 0; i < previouslyActiveApps.Count; i++)
                        activeApps += Environment.NewLine + previouslyActiveApps[i] + " (" + activatedBootApps[i] + ")";
                    string msg2 = string.Format(Strings.BackupAndRestore_SimpleRestore_PromptWrongAppState, activeApps);
                    if (PromptResult.No == APEnvironment.MessageService.Prompt(msg2, PromptChoice.YesNo, PromptResult.No, "BackupAndRestore_SimpleBackup_PromptWrongAppState"))
                        return;
                }

                // True only when the mode lacks the Firmware bit: Application gives true, while
                // Firmware or Application|Firmware give false.
                bool allowAppStartWithoutConfirmation = ((info.Mode & BackupAndRestoreMode.Firmware) == 0);
				
				// activatedApps comes back as text and is appended unchanged to the success
				// message below.
				_svc.StartRestoreToDevice(false, allowAppStartWithoutConfirmation, info, progressSaveBackupFile, out activatedApps);
               
				bSuccess = true;
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "BR_Restore_To_Device_Failed");

				try
				{
					_svc.EndRestoreToDevice(false);
				}
				catch { }
			}
			finally
			{
                if (progressSaveBackupFile != null)
                {
                    progressSaveBackupFile.NextTask(string.Empty, -1, string.Empty);
                    progressSaveBackupFile.Finish();
                }

				Cursor.Current = oldCursor;

				UpdateControlStates();

				if (bSuccess)
				{
					string msg = Strings.BackupAndRestore_Result_RestoreOK;
					// With activated apps the message gets a blank line, a heading and the list;
					// without, one newline keeps the same spacing before the restart notice.
					if (activatedApps != string.Empty)
                        msg += Environment.NewLine + Environment.NewLine + Strings.BackupAndRestore_ActivatedApps + Environment.NewLine + activatedApps;
                    else
                        msg += Environment.NewLine;
                    msg += Environment.NewLine + Strings.BackupAndRestore_Result_PleaseRestart;
					APEnvironment.MessageService.Information(msg, "BackupAndRestore_Result_RestoreOK");

				}
			}
		}

		/// <summary>
		/// Updates the states of the controls: enable/ disable...
		/// </summary>
		private void UpdateControlStates()
		{
			bool bInfoExists = _model.Sentinel.ChildCount > 0 && _lastBackupInfo != null && _lastBackupInfo.DeviceIdentification != null;

			_tbInfo.ReadOnly = !bInfoExists || _lastBackupInfo.FileName != string.Empty;
			
			_btnCreateBackupFileAndSaveToDisc.Enabled = bInfoExists && _lastBackupInfo.FileName == string.Empty;

			_btnRestoreBackupToDevice.Enabled = bInfoExists && AuthFile.Exists(_lastBackupInfo.FileName);

			_btnSaveBackupFileToDevice.Enabled = _btnRestoreBackupToDevice.Enabled;

			// Cleared first and refilled only from loaded information; _btnOpenDir is enabled from
			// the result at the end.
			_tbFileName.Text = string.Empty;

			if (bInfoExists)
			{
				if (!string.IsNullOrEmpty(_lastBackupInfo.FileName))
				{
					_tbFileName.Text = _lastBackupInfo.FileName;
				}
				
				_lbID.Text = _lastBackupInfo.DeviceIdentification.Id;

				_lbType.Text = _lastBackupInfo.DeviceIdentification.Type.ToString();

				_lbVersion.Text = _lastBackupInfo.DeviceIdentification.Version;
				
			}
			else
			{
				_lbID.Text = "-";

				_lbType.Text = "-";

				_lbVersion.Text = "-";

				// Size and comment are reset only in this branch; with information present they
				// keep the values from Refill and the Changed handler.
				_lbSelectedSize.Text = "0 bytes";

                _tbInfo.Text = string.Empty;
			}

			_btnOpenDir.Enabled = !string.IsNullOrEmpty(_tbFileName.Text);
		}

		/// <summary>
		/// gets a backup information and information as shown in the tree view
		/// if there are additional information which are not shown in UI then your are responsible for
		/// putting this information back into the info object.
		/// </summary>
		/// <returns>the backup information.</returns>
		private IBackupAndRestoreInformation GetSelectedBackupInformationFromUI()
		{
			IBackupAndRestoreInformation info = new BackupAndRestoreInformation();

		    if (_bSimpleMode)
		    {
		        info.Mode = BackupAndRestoreMode.SimpleModeAllFiles;
		    }
            else 
            {
                // Mode comes from the dropdown only outside simple mode; see CurrentMode for the
                // index mapping.
                info.Mode = CurrentMode;
            }

			info.Comment = _tbInfo.Text;

			info.FileName = _tbFileName.Text;

			if (_model.Sentinel.ChildCount > 0)
			{
				// from each component take the selected elements and inject it into the backup information
				info.SetFileEntries(new LList<IBackupFileEntry>());

				for (int i = 0; i < _model.Sentinel.ChildCount; i++)
				{
					ComponentNode compNode = (ComponentNode) _model.Sentinel.GetChild(i);

					if (compNode == null || compNode.ChildCount == 0)
					{
						continue;
					}

					// component node always has children - they are the files

					object obj = compNode.GetValue(0);

					if ((obj is bool) && (bool)obj == false)
					{
						continue;
					}
					
					string strComponent = compNode.GetValue(1) as string;

					for (int j = 0; j < compNode.ChildCount; j++)
					{
						ComponentNode fileNode = (ComponentNode) compNode.GetChild(j);

						obj = fileNode.GetValue(0);

						if ((obj is bool) && (bool)obj == false)
						{
							continue;
						}

						// Reference comparison: it matches only rows holding the very bitmap
						// instance stored in s_bmpEmpty.
						if (obj == (object)s_bmpEmpty)
						{
							// not allowed, so skip it at all
							continue;
						}

						BackupAndRestoreFlags fileFlags = fileNode.Data.FileFlags;

						long nSize = 0;
						if (!long.TryParse(fileNode.Data.Size, out nSize))
						{
							nSize = 0;
						}

						// Column 2 holds the file path, and flags are taken from the node data
						// rather than from a column.
						IBackupFileEntry entry = new BackupFileEntry(
							strComponent,				// component
							(string)fileNode.GetValue(2),		// path
							nSize,						// file size
							fileFlags					// flags
							);
						
						info.FileEntries.Add(entry);
					}
				}
			}

			return info;
		}

	    /// <summary>
	    /// Maps the dropdown index to a mode. Index 0, or -1 with nothing selected, yields
	    /// NotSupported; index 3 yields Application|Firmware.
	    /// </summary>
	    private BackupAndRestoreMode CurrentMode 
	    {
            get
            {
                BackupAndRestoreMode mode = BackupAndRestoreMode.NotSupported;
                if (_dropdownMode.SelectedIndex == INDEX_MODE_APPLICATION)
                {
                    mode = BackupAndRestoreMode.Application;
                }
                else if (_dropdownMode.SelectedIndex == INDEX_MODE_FIRMWARE)
                {
                    mode = BackupAndRestoreMode.Firmware;
                }
                else if (_dropdownMode.SelectedIndex == INDEX_MODE_APPLICATION_AND_FIRMWARE)
                {
                    mode = BackupAndRestoreMode.Application | BackupAndRestoreMode.Firmware;
                }
	            return mode;
	        }                                             
	    }

	    /// <summary>
	    /// The model and _lastBackupInfo are reset before UpdateControlStates, so it sees no
	    /// information and shows the placeholders.
	    /// </summary>
	    private void Clear()
		{
			_model.Clear();

			_lastBackupInfo = null;

			_dropdownMode.SelectedIndex = 0;

			_dropdownMode.Enabled = false;

			UpdateControlStates();
		}

		/// <summary>
		/// A null info changes nothing. Otherwise it sets the dropdown from the mode, showing
		/// simple mode as Application while remembering it in _bSimpleMode. It groups entries by
		/// comparing each entry's component with the previous one, so only consecutive entries
		/// share a component node. Components A, A, B, A give three nodes. nSize sums every entry,
		/// checked or not.
		/// </summary>
		private void Refill(IBackupAndRestoreInformation info)
        {
			if (info != null)
			{
				_dropdownMode.SelectedIndex = 0;

				_dropdownMode.Enabled = false;

			    _bSimpleMode = false;

				if (info.Mode == BackupAndRestoreMode.SimpleModeAllFiles)
				{
					_dropdownMode.SelectedIndex = INDEX_MODE_APPLICATION;
					_bSimpleMode = true;
				}
				else if (info.Mode == BackupAndRestoreMode.Application)
				{
					_dropdownMode.SelectedIndex = 1;
				}
				else if (info.Mode == BackupAndRestoreMode.Firmware)
				{
					_dropdownMode.SelectedIndex = 2;
				}
				else if (info.Mode == (BackupAndRestoreMode.Application | BackupAndRestoreMode.Firmware))
				{
					_dropdownMode.SelectedIndex = 3;
				}

				long nSize = 0;

				LList<NodeData> compNodes = new LList<NodeData>();
				LList<NodeData> fileNodes = new LList<NodeData>();
				LList<NodeData> allFileNodes = new LList<NodeData>();

				string strComponent = string.Empty;

				NodeData compNode = null;

				foreach (IBackupFileEntry entry in info.FileEntries)
				{
					if (strComponent != entry.Component)
					{
						if (compNode != null)
						{
							compNode.Children = fileNodes;
						}

						strComponent = entry.Component;

						fileNodes = new LList<NodeData>();

						// Component rows carry empty path and size strings; the size parse in
						// _model_Changed skips such values.
						compNode = new NodeData(entry.Component, string.Empty, string.Empty, fileNodes, 0);

						compNodes.Add(compNode);
					}

					nSize += entry.FileSize;

					// Flags of entries marked Delete are not merged into the component; other
					// flags are ORed, so entries with flags X and Y give the component X|Y.
					if (!entry.Flags.HasFlag(BackupAndRestoreFlags.Delete))
					{
						compNode.FileFlags |= entry.Flags;
					}
					
					// Path goes in the second argument, which DeSelectZombieApp reads as Type, and
					// the size is stored as a decimal string.
					NodeData fileNode = new NodeData(string.Empty, entry.Path, entry.FileSize.ToString(), null, entry.Flags);

					fileNodes.Add(fileNode);
					allFileNodes.Add(fileNode);
				}

                // deselect applications of the backup which are not part of the project
			    IList<string> knownPrjApps = BRHelper.GetAllApplicationsInProject();
			    IList<string> validBackupApps = BRHelper.GetValidBootApplications(info);
                // traverse first level of backup file entries
                bool isDeSelectedZombieAdded = false;
			    // allFileNodes holds the files of every component, so all of them are checked here.
			    foreach (NodeData fileEntry in allFileNodes)
			    {
			        if (DeSelectZombieApp(fileEntry, knownPrjApps, validBackupApps))
			        {
			            fileEntry.Selected = false;
			            isDeSelectedZombieAdded = true;
			        }
                }
                // traverse second level of components
                foreach (NodeData comp in compNodes)
                {
                    // Component nodes pass through the same test, using the value given as their
                    // second constructor argument.
                    if (DeSelectZombieApp(comp, knownPrjApps, validBackupApps))
                    {
                        comp.Selected = false;
                        isDeSelectedZombieAdded = true;
                    }
                }

				// BeginUpdate and EndUpdate bracket the refill so the view redraws once instead of
				// per row.
				_treeTableView.BeginUpdate();
				_model.Refill(compNodes);
				_treeTableView.EndUpdate();

				_treeTableView.ExpandAll();

				// Shows the total of all entries, checked or not; the next Changed event replaces
				// it with the checked total.
				_lbSelectedSize.Text = BRHelper.GetWellFormattedFileSize(nSize);

				_tbInfo.Text = info.Comment;

                // One message for the whole refill, shown only if at least one row was unchecked.
                if (isDeSelectedZombieAdded)
                    APEnvironment.MessageService.Information(Strings.BackupAndRestore_AppsNotInProjectDeactivated, "BackUpAndRestore_Info_AppsNotInProjectDeactivated");
			}
	    }

        /// <summary>
        /// Returns true when a row should be unchecked. Slashes are turned into backslashes so
        /// GetFileName finds the name in device paths. A name with more than one dot is always
        /// kept. A .APP file is unchecked when its base name is not a project application. A .CRC
        /// file is unchecked when it is not a project application but is a valid boot application.
        /// The extension test ignores case. Example: "a/Foo.app" with Foo outside the project gives
        /// true; "Foo.crc.bak" gives false.
        /// </summary>
        private bool DeSelectZombieApp(NodeData n, IList<string> knownPrjApps, IList<string> validBackupApps)
        {
            // NodeData.Type holds the file path
            string fileName = Path.GetFileName(n.Type.Replace("/", @"\"));
            if (fileName.IndexOf(".") != fileName.LastIndexOf(".")) return false;       
            if (fileName.ToUpperInvariant().EndsWith(".APP"))                           
                return knownPrjApps.Contains(Path.GetFileNameWithoutExtension(fileName))    
                    ? false : true;                                                         
            if (fileName.ToUpperInvariant().EndsWith(".CRC"))
                return knownPrjApps.Contains(Path.GetFileNameWithoutExtension(fileName))    
                    ? false 
                    : validBackupApps.Contains(Path.GetFileNameWithoutExtension(fileName))   
                        ? true 
                        : false; 
            return false;
        }

        /// <summary>
        /// Opens the folder of the shown file in the Windows shell when it exists; any error, such
        /// as an empty or malformed path, is ignored.
        /// </summary>
        private void _btnOpenDir_Click(object sender, EventArgs e)
		{
			try
			{
				string directory = Path.GetDirectoryName(_tbFileName.Text);

				if (Directory.Exists(directory))
				{
					Process.Start(directory);
				}
			}
			catch
			{ }
		}

		#endregion

		#region dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container when called from Dispose rather than a finalizer,
			// then lets the base control release its own resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupAndRestoreControl));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._toolStripBackup = new System.Windows.Forms.ToolStripDropDownButton();
            this._btnReadBackupInformationFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this._btnCreateBackupFileAndSaveToDisc = new System.Windows.Forms.ToolStripMenuItem();
            this._btnSaveBackupFileToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripRestore = new System.Windows.Forms.ToolStripDropDownButton();
            this._btnLoadBackupFileFromDisc = new System.Windows.Forms.ToolStripMenuItem();
            this._btnLoadBackupFileFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._btnRestoreBackupToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._panelTreeTableView = new System.Windows.Forms.Panel();
            this._panelInfo = new System.Windows.Forms.Panel();
            this._gbTarget = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._lbVersion = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._lbType = new System.Windows.Forms.Label();
            this._lbID = new System.Windows.Forms.Label();
            this._grbInfo = new System.Windows.Forms.GroupBox();
            this._btnOpenDir = new System.Windows.Forms.Button();
            this._tbFileName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._lbSelectedSize = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._dropdownMode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._tbInfo = new System.Windows.Forms.TextBox();
            this._toolStrip.SuspendLayout();
            this._panelInfo.SuspendLayout();
            this._gbTarget.SuspendLayout();
            this._grbInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripBackup,
            this.toolStripSeparator1,
            this._toolStripRestore,
            this.toolStripSeparator2});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _toolStripBackup
            // 
            this._toolStripBackup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripBackup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnReadBackupInformationFromDevice,
            this._btnCreateBackupFileAndSaveToDisc,
            this._btnSaveBackupFileToDevice});
            resources.ApplyResources(this._toolStripBackup, "_toolStripBackup");
            this._toolStripBackup.Name = "_toolStripBackup";
            // 
            // _btnReadBackupInformationFromDevice
            // 
            this._btnReadBackupInformationFromDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Upload;
            this._btnReadBackupInformationFromDevice.Name = "_btnReadBackupInformationFromDevice";
            resources.ApplyResources(this._btnReadBackupInformationFromDevice, "_btnReadBackupInformationFromDevice");
            this._btnReadBackupInformationFromDevice.Click += new System.EventHandler(this._btnReadBackupInformationFromDevice_Click);
            // 
            // _btnCreateBackupFileAndSaveToDisc
            // 
            this._btnCreateBackupFileAndSaveToDisc.Name = "_btnCreateBackupFileAndSaveToDisc";
            resources.ApplyResources(this._btnCreateBackupFileAndSaveToDisc, "_btnCreateBackupFileAndSaveToDisc");
            this._btnCreateBackupFileAndSaveToDisc.Click += new System.EventHandler(this._btnCreateBackupFileAndSaveToDisc_Click);
            // 
            // _btnSaveBackupFileToDevice
            // 
            this._btnSaveBackupFileToDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            this._btnSaveBackupFileToDevice.Name = "_btnSaveBackupFileToDevice";
            resources.ApplyResources(this._btnSaveBackupFileToDevice, "_btnSaveBackupFileToDevice");
            this._btnSaveBackupFileToDevice.Click += new System.EventHandler(this._btnSaveBackupFileToDevice_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _toolStripRestore
            // 
            this._toolStripRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripRestore.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnLoadBackupFileFromDisc,
            this._btnLoadBackupFileFromDevice,
            this.toolStripSeparator4,
            this._btnRestoreBackupToDevice});
            resources.ApplyResources(this._toolStripRestore, "_toolStripRestore");
            this._toolStripRestore.Name = "_toolStripRestore";
            // 
            // _btnLoadBackupFileFromDisc
            // 
            this._btnLoadBackupFileFromDisc.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.FileFlat;
            this._btnLoadBackupFileFromDisc.Name = "_btnLoadBackupFileFromDisc";
            resources.ApplyResources(this._btnLoadBackupFileFromDisc, "_btnLoadBackupFileFromDisc");
            this._btnLoadBackupFileFromDisc.Click += new System.EventHandler(this._btnLoadBackupFileFromDisc_Click);
            // 
            // _btnLoadBackupFileFromDevice
            // 
            this._btnLoadBackupFileFromDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.FileFlat;
            this._btnLoadBackupFileFromDevice.Name = "_btnLoadBackupFileFromDevice";
            resources.ApplyResources(this._btnLoadBackupFileFromDevice, "_btnLoadBackupFileFromDevice");
            this._btnLoadBackupFileFromDevice.Click += new System.EventHandler(this._btnLoadBackupFileFromDevice_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // _btnRestoreBackupToDevice
            // 
            this._btnRestoreBackupToDevice.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            this._btnRestoreBackupToDevice.Name = "_btnRestoreBackupToDevice";
            resources.ApplyResources(this._btnRestoreBackupToDevice, "_btnRestoreBackupToDevice");
            this._btnRestoreBackupToDevice.Click += new System.EventHandler(this._btnRestoreToDevice_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _panelTreeTableView
            // 
            resources.ApplyResources(this._panelTreeTableView, "_panelTreeTableView");
            this._panelTreeTableView.BackColor = System.Drawing.Color.Transparent;
            this._panelTreeTableView.Name = "_panelTreeTableView";
            // 
            // _panelInfo
            // 
            resources.ApplyResources(this._panelInfo, "_panelInfo");
            this._panelInfo.BackColor = System.Drawing.Color.Transparent;
            this._panelInfo.Controls.Add(this._gbTarget);
            this._panelInfo.Controls.Add(this._grbInfo);
            this._panelInfo.Name = "_panelInfo";
            // 
            // _gbTarget
            // 
            resources.ApplyResources(this._gbTarget, "_gbTarget");
            this._gbTarget.Controls.Add(this.label6);
            this._gbTarget.Controls.Add(this.label1);
            this._gbTarget.Controls.Add(this._lbVersion);
            this._gbTarget.Controls.Add(this.label5);
            this._gbTarget.Controls.Add(this._lbType);
            this._gbTarget.Controls.Add(this._lbID);
            this._gbTarget.Name = "_gbTarget";
            this._gbTarget.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lbVersion
            // 
            resources.ApplyResources(this._lbVersion, "_lbVersion");
            this._lbVersion.Name = "_lbVersion";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _lbType
            // 
            resources.ApplyResources(this._lbType, "_lbType");
            this._lbType.Name = "_lbType";
            // 
            // _lbID
            // 
            resources.ApplyResources(this._lbID, "_lbID");
            this._lbID.Name = "_lbID";
            // 
            // _grbInfo
            // 
            resources.ApplyResources(this._grbInfo, "_grbInfo");
            this._grbInfo.BackColor = System.Drawing.Color.Transparent;
            this._grbInfo.Controls.Add(this._btnOpenDir);
            this._grbInfo.Controls.Add(this._tbFileName);
            this._grbInfo.Controls.Add(this.label8);
            this._grbInfo.Controls.Add(this._lbSelectedSize);
            this._grbInfo.Controls.Add(this.label3);
            this._grbInfo.Controls.Add(this._dropdownMode);
            this._grbInfo.Controls.Add(this.label4);
            this._grbInfo.Controls.Add(this.label2);
            this._grbInfo.Controls.Add(this._tbInfo);
            this._grbInfo.Name = "_grbInfo";
            this._grbInfo.TabStop = false;
            // 
            // _btnOpenDir
            // 
            resources.ApplyResources(this._btnOpenDir, "_btnOpenDir");
            this._btnOpenDir.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.FolderFlat;
            this._btnOpenDir.Name = "_btnOpenDir";
            this._btnOpenDir.UseVisualStyleBackColor = true;
            this._btnOpenDir.Click += new System.EventHandler(this._btnOpenDir_Click);
            // 
            // _tbFileName
            // 
            resources.ApplyResources(this._tbFileName, "_tbFileName");
            this._tbFileName.Name = "_tbFileName";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _lbSelectedSize
            // 
            resources.ApplyResources(this._lbSelectedSize, "_lbSelectedSize");
            this._lbSelectedSize.Name = "_lbSelectedSize";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _dropdownMode
            // 
            this._dropdownMode.FormattingEnabled = true;
            resources.ApplyResources(this._dropdownMode, "_dropdownMode");
            this._dropdownMode.Name = "_dropdownMode";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbInfo
            // 
            resources.ApplyResources(this._tbInfo, "_tbInfo");
            this._tbInfo.Name = "_tbInfo";
            // 
            // BackupAndRestoreControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._panelTreeTableView);
            this.Controls.Add(this._panelInfo);
            this.Controls.Add(this._toolStrip);
            this.MinimumSize = new System.Drawing.Size(586, 276);
            this.Name = "BackupAndRestoreControl";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._panelInfo.ResumeLayout(false);
            this._gbTarget.ResumeLayout(false);
            this._gbTarget.PerformLayout();
            this._grbInfo.ResumeLayout(false);
            this._grbInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}

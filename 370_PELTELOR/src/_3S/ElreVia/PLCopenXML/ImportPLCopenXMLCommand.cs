/*
 * Adds a UI command that imports objects from a PLCopenXML file into the primary project.
 * CreateBatchArguments asks for the file. ExecuteBatch parses it with PLCopenXMLImportService,
 * shows an ImportDialog modelessly and pumps messages itself until the dialog reports OK or
 * Cancel. It then imports the selected objects inside one compound undo action and a lengthy
 * operation. While that loop runs, the _bDialogOpen flag disables the command, so the pumped
 * messages cannot start it a second time.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using System.Windows.Forms;

namespace _3S.ElreVia.PLCopenXML
{
    [TypeGuid("{9D207F52-78C1-4325-9E6A-1BA7CEF5C42A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_import_PLCopenXML.htm")]
    [AssociatedOnlineHelpTopic("core.plcopenxml.objects.chm::/import_plcopenxml.htm")]
    public class ImportPLCopenXMLCommand : IStandardCommand
    {
        #region Constants

        static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");

        #endregion

        #region Functions

        /// <summary>
        /// Win32 WaitMessage blocks the thread until a new message arrives in the queue, which
        /// keeps the polling loop in ExecuteBatch from spinning.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool WaitMessage();

        #endregion

        #region IStandardCommand Members

        /// <summary>
        /// Returns the chosen file as the single batch argument, or null when the user cancels.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            var ofd = new OpenFileDialog();
            ofd.Title = Resources.OpenFileDialogTitle;
            ofd.DefaultExt = "xml";
            ofd.Filter = Resources.OpenFileDialogFilter;

            var importGuid = new Guid("{049774E2-09EE-4566-89B0-335759D5961E}");
            FileDialogHelper.RestoreState(ofd, importGuid);

            if (ofd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // The dialog state is stored only on OK, under a key that differs from the export
                // command's.
                FileDialogHelper.StoreState(ofd, importGuid);
                return new string[] { ofd.FileName };
            }

            return null;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return GUID_OBJECTCOMMANDCATEGORY;
            }
        }

        public string Name
        {
            get
            {
                return Resources.ImportPLCopenXMLCommand_Name;
            }
        }

        public string Description
        {
            get
            {
                return Resources.ImportPLCopenXMLCommand_Description;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // Also false while the import dialog is open, because ExecuteBatch is still
                // running its own message loop during that time.
                return APEnvironment.Engine.Projects.PrimaryProject != null && !_bDialogOpen;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        static readonly string[] BATCH_COMMAND = new string[] { "plcopenxml", "import" };

        bool _bDialogOpen = false;

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }

            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            }

            // The file is opened outside the try, so a failure to open it is not turned into an
            // error message here. The stream stays open for the whole dialog and import.
            using (var stream = AuthFile.OpenRead(arguments[0]))
            {
                try
                {
                    var service = new PLCopenXMLImportService();

                    var settings = service.CreateImportSettings();

                    settings.ImportContentHeader = false;
                    settings.ImportFolderStructure = OptionsHelper.ImportFolderStructure;

                    // undo
                    IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                    // The file is parsed here, before any dialog is shown, so an invalid file goes
                    // straight to the catch below.
                    var file = service.Open(stream);

                    var importDlg = new ImportDialog();
                    importDlg.Initialize(file);

                    // Show is modeless, so the loop below emulates a modal dialog while the
                    // application keeps processing messages and idle work.
                    importDlg.Show(APEnvironment.FrameForm);
                    _bDialogOpen = true;

                    while (true)
                    {
                        // Each pass waits for a message, dispatches everything queued and raises
                        // Idle, then checks the dialog's result. Any result other than OK or
                        // Cancel keeps the loop going.
                        WaitMessage();
                        Application.DoEvents();
                        Application.RaiseIdle(EventArgs.Empty);

                        if (importDlg.DialogResult == DialogResult.OK)
                        {
                            // Setting DialogResult does not close a modeless form, so both
                            // branches close it explicitly.
                            importDlg.Close();

                            var callback = APEnvironment.Engine.StartLengthyOperation();

                            try
                            {
                                if (undoManager != null)
                                {
                                    // A single compound action lets the user undo the whole import
                                    // in one step.
                                    undoManager.BeginCompoundAction("PLCopenXMLImport");
                                }

                                callback.Abortable = true;
                                // The task length is the number of selected objects, and the
                                // reporter advances it once for each added, replaced or skipped
                                // object.
                                callback.NextTask(Resources.ImportingObjects_Task, importDlg.GetSelectedObjects().Count, Resources.ImportingObjects_Unit);
                                // An abort through the progress callback surfaces as
                                // OperationCanceledException, which ends the import quietly. Any
                                // other exception from Import passes to the outer catch and is
                                // reported as an invalid file.
                                service.Import(APEnvironment.Engine.Projects.PrimaryProject.Handle, importDlg.SelectedTargetObjectGuid, file, importDlg.GetSelectedObjects(), settings, new PLCopenXMLImportReporter(callback));
                            }
                            catch (OperationCanceledException)
                            {
                            }
                            finally
                            {
                                // Runs however the import ends, so the lengthy operation is always
                                // finished and the compound action closed.
                                callback.Finish();

                                if (undoManager != null)
                                {
                                    undoManager.EndCompoundAction();
                                }
                            }

                            return;
                        }
                        else if (importDlg.DialogResult == DialogResult.Cancel)
                        {
                            importDlg.Close();
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    string stFileName = arguments[0];

                    if (e is System.Xml.Schema.XmlSchemaException && ((System.Xml.Schema.XmlSchemaException)e).LineNumber != 0)
                    {
                        stFileName += String.Format(" ({0}, {1})", ((System.Xml.Schema.XmlSchemaException)e).LineNumber, ((System.Xml.Schema.XmlSchemaException)e).LinePosition);
                    }

                    string stMessage = String.Format(Resources.ImportError_InvalidFile2, stFileName, e.Message);
                    APEnvironment.MessageService.Error(stMessage, "PLCopenXMLImportError", e);
                }
                finally
                {
                    // Re-enables the command however ExecuteBatch leaves the try.
                    _bDialogOpen = false;
                }
            }
        }
        #endregion
    }
}

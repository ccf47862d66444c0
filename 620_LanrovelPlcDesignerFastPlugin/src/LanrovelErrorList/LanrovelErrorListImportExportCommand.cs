/*
 * A command that, while an error-list editor is the active view, opens an import/export dialog and
 * passes the chosen file names and type to that editor. It saves all open editors before the
 * editor reads or writes the files. The chosen type and file names are then stored in
 * LanrovelErrorListOptionHelper. The command is shown only for an active error-list editor and is
 * enabled whenever a primary project exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    [TypeGuid("{8393259D-5073-467B-B91C-6F8734F877E8}")]
    public class LanrovelErrorListImportExportCommand :
        IStandardCommand
    {
        #region Members

// ********************************************************************

        private static readonly string[] BATCH_COMMAND = { "textlist", "import_export" };

        #endregion Members

        #region constructor

// ********************************************************************

        public LanrovelErrorListImportExportCommand()
        {
        }

        #endregion constructor

        #region IDocumentedComponent Members

// ********************************************************************

        public string ToolTipText
        {
            get
            {
                // ToolTipText and Description both reuse Name, and LargeIcon reuses the small
                // icon.
                return Name;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Name;
            }
        }

        #endregion IDocumentedComponent Members

        #region ICommand Members

// ********************************************************************

        public string Name
        {
            get
            {
                return ResourceLanrovelErrorList.ImportExport_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                // Depends only on an open primary project; the check on the active view is done in
                // IsVisible.
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return ResourceLanrovelErrorList.Resources_ImportSmall;
            }
        }

        public Guid Category
        {
            get
            {
                return LanrovelErrorListCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public string[] CreateBatchArguments()
        {
            // No arguments are produced, so a recorded batch call later runs the interactive path
            // with zero arguments.
            return new string[] { };
        }

        public bool IsVisible(bool bContextMenu)
        {
            return APEnvironment.Engine.Frame.ActiveView is LanrovelErrorListEditorView;
        }

        public void ExecuteBatch(string[] arguments)
        {
            LanrovelErrorListEditorView objEditor = null;

            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }
            // Lengths 0, 1 and 5 pass this check, and any other count such as 3 throws. Only 0
            // leads to any work, because with 1 or 5 arguments objEditor stays null and nothing
            // happens.
            if (arguments.Length > 1 && arguments.Length != 5)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            if (arguments.Length == 0)
            {
                // If any other view is active, objEditor stays null and the dialog is not shown.
                if (APEnvironment.Engine.Frame.ActiveView is LanrovelErrorListEditorView)
                {
                    objEditor = (LanrovelErrorListEditorView)APEnvironment.Engine.Frame.ActiveView;
                }
            }

            if (objEditor != null)
            {
                var ieExportFrom = new LanrovelErrorListImportExportForm();

                if (ieExportFrom.ShowDialog() == DialogResult.OK)
                {
                    APEnvironment.Engine.EditorManager.SaveAllEditors(true);

                    objEditor.ImportExportFromFile(ieExportFrom.ImportFileName,
                                                        ieExportFrom.ExportFileName,
                                                        ieExportFrom.ImportExportType);
                }

                // These options are stored whether or not the dialog ended with OK, so a cancelled
                // dialog still overwrites the remembered type and file names.
                LanrovelErrorListOptionHelper.LastTextListImportExportType = (uint)ieExportFrom.ImportExportType;
                LanrovelErrorListOptionHelper.LastTextListImportFileName = ieExportFrom.ImportFileName;
                LanrovelErrorListOptionHelper.LastTextListExportFileName = ieExportFrom.ExportFileName;
            }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }

    #endregion ICommand Members
}

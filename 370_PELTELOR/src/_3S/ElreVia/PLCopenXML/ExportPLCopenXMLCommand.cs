/*
 * Adds a UI command that exports objects of the primary project to a PLCopenXML file. ExecuteBatch
 * lets the user pick objects in an ExportDialog and then asks for a target file in a
 * SaveFileDialog. It then streams the chosen objects through PLCopenXMLExportService, and a
 * PLCopenXMLExportReporter collects any problems.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PLCopenXML.Properties;

namespace _3S.ElreVia.PLCopenXML
{
	[TypeGuid("{B1550F09-29A6-4547-B460-F5619F66B82C}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_export_PLCopenXML.htm")]
	[AssociatedOnlineHelpTopic("core.plcopenxml.objects.chm::/export_plcopenxml.htm")]
    public class ExportPLCopenXMLCommand : IStandardCommand
	{
        #region Constants

        /// <summary>
        /// Same category guid as the import command, so both commands belong to one command
        /// category.
        /// </summary>
        static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid( "{02ABB186-7154-49dd-9B61-6357AC0D60EE}" );

		#endregion

        #region IStandardCommand Members

        /// <summary>
        /// Takes no batch arguments, and ExecuteBatch rejects any that are passed.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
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
				return Resources.ExportPLCopenXMLCommand_Name;
			}
		}

		public string Description
		{
			get
			{
				return Resources.ExportPLCopenXMLCommand_Description;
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
                // No icon is provided: SmallIcon returns null and LargeIcon reuses it.
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // Disabled while no primary project is open, because ExecuteBatch reads that
                // project's Path and Handle.
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars but never in a context menu.
            return !bContextMenu;
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        static readonly string[] BATCH_COMMAND = new string[] { "plcopenxml", "export" };

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // Without a frame there is nowhere to show the dialogs, so the command refuses to run
            // non-interactively.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // Asks the editor manager to save all editors before the export dialog is built.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);

            var dialogPropertyStructure = new ExportDialog();

            // Cancelling either dialog returns silently without writing a file.
            if (dialogPropertyStructure.ShowDialog(APEnvironment.FrameForm) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var ofd = new System.Windows.Forms.SaveFileDialog();
            ofd.Title = Resources.SaveFileDialogTitle;
            ofd.DefaultExt = "xml";
            ofd.Filter = Resources.SaveFileDialogFilter;

            // Fixed key for the remembered dialog state. It differs from the import command's key,
            // so each dialog restores its own saved state.
            var exportGuid = new Guid("{F259D093-6D2A-4418-B5AC-2D31EDA7A945}");
            FileDialogHelper.RestoreState(ofd, exportGuid);
            // Proposes the project's file name with an xml extension; for example, a project path
            // ending in Plant.project gives Plant.xml.
            ofd.FileName = System.IO.Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) + ".xml";

            if (ofd.ShowDialog(APEnvironment.FrameForm) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // The dialog state is stored only after the user has confirmed a file.
            FileDialogHelper.StoreState(ofd, exportGuid);
            try
            {
                var service = new PLCopenXMLExportService();

                var settings = service.CreateExportSettings();

                settings.ExportDeclarationsAsPlainText = OptionsHelper.ExportDeclarationsAsPlainText;
                settings.ExportFolderStructure = OptionsHelper.ExportFolderStructure;

                // The stream is disposed when the export ends, including when the export throws.
                using (var stream = AuthFile.Create(ofd.FileName))
                {
                    service.Export(APEnvironment.Engine.Projects.PrimaryProject.Handle, dialogPropertyStructure.GetAllObjects(), stream, settings, new PLCopenXMLExportReporter());
                }
            }
            catch (Exception e)
            {
                // Any failure while creating the file or exporting is shown as an error and not
                // rethrown. Errors raised by the dialogs above are outside this try.
                APEnvironment.MessageService.Error(e.Message, "PLCopenXMLExportError", e);
            }
		}

        #endregion
    }
}

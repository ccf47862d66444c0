/*
 * Localizes the primary project with a PO file. CreateBatchArguments lets the user pick one file
 * and returns its path as the single argument, or null on cancel. ExecuteBatch requires exactly
 * one argument, checks that the file exists, initializes the LocalizationManager and calls
 * LocalizeProject with that file and false. A wait cursor is shown during the work and is reset in
 * finally, even when an exception is thrown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{05446CCF-CA2D-4812-8901-12C42B85B7F9}")]
    [AssociatedOnlineHelpTopic(LocalizeProjectCommand.HELP_URL)]
    public class LocalizeProjectCommand : AbstractLocalizationCommand
	{
		/// <summary>
		/// The same help topic string that ManageLocalizationsCommand uses.
		/// </summary>
		internal const string HELP_URL = "elrevia.chm::/_fenvavel_cmd_project_loc_manage_localizations.htm";
		#region Properties - interface IStandardCommand

        public override string Description
        {
            get { return Strings.LocalizeProjectCommand_Description; }
        }

        public override string Name
        {
            get { return Strings.LocalizeProjectCommand_Name; }
        }

		public override Icon SmallIcon
		{
			get { return null; }
		}

		#endregion

		#region Methods - interface ICommand

        public override string[] CreateBatchArguments()
        {
            // let the user choose a file
            OpenFileDialog ofdAssignment = new OpenFileDialog();
            Guid dialogGuid = new Guid("{299BCE6C-80A8-4E5E-B9CD-0E7AABF58D67}");

            // The dialog state is kept under this command's own guid, separate from the template
            // dialog.
            FileDialogHelper.RestoreState(ofdAssignment, dialogGuid);

            ofdAssignment.Filter = Strings.OFD_PO_Filter;
            ofdAssignment.Title = Strings.OpenLocalizationFile;
            // Single selection guarantees exactly one path, which matches the argument count that
            // ExecuteBatch enforces.
            ofdAssignment.Multiselect = false;
        
            string[] files;
            if (ofdAssignment.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                files = new string[] { ofdAssignment.FileName };
            else 
                files = null;

            FileDialogHelper.StoreState(ofdAssignment, dialogGuid);

            return files;
        }

        public override void ExecuteBatch(string[] arguments)
        {
            // Rejects a null argument array and caches the primary project, throwing if none is
            // open.
            base.ExecuteBatch(arguments);

            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);

            string filename = arguments[0];       

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // A missing file is reported as FileNotFoundException, with the path as its
                // message, before the manager is touched.
                if (AuthFile.Exists(filename))
                {
                    FileInfo fi = new FileInfo(filename);
                    LocalizationManager localizationManager = APEnvironment.LocalizationManager;
                    localizationManager.Initialize(null);
                    // The same call that ToggleLocalizationCommand makes when no culture is
                    // active.
                    localizationManager.LocalizeProject(filename, false);
                }
                else
                    throw new FileNotFoundException(filename);
            }
            finally
            { 
                Cursor.Current = Cursors.Default;
            }
        }

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        static readonly string[] BATCH_COMMAND = new string[] { "localize", "project" };

        #endregion
	}
}

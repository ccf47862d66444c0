/*
 * Opens ManageLocalizationDialog for the current localization file. The command takes no input:
 * CreateBatchArguments returns an empty array, and ExecuteBatch, after the base checks,
 * initializes the dialog with LocalizationManager.CurrentLocalizationFile and shows it modally
 * over the frame form. Because the argument count is not checked, any extra arguments are ignored.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{7C7CFF1C-730F-4273-8CD2-FF3FE8D1D6C1}")]
    [AssociatedOnlineHelpTopic(ManageLocalizationsCommand.HELP_URL)]
    public class ManageLocalizationsCommand : AbstractLocalizationCommand
	{
		internal const string HELP_URL = "elrevia.chm::/_fenvavel_cmd_project_loc_manage_localizations.htm";
		#region Properties - interface IStandardCommand

        public override string Description
        {
            get { return Strings.ManageLocalizationsCommand_Description; }
        }

        public override string Name
        {
            get { return Strings.ManageLocalizationsCommand_Name; }
        }

		public override Icon SmallIcon
		{
			get { return null; }
		}

		#endregion

		#region Methods - interface ICommand

        public override string[] CreateBatchArguments()
        {
            // An empty rather than null array, since there is nothing for the user to cancel.
            return new string[0];
        }

		public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);

            ManageLocalizationDialog dlgManageLocalisations = new ManageLocalizationDialog();
            
            // Initialize runs before ShowDialog, so the dialog opens already set up for the
            // current file.
            dlgManageLocalisations.Initialize(APEnvironment.LocalizationManager.CurrentLocalizationFile);
            dlgManageLocalisations.ShowDialog(APEnvironment.FrameForm);
        }

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Adds nothing to the base rule; the command is enabled whenever a primary project is
        /// open.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
        }

        static readonly string[] BATCH_COMMAND = new string[] { "manage", "localization" };

        #endregion
	}
}

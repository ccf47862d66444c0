/*
 * Creates a localization template file for the primary project. When run interactively,
 * CreateBatchArguments shows CreateTranslationFileDialog with the project name as the proposed
 * file name, then returns the chosen file name, content and position information as strings.
 * ExecuteBatch requires exactly those three arguments, parses the last two back into enums and has
 * the LocalizationManager write the template. The two methods therefore share a three-string
 * format in which the enums' ToString output must survive Enum.TryParse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{A8E7E21B-FB2B-41FB-954E-F52A8347971A}")]
    [AssociatedOnlineHelpTopic(CreateLocalizationTemplateFileCommand.HELP_URL)]
    public class CreateLocalizationTemplateFileCommand : AbstractLocalizationCommand
	{
		internal const string HELP_URL = "elrevia.chm::/_fenvavel_cmd_project_loc_create_localization_template.htm";

        #region Properties - IStandardCommand

        public override string Description
        {
            get { return Strings.CreateLocalizationTemplateCommand_Description; }
        }

        public override string Name
        {
            get { return Strings.CreateLocalizationTemplateCommand_Name; }
        }

		public override Icon SmallIcon
		{
			get { return null; }
		}

        #endregion

        #region Methods - interface ICommand

        public override string[] CreateBatchArguments()
        {
            // Must run first: it sets _project, whose path supplies the proposed file name, and it
            // throws if no primary project is open.
            Initialize();

            CreateTranslationFileDialog dlg = new CreateTranslationFileDialog(Common.GetProjectName(_project.Path));
            Guid dialogGuid = new Guid("{C63433F4-84F2-4F6D-BCB9-3E4127D817F2}");
            // The dialog state is restored and stored under this fixed guid, so it is kept
            // separate from the state of other dialogs.
            DialogHelper.RestoreState(dlg, dialogGuid);
            DialogResult result = dlg.ShowDialog(APEnvironment.FrameForm);
            DialogHelper.StoreState(dlg, dialogGuid);
            if (result == DialogResult.OK)
                return new string[] { dlg.FileName, dlg.Content.ToString(), dlg.PositionInformation.ToString() };

            // Null means the user cancelled the dialog.
            return null;
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);

            // Exactly three arguments are accepted: file name, content and position information.
            if (arguments.Length < 3)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);

            if (arguments.Length > 3)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);

            string filename = arguments[0];
            LocalizationContent content = LocalizationContent.All;
            PositionInformation position = PositionInformation.None;
            // Enum.TryParse accepts names, comma-separated flag names or numbers, so whatever
            // ToString produced in CreateBatchArguments parses back. Content is checked first, so
            // a bad content value is reported even when the position value is also bad.
            if (Enum.TryParse<LocalizationContent>(arguments[1], out content))
            {
                if (Enum.TryParse<PositionInformation>(arguments[2], out position))
                {
                    LocalizationManager manager = APEnvironment.LocalizationManager;
                    // The manager is initialized with null before use, in the same way
                    // LocalizeProjectCommand does before localizing.
                    manager.Initialize(null);
                    manager.CreateLocalizationTemplate(filename, content, position);
                    return;
                }

                throw new ArgumentException("invalid position information.");
            }

            throw new ArgumentException("invalid translation content.");
        }

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// The two words that identify this command in batch mode, also passed to the
        /// argument-count exceptions.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "localize", "createfile" };

        #endregion
	}
}

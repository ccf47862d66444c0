/*
 * Switches localization of the primary project on and off. The command is enabled only while a
 * primary project is open and Common.DefaultLocalizationFile resolves to an existing file.
 * ExecuteBatch localizes with that default file when the LocalizationManager has no culture, and
 * otherwise calls LocalizeProject with null and true. No arguments are needed, and a wait cursor
 * is shown while the work runs.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{D026B784-B5CB-48FF-8DF0-7AA7C396B318}")]
    [AssociatedOnlineHelpTopic(ToggleLocalizationCommand.HELP_URL)]
    public class ToggleLocalizationCommand : AbstractLocalizationCommand
	{
		internal const string HELP_URL = "elrevia.chm::/_fenvavel_cmd_project_loc_toggle_localization.htm";
		#region Properties - interface IStandardCommand

        public override string Description
        {
            get { return Strings.ToggleLocalizationCommand_Description; }
        }

        public override string Name
        {
            get { return Strings.ToggleLocalizationCommand_Name; }
        }

		public override Icon SmallIcon
		{
			get 
            {
                // The icon is looked up from the embedded resource of this type's assembly on
                // every read.
                return APEnvironment.Engine.ResourceManager.GetIcon
                    (GetType(), "PELTELOR.ElreVia.ProjectLocalization.Resources.Localization.ico");
            }
		}

		#endregion

        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override bool Enabled
        {
            // Each read resolves the default file, which enumerates all localization files and
            // checks that they exist on disk.
            get { return (base.Enabled && !string.IsNullOrEmpty(Common.DefaultLocalizationFile)); }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The choice between the two calls depends only on whether the manager currently
                // has a culture.
                if (APEnvironment.LocalizationManager.Culture == null)
                    APEnvironment.LocalizationManager.LocalizeProject(Common.DefaultLocalizationFile, false);
                else
                    APEnvironment.LocalizationManager.LocalizeProject(null, true);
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

        static readonly string[] BATCH_COMMAND = new string[] { "toggle", "localization" };
    }
}

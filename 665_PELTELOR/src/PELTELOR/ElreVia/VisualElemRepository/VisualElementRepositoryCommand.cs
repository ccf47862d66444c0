#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.UI;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository {
    
		#region standard & visual attribute.

		// The type GUID identifies the command; changing it makes it a different command.
		[TypeGuid("{3841219E-E84B-4C48-BC1D-1384B84A4DC6}")]
        [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
        [AssociatedOnlineHelpTopic("core_Visualization.chm::/Visual_Element_Repository.htm")]
        [AssociatedOnlineHelpTopic("core.VisualElemRepository.Installation.chm::/Visual_Element_Repository.htm")]
        #endregion
    
        public class VisualElementRepositoryCommand : IStandardCommand {

				#region fields

				/// <summary>
				/// Batch path under which the command runs; it takes no arguments.
				/// </summary>
				static readonly String[] BATCH_COMMAND = new string[] { "installation", "visualelementrepository" };

				#endregion

				#region Constructor/Destructor
        #endregion

        #region ICommand Members

        public string[] CreateBatchArguments() {
					return new string[0];
				}

				public string ToolTipText
				{
					get {
						return Name;
					}
				}	


				/// <summary>
				/// Checks whether the command should be visible or not.
				/// </summary>
				/// <param name="bContextMenu">True if command is shown in context menu or not.</param>
				/// <returns>True if the command should be displayed; otherwise false.</returns>
				public bool IsVisible(bool bContextMenu) {		
					// Versions are saved as this.Assembly.GetName().Version.Major.Minor.Build.Revision;
					// Versions are filled with 0 at the end if build or revision is not given
					// Example: Assemblyversion 3.5.9.0 is saved as 3.5.9.0
					if (APEnvironment.Engine.GetType().Assembly.GetName().Version >=  new Version(3,5,20,0)) {
						// On an engine at this version or newer, the command shows in the main
						// menu whether or not a project is open.
						return (!bContextMenu);
					}

					// Older engines show it only while no project is open.
					return ((bContextMenu == false) && (APEnvironment.Engine.Projects.PrimaryProject == null)); 
				}

				/// <summary>
				/// Gets the large icon that should be displayed in the toolbar.
				/// </summary>
				/// <returns>Icon that should be displayed.</returns>
				public Icon LargeIcon
				{
					get {

              return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemLarge.ico");
						
					}
				}

				/// <summary>
				/// Gets the description of the command that should be displayed in the menu.
				/// </summary>
				/// <returns>The description of the command that should be displayed in the menu.</returns>
				public String Description 
				{
					get 
					{
						return Strings.RepositoryCommand_Description;
					}
				}

				/// <summary>
				/// Gets the name of the command that should be displayed in the menu.
				/// </summary>
				/// <returns>The name of the command that should be displayed in the menu.</returns>
				public String Name
				{
					get 
					{
						return Strings.RepositoryCommand_Name;
					}
				}

				/// <summary>
				/// Gets the flag whether the command is enabled.
				/// </summary>
				/// <returns>True if the command is enabled; otherwise false.</returns>
				public bool Enabled 
				{
					get 
					{
						return true;
					}
				}

				/// <summary>
				/// Executes the command with batch parameters.
				/// </summary>
				/// <param name="arguments">The arguments which were handed over with the command.</param>
				public void ExecuteBatch(string[] arguments) {
					if (null == arguments) {
						throw new ArgumentNullException("arguments");
					}

					// The command is interactive only, so any argument is rejected.
					if (arguments.Length != 0) {
						throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
					}

					// Needs the main frame, because it shows a modal dialog.
					if (APEnvironment.Engine.Frame == null) {
						throw new BatchInteractiveException(BatchCommand);						
					}

          // Problems found in the repository sources are reported before the dialog opens.
          CheckConsistency();

          RepositoryDialog dlg = new RepositoryDialog();

                    // The fixed key under which the dialog's size and position are saved and
                    // restored between sessions.
                    Guid guidRepositoryDialog =new Guid("{8BCCC92F-FB6E-4f70-B37B-E0F69DE28818}");
                    DialogHelper.RestoreStateWithPosition(dlg, guidRepositoryDialog);

                    dlg.ShowDialog(APEnvironment.FrameForm);

                    DialogHelper.StoreState(dlg, guidRepositoryDialog);
				}

        public void AddedToUI() {
            // DUMMY
        }

				/// <summary>
				/// Get the small icon that should be displayed in the "37-bar" or the "MiscBar".
				/// </summary>
				/// <returns>The icon that should be displayed.</returns>
				public Icon SmallIcon
				{
					get 
					{
						return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico");
					}
				}

				/// <summary>
				/// Removed the command from the toolbar.
				/// </summary>
				public void RemovedFromUI() {
					// DUMMY
				}


        public Guid Category
        {
            get
            {
                return CommandGuids.InstallationCommandCategory;
            }
        }

        public string[] BatchCommand {
            get {
                return BATCH_COMMAND;
            }
        }

        #endregion

			#region helper command
			/// <summary>
			/// Checks every repository source and gathers all error messages, so the user sees a
			/// single report. A source that returns null messages adds nothing.
			/// </summary>
			private void CheckConsistency() {
				List<string> errorMessages = new List<string>();

				foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources) {
					string[] errMsgs;
					APEnvironment.VisualElementRepository.CheckConsistency(source.RootFolder, source.Name, out errMsgs);

					if (errMsgs != null){
						errorMessages.AddRange(errMsgs);
					}

				}

				Utilities.ShowConsistencyMessageBox(errorMessages);
			}

			#endregion

		}
}

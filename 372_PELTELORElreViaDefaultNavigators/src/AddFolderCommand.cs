using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TaskConfig;

using PELTELOR.ElreVia.DefaultNavigators;

using PELTELOR.ElreVia.NavigatorControl;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>See also IEC-Object Code.xml.</summary>
    [TypeGuid("{10DE7ED7-34FE-4ac3-97D1-97ED66E7874E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_folder.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Add_Folder.htm")]
	[AssociatedOnlineHelpTopic("core.NavigatorControl.Objects.chm::/Add_Folder....htm")]
	public class AddFolderCommand : IStandardCommand
	{
		#region [public] IStandardCommand
		/// <summary>
		/// Create an array of strings containing the values of the interactive properties
		/// of the command.
		/// </summary>
		/// <returns></returns>
		public string[] CreateBatchArguments()
		{
			// The folder name is always asked for interactively, so no batch arguments are
			// produced, and ExecuteBatch ignores the ones it gets.
			return new string[] {};
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}
		/// <summary>
		/// Verifies if the command can be shown in its current state.
		/// </summary>
		/// <param name="bContextMenu">true if command should be shown in the context menu,
		/// false for main menue, toolbar or any other</param>
		/// <returns>true: command can be visible</returns>
		/// <exception cref="CommandException">
		/// Failed to verify command's visibility, and other reason not to show the command.
		/// </exception>
		public bool IsVisible(bool bContextMenu)
		{
			if (!bContextMenu)
            {
                return true; //Behaviour before 3.5.11.
            }
            // In a context menu the command needs an active navigator, but a selected object is
            // not required.
            return ActiveNavigatorControl != null; //3.5.11: In case of empty device node the context menu is opened onto a tree but with no object.
		}

        /// <summary>
		/// Icon to show in 'large icon mode'
		/// </summary>
		/// <remarks>
		/// </remarks>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderLarge.ico");
			}
		}

		/// <summary>
		/// Localized descriptive text of the command.
		/// </summary>
		/// <exception cref="ResourceException">
		/// A resource read error occurs.
		/// </exception>
		public string Description
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddFolderCommand_Description");
			}
		}

		/// <summary>
		/// Localized name of the command
		/// </summary>
		/// <exception cref="ResourceException">
		/// A resource read error occurs.
		/// </exception>
		public string Name
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddFolderCommand_Name");
			}
		}

		/// <summary>
		/// Command is currently executable. 
		/// </summary>
		/// <remarks>
		/// Returns false if 
		/// there is no open project *or* there is no active navigator control *or* multiple nodes are selected *or* the selected node
		/// is a task node (nodes of task objects may not be moved to folders).
		/// </remarks>
		/// <exception cref="CommandException">
		/// Failed to evaluate 'Enabled', command not enabled.
		/// </exception>
		public bool Enabled
		{
			get
			{
                // Without a primary project there is no structured view to add a folder to.
                if(APEnvironment.Engine.Projects.PrimaryProject == null)
                    return false; //Projects must just open.
			    
                var naviControl = ActiveNavigatorControl;
                if (naviControl == null)
                    return false;

			    // Only a single selection gives a parent node. With no selection the folder goes
			    // to the root of the structured view.
			    var selectedNode = naviControl.SelectedSVNodes.Length == 1 ? naviControl.SelectedSVNodes[0] : null;
			    if (selectedNode != null)
			    {
			        var selectedStub = selectedNode.GetMetaObjectStub();
			        if (selectedStub != null)
			        {
			            // IsAssignableFrom also matches types derived from ITaskObject.
			            if (typeof(ITaskObject).IsAssignableFrom(selectedStub.ObjectType))
			                return false; //New 3.5.11: If task is selected, no folder may be added.
			        }
			    }

                // Zero or one selected node is allowed; a multiple selection disables the command.
                return naviControl.SelectedSVNodes.Length <= 1;
			}
		}

		/// <summary>
		/// Execute the command as batch.
		/// </summary>
		/// <param name="arguments">Array of strings (must match the array created by CreateBatchArguments)</param>
		public void ExecuteBatch(string[] arguments)
		{
			// Without an active navigator the command does nothing and reports no error.
			INavigatorControl naviControl = ActiveNavigatorControl;
			if (naviControl != null)
			{
				System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
                // The target node is taken before the dialog opens, so the folder goes under the
                // node that was selected when the command started.
                ISVNode selectedNode = naviControl.SelectedSVNodes.Length == 1 ? naviControl.SelectedSVNodes[0] : null;

                AddFolderDialog dialog = new AddFolderDialog();
                if (dialog.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
				{
					// The dialog only accepts non-blank text, so the trimmed name is never empty.
					string stName = dialog.FolderName.Trim();

					IObjectManager om = APEnvironment.ObjectMgr;
                    // This relies on a primary project being open, which Enabled requires.
                    var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					IStructuredView sView = om.GetStructuredView(handle, naviControl.StructuredViewGuid);

				    // All stops at the first interceptor that returns false, so later interceptors
				    // are not asked. With no interceptors, creation goes ahead. The guid passed is
				    // null when there is not exactly one selected node.
				    if(!APEnvironment.InteractiveFolderObjectCreationInterceptors.All(interceptor => interceptor.BeforeCreateFolderObject(naviControl, selectedNode?.ObjectGuid, stName)))
                        return; // One of the IInteractiveFolderObjectCreationInterceptors prohibits the creation.

					FolderObject folder = new FolderObject();
					folder.StructuredViewGuid = naviControl.StructuredViewGuid;
					// The GUID is created before the After hooks run, so interceptors see the GUID
					// the folder will be added under.
					Guid folderGuid = Guid.NewGuid();

				    // These hooks run before the folder is inserted into the tree.
				    foreach (var interceptor in APEnvironment.InteractiveFolderObjectCreationInterceptors)
				        interceptor.AfterCreateFolderObject(naviControl, folder, folderGuid);

					// A selected node becomes the parent of the new folder; otherwise the folder
					// is added at the root of the structured view.
					if (selectedNode != null)
						selectedNode.AddObject(folderGuid, folder, stName, -1);
					else
					{
						System.Diagnostics.Debug.Assert(sView != null);
						sView.AddObject(folderGuid, folder, stName);
					}
				}
			}
		}

        /// <summary>
		/// Command has been added to user interface
		/// </summary>
		/// <exception cref="CommandException">
		/// The command is not associated with a user interface command.
		/// </exception>
		public void AddedToUI()
		{
			// <not used>
		}

        /// <summary>
		/// Icon to show in 'small icon mode'
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderSmall.ico");
			}
		}

        /// <summary>
		/// Command has been removed from user interface
		/// </summary>
		/// <exception cref="CommandException">
		/// The command is not associated with a user interface command.
		/// </exception>
		public void RemovedFromUI()
		{
			// <not used>
		}
		#endregion

        /// <summary>
		/// Get the navigator control that is currently active
		/// </summary>
		/// <remarks>
		/// If there is no active Navigator, it returns null
		/// </remarks>
		private static INavigatorControl ActiveNavigatorControl
		{
			get
			{
                if(APEnvironment.Engine.Frame == null)
				{
					// With no frame, as in batch mode, there is no active navigator.
					return null;
				}

				// This yields null when the active view is not a navigator.
				return APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
			}
		}

        /// <summary>
        /// See documentation of IStandardCommand.Category.
        /// </summary>
        public Guid Category
        {
            get { return GUID_OBJECTCOMMANDCATEGORY; }
        }

        /// <summary>Batch command.</summary>
        private static readonly string[] BATCH_COMMAND = { "object", "addfolder" };

        /// <summary>Batch command.</summary>
        public string[] BatchCommand
        {
            get {return BATCH_COMMAND;}
        }

        /// <summary>
        /// This category differs from the one the view commands use.
        /// </summary>
        private static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");
    }
}

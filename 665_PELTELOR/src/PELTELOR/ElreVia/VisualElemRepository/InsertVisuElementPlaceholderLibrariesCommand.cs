#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{

	#region standard & visual attribute.

	[TypeGuid("{8DE1B44E-6065-4fd8-8E10-490EA0168F7C}")]
	#endregion
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns","Pat002",Justification="No F1 help available")]
	public class InsertVisuElementPlaceholderLibrariesCommand : IStandardCommand
	{
		/// <summary> The Batch-command for this command - Example: InsertVisuElementPlaceholders</summary>
		private static string[] BATCH_COMMAND = new string[] { "visual", "insertvisuelementplaceholders" };

		#region Batch

		/// <summary>
		/// Executes the command with batch parameters, or prepare an empty list of batch parameters
		/// and throw a BatchXxx exception if no batch command exist.
		/// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// Exactly one argument: the profile name, or the marker string below.
			int expNr = 1;
			if (arguments.Length < expNr)
				throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, expNr);
			if (arguments.Length > expNr)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, expNr);

			string nameProfile = arguments[0];
			bool insertVisuElemsOnly = false;
			// The marker inserts only the "VisuElems" library of the newest profile, not the full
			// library set of a named profile.
			if (nameProfile == "###InsertOnlyVisuElems###") {
				insertVisuElemsOnly = true;
				nameProfile = VisualProfileManager.Singleton.FindNewestProfile().Name;
			}
			else {
				// A name passed in explicitly is validated first. Only a name of an existing
				// profile goes on to the search below.
				Utilities.CheckProfileNameAndThrow(nameProfile, false, 1);
			}

			// Requires an open primary project; without one this throws a NullReferenceException.
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (VisualizationProfile profile in VisualProfileManager.Singleton._AvailableProfiles) {
				// Profile names are compared without regard to case.
				if (profile.Name.Equals(nameProfile, StringComparison.OrdinalIgnoreCase))
				{
					System.Guid guidPool;
					// Creates the project's pool library manager if it is missing, and returns its
					// GUID.
					LibraryUtils.AssurePoolLibraryManager(projHandle, out guidPool);

					Dictionary<Tuple<int, Guid>,List<long>> libProjsToIdents = new Dictionary<Tuple<int, Guid>, List<long>>();
					IMetaObject metaPool = null;
					try {
						metaPool = APEnvironment.ObjectMgr.GetObjectToModify(projHandle, guidPool);
						ILibManObject libman = (ILibManObject)metaPool.Object;
						List<long> idents = new List<long>();
						foreach (SingleLibraryInformation singleLibraryInformation in profile.ProfileInfo.Libraries._Libraries) 
						{
							// Libraries with usage type NoneOfBoth are not inserted.
							if (singleLibraryInformation.UsageType == VisuLibraryUsage.None)
							{
								continue;
							}

							if (insertVisuElemsOnly && !singleLibraryInformation.Title.Equals("VisuElems")) {
								continue;
							}

							long ident;
							LibraryUtils.AddLibraryAsPlaceholder(libman, singleLibraryInformation, true, out ident);
							idents.Add(ident);
						}
						// The identifiers of the new placeholders are keyed by project handle and
						// library manager GUID, for the resolution step below.
						libProjsToIdents.Add (new Tuple<int,Guid>(libman.MetaObject.ProjectHandle,libman.MetaObject.ObjectGuid),idents);
					}
					finally { 
						if (metaPool != null) {
							// The library manager is always given back, even when inserting a
							// placeholder failed.
							APEnvironment.ObjectMgr.SetObject(metaPool, true, null);
						}
						// try to resolve unbound existing placeholders recursively
						Utilities.ResolveUnboundPlaceholdersRecursively(libProjsToIdents);
					}

					// Only the first profile whose name matches is used.
					return;
				}
			}

			throw new ProfileNotFoundException(nameProfile);
		}

		/// <summary>
		/// Create an argument list for the Batch-command of this command by querying the
		/// user through a dialog.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// A project must be open, because the placeholders go into the primary project.
			if(APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("A project must be open");

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BATCH_COMMAND);

			Profiles.SelectProfileDialog dlg = new Profiles.SelectProfileDialog();
            dlg.ProfileSelectionReason = Strings.SelectProfileForInsertVisuLibraries;
			// Returns null when the user cancels, so no batch run takes place.
			if(dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				return new String[] { dlg.SelectedProfile };
			else
				return null;
		}

		/// <summary>
		/// Return the batch-Command, which is a list of Strings, for this command.
		/// Example:
		///  InsertVisuElementPlaceholders =
		///		{ "visual", "insertvisuelementplaceholders" };
		/// </summary>
		public String[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// Will be called after the command has been added to the command-manager
		/// and may e.g. be used to open a private toolbar.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// The description, may contain '|' to denote a tree-path in a
		/// menu-structure.
		/// </summary>
		public String Description
		{
			get { return Strings.AddElementLibrariesCommand_Description; }
		}

		/// <summary>
		/// Returns a Guid of the category this command is used in.
		/// </summary>
		public Guid Category
		{
			get
			{
				return CommandGuids.VisualCommandCategory;
			}
		}

		/// <summary>
		/// Return true if the command is enabled.
		/// </summary>
		public bool Enabled
		{
			get {
                // Enabled only when the project's information object is loaded and contains the
                // "VisuElements" or "VisuStructural" value.
                if (APEnvironment.Engine.Projects.PrimaryProject == null) {
                    return false;
                }

                IProjectInfoObject loadedProjInfo = LibrariesInformationUtil.GetProjectInfoObjectIfAvailable(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                if (loadedProjInfo == null) {
                    return false;
                }

                return loadedProjInfo.ContainsValue("VisuElements") || loadedProjInfo.ContainsValue("VisuStructural");
            }
		}

		/// <summary>
		/// Return true if the command should be displayed visible
		/// in the TextEditor-Menu.
		/// </summary>
		/// <param name="bContextMenu">True if command is shown in context menu or not.</param>
		public bool IsVisible(bool bContextMenu)
		{ 
			return (bContextMenu == false) && (APEnvironment.Engine.Projects.PrimaryProject != null);
		}

		/// <summary>
		/// Gets the large icon that should be displayed in the toolbar.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// The friendly name of the command.
		/// </summary>
		public string Name
        {
            get { return Strings.AddElementLibrariesCommand_Name; }            
		}

		/// <summary>
		/// Get the small icon that should be displayed in the "37-bar" or the "MiscBar".
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// No icon is supplied, and LargeIcon reuses this value.
				return null;
			}
		}

		/// <summary>
		/// Removed the command from the toolbar.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		public string ToolTipText
		{
			get {
				return Name;
			}
		}

		#endregion

	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// <para>Class LibraryUIServices is the central service class for the dialogs of the Library Manager's user
	/// interface: converting and installing libraries, exporting libraries, adding libraries and displaying
	/// details, dependencies and placeholders.</para>
	/// <para>An instance is available via the internal static member <see cref="Singleton"/>.</para>
	/// </summary>
	[TypeGuid("{881AEB4E-87AD-46e8-AEC5-486B81054262}")]
	public class LibraryUIServices : ILibraryUIServices4, ILibraryUIServices3, ILibraryUIServices2, ILibraryUIServices
	{
		#region Constructor, singleton

		/// <summary>
		/// Singleton instance
		/// </summary>
		internal static readonly ILibraryUIServices2 Singleton = new LibraryUIServices();

		#endregion

		#region ILibraryUIService/ILibraryUIServices2 implementation

		/// <summary>
		/// <para>Converts the project at the given path into a library, asks the user for the project information
		/// and installs the library into the given repository. The project at the given path is not modified.</para>
		/// </summary>
		/// <param name="owner">The owner (parent) window required for the display of dialogs.</param>
		/// <param name="repos">The repository where the converted library is to be installed.</param>
		/// <param name="stPath">The path of the project to convert.</param>
		/// <param name="converterFactoryGuid">The converter factory used for the import.</param>
		/// <returns>The installed library; null if the operation was cancelled.</returns>
		public IManagedLibrary ConvertAndInstallLibrary(IWin32Window owner, IManagedLibraryRepository repos, string stPath, Guid converterFactoryGuid)
		{
			// Declared outside the try so the finally block can close the project and delete the
			// temporary file even when a step throws.
			string stTempCopiedLib = null;
			string stTempDir = null;
			IProject pr = null;
			try
			{
				// Convert the project at the supplied path.
				// Work with a copy of it then modify and save as library.
				stTempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(stTempDir);
				stTempCopiedLib = Path.Combine(stTempDir, Path.GetFileNameWithoutExtension(stPath) + ".library");

				//      stPath is the input project path, and stTempCopiedLib is the output library path
				pr = APEnvironment.Engine.Projects.ImportProject(stPath, stTempCopiedLib, converterFactoryGuid,
					ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.Library);

				// Any hook returning false cancels the whole conversion; the finally block still
				// closes the project and removes the temporary file.
				foreach (IConvertAndInstallLibraryHook hook in APEnvironment.CreateConvertAndInstallLibraryHooks())
				{
					if (!hook.PrepareInstallConvertedLibrary(owner, pr.Handle))
					{ return null; }
				}

				// Query the imported project and obtain ProjectInfoObject.
				// If the project isn't assosiated with an ProjectInfoObject then create one and save it in the 
				// to be saved library project.
				IProjectInfoObject projectInfoObj = null;

				// The object is only created when missing, so an existing project information
				// object keeps its other attributes.
				if (!APEnvironment.ObjectMgr.ExistsObject(pr.Handle, Common.GUID_PROJECTINFOOBJECT))
				{
					projectInfoObj = APEnvironment.CreateProjectInfoObject();
					Debug.Assert(projectInfoObj != null);

					// insert project information object into project
					APEnvironment.ObjectMgr.AddObject(pr.Handle, Guid.Empty, Common.GUID_PROJECTINFOOBJECT, projectInfoObj, "Project Information", -1);
				}

				// Ask the user for the rest of the "ProjectInfoObject" attributes via a dialog
				var pid = new ProjectInfoInputDialog();
				// The dialog gets the source path, not the temporary library path.
				pid.Initialize(stPath);
				// Cancelling here returns null before anything is saved or installed.
				if (pid.ShowDialog(owner) != DialogResult.OK)
				{ return null;}

				// Get the project information object to modify
				IMetaObject projectInfoObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(pr.Handle, Common.GUID_PROJECTINFOOBJECT);
				// The object is fetched for modification, either the one just added or the one
				// already present.
				Debug.Assert(projectInfoObjectToModify != null);

				// Save the name given by the user.
				projectInfoObj = projectInfoObjectToModify.Object as IProjectInfoObject;
				Debug.Assert(projectInfoObj != null);

				// Only these three attributes are taken from the dialog.
				projectInfoObj.PutValue("Title", pid.Title);
				projectInfoObj.PutValue("Version", pid.Version);
				projectInfoObj.PutValue("Company", pid.Company);

				// Save it in the Project
				APEnvironment.ObjectMgr.SetObject(projectInfoObjectToModify, true, null);
				// The modify handle is released after SetObject.
				projectInfoObjectToModify = null;

				// save the temporary project and close
				pr.Save();

				// Close the converted project
				pr.Close();
				// Cleared after a successful close so the finally block does not close it a second
				// time.
				pr = null;

				// Finally install the converted project in the specified managed library repository.
				return APEnvironment.ManagedLibraryMgr.InstallLibrary(repos, stTempCopiedLib, true);
			}
			finally
			{
				// Reached on cancel or exception; the temporary library is removed whether or not
				// installation succeeded.
				if (pr != null)
				{ pr.Close(); }

				// Remove the temporary converted library.
				if (LongPathFile.Exists(stTempCopiedLib))
				{
					// The copy is deleted after InstallLibrary, so installation must not rely on
					// the temporary file staying in place.
					LongPathFile.Delete(stTempCopiedLib, false, false);
				}

				if (stTempDir != null)
				{ LongPathDirectory.SafeDeleteDir(stTempDir, true); }
			}
		}

		/// <summary>
		/// Exports the compiled or the source file of the library to a file chosen by the user.
		/// </summary>
		/// <param name="owner">The parent window for the dialog.</param>
		/// <param name="managedLibrary">The library to export.</param>
		/// <returns>True if the library was exported.</returns>
		public bool ExportLibrary(IWin32Window owner, IManagedLibrary managedLibrary)
		{
			// Either path may be null when the library has no file of that kind; the filter then
			// offers only the other kind.
			string stCompiledLibFilePath = APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary, true /* Compiled library*/);
			string stSourceLibFilePath = APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary, false /* Source library */);
			using (var dlg = new SaveFileDialog())
			{
				// Set up dialog box.
				string stFilter = string.Empty;

				if (stCompiledLibFilePath != null)
				{
					var sDefExt = Path.GetExtension(stCompiledLibFilePath);
					// Example: ".compiled-library" becomes "compiled-library"; without an
					// extension a fixed default is used.
					if (sDefExt.Length > 0)
					{
						sDefExt = sDefExt.Substring(1);
					}
					else
					{
						sDefExt = "compiled-library";
					}

					dlg.DefaultExt = sDefExt;
					dlg.FileName = managedLibrary.Title + @"." + dlg.DefaultExt;

					// Joining onto an empty string yields a leading '|', which the Trim below
					// removes.
					stFilter = string.Join(@"|", stFilter, Strings.FileExportFilter_Compiled);
				}

				if (stSourceLibFilePath != null)
				{
					// The source extension only becomes the default when no compiled file exists.
					if (stCompiledLibFilePath == null)
					{
						dlg.DefaultExt = "library";
						dlg.FileName = managedLibrary.Title + @"." + dlg.DefaultExt;
					}

					stFilter = string.Join(@"|", stFilter, Strings.FileExportFilter_Source);
				}

				// Example: "|A|B" becomes "A|B".
				dlg.Filter = stFilter.Trim('|');
				dlg.Title = Strings.ExportLibrary;

				// Remember last export folder. If none is stored use the personal folder.
				dlg.InitialDirectory = OptionsHelper.ExportLibrariesDirectory ??
											 Environment.GetFolderPath(Environment.SpecialFolder.Personal);

				// Show dialog box.
				if (dlg.ShowDialog(owner) == DialogResult.OK)
				{
					// The directory is remembered even if the copy fails afterwards.
					var fileName = dlg.FileName;

					// Remember last export folder.
					OptionsHelper.ExportLibrariesDirectory = Path.GetDirectoryName(fileName);

					var exportExtension = Path.GetExtension(fileName);
					try
					{
						if (stCompiledLibFilePath != null)
						{
							// The extension the user typed decides which file is copied; both
							// compiled extensions export the same compiled file.
							if (exportExtension.Equals(@".compiled-library", StringComparison.InvariantCultureIgnoreCase)
								|| exportExtension.Equals(@".compiled-library-v3", StringComparison.InvariantCultureIgnoreCase))
							{
								// An existing target file is overwritten.
								LongPathFile.Copy(stCompiledLibFilePath, fileName, true);
								return true;
							}
						}

						if (stSourceLibFilePath != null)
						{
							if (exportExtension.Equals(".library", StringComparison.InvariantCultureIgnoreCase))
							{
								LongPathFile.Copy(stSourceLibFilePath, fileName, true);
								return true;
							}
						}

						// Reached when the chosen extension matches no available file kind, so
						// nothing is copied.
						APEnvironment.MessageService.Error(Strings.InvalidExtensionForExportLibrary, "InvalidExtensionForExportLibrary", fileName);
						return false;
					}
					catch (Exception ex)
					{
						// Copy errors are reported to the user and turn into false instead of
						// propagating.
						APEnvironment.MessageService.Error(ex.Message, "ExportLibrary", ex);
						return false;
					}
				}
			}

			return false;
		}


		/// <summary>
		/// <para>Opens the dialog for adding libraries without placeholders and returns the first library selected by the user.</para>
		/// </summary>
		/// <param name="owner">The parent window for the dialog.</param>
		/// <param name="stCaption">The dialog's caption.</param>
		/// <param name="stDescription">The dialog's description (not used).</param>
		/// <returns>The first library selected by the user; null if the dialog was cancelled.</returns>
		public string SelectLibrary(IWin32Window owner, string stCaption, string stDescription)
		{
			// The dialog is not disposed here.
			var dlg = new AddManagedLibrary.AddLibraryWithoutPlaceholderDialog();
			dlg.Initialize(stCaption, false, -1, Guid.Empty);
			if (dlg.ShowDialog(owner) == DialogResult.OK)
			{
				// Only the first selection is returned even if several libraries were chosen.
				return dlg.SelectedLibraries[0];
			}

			return null;
		}

		/// <summary>
		/// <para>Opens the AddManagedLibraryDialog for a standard editor. This dialog allows the user to select libraries to add to the 
		/// specified standard editor.</para>
		/// </summary>
		/// <param name="owner">The parent window for the dialog.</param>
		/// <param name="nProjectHandle">
		/// The project handle of the standard project to add libraries to.
		/// </param>
		/// <param name="objectGuid">
		/// The target object guid of the standard editor to add libraries to.
		/// </param>
		/// <returns>
		/// A list of library names selected by the user.
		/// </returns>
		public IEnumerable<string> DisplayAddLibraryDialog(IWin32Window owner, int nProjectHandle, Guid objectGuid)
		{
			var selectedLibraries = AddManagedLibraryDialog2.CreateAndShowDialog(owner, nProjectHandle, objectGuid);
			return selectedLibraries;
		}

		/// <summary>
		/// <para>Opens the AddLibraryWithoutPlaceholderDialog for a standard editor. 
		/// This dialog allows the user to select libraries to add to the specified standard editor and can 
		/// show or hide the placeholder tab.</para>
		/// </summary>
		/// <param name="owner">The parent window for the dialog.</param>
		/// <param name="stCaption">The dialog's caption to be displayed in the caption bar.</param>
		/// <param name="stDescription">The dialog's description (not used).</param>
		/// <param name="bShowPlaceholderTab">Set this to true to display the page for selecting placeholders.</param>
		/// <param name="nProjectHandle"> The target project handle of the standard editor to add libraries to.</param>
		/// <param name="objectGuid">The object guid of the standard editor to add libraries to.</param>
		/// <returns>A list of library names selected by the user.</returns>
		public IEnumerable<string> DisplayAddLibraryDialog(IWin32Window owner, string stCaption, string stDescription,
			bool bShowPlaceholderTab, int nProjectHandle, Guid objectGuid)
		{
			var selectedLibraries = AddLibraryWithoutPlaceholderDialog.CreateAndShowDialog(owner, stCaption, bShowPlaceholderTab, nProjectHandle, objectGuid);
			return selectedLibraries;
		}


		/// <summary>
		/// <para>Displays the details dialog for a single library entry. The <b>managedLibrary</b> indicates the library
		/// of which the user will want to see more details.</para>
		/// </summary>
		/// <param name="owner">The parent window for the dialog.</param>
		/// <param name="managedLibrary">The library to be shown details for.</param>
		/// <param name="repository">
		/// The managed library repository where the library denoted by <b>managedLibrary</b> is
		/// installed.</param>
		/// <param name="objectGuidToSelect">The object to be selected in the dialog.</param>
		public void DisplayDetailsDialog(IWin32Window owner, IManagedLibrary managedLibrary, IManagedLibraryRepository repository,
			Guid objectGuidToSelect)
		{
			ModalDialogManager.Instance.CreateManagedManagedLibraryDetailsDialog(
				(dialog) =>
				{
					dialog.Initialize(managedLibrary, repository, objectGuidToSelect);
					dialog.ShowDialog(owner);
				});
		}


		/// <summary>Displays the dependencies of the library; returns false if the library has no dependencies.</summary>
		public bool DisplayDependenciesDialog(IWin32Window owner, IManagedLibrary managedLibrary)
		{
			// Both null and empty count as no dependencies, and the dialog is not shown.
			if (managedLibrary.Dependencies == null || managedLibrary.Dependencies.Length == 0)
			{
				return false;
			}

			var dialog = new ManagedLibraryDependenciesDialog();
			dialog.Initialize(managedLibrary);
			dialog.ShowDialog(owner);

			return true;
		}


		/// <summary>
		/// Displays the placeholder dialog for the given consumer. The dialog's position and size are restored
		/// before and stored after showing it.
		/// </summary>
		/// <param name="owner">The parent window for the dialog.</param>
		/// <param name="consumer">The one calling the dialog.</param>
		public void DisplayPlaceholdersDialog(IWin32Window owner, IPlaceholderDialogConsumer consumer)
		{
			var dialog = new PlaceholderDialog2();
			dialog.Initialize(consumer);

			// This fixed id is the key under which position and size are stored; changing it loses
			// the saved state.
			var guid = new Guid("{88888888-e2cc-405e-a863-1824b837ebf5}");
			DialogHelper.RestoreStateWithPosition(dialog, guid);

			dialog.ShowDialog(owner);

			// The state is stored after the dialog closes, whatever its result.
			DialogHelper.StoreState(dialog, guid);
		}
		#endregion


	}

}

using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.ProjectInfoObject;


using PELTELOR.ElreVia.BuildCommands;

namespace _3S.ElreVia.BuildCommands
{
	#region CheckLibraryCompatibility
	/// <summary>
	/// Check the compatibility of the library project with another version of the same library
	/// found in the library manager.
	/// </summary>
	[TypeGuid("{5B1DB5F4-DC0D-4484-AEEA-8C41E9B26A6C}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_check_library_compatibility.htm")]
	[AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Check_Library_Compatibility.htm")]
	public class CheckLibraryCompatibility : IStandardCommand
	{
		#region Construction
		public CheckLibraryCompatibility()
		{
		}
		#endregion

		#region Private Constants

		/// <summary>
		/// The batch name is fixed as the "project checklibrarycompatibility" pair, and this
		/// command takes no arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[2] { "project", "checklibrarycompatibility" };
		private static readonly Guid guidProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
		private static readonly string PROPERTY_TITLE = "Title";
		private static readonly string PROPERTY_VERSION = "Version";
		private static readonly string PROPERTY_COMPANY = "Company";
		#endregion

		#region class variables
		/// <summary>
		/// Collects the project ids of temporarily loaded libraries so that the finally block can
		/// unload all of them, even after a failure.
		/// </summary>
		private LHashSet<string> _loadedContextIds = new LHashSet<string>();
		private static IMessageCategory s_messageCategory;
		#endregion

		#region IUIElement  Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
		#endregion

		#region IBatchable  Members

		/// <summary>
		/// The command has no options, so the batch call is always built with an empty argument
		/// list.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckLibraryCompatibility_Description");
			}
		}
		#endregion

		#region ICommand Members
		public bool IsVisible(bool bContextMenu)
		{
			// Shown only outside context menus, and only when the primary project file has the
			// ".library" extension, compared case-insensitively.
			return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null
				&& String.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase);
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckLibraryCompatibility_Name");
			}
		}

		public bool Enabled
		{
			get
			{
				// Disabled when no other version of the same title and company is installed, so
				// ExecuteBatch can assume that a library exists.
				return APEnvironment.Engine.Projects.PrimaryProject != null && GetLastLibrary() != null;
			}
		}

		/// <summary>
		/// Compare the current library with the closest other version and check the compatibility between the both.
		/// </summary>
		/// <param name="arguments">No argument.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			// Any argument at all is rejected, because the check has nothing to configure.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
			}

			IManagedLibrary lastLibrary = GetLastLibrary();
			Debug.Assert(lastLibrary != null);

			string title;
			string company;
			System.Version version;
			GetProjectInfo(out title, out company, out version);
			// The project version is expected to differ from the found one, since GetLastLibrary
			// skips versions equal to the project's.
			Debug.Assert(version != null && version != lastLibrary.Version && !string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(company));

			// The lower version always goes into the first context and the higher into the second.
			// For example, project 1.2 against installed 1.3 gives the project first, while
			// project 1.2 against installed 1.1 gives the installed library first.
			bool currentProjectIsSecond = true;
			if (version < lastLibrary.Version)
			{
				currentProjectIsSecond = false;
			}

			// first, save all editors, because the language model context needs to have the current item set
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			try
			{
				//get all pre-compile context, i.e. the ones which store the language model AND the string suggestions for each library
				IPreCompileContext context1, context2;
				string stLibraryTitle1, stLibraryTitle2;
				if (!currentProjectIsSecond)
				{
					// compare current library with the other one
					context1 = APEnvironment.LanguageModelMgr.GetPrecompileContext(System.Guid.Empty);
					stLibraryTitle1 = I18N("CurrentProjectVersion", version);
					context2 = TempLoadLibraryContext(lastLibrary);
					stLibraryTitle2 = I18N("LibraryVersion", title, lastLibrary.Version);
				}
				else
				{
					// compare other library with the current one
					context1 = TempLoadLibraryContext(lastLibrary);
					stLibraryTitle1 = I18N("LibraryVersion", title, lastLibrary.Version);
					context2 = APEnvironment.LanguageModelMgr.GetPrecompileContext(System.Guid.Empty);
					stLibraryTitle2 = I18N("CurrentProjectVersion", version);
				}

				// If either context failed to load, nothing is reported, and the temporary
				// libraries are still unloaded in finally.
				if (context2 != null && context1 != null)
				{
					// clears all messages in the 'checklibrarycompatibility' category
					APEnvironment.MessageStorage.ClearMessages(MessageCategory);

					// print message in build window that the check starts
					string stMessage = I18N("CompatibilityCheckStart", stLibraryTitle1, stLibraryTitle2);
					APEnvironment.MessageStorage.AddMessage(MessageCategory, new CheckLibraryCompatibilityMessage(stMessage));

					// perform the check
					IMessage[] messages = APEnvironment.LanguageModelMgr.CheckLibraryCompatibility(context2, context1, false);

					int messageCount = 0;
					if (messages != null)
					{
						//insert the messages, which occur during the check, into the message storage
						foreach (IMessage ccm in messages)
						{
							// Only errors and fatal errors are shown and counted, so warnings from
							// the check are dropped.
							if (ccm.Severity == Severity.Error || ccm.Severity == Severity.FatalError)
							{
								messageCount++;
								APEnvironment.MessageStorage.AddMessage(MessageCategory, ccm);
							}
						}
					}
					// print message in build window that the check is complete
					stMessage = I18N("CompatibilityCheckComplete", messageCount);
					APEnvironment.MessageStorage.AddMessage(MessageCategory, new CheckLibraryCompatibilityMessage(stMessage));
				}
			}
			finally
			{
				// unload all temporary loaded libraries
				UnloadTempLibraryContexts();
			}
		}
		#endregion

		#region ICommandCategory  Members

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		public System.Guid Category
		{
			get
			{
				return BuildCommandCategory.Guid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		#region loading a library in a temporary context
		/// <summary>
		/// Loads a libray in an extra (neither visible nor exendable) context, which can later be unloaded.
		/// </summary>
		/// <returns>The compile context of this library in case of success.
		/// <c>null</c> if the project isn't a library or if it could not be loaded</returns>
		private IPreCompileContext TempLoadLibraryContext(IManagedLibrary lib)
		{
			//create the pre-compile context
			IFileReference fileReference;
			// The id is recorded right after loading, before any later step can throw, so that
			// UnloadTempLibraryContexts also catches partly prepared libraries.
			string projectId = APEnvironment.LibraryLoader.LoadTemporaryLibrary(lib, APEnvironment.ManagedLibraryMgr.GetFilePath(lib), out fileReference);
			_loadedContextIds.Add(projectId);
			IProject project = FindProjectById(projectId);
			if (project != null)
			{
				// fix the object managers view on the project, otherwise the language model would try to read the objects from the working copy
				// but the library cannot work with the working copy of another project
				APEnvironment.ObjectMgr.FinishLoadProject(project.Handle);
			}

			// Must run before the context lookup, because a library still in the queue would not
			// yet be in LibraryContexts.
			if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
			{
				//run all library precompiles that are still pending, because otherwise we wouldn't initialize all
				//language model objects that need to know each other and because we need the complete system anyway.
				APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
			}
			// The lookup matches the returned project id against LibraryPath, ignoring case.
			return GetPreCompileContext(projectId);
		}
		/// <summary>
		/// Unload all libraries loaded by <see cref="TempLoadLibraryContext"/>
		/// </summary>
		private void UnloadTempLibraryContexts()
		{
			foreach (string id in _loadedContextIds)
			{
				// Unload failures are swallowed so that one library that fails to unload does not
				// stop the others or hide an exception from the check itself.
				try
				{
					APEnvironment.LibraryLoader.UnloadTemporaryLibrary(id);
				}
				catch
				{
				}
			}

			// Cleared because the command instance is reused between runs, and stale ids would
			// otherwise be unloaded again next time.
			_loadedContextIds.Clear();
		}
		#endregion

		#region help functions
		/// <summary>
		/// return the project infos of the primary project
		/// </summary>
		/// <returns></returns>
		private IProjectInfoObject GetProjectInfo()
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj != null && APEnvironment.ObjectMgr.ExistsObject(proj.Handle, guidProjectInfoObject))
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, guidProjectInfoObject);
				Debug.Assert(mo != null);

				IProjectInfoObject projInfo = (IProjectInfoObject)mo.Object;
				Debug.Assert(projInfo != null);
				return projInfo;
			}
			return null;
		}

		/// <summary>
		/// Return all libraries found in library manager with the given titel and company.
		/// </summary>
		private IList<IManagedLibrary> GetAllLibraries(string stTitle, string stCompany)
		{
			Debug.Assert(stTitle != null);
			// A missing or blank company is treated as "(General)", so such libraries are matched
			// under that name.
			if (stCompany == null || stCompany.Trim().Length == 0)
			{
				stCompany = "(General)";
			}
			stCompany = stCompany.Trim();
			stTitle = stTitle.Trim();

			IManagedLibrary[] libs = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true);
			LList<IManagedLibrary> foundLibs = new LList<IManagedLibrary>();

			//search all ...
			foreach (IManagedLibrary library in libs)
			{
				// Title and company are compared ignoring case, and the library version is not
				// looked at here.
				if (String.Equals(stTitle, library.Title, StringComparison.OrdinalIgnoreCase) //same title
					&& String.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase)) //same company
				{
					foundLibs.Add(library);
				}
			}

			return foundLibs;
		}

		/// <summary>
		/// Search all libraries in library manager with the title and company of the primary project and return the
		/// next higher version, or, if there is none, the highest version below the project's version.
		/// </summary>
		/// <returns>The found library or <c>null</c> if no library with the given name can be found.
		/// </returns>
		private IManagedLibrary GetLastLibrary()
		{
			// maxLib is the highest version below the project and minLib is the lowest version
			// above it. For example, project 2.0 with 1.0, 1.5 and 3.0 installed gives maxLib 1.5
			// and minLib 3.0.
			IManagedLibrary maxLib = null;
			IManagedLibrary minLib = null;
			//get the name and version of actual project
			string title;
			string company;
			System.Version version;
			GetProjectInfo(out title, out company, out version);
			if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(company) || version == null)
			{
				return null;
			}

			foreach (IManagedLibrary library in GetAllLibraries(title, company))
			{
				if (library.Version < version)
				{
					//lower version than the project
					if (maxLib == null || library.Version > maxLib.Version)
						maxLib = library;
				}

				// find next higher library version
				if (library.Version > version)
				{
					if (minLib == null || library.Version < minLib.Version)
						minLib = library;
				}
			}

			// The next higher version wins whenever one exists, and the highest lower version is
			// used only as a fallback. Equal versions are never chosen.
			if (minLib != null)
				return minLib;
			// if no library with a higher version were found, return the highest version, it is smaller than the project
			return maxLib;
		}

		/// <summary>
		/// Searches the parameter of the primary project and returns it
		/// </summary>
		/// <param name="stTitle">out - title of the parameter</param>
		/// <param name="stCompany">out - company of the parameters</param>
		/// <param name="version">out - version of the parameter</param>
		private void GetProjectInfo(out string stTitle, out string stCompany, out System.Version version)
		{
			// Defaults are set first, so a missing info object or a missing version leaves empty
			// strings and a null version, which callers treat as "no match".
			stTitle = string.Empty;
			stCompany = string.Empty;
			version = null;

			IProjectInfoObject info = GetProjectInfo();
			if (info == null)
			{
				return;
			}

			stTitle = info.ContainsValue(PROPERTY_TITLE) ? info.GetValue(PROPERTY_TITLE).ToString() : string.Empty;
			stCompany = info.ContainsValue(PROPERTY_COMPANY) ? info.GetValue(PROPERTY_COMPANY).ToString() : string.Empty;
			string version_str = info.ContainsValue(PROPERTY_VERSION) ? info.GetValue(PROPERTY_VERSION).ToString() : string.Empty;

			if (string.IsNullOrEmpty(version_str))
			{
				return;
			}

			IVersion versionImpl = APEnvironment.CreateVersionImpl();
			Debug.Assert(versionImpl != null);
			// Parsing goes through the environment's version implementation rather than
			// System.Version.Parse, so its accepted formats apply.
			versionImpl.FromString(version_str);
			version = versionImpl.ToVersion();
		}

		/// <summary>
		/// Searches and returns a project with the given id. <c>null</c> if no known project has this id.
		/// </summary>
		private static IProject FindProjectById(string id)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (String.Equals(project.Id, id, StringComparison.OrdinalIgnoreCase))
				{
					return project;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the library pre-compile context for the given library or null if no library with this id is known.
		/// </summary>
		/// <param name="libraryId"></param>
		/// <returns></returns>
		private static IPreCompileContext GetPreCompileContext(string libraryId)
		{
			foreach (IPreCompileContext lc in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if (String.Equals(lc.LibraryPath, libraryId, StringComparison.OrdinalIgnoreCase))
				{
					return lc;
				}
			}

			return null;
		}

		private static IMessageCategory MessageCategory
		{
			get
			{
				// Created lazily and shared by all instances, so every run clears and fills the
				// same category.
				if (s_messageCategory == null) s_messageCategory = new LibraryCompatibilityMessageCategory();
				return s_messageCategory;
			}
		}

		/// <summary>
		/// Formats the localized resource string with the given arguments.
		/// </summary>
		/// <param name="st">The resource key.</param>
		/// <returns>The formatted string, or "???" if it cannot be formatted.</returns>
		public static string I18N(string st, params object[] args)
		{
			try
			{
				// A missing key or a format mismatch yields "???" instead of throwing into the
				// command.
				return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
			}
			catch (Exception)
			{
				return "???";
			}
		}
		#endregion
	}
	#endregion
}

/*
 * Package item for a library file. It installs the file into the system library repository and
 * uninstalls it by display name. The display name is "title, version" or "title, version
 * (company)". It is read once by opening the library file as a project and reading its project
 * info object, then cached. CreateTarget replaces that cache with the name the library manager
 * reports. Checksums hash the extracted file and the file the manager holds under the display
 * name. For IPackageInstallationContext7 contexts, install and uninstall first join a compound
 * operation on the repository and register the library cache for rebuild.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class LibraryItem : AbstractFileBasedItem, ILibraryItem
	{
		internal LibraryItem(System.Xml.XmlElement element, Package package) : base(element, package)
		{
		}

		protected override void CheckAllowedElements(System.Xml.XmlElement element)
		{
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
		}

	#region IItem Members

		public override ItemKind Kind
		{
			get
			{
				return ItemKind.Library;
			}
		}

		public override string NativeKindText
		{
			get
			{
				return "Library";
			}
		}

		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get
			{
				return GetLocalizedKindTexts("LibraryItem");
			}
		}

		public override string GetKindText()
		{
			return global::PELTELOR.ElreVia.PackageManagement.Properties.Resources.LibraryItem;
		}

	#endregion

	#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Gets the online help URL.
		/// </summary>
		/// <returns></returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Library.htm";
		}
	#endregion

	#region IPackageEntity Members


		public override string GetDataId(IPackageInstallationContext context)
		{
			// The first call may open the library file as a project to build the display name.
			return DisplayName;
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			IManagedLibraryRepository repos = Common.SystemLibraryRepository;
			IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.GetLibrary(repos, this.DisplayName);
			// Null means no library with this display name is installed in the system repository.
			if (lib == null)
				return null;
			return Common.CalculateFileChecksum(APEnvironment.ManagedLibraryMgr.GetFilePath(lib));
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			IManagedLibraryRepository repos = Common.SystemLibraryRepository;
			// The compound operation is started before InstallLibrary, so the install takes place
			// inside it.
			StartCompoundOperation(context, repos);

			IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.InstallLibrary(repos, this.Path.ExtractedLocalPath, true);
			// The name reported by the manager is stored, so later GetTargetChecksum and
			// DeleteTarget calls look up the library under its installed name.
			if (lib != null)
				this._stDisplayName = lib.DisplayName;
			bNeedRestart = RequiresRestart(context);
		}

		private void StartCompoundOperation(IPackageInstallationContext context, IManagedLibraryRepository repos)
		{
			if (context is IPackageInstallationContext7)
			{
				// An operation is begun only if the repository is not already in one. A second
				// library item in the same install therefore reuses the running operation.
				if (!APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(repos))
				{
					APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(repos);
				}
				((IPackageInstallationContext7)context).AddCacheForRebuild(KindOfCaches.Library);
			}
		}

		/// <summary>
		/// Executes the installation, replacing files in local file system if existing.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
            CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Uninstalls this library
		/// </summary>
		/// <param name="context">The package installation context</param>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// When Common.KeepRepositories is set, the library stays installed and no restart is
			// reported.
			if (Common.KeepRepositories)
			{
				bNeedRestart = false;
				return;
			}

			IManagedLibraryRepository repos = Common.SystemLibraryRepository;
			IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.GetLibrary(repos, this.DisplayName);
			// A compound operation is started only when there is a library to uninstall; a missing
			// library leaves everything untouched.
			if (lib != null)
			{
				StartCompoundOperation(context, repos);
				APEnvironment.ManagedLibraryMgr.UninstallLibrary(repos, lib);
			}
            bNeedRestart = RequiresRestart(context);
		}

		/// <summary>
		/// Opens the library file as a project to read its title, version, company and
		/// interface-library flag. The finally block closes the project even when a read or an
		/// assertion throws.
		/// </summary>
		private void GetInterfaceLibraryInfo(string path, out string title, out Version version, out string company, out bool isInterfaceLibrary)
		{
			System.Diagnostics.Debug.Assert(path != null);

			IProject project = null;
			try
			{
				project = APEnvironment.Engine.Projects.OpenProject(path, new Guid[0]);
				System.Diagnostics.Debug.Assert(project != null);
				IProjectInfoObject info = null;

				IMetaObject item = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
				System.Diagnostics.Debug.Assert(item != null);
				info = (IProjectInfoObject)item.Object;

				System.Diagnostics.Debug.Assert(info != null);

				title = info.GetValue("Title") as string;
				// version is null unless the stored value implements IVersion.
				version = (info.GetValue("Version") is PELTELOR.ElreVia.ProjectInfoObject.IVersion) ?
                    ((PELTELOR.ElreVia.ProjectInfoObject.IVersion)info.GetValue("Version")).ToVersion() :
					null;
				company = info.GetValue("Company") as string;
				// The result is false unless the stored value is a bool that is true; a missing or
				// non-bool value counts as false.
				isInterfaceLibrary = (info != null) &&
					(info.GetValue("IsInterfaceLibrary") is bool) &&
					((bool)info.GetValue("IsInterfaceLibrary"));
			}
			finally
			{
				if (project != null)
				{
					project.Close();
				}
			}
		}

		internal string DisplayName
		{
			get
			{
				if (this._stDisplayName == null)
				{
					Version version;
					string company;
					bool isInterfaceLibrary;
					string title;

					GetInterfaceLibraryInfo(this.Path.ExtractedLocalPath, out title, out version, out company, out isInterfaceLibrary);
					if (company == null || company.Trim().Length==0)
					{
						_stDisplayName = string.Format("{0}, {1}", title, version);
					}
					else
					{
						_stDisplayName = string.Format("{0}, {1} ({2})", title, version, company);
					}
				}
				System.Diagnostics.Debug.Assert(this._stDisplayName != null);
				return this._stDisplayName;
			}
		}

		/// <summary>
		/// Library installs never require elevation, a restart or option protection.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return false;
		}

		public override bool RequiresRestart(IPackageInstallationContext context)
		{
			return false;
		}
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}

		#endregion

	#region member variables
		/// <summary>
		/// Null until DisplayName is first computed or CreateTarget stores the installed name.
		/// </summary>
		private string _stDisplayName;
	#endregion
	}	
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.IoMapping;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.ObjectManager;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using Path = System.IO.Path;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Utilities that might be of interest to other plug-ins which use/work with the LibraryManager
	/// </summary>
	public static class ProjectStructureHelper
	{
		/// <summary>
		/// Checks whether the given path is to a compiled library (not an extracted one)
		/// </summary>
		/// <param name="stPath">The path to check</param>
		/// <returns>true if the path is to a compiled library, false otherwise</returns>
		public static bool IsCompiledLibrary(string stPath)
		{
			string stPathExt = Path.GetExtension(stPath);
			// The extension is compared with its leading dot and without case, so "Lib.COMPILED"
			// and "lib.compiled" give the same result when "compiled" is listed.
			return ManagedLibraryManager.COMPILED_LIB_EXTENSIONS.Any(ext => string.Equals("." + ext, stPathExt, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Adds a new library item to the library manager
		/// </summary>
		/// <param name="lmi">The item to add</param>
		/// <param name="lmo">The library manager to add the new library to</param>
		/// <param name="eLLParameters">Optional extra parameters</param>
		public static void AddLibManItemToLibManObject(ILibManItem lmi, ILibManObject lmo, ELoadLibraryParameters eLLParameters)
		{
			var lmo2 = lmo as LibManObject;
			if (lmo2 == null)
				lmo.Add(lmi);												// Let the library manager handle the insertion into its target list
			else
				lmo2.Add(lmi, ((eLLParameters & ELoadLibraryParameters.MatchPlaceholders) != 0)); // The collection has more possibilities of insertion
		}

		/// <summary>
		/// Find and return the library manager directly underneath the given application (if any)
		/// </summary>
		/// <param name="nProjectHandle">Which project to consider</param>
		/// <param name="applicationObjectGuid">Which application to investigate</param>
		/// <returns>If the parameters are valid, a GUID to the library manager (Guid.Empty, else)</returns>
		internal static Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
		{
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid);
			Debug.Assert(mosApp != null);
			Guid[] guids = mosApp.SubObjectGuids;
			Debug.Assert(guids != null);
			// Only direct children are searched, and the first library manager found is returned.
			foreach (Guid guid in guids)
			{
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				Debug.Assert(mosSub != null);
				if (typeof(ILibManObject).IsAssignableFrom(mosSub.ObjectType))
					return guid;													// There can only be a single library manager

				// If we wanted to handle cascaded Library Managers as well, we would indeed have to go recursive here. 
				// But since I only know of a single application in a project right now, I see no need. Load() does not support
				// cascaded Library Managers, either. Note that these sub-ordinated Library Managers work already, but we simply
				// ignore them here.
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Find and return the library manager directly underneath the project object (if any)
		/// </summary>
		/// <param name="nProjectHandle">Which project to consider</param>
		/// <returns>If the parameters are valid, a GUID to the library manager (Guid.Empty, else)</returns>
		internal static Guid GetTopLevelLibMan(int nProjectHandle)
		{
			Guid[] all = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			Debug.Assert(all != null);
			foreach (Guid guid in all)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				Debug.Assert(mos != null);
				// Only objects without a parent count as top level; a library manager under an
				// application is skipped.
				if(mos.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
					return guid;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Finds the guid of the application containing the object with the given guid.
		/// An object not within an application has <see cref="Guid.Empty"/> as result.
		/// </summary>
		public static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
		{
			Guid g = Guid.Empty;
			Guid gObj = objectGuid;
			// Walks up the parent chain until an application is found or the root is passed, in
			// which case Guid.Empty is returned.
			while (gObj != Guid.Empty)
			{
				IMetaObjectStub mosObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gObj);
				Debug.Assert(mosObj != null);
				if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosObj.ObjectType))
				{
					g = gObj;
					break;
				}
				gObj = mosObj.ParentObjectGuid;
			}
			return g;
		}

		/// <summary>
		/// Find a library in a library manager
		/// </summary>
		/// <param name="nProjectHandle">The project in which to search for the library</param>
		/// <param name="libManObjectGuid">The library manager whose content should be searched through</param>
		/// <param name="stDisplayName">The display name of the library to look for</param>
		/// <param name="bRecursive">If <see langword="true"/>, do a recursive deep search through the library</param>
		/// <returns>If the parameters are valid and there is such a library, a reference the library; <see langword="null"/>, otherwise</returns>
		internal static ILibManItem FindLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bRecursive = false)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);
			Debug.Assert(mo != null);
			var lmo = mo.Object as ILibManObject;
			Debug.Assert(lmo != null);
			ILibManItem[] items = lmo.GetAllLibraries(bRecursive);
			Debug.Assert(items != null);
			foreach (ILibManItem item in items)
			{
				// Names are compared without regard to case; the first match wins.
				if (string.Compare(item.Name, stDisplayName, StringComparison.OrdinalIgnoreCase) == 0)
					return item;
			}
			return null;
		}

		private static readonly char[] SLASHES = new[] { '/', '\\' };

		/// <summary>
		/// Check whether the path is part of the repository at all.
		/// </summary>
		/// <param name="path">The path to check</param>
		/// <param name="repos">The repository to look for it in</param>
		/// <returns>true if the path is under the repository's root, false otherwise.</returns>
		public static bool IsInRepository(string path, IManagedLibraryRepository repos)
		{
			string[] reposParts = repos.RootFolder.Split(SLASHES, StringSplitOptions.RemoveEmptyEntries);
			
			string[] pathParts = path.Split(SLASHES, StringSplitOptions.RemoveEmptyEntries);
			
			// The path must have at least one part beyond the root, so the root folder itself does
			// not count as inside its own repository.
			if (reposParts.Length >= pathParts.Length)
				return false;

			for (int i = 0; i < reposParts.Length; i++)
			{
				// Matching goes by whole path parts, so "C:\repo2\x" does not match the root
				// "C:\repo", and a mix of forward and back slashes is accepted.
				if (!string.Equals(reposParts[i], pathParts[i], StringComparison.OrdinalIgnoreCase))
					return false;
			}

			return true;
		}

		internal static bool IsDeviceInstalled(IMetaObjectStub mosDevice)
		{
			// A device with no identification counts as installed; only a missing or stub target
			// setting makes it not installed.
			if (mosDevice == null)
				return false;
			IDeviceIdentification di = Common.GetDeviceIdentification(mosDevice);
			if (di != null)
			{
				ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(di);
				if (ts == null || ts is IStubTargetSettings)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Get a list of libraries in a library manager of a project
		/// </summary>
		/// <param name="nProjectHandle">The project in which to search</param>
		/// <param name="applicationObjectGuid">The application to look for the library manager in; or Guid.Empty for the top-level one</param>
		/// <param name="stTitle">The title of the managed library</param>
		/// <param name="stCompany">The company of the managed library</param>
		/// <param name="bRecursive">If <see langword="true"/>, do a recursive deep search through the library; only global repositories are considered</param>
		/// <param name="bDoResolution">If <see langword="true"/>, do resolve library placeholders so we work on effective resolutions (awkward evaluation)</param>
		/// <returns>If the project, the application, the library manager, and the filter are valid, all matching libraries; an empty array, otherwise</returns>
		public static string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid,
			string stTitle, string stCompany,
			bool bRecursive, bool bDoResolution)
		{
			LList<string> result = new LList<string>();
			// One resolution context is shared across all items so repeated resolutions can reuse
			// its state.
			ILibraryResolutionContext ctx = new LibraryResolutionContext();
			Guid guidLibMan;

			if (applicationObjectGuid == Guid.Empty)
				guidLibMan = GetTopLevelLibMan(nProjectHandle);
			else
				guidLibMan = GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			
			if (guidLibMan != Guid.Empty)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);
				var lmo = mo.Object as ILibManObject;

				// A missing library manager object or a null library list both give an empty
				// result.
				ILibManItem[] items = lmo?.GetAllLibraries(bRecursive);
				if (items == null)
					return result.ToArray();

				CollectItems(stTitle, stCompany, bDoResolution, items, ctx, result);
			}
			return result.ToArray();
		}

		static void CollectItems(string stTitle, string stCompany, bool bDoResolution, ILibManItem[] items, ILibraryResolutionContext ctx, LList<string> result)
		{
			foreach (ILibManItem item in items)
			{
				string stDisplayNameCandidate = GetDisplayNameCandidate(bDoResolution, ctx, item);

				if (stDisplayNameCandidate != null)
				{
					InternalDisplayNameParser.ParseDisplayName(stDisplayNameCandidate, out var stNameParsed, out _, out var stVendorParsed);	// Version comparison cannot be done here

					// A null filter matches everything; non-null filters compare exactly, with
					// case counting.
					if (stTitle != null && stNameParsed != stTitle)
						continue;

					if (stCompany != null && stVendorParsed != stCompany)
						continue;

					result.Add(stDisplayNameCandidate);
				}
			}
		}

		static string GetDisplayNameCandidate(bool bDoResolution, ILibraryResolutionContext ctx, ILibManItem item)
		{
			string stDisplayNameCandidate = null;

			// Without resolution, managed items report their stored name; with it, they report the
			// name of the library they resolve to, when there is one.
			if (item is IManagedLibManItem ml)
			{
				stDisplayNameCandidate = ml.Name;
				IManagedLibrary lib;

				var ml2 = ml as IManagedLibManItem2;
				if (ml2 != null)
					lib = ml2.GetManagedLibrary(ctx);
				else						// backwards compatibility (may make slow accesses to library if an awkward resolution has to be done)
					lib = ml.ManagedLibrary;

				if (bDoResolution && lib != null)
					stDisplayNameCandidate = lib.DisplayName;
			}
			else if (bDoResolution) // Item will be handled by OEM
			{
				var ph = item as IPlaceholderLibManItem;
				if (ph != null)
					stDisplayNameCandidate = ph.EffectiveResolution?.DisplayName;
			}
			return stDisplayNameCandidate;
		}

		/// <summary>
		/// Check whether the given placeholder is resolved to a device (and, thus, requires special treatment)
		/// </summary>
		/// <param name="projectHandle">Which project contains ...</param>
		/// <param name="appObjectGuid">Which application that contains the given device?</param>
		/// <param name="placeholderName">The placeholder to check</param>
		/// <param name="resolverGuid">The library resolver to use for the check</param>
		/// <returns>true if the placholder maps (possibly recursively) to a device, false otherwise</returns>
		/// <remarks>May take some time, but is the only available option</remarks>
		public static bool IsDevicePlaceholder(int projectHandle, Guid appObjectGuid, string placeholderName, Guid resolverGuid) 
		{
			// Any failure while resolving, including an unknown resolver, is reported as "not a
			// device placeholder".
			try
			{
				var r = Common.GetResolver(resolverGuid) as ILibraryPlaceholderResolution4;
				if (r != null)
				{
					IDeviceIdentification di = Common.GetDeviceIdentification(Common.GetParentDeviceObject(projectHandle, appObjectGuid));
					ITargetSettings ts = di != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(di) : null;

					return r.IsDevicePlaceholder(ts, appObjectGuid, placeholderName);
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Tries to create and insert a new Library Manager object to the application object with the given guid.
		/// </summary>
		/// <param name="nProjectHandle">The project the application object belongs to</param>
		/// <param name="applicationObjectGuid">The application where to add the new LibMan</param>
		/// <returns>The GUID of the new library manager</returns>
		public static Guid CreateAndAddNewLibManObjectToApp(int nProjectHandle, Guid applicationObjectGuid)
		{
			ILibManObject lm = new LibManObject();
			return APEnvironment.ObjectMgr.AddObject(nProjectHandle, applicationObjectGuid, Guid.NewGuid(), lm, "Library Manager", -1);
		}

		/// <summary>
		/// Raises the ContentChanged event if any affected library is found 
		/// </summary>
		/// <param name="path">The path of the external library that has been updated</param>
		public static void RaiseContentChangedEventsIfNecessary(string path)
		{
			// Every open project is searched, and every item whose path matches is notified, so
			// one update can raise several events.
			foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				IList<Guid> libMans = MetaObjectSearchingService.GetAllLibManObjects(proj.Handle);
				Debug.Assert(libMans != null);
				foreach (Guid libMan in libMans)
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, libMan);
					Debug.Assert(mo != null);
					RaiseContentChangedForItems(path, mo);
				}
			}
		}

		private static void RaiseContentChangedForItems(string path, IMetaObject mo)
		{
			var libs = mo.Object as ILibManObject;
			if (libs != null)
			{
				ILibManItem[] items = libs.GetAllLibraries(true);
				Debug.Assert(items != null);
				foreach (ILibManItem item in items)
				{
					var libItem = item as AbstractLibManItem;
					// The path is compared without regard to case, which fits Windows file paths.
					if (libItem != null && string.Equals(libItem.GetPath(null), path, StringComparison.OrdinalIgnoreCase))
						libItem.RaiseContentChanged();
				}
			}
		}
	}
}

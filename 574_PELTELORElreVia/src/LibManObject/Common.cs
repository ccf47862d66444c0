using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Helpers the library manager plug-in shares between its classes: project structure, placeholder resolution,
	/// identifiers and paths.
	/// </summary>
	internal static class Common
	{
		/// <summary>The project information object of a (library) project.</summary>
		public static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		/// <summary>The file extension of a library project.</summary>
		public const string LibraryFileExtension = ".library";

		private static long s_lastItemId = DateTime.UtcNow.Ticks;

		private static readonly Dictionary<Guid, object> s_resolvers = new Dictionary<Guid, object>();

		private static bool? s_bUnicodeIdentifiers;

		/// <summary>Watches the licence dongles of the loaded protected libraries.</summary>
		internal static readonly DongleWatcher DongleWatcher = new DongleWatcher();

		/// <summary>Announces installed and uninstalled libraries of the reliable repositories.</summary>
		internal static readonly InterprocessReliableRepositoryEvents InterprocessReliableRepositoryEvents = new InterprocessReliableRepositoryEvents();

		/// <summary>
		/// Managed library references are handed to the compiler as placeholders of the mapping resolver (so that a
		/// library mapping can redirect them) from the compiler version on that resolves placeholders itself.
		/// </summary>
		internal static bool TreatManagedLibManItemsAsPlaceholders
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); }
		}

		/// <summary>The fix of FENVAVEL-39236 applies whatever the compiler version.</summary>
		internal static bool UnconditionalFixOfFENVAVEL39236()
		{
			return true;
		}

		/// <summary>A new item id, unique in this session and not repeated across sessions.</summary>
		internal static long CreateItemId()
		{
			return Interlocked.Increment(ref s_lastItemId);
		}

		/// <summary>The culture folder of library documentation for the user interface language.</summary>
		internal static string CulturePath
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
		}

		/// <summary>A full path with one kind of separator and no trailing separator, for comparing paths.</summary>
		internal static string CanonicalizePath(string stPath)
		{
			if (string.IsNullOrEmpty(stPath))
				return stPath;
			string stResult = Path.GetFullPath(stPath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
			if (stResult.Length > Path.GetPathRoot(stResult).Length)
				stResult = stResult.TrimEnd(Path.DirectorySeparatorChar);
			// File names differ in case only where the file system does.
			if (Path.DirectorySeparatorChar == '\\')
				stResult = stResult.ToLowerInvariant();
			return stResult;
		}

		/// <summary><paramref name="stPath"/> itself when rooted, else taken relative to <paramref name="stFolder"/>.</summary>
		internal static string EnsureAbsolutePath(string stFolder, string stPath)
		{
			if (string.IsNullOrEmpty(stPath))
				return stPath;
			stPath = Environment.ExpandEnvironmentVariables(stPath);
			if (Path.IsPathRooted(stPath))
				return stPath;
			return Path.GetFullPath(Path.Combine(stFolder ?? string.Empty, stPath));
		}

		/// <summary>Forgets which identifiers the compiler accepts; the next use asks again (e.g. for another project).</summary>
		internal static void ResetUnicodeIdentifiers()
		{
			s_bUnicodeIdentifiers = null;
		}

		private static bool UnicodeIdentifiers
		{
			get
			{
				if (s_bUnicodeIdentifiers == null)
					s_bUnicodeIdentifiers = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
				return s_bUnicodeIdentifiers.Value;
			}
		}

		/// <summary>
		/// An IEC identifier made of the given text: every character that may not stand in an identifier becomes '_', and
		/// a leading digit gets a '_' in front.
		/// </summary>
		internal static string MakeValidIdentifier(string st)
		{
			if (string.IsNullOrEmpty(st))
				return "_";
			var sb = new StringBuilder(st.Length + 1);
			foreach (char c in st)
			{
				bool bValid = c == '_' || (c < 128 ? char.IsLetterOrDigit(c) : UnicodeIdentifiers && char.IsLetterOrDigit(c));
				sb.Append(bValid ? c : '_');
			}
			if (char.IsDigit(sb[0]))
				sb.Insert(0, '_');
			return sb.ToString();
		}

		/// <summary>The namespace a library declares, or one made of its title.</summary>
		internal static string GetDefaultNamespace(IManagedLibrary library)
		{
			if (library == null)
				return null;
			if (!string.IsNullOrEmpty(library.DefaultNamespace))
				return library.DefaultNamespace;
			return MakeValidIdentifier(library.Title);
		}

		/// <summary>Firm codes given as a list ("1234, 0x5678; 9"), decimal or hexadecimal.</summary>
		internal static IEnumerable<uint> ParseFirmCodes(string stFirmCodes)
		{
			var result = new List<uint>();
			if (string.IsNullOrEmpty(stFirmCodes))
				return result;
			foreach (string stPart in stFirmCodes.Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				uint nCode;
				if (stPart.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
					? uint.TryParse(stPart.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nCode)
					: uint.TryParse(stPart, NumberStyles.Integer, CultureInfo.InvariantCulture, out nCode))
					result.Add(nCode);
			}
			return result;
		}

		/// <summary>Splits "title, version (company)"; false, and all null, when it is no such name.</summary>
		internal static bool ParseDisplayName(string stDisplayName, out string stTitle, out ILibraryVersion version, out string stCompany)
		{
			string stVersion;
			if (((IDisplayNameParser)APEnvironment.LibraryLoader).ParseDisplayName(stDisplayName, out stTitle, out stVersion, out stCompany)
				&& ((IVersionParser)APEnvironment.LibraryLoader).TryParse(stVersion, out version))
				return true;
			stTitle = null;
			version = null;
			stCompany = null;
			return false;
		}

		internal static bool IsLibraryProject(IProject project)
		{
			return project != null && project.Library;
		}

		/// <summary>The placeholder resolver component of the given type guid (one instance per type).</summary>
		internal static object GetResolver(Guid resolverGuid)
		{
			lock (s_resolvers)
			{
				object resolver;
				if (!s_resolvers.TryGetValue(resolverGuid, out resolver))
				{
					resolver = ComponentManager.Singleton.CreateInstance(resolverGuid);
					s_resolvers[resolverGuid] = resolver;
				}
				return resolver;
			}
		}

		/// <summary>
		/// The library a placeholder stands for below the given object, asked of its resolver once per resolution context.
		/// </summary>
		internal static string ResolvePlaceholderLibrary(ILibraryResolutionContext ctx, int nProjectHandle, Guid objectGuid, string stPlaceholderName,
			string stDefaultResolution, bool bConsiderRedirection, Guid resolverGuid, out string stResolutionInfo, out bool bHasBeenRedirected,
			out string stResultWithPreservedAsterisk)
		{
			var context = ctx as LibraryResolutionContext;
			string stResult;
			if (context != null && context.GetResolvePlaceholderLibraryResult(nProjectHandle, objectGuid, stPlaceholderName, stDefaultResolution,
				bConsiderRedirection, resolverGuid, out stResult, out stResolutionInfo, out bHasBeenRedirected, out stResultWithPreservedAsterisk))
				return stResult;

			var service = new PlaceholderResolutionService(nProjectHandle, ProjectStructureHelper.GetApplicationGuid(nProjectHandle, objectGuid),
				stPlaceholderName, stDefaultResolution, bConsiderRedirection, resolverGuid);
			stResult = service.ResolvePlaceholderLibrary();
			stResolutionInfo = service.ResolutionInfo;
			bHasBeenRedirected = service.HasBeenRedirected;
			stResultWithPreservedAsterisk = service.ResolutionWithPreservedAsterisk;
			if (context != null)
				context.PutResolvePlaceholderLibraryResult(nProjectHandle, objectGuid, stPlaceholderName, stDefaultResolution, bConsiderRedirection,
					resolverGuid, stResult, stResolutionInfo, bHasBeenRedirected, stResultWithPreservedAsterisk);
			return stResult;
		}

		/// <summary>Whether the device of the given object defines the placeholder, asked once per resolution context.</summary>
		internal static bool IsDevicePlaceholder(ILibraryResolutionContext ctx, int nProjectHandle, Guid objectGuid, string stPlaceholderName, Guid resolverGuid)
		{
			var context = ctx as LibraryResolutionContext;
			bool bResult;
			if (context != null && context.GetIsDevicePlaceholder(nProjectHandle, objectGuid, stPlaceholderName, resolverGuid, out bResult))
				return bResult;
			bResult = ProjectStructureHelper.IsDevicePlaceholder(nProjectHandle, ProjectStructureHelper.GetApplicationGuid(nProjectHandle, objectGuid),
				stPlaceholderName, resolverGuid);
			if (context != null)
				context.PutIsDevicePlaceholder(nProjectHandle, objectGuid, stPlaceholderName, resolverGuid, bResult);
			return bResult;
		}

		/// <summary>The placeholder reference of the given name and resolver in a library manager, or null.</summary>
		internal static IPlaceholderLibManItem FindPlaceholderLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid, string stPlaceholderName, Guid resolverGuid)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);
			var lmo = mo != null ? mo.Object as ILibManObject : null;
			if (lmo == null)
				return null;
			foreach (ILibManItem item in lmo.GetAllLibraries(false))
			{
				var placeholder = item as IPlaceholderLibManItem;
				if (placeholder != null && string.Equals(placeholder.PlaceholderName, stPlaceholderName, StringComparison.OrdinalIgnoreCase)
					&& (!(placeholder is IPlaceholderLibManItem2) || ((IPlaceholderLibManItem2)placeholder).ResolverGuid == resolverGuid))
					return placeholder;
			}
			return null;
		}

		/// <summary>The device object the given object stands under (or is), or null.</summary>
		internal static IMetaObjectStub GetParentDeviceObject(int nProjectHandle, Guid objectGuid)
		{
			return GetParentObject(nProjectHandle, objectGuid, typeof(IDeviceObject));
		}

		/// <summary>The application object the given object stands under (or is), or null.</summary>
		internal static IMetaObjectStub GetParentApplicationObject(int nProjectHandle, Guid objectGuid)
		{
			return GetParentObject(nProjectHandle, objectGuid, typeof(ApplicationObject.IApplicationObject));
		}

		private static IMetaObjectStub GetParentObject(int nProjectHandle, Guid objectGuid, Type type)
		{
			while (objectGuid != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(mos != null);
				if (type.IsAssignableFrom(mos.ObjectType))
					return mos;
				objectGuid = mos.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>The identification of a device: its device property, else the device object itself (not simulated).</summary>
		internal static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
		{
			if (mos == null)
				return null;
			foreach (IObjectProperty property in mos.Properties)
			{
				if (property is IDeviceProperty)
					return ((IDeviceProperty)property).DeviceIdentification;
			}
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			if (mo.Object is IDeviceObject5)
				return ((IDeviceObject5)mo.Object).DeviceIdentificationNoSimulation;
			if (mo.Object is IDeviceObject)
				return ((IDeviceObject)mo.Object).DeviceIdentification;
			return null;
		}

		/// <summary>Whether the object is excluded from the build of its application.</summary>
		internal static bool IsExcludedFromBuild(IMetaObjectStub mos)
		{
			var provider = APEnvironment.ProjectLanguageModel;
			bool bInherited;
			return mos != null && provider != null && provider.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid, out bInherited);
		}

		/// <summary>
		/// A library manager stands at the top of the project, under an application or under a device, at most one per
		/// place.
		/// </summary>
		internal static bool AcceptsParentObject(int nProjectHandle, IObject parentObject)
		{
			if (parentObject == null)
				return ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle) == Guid.Empty;
			if (!(parentObject is ApplicationObject.IApplicationObject) && !(parentObject is IDeviceObject))
				return false;
			if (parentObject.MetaObject == null)
				return true;
			return ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, parentObject.MetaObject.ObjectGuid) == Guid.Empty;
		}

		/// <summary>A library manager holds no child objects.</summary>
		internal static bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>0 when the library manager may stand under its parent with the given children, else -1.</summary>
		internal static int CheckRelationships(int nProjectHandle, IObject parentObject, IObject[] childObjects)
		{
			if (childObjects != null && childObjects.Length > 0)
				return -1;
			if (parentObject != null && !(parentObject is ApplicationObject.IApplicationObject) && !(parentObject is IDeviceObject))
				return -1;
			return 0;
		}
	}

	/// <summary>
	/// Compares library display names ("title, version (company)") as the repositories do: without regard to case.
	/// </summary>
	internal sealed class DisplayNameComparer : IEqualityComparer<string>
	{
		public static readonly DisplayNameComparer Singleton = new DisplayNameComparer();

		public bool Equals(string x, string y) => string.Equals(x?.Trim(), y?.Trim(), StringComparison.OrdinalIgnoreCase);

		public int GetHashCode(string obj) => obj == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Trim());
	}

	/// <summary>
	/// The installed and uninstalled events of the reliable library repositories. Another process that shares the
	/// repositories gets them as <see cref="InterprocessReliableRepositoryEventArgs"/>; no such channel is open here, so
	/// only this process hears them.
	/// </summary>
	internal class InterprocessReliableRepositoryEvents
	{
		public event EventHandler<ReliableRepositoryEventArgs> Installed;

		public event EventHandler<ReliableRepositoryEventArgs> Uninstalled;

		public void RaiseInstalled(string stPath, string stDisplayName, bool bNotifyOtherProcesses)
		{
			Installed?.Invoke(this, new ReliableRepositoryEventArgs(stPath, stDisplayName));
		}

		public void RaiseUninstalled(string stPath, string stDisplayName, bool bNotifyOtherProcesses)
		{
			Uninstalled?.Invoke(this, new ReliableRepositoryEventArgs(stPath, stDisplayName));
		}
	}

	/// <summary>A repository change that another process announced.</summary>
	public class InterprocessReliableRepositoryEventArgs : ReliableRepositoryEventArgs
	{
		internal InterprocessReliableRepositoryEventArgs(string path, string displayName)
			: base(path, displayName)
		{
		}
	}
}

using System;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.Engine;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	static class Common
	{
		/// <summary>
		/// construct file/folder path with the following semantic:
		/// <common app data directory>\<base dir>\<sub folder>\<<instance name>-<root folder hashcode>-<profile hashcode>>
		/// </summary>
		internal static string GetSpecialFilePath(string baseDirRootFolder, string subFolder)
		{
			// Any failure here, such as a service not yet available, yields null instead of
			// throwing, so every caller must cope with a null path.
			try
			{
				// base folder is <common app data directory>\<base dir>\<sub folder>
				string profileCommonPath = Path.Combine(APEnvironment.SandboxService.CommonAppDataPath, baseDirRootFolder, subFolder);
				
				// appendix is <instance name>-<root folder hashcode>-<profile hashcode>
				string rootFolder = ComponentManager.Singleton.RootFolder;
				// GetDirectoryName returns null for a drive root, so "(root)" stands in to keep
				// the name well formed.
				string parentDirOfRootFolder = Path.GetDirectoryName(rootFolder) ?? "(root)";
				string onlyName = Path.GetFileName(rootFolder); // instanceName in Application Data folder
				onlyName = onlyName ?? "(root)";
				
				// Lower-casing and unifying separators make the same folder spelled differently
				// produce the same hash.
				string projectPathId = parentDirOfRootFolder.ToLowerInvariant().Replace('/', '\\');
				string instanceId =onlyName;
				// Hex hashes keep the folder name short. The name only stays the same between runs
				// as long as string.GetHashCode does.
				string was = $"{instanceId}-{projectPathId.GetHashCode().ToString("X", CultureInfo.InvariantCulture)}-{APEnvironment.ProfileName.GetHashCode().ToString("X", CultureInfo.InvariantCulture)}";
				
				return Path.Combine(profileCommonPath, was);
			}
			catch
			{
				return null;
			}
		}
	}
	
	static class APEnvironment
	{
		/// <summary>
		/// Lazy defers dependency injection until the first property is read. Its default mode runs
		/// the factory once even under concurrent first access.
		/// </summary>
		static APEnvironment()
		{
			s_bag = new Lazy<DependencyBag>(() =>
			{
				return new DependencyBag();
			});
		}
		
		static Lazy<DependencyBag> s_bag;
		
		/// <summary>
		/// Each property reads through the provider on every call, so nothing is cached here beyond
		/// the bag itself.
		/// </summary>
		public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
		public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
		public static PackageManagement.IPackageEngine PackageEngineOrNull { get { return s_bag.Value.PackageEngineProvider.Value; } }
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static Core.Objects.IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static Core.OnlineHelp.IOnlineHelpService CreateOnlineHelpService(Guid typeGuid) { return s_bag.Value.AnyOnlineHelpServiceProvider.Create(typeGuid); }
		public static ISandboxService SandboxService { get { return s_bag.Value.SandboxServiceProvider.Value; } }
	}
	class DependencyBag : Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills the attributed properties below during construction, before any APEnvironment
			// property returns.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		
		public void InjectionComplete()
		{
		}

		#region Injected
		
		[Core.ComponentModel.InjectActiveProfileAttribute]
		public Core.ComponentModel.IProfileInformation ProfileInformation { get;private set; }
		
#pragma warning disable 0649
		/// <summary>
		/// Optional: this provider may be left unset when no package engine is registered.
		/// </summary>
		[Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true, Optional = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<PackageManagement.IPackageEngine> PackageEngineProvider { get; private set; }
		
		[Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
		
		[Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
		
		[Core.ComponentModel.InjectAnyInstance]
		public Core.ComponentModel.IAnyInstanceProvider<Core.OnlineHelp.IOnlineHelpService> AnyOnlineHelpServiceProvider { get; private set; }
#pragma warning restore
		
		[Core.ComponentModel.InjectSingleInstanceAttribute(Optional=false, Shared=true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider { get; private set; }

		#endregion Injected
	}
}

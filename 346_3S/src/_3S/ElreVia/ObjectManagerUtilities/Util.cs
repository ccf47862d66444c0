using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Principal;
using System.Resources;
using System.Linq;
using System.Windows.Forms;
using Embedded = _3S.ElreVia.ObjectManagerUtilities.Properties.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
#if PACKAGEMANAGEMENT
using _3S.ElreVia.PackageManagement;
using ELREVIA.AuthZipArchive;
#endif
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.Engine;

namespace _3S.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// Shared helpers for saving profiles and missing-type data. Every platform service is reached
	/// through APEnvironment.
	/// </summary>
	static class Common
	{
		/// <summary>
		/// Any failure while resolving the current identity or its role counts as "not an
		/// administrator" and is never rethrown.
		/// </summary>
		internal static bool IsAdministrator()
		{
			try
			{
				WindowsIdentity id = WindowsIdentity.GetCurrent();
				WindowsPrincipal p = id != null ? new WindowsPrincipal(id) : null;
				return (p != null && p.IsInRole(WindowsBuiltInRole.Administrator));
			}
			catch
			{
				return false;
			}
		}

#if PACKAGEMANAGEMENT
		/// <summary>
		/// Yields every installed package whose plug-in list contains the GUID, so the result may
		/// hold several packages or none. Only IPackageInstallationInfo2 exposes plug-in infos, so
		/// other packages are skipped.
		/// </summary>
		internal static IEnumerable<IPackageInstallationInfo> GetOwningPackages(Guid plugInGuid)
		{
			foreach (var package in InstalledPackages.Value)
				if (package is IPackageInstallationInfo2) 
					if(((IPackageInstallationInfo2)package).PluginInfos.Any(p => p.PluginGuid == plugInGuid))
						yield return package;
		}
#endif

		/// <summary>
		/// A full path set under "ObjectManagerUtils" is returned as is. Otherwise the folder is
		/// CommonAppDataPath\&lt;ProductPathComponent&gt;\CustomInformationalProfiles, with
		/// "ELREVIA" as the default component, e.g.
		/// &lt;CommonAppData&gt;\ELREVIA\CustomInformationalProfiles.
		/// </summary>
		internal static string CustomInformationalProfilePath
		{
			get
			{
				string stProductPathComponent = string.Empty;
				string stOemCustomizationSection = string.Empty;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ObjectManagerUtils", "CustomInformationalProfilePath"))
					return APEnvironment.Engine.OEMCustomization.GetStringValue("ObjectManagerUtils", "CustomInformationalProfilePath");
				else if (APEnvironment.Engine.OEMCustomization.HasValue(null, "ProductPathComponent"))
					stProductPathComponent = APEnvironment.Engine.OEMCustomization.GetStringValue(null, "ProductPathComponent");
				else
					stProductPathComponent = "ELREVIA";
				return System.IO.Path.Combine(APEnvironment.SandboxService.CommonAppDataPath, stProductPathComponent, "CustomInformationalProfiles");
			}
		}

		/// <summary>
		/// The file is closed even when serialization throws, and the exception still reaches the
		/// caller.
		/// </summary>
		internal static void SaveProfile(Profile profile, string stPath)
		{
			Stream hProfileFile = null;
			try
			{
				hProfileFile = AuthFile.Create(stPath);

				BinaryFormatter bformatter = new BinaryFormatter()
				{
					Binder = new LegacyELREVIASerializationBinder()
				};
				bformatter.Serialize(hProfileFile, profile);

			}
			finally
			{
				if (hProfileFile != null)
					hProfileFile.Close();
			}
		}

		/// <summary>
		/// Errors are shown through the message service and not rethrown, so the caller cannot tell
		/// whether the file was written. Name "Ext" gives
		/// &lt;CustomInformationalProfilePath&gt;\Ext.profile.
		/// </summary>
		internal static void SaveCustomInformationalProfile(Profile profile, string stProfileName)
		{
			string stProfile = string.Empty;
			stProfile = Path.Combine(CustomInformationalProfilePath, stProfileName + ".profile");
			try
			{
				// The folder may not exist on first use.
				if(!Directory.Exists(CustomInformationalProfilePath))
					Directory.CreateDirectory(CustomInformationalProfilePath);

				SaveProfile(profile, stProfile);
			}
			catch (Exception exception)
			{
				APEnvironment.MessageService.Error(exception.Message, "ExceptionOnSaveCustomProfile");
			}
		}

#if PACKAGEMANAGEMENT
		/// <summary>
		/// The installed-package list is read once, on first access, and then kept for the rest of
		/// the process.
		/// </summary>
		internal static Lazy<IList<IPackageInstallationInfo>> InstalledPackages = new Lazy<IList<IPackageInstallationInfo>>(() =>
			APEnvironment.PackageEngine.GetInstalledPackages()
			);
#endif

#if PACKAGEMANAGEMENT
		/// <summary>
		/// Stores the list under the project's auxiliary entry "MissingTypeInformation".
		/// </summary>
		internal static void SaveToAuxilaryFile(int projectHandle, IList<MissingTypeInformation2> missingTypes)
		{
			ChunkedMemoryStream stream = new ChunkedMemoryStream();
			BinaryFormatter bformatter = new BinaryFormatter();
			bformatter.Binder = new LegacyELREVIASerializationBinder();
			bformatter.Serialize(stream, missingTypes);
			stream.Flush();
			// Rewind so the entry is read from the start of the serialized data rather than from
			// its end.
			stream.Position = 0;
			APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, "MissingTypeInformation", stream);//Don't dispose it because PutAuxiliaryFileEntry
			//will close the stream after putting it
		}
#endif

		internal static IArchiveWriter CreateArchiveWriter(Stream stream)
		{
			IArchiveWriter binaryArchiveWriter = APEnvironment.CreateNewBinaryArchiveWriter();
			binaryArchiveWriter.Initialize(stream, System.Text.Encoding.UTF8);
			return binaryArchiveWriter;
		}
	}
	/// <summary>
	/// Static access to injected services. Touching any member creates the bag once, and that runs
	/// the injection.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Lazy, so injection happens on first use rather than when the type is loaded.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		public static IEngine10 Engine { get { return s_bag.Value.EngineProvider.Value; } }
#if PACKAGEMANAGEMENT
		public static IPackageEngine PackageEngine { get { return s_bag.Value.PackageEngineProvider.Value; } }
#endif
		public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		public static TypeInformation GetTypeInformation(Guid typeGuid) { return s_bag.Value.AnyTypeInfo.GetTypeInformation(typeGuid); }

		public static IArchiveWriter CreateNewBinaryArchiveWriter() { return s_bag.Value.NewBinaryArchiveWriterProvider.Create(); }
		public static ISandboxService SandboxService { get { return s_bag.Value.SandboxServiceProvider.Value; } }		
	}
	/// <summary>
	/// The constructor fills the attributed properties below through ComponentModel injection.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}
		public void InjectionComplete() { } // not needed but required by the interface

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }
		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInfo { get; private set; }
#if PACKAGEMANAGEMENT
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IPackageEngine> PackageEngineProvider { get; private set; }
#endif
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }
		[InjectSingleInstance(Optional = false, Shared = true)]
		public ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider { get; private set; }
	}
}

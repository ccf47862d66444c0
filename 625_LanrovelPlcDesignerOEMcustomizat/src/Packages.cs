// The designer's package installer (no part holds it; written from its callers, Lanrovel and
// ProgressBarDialog): the library and device description packages of the module repository that
// its packages dictionary does not list as installed yet are installed into the host's library
// repository and device repository, then added to the dictionary.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PlcDesigner.PackagesInstaller;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin
{
    internal class Packages
    {
        private static readonly string[] LibraryContents = { "Libraries" };
        private static readonly string[] DeviceContents = { "DeviceDescription", "UserDeviceDescription" };
        private static readonly string[] LibraryExtensions = { ".library", ".compiled-library" };

        private PackagesDictionary dictionary;
        private List<PackageManifest> libraryPackages = new List<PackageManifest>();
        private List<PackageManifest> devicePackages = new List<PackageManifest>();

        /// <summary>The file that lists the packages installed into the host so far.</summary>
        internal static FileInfo DictionaryFile
        {
            get
            {
                return new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrovel", "PlcDesigner", "InstalledPackages.xml"));
            }
        }

        internal int PendingCount
        {
            get { return libraryPackages.Count + devicePackages.Count; }
        }

        public void InitSystemManager()
        {
            if (!SystemManager.IsInitialized)
            {
                SystemManager.Initialize();
            }
        }

        /// <summary>
        /// Reads the dictionary and lists the repository's packages it does not hold at their version.
        /// </summary>
        public void InitPackageValues()
        {
            dictionary = PackagesDictionary.Load(DictionaryFile);
            IModuleRepositoryAccess access = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess;
            libraryPackages = Pending(access, LibraryContents);
            devicePackages = Pending(access, DeviceContents);
        }

        private List<PackageManifest> Pending(IModuleRepositoryAccess access, string[] contents)
        {
            return contents.SelectMany(content => access.GetInstalledPackages(content)).Where(package => !dictionary.IsInstalled(package)).ToList();
        }

        /// <summary>
        /// Installs the pending packages, with the progress dialog when asked to; true when none is left pending.
        /// </summary>
        public bool HandlePackages(bool showProgress)
        {
            InitPackageValues();
            if (PendingCount == 0)
            {
                return true;
            }
            if (showProgress)
            {
                using (var dialog = new ProgressBarDialog())
                {
                    dialog.Initialize();
                    dialog.SetMaximum(PendingCount * 10);
                    dialog.ShowDialog();
                }
            }
            else
            {
                InstallLibraryPackages(null);
                InstallDevicePackages(null);
            }
            InitPackageValues();
            return PendingCount == 0;
        }

        public void InstallLibraryPackages(ProgressBarDialog progress)
        {
            var host = new HostServices();
            IManagedLibraryManager libraryManager = host.LibraryManager.Value;
            Install(libraryPackages, LibraryExtensions, progress, file => libraryManager.InstallLibrary(libraryManager.GetRepository(0), file.FullName, true));
        }

        public void InstallDevicePackages(ProgressBarDialog progress)
        {
            var host = new HostServices();
            IDeviceRepository deviceRepository = host.DeviceRepository.Value;
            Install(devicePackages, new[] { ".xml" }, progress, file => deviceRepository.ImportDevice(file.FullName, null));
        }

        private void Install(List<PackageManifest> packages, string[] extensions, ProgressBarDialog progress, Action<FileInfo> install)
        {
            IModuleRepositoryAccess access = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess;
            foreach (PackageManifest package in packages)
            {
                progress?.SetLabelText(APEnvironment.EngineeringSystemProvider.ModuleRepository.GetDisplayName(package));
                foreach (FileInfo file in access.GetModules(package, module => true).Where(f => extensions.Any(ext => f.Name.EndsWith(ext, StringComparison.OrdinalIgnoreCase))))
                {
                    install(file);
                }
                dictionary.Add(package);
                dictionary.Save(DictionaryFile);
                progress?.PerformStep();
            }
        }

        /// <summary>The host's repositories the packages are installed into.</summary>
        private class HostServices : IDependencyInjectable
        {
            public HostServices()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IManagedLibraryManager> LibraryManager { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepository { get; private set; }
        }
    }
}

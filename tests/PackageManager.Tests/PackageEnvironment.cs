/*
 * Sets up the package services once per process and makes package files for the tests. Start
 * registers a mocked customization whose package repository folder is Repository, under a
 * per-process temporary Root. It then registers the package and download modules with two install
 * and two import strategies and starts the services. CreatePackageFile builds packages through the
 * started package manager and writes them under Root, so Start must run first.
 */
namespace PackageManager.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.ZenmeTo.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
    using Lanrovel.Implementations.DownloadManagement;
    using Lanrovel.Implementations.Packages;
    using Lanrovel.PackageStrategy.ImportStrategyLibrary;
    using Lanrovel.PackageStrategy.StrategyLibrary;
    using Moq;

    /// <summary>
    /// Starts the package services once, as the package manager programs do, with the package
    /// repository of the customization in a temporary folder.
    /// </summary>
    public static class PackageEnvironment
    {
        /// <summary>
        /// Guards started, so test classes running in parallel start the services only once.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static bool started;

        /// <summary>
        /// A new GUID folder per process, computed once, so runs do not see each other's files. It
        /// is not created here; the first Directory.CreateDirectory below it creates it.
        /// </summary>
        public static DirectoryInfo Root { get; } = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "PackageManager.Tests", Guid.NewGuid().ToString("N")));

        /// <summary>
        /// A new DirectoryInfo on each read, always Root/Repository.
        /// </summary>
        public static DirectoryInfo Repository => new DirectoryInfo(Path.Combine(Root.FullName, "Repository"));

        public static void Start()
        {
            lock (SyncRoot)
            {
                if (started)
                {
                    return;
                }

                var customization = new Mock<ICustomization>();
                // Returns is given a lambda, so the folder object is produced anew on each call.
                customization.Setup(c => c.GetPackageRepositoryDirectory()).Returns(() => Repository);
                SystemManager.RegisterInstance<ICustomization>(customization.Object);
                // The tools hint manager of the download management module asks for the installed tools.
                SystemManager.RegisterInstance<IZenmeTo>(new Mock<IZenmeTo>().Object);
                // Only the strategies registered here are known to the services. A package naming
                // any other install strategy finds none.
                SystemManager.Initialize()
                    .Add(new DownloadManagementModule())
                    .Add(new PackagesModule(strategies => strategies
                        .RegisterStrategy<IInstallPackageStrategy>(new StandardInstallStrategy())
                        .RegisterStrategy<IInstallPackageStrategy>(new MotorWithUserPackageIdInstallStrategy())
                        .RegisterStrategy<IImportModuleStrategy>(new FirmwareImportStrategy())
                        .RegisterStrategy<IImportModuleStrategy>(new MotorDataExchangeFileImportStrategy())));
                SystemManager.Startup();
                SystemManager.StartServices();
                // Set only after startup has completed, so an exception leaves started false and
                // the next call tries again.
                started = true;
            }
        }

        /// <summary>Writes a package file with one module into a folder of the test.</summary>
        public static FileInfo CreatePackageFile(string folder, string content, string moduleName, string moduleText, string strategyName = "StandardStrategy")
        {
            // The one-module form passes no property and the module as a single name/text pair.
            return CreatePackageFile(folder, content, strategyName, null, moduleName, moduleText);
        }

        /// <summary>Writes a package file with the modules (name, text, name, text, ...) and the property given.</summary>
        public static FileInfo CreatePackageFile(string folder, string content, string strategyName, Tuple<string, string> property, params string[] modules)
        {
            // The folder is a path under Root; CreateDirectory also creates Root and reuses a
            // folder that already exists.
            var directory = Directory.CreateDirectory(Path.Combine(Root.FullName, folder));
            var packageManager = SystemManager.GetService<IPackageManager>();
            LPK package = packageManager.CreatePackage();
            package.PackageManifest.Content = content;
            package.PackageManifest.InstallStrategyName = strategyName;
            package.PackageManifest.SetPackageName(modules[0], CultureInfo.InvariantCulture);
            if (property != null)
            {
                package.PackageManifest.SetProperty(property.Item1, property.Item2);
            }

            // modules holds pairs, hence the step of two. For ("a.txt", "x", "b.txt", "y"), files
            // a.txt and b.txt are written with texts x and y, each as a module of version 1.0. The
            // array needs an even, nonzero length, since modules[0] and modules[i + 1] are read.
            for (int i = 0; i < modules.Length; i += 2)
            {
                var moduleFile = new FileInfo(Path.Combine(directory.FullName, modules[i]));
                File.WriteAllText(moduleFile.FullName, modules[i + 1]);
                package.AddModule(moduleFile, modules[i], new Version(1, 0));
            }

            // Named after the first module, so readme.txt gives readme.lpk.
            return packageManager.SavePackage(package, directory, Path.GetFileNameWithoutExtension(modules[0]) + ".lpk", false);
        }
    }
}

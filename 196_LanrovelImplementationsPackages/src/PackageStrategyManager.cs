/*
 * Keeps a process-wide registry of package strategy objects keyed by type. The registry is filled
 * lazily from PackageStrategy.*.dll assemblies next to the assembly that contains PackageHelper,
 * and RegisterStrategy can add to it. Because it is a static field, every instance and every
 * static helper share it, and the first access to Strategies triggers the assembly scan.
 * GetStrategy picks the install strategy for a manifest by name, and the Is...Description methods
 * inspect LDP files by their first preview document.
 */
namespace Lanrovel.Implementations.Packages
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Engineering;
    using DorsaVo;
    using Engineering.PackageManagement.Contracts.Services;
    using Engineering.PackageManagement.Contracts.Services.Strategies;
    using Ldp = Engineering.Ldp;

    [Component(LifetimeType.Singleton)]
    internal class PackageStrategyManager : IPackageStrategyManager
    {
        /// <summary>
        /// Stays null until first read through the Strategies getter, which fills it by calling
        /// LoadStrategies.
        /// </summary>
        private static Dictionary<Type, List<object>> strategies;

        IEnumerable<T> IPackageStrategyManager.GetStrategies<T>()
        {
            return PackageStrategyManager.GetStrategies<T>();
        }

        /// <summary>
        /// Entries are keyed by the generic argument, so a strategy registered as its concrete type
        /// is only found by GetStrategies of that same type. Registering the same object twice
        /// stores it twice. Returns this so calls can be chained.
        /// </summary>
        public IPackageStrategyManager RegisterStrategy<TStrategy>(TStrategy strategy)
        {
            if (Strategies.ContainsKey(typeof(TStrategy)))
            {
                Strategies[typeof (TStrategy)].Add(strategy);
            }
            else
            {
                Strategies.Add(typeof(TStrategy), new List<object>(){strategy});
            }

            return this;
        }

        public bool IsDeviceDescription(FileInfo file)
        {
            var document = GetLxdMainDocument(file);
            return document != null && (document.IsDeviceDocument || document.IsDeviceModuleDocument);
        }

        public bool IsMotorDescription(FileInfo file)
        {
            var document = GetLxdMainDocument(file);
            return document != null && (document.IsMotorDocument);
        }

        public bool IsEncoderDescription(FileInfo file)
        {
            var document = GetLxdMainDocument(file);
            return document != null && (document.IsEncoderDocument);
        }

        /// <summary>
        /// Returns null for missing files, for extensions other than .ldp (compared
        /// case-insensitively) and for any failure while opening or reading. An empty preview list
        /// makes First throw, so it also ends in null. The finally block closes the LDP on every
        /// path, including the successful return.
        /// </summary>
        private static LXD GetLxdMainDocument(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (!file.Exists)
            {
                return null;
            }

            if (String.Compare(file.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return null;
            }

            var ldp = new Ldp.LDP();
            try
            {
                ldp.Open(file.FullName, FileAccess.Read);
                var removeMe = ldp.GetPreviewList().First();
                return removeMe;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                ldp.Close();
            }
        }

        public static IEnumerable<T> GetStrategies<T>()
        {
            // Entries not assignable to T are dropped, and an unregistered type gives an empty
            // list rather than null.
            if (Strategies.ContainsKey(typeof (T)))
            {
                var list = new List<T>();
                foreach (var o in Strategies[typeof (T)])
                {
                    if (o is T)
                    {
                        list.Add((T) o);
                    }
                }

                return list;
            }

            return new List<T>();
        }

        public static IInstallPackageStrategy GetStrategy(Engineering.Lpk.Manifest.PackageManifest packageManifest)
        {
            // With no explicit InstallStrategyName, the Content decides: DeviceDescription or
            // DeviceModuleDescription map to DeviceDescriptionStrategy, and Firmware maps to
            // FirmwareStrategy. Any other Content leaves the name unset. The first registered
            // strategy whose Name equals the resulting name is returned; if none matches, the
            // result is null.
            string strategyName = packageManifest.InstallStrategyName;
            if (String.IsNullOrEmpty(strategyName))
            {
                if (packageManifest.Content == "DeviceDescription" || packageManifest.Content == "DeviceModuleDescription")
                {
                    strategyName = "DeviceDescriptionStrategy";
                }

                if (packageManifest.Content == "Firmware")
                {
                    strategyName = "FirmwareStrategy";
                }
            }

            foreach (var strategy in PackageStrategyManager.GetStrategies<IInstallPackageStrategy>())
            {
                if (strategy.Name == strategyName)
                {
                    return strategy;
                }
            }

            return null;
        }

        /// <summary>
        /// Only concrete classes that implement interfaceType (matched by its full name) are
        /// instantiated, through their parameterless constructor. A type that implements several
        /// strategy interfaces gets a separate instance for each interface.
        /// </summary>
        public static void RegisterStrategy(Type type, Type interfaceType)
        {
            if (!type.IsClass)
            {
                return;
            }

            if (type.IsAbstract)
            {
                return;
            }

            if (type.GetInterface(interfaceType.FullName) != null)
            {
                var instance = Activator.CreateInstance(type);
                if (PackageStrategyManager.Strategies.ContainsKey(interfaceType))
                {
                    PackageStrategyManager.Strategies[interfaceType].Add(instance);
                }
                else
                {
                    var l = new List<object> {instance};
                    PackageStrategyManager.Strategies.Add(interfaceType, l);
                }
            }
        }

        private static Dictionary<Type, List<object>> Strategies
        {
            get
            {
                if (PackageStrategyManager.strategies == null)
                {
                    PackageStrategyManager.LoadStrategies();
                }

                return strategies;
            }
        }

        private static void LoadStrategies()
        {
            // Assigned before the scan so that RegisterStrategy, which goes through the Strategies
            // getter, finds a non-null dictionary instead of re-entering LoadStrategies; it also
            // means the scan runs only once, even when no directory is found.
            strategies = new Dictionary<Type, List<object>>();

            var directory = Path.GetDirectoryName(typeof (PackageHelper).Assembly.Location);
            if (directory == null)
            {
                return;
            }

            var files = Directory.GetFiles(directory, "PackageStrategy.*.dll");
            foreach (var file in files)
            {
                var assembly = Assembly.LoadFrom(file);
                foreach (var type in assembly.GetTypes())
                {
                    // Every type in each matching assembly is offered for all three strategy
                    // interfaces, and RegisterStrategy discards the ones that do not fit.
                    PackageStrategyManager.RegisterStrategy(type, typeof(IInstallPackageStrategy));
                    PackageStrategyManager.RegisterStrategy(type, typeof(IImportModuleStrategy));
                    PackageStrategyManager.RegisterStrategy(type, typeof(IReleasePackageStrategy));
                }
            }
        }
    }
}

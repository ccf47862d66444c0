using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering.Lpk;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Instantiates all known IPackageGroupStrategy.
    /// </summary>
    public class PackageGroupStrategyFactory
    {
        /// <summary>
        /// The list is built lazily on first use. It is not locked, so two threads calling at the
        /// same time may each build their own list.
        /// </summary>
        private List<IPackageGroupStrategy> strategies;


        /// <summary>
        /// Gets the package group strategy corresponding to the specified package file.
        /// </summary>
        /// <param name="packageFile">package file</param>
        /// <returns>
        /// package group strategy.
        /// </returns>
        public IPackageGroupStrategy GetPackageGroupStrategy(FileInfo packageFile)
        {
            if (this.strategies == null)
                this.CreateStrategyList();

            foreach (var strategy in this.strategies)
            {
                // The first strategy that supports the file wins, in the order returned by
                // Assembly.GetTypes. Each Supports call opens the file again.
                if (strategy.Supports(packageFile))
                    return strategy;
            }

            return null;
        }


        /// <summary>
        /// Gets the package group strategy corresponding to the specified package.
        /// </summary>
        /// <param name="package">package</param>
        /// <returns>
        /// package group strategy.
        /// </returns>
        public IPackageGroupStrategy GetPackageGroupStrategy(LPK package)
        {
            if (this.strategies == null)
                this.CreateStrategyList();

            foreach (var strategy in this.strategies)
            {
                if (strategy.Supports(package))
                    return strategy;
            }

            return null;
        }


        /// <summary>
        /// Creates the list of package group strategies.
        /// </summary>
        private void CreateStrategyList()
        {
            this.strategies = new List<IPackageGroupStrategy>();

            foreach (var type in Assembly.GetAssembly(typeof(PackageGroupStrategyFactory)).GetTypes())
            {
                // Every class in this assembly that implements the interface is created, including
                // internal ones.
                if (type.IsClass && type.GetInterfaces().Contains(typeof(IPackageGroupStrategy)))
                {
                    // This needs a public parameterless constructor; an abstract class or a class
                    // without one throws here.
                    var strategy = Activator.CreateInstance(type) as IPackageGroupStrategy;

                    if (strategy != null)
                        this.strategies.Add(strategy);
                }
            }
        }
    }
}

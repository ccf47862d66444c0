/*
 * Picks the classification strategy for a package. On first use it builds one instance of every
 * class in this assembly that implements IPackageGroupStrategy; each lookup then asks the
 * strategies in turn whether they support the package and returns the first that does, or null.
 * The order is the type order reflection returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DrameTro.DictionaryView;

namespace DrameTro.PackageGroups
{
    public class PackageGroupStrategyFactory
    {
        /// <summary>
        /// Null until the first lookup; filled once and then reused by both overloads.
        /// </summary>
        private List<IPackageGroupStrategy> strategies;

        public IPackageGroupStrategy GetPackageGroupStrategy(FileInfo packageFile)
        {
            if (strategies == null)
            {
                CreateStrategyList();
            }

            // The FileInfo overload of Supports opens the package file again for each strategy
            // asked.
            foreach (var strategy in strategies)
            {
                if (strategy.Supports(packageFile))
                {
                    return strategy;
                }
            }

            return null;
        }

        public IPackageGroupStrategy GetPackageGroupStrategy(LPK package)
        {
            if (strategies == null)
            {
                CreateStrategyList();
            }

            foreach (var strategy in strategies)
            {
                if (strategy.Supports(package))
                {
                    return strategy;
                }
            }

            return null;
        }

        private void CreateStrategyList()
        {
            strategies = new List<IPackageGroupStrategy>();

            foreach (var type in Assembly.GetAssembly(typeof(PackageGroupStrategyFactory)).GetTypes())
            {
                if (type.IsClass && type.GetInterfaces().Contains(typeof(IPackageGroupStrategy)))
                {
                    // Needs a public parameterless constructor; Activator.CreateInstance throws
                    // otherwise.
                    var instance = Activator.CreateInstance(type) as IPackageGroupStrategy;

                    if (instance != null)
                    {
                        strategies.Add(instance);
                    }
                }
            }
        }
    }
}

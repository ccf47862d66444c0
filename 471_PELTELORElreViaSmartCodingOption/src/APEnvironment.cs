/*
 * Gives this assembly the option storage and engine through one dependency bag, which is created
 * lazily on the first read of either property.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SmartCodingOptions
{
    internal static class APEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
	}
}

/*
 * Provides the shared engine, resolved through a dependency bag that is created lazily on first
 * access.
 */
using System;

namespace PELTELOR.ElreVia.POUImage
{
    internal static class APEnvironment
    {
        public static PELTELOR.ElreVia.Core.IEngine Engine
        {
            get => s_bag.Value.EngineProvider.Value;
        }

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}

/*
 * Exposes the engine statically, resolved on first use through a lazily created dependency bag's
 * injected provider.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CommonIcons
{
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });
    }
}

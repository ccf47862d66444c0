// Stand-in for Prism's container locator (Prism.Ioc.ContainerLocator): the container the application base set,
// for code that is not handed one.
using System;

namespace Prism.Ioc
{
    public static class ContainerLocator
    {
        private static Func<IContainerExtension> factory;
        private static IContainerExtension current;

        public static IContainerExtension Current => current ?? (current = factory?.Invoke());

        public static IContainerProvider Container => Current;

        public static void SetContainerExtension(Func<IContainerExtension> factory)
        {
            if (ContainerLocator.factory == null)
            {
                ContainerLocator.factory = factory;
            }
        }

        public static void ResetContainer()
        {
            current = null;
            factory = null;
        }
    }
}

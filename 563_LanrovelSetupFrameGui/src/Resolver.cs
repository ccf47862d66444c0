/*
 * Adapts Prism's IContainerProvider to the IResolver contract by passing both the Type-based and
 * the generic lookups straight to the container.
 */
using System;
using Lanrovel.Setup.Frame.Contracts;
using Prism.Ioc;

namespace Lanrovel.Setup.Frame.Gui
{
    class Resolver : IResolver
    {
        private readonly IContainerProvider container;

        public Resolver(IContainerProvider c)
        {
            container = c;
        }

        public object Resolve(Type p)
        {
            return container.Resolve(p);
        }

        public T Resolve<T>()
            where T : class
        {
            return container.Resolve<T>();
        }
    }
}

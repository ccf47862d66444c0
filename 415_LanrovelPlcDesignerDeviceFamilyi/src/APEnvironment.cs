using System;

using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;

using PELTELOR.ElreVia.Core.ComponentModel;

namespace Lanrovel.PlcDesigner.DeviceFamilyio_1000.Plugin
{
    /// <summary>
    /// APEnvironment.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Engineering system provider instance.
        /// </summary>
        public static IEngineeringSystemProvider EngineeringSystemProvider
        {
            // Resolving this property is what first builds the bag and runs injection, so the
            // first access after components are loaded decides what is found.
            get
            {
                // The provider is injected as optional, so this may be null if no engineering
                // system provider is registered.
                return s_bag.Value.EngineeringSystemProvider.Value;
            }
        }

        /// <summary>
        /// The dependency bag. We never release it.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            // Built once on first use and kept for the life of the process.
            return new DependencyBag();
        });
    }

    /// <summary>
    /// The dependency bag holds all dependencies.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag"/> class.
        /// </summary>
        public DependencyBag()
        {
            // Injection fills the properties marked with inject attributes on this instance, so it
            // must run before any of them are read.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Called when dependency injection is complete.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Gets the engineering system provider instance.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
    }
}

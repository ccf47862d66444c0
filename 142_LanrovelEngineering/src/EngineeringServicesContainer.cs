using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Collects the services that an engineering module provides; each Add returns the container,
    /// so the registrations chain.
    /// </summary>
    public class EngineeringServicesContainer
    {
        internal EngineeringServicesContainer()
        {
        }

        /// <summary>
        /// Registers <typeparamref name="TImplementation"/> as the service behind
        /// <typeparamref name="TService"/>. A given instance is used as it is; otherwise one
        /// instance of the implementation is created on first use and shared by all services that
        /// name it, unless the class is marked as a transient component.
        /// </summary>
        public EngineeringServicesContainer Add<TService, TImplementation>(TImplementation instance = null)
            where TImplementation : class, TService
        {
            if (instance != null)
            {
                SystemManager.RegisterInstance<TService>(instance);
            }
            else
            {
                SystemManager.RegisterComponent(typeof(TService), typeof(TImplementation));
            }

            return this;
        }
    }
}

namespace Lanrovel.Implementations.DeviceApplicationBuilder
{
    /// <summary>
    /// Module for the device application builder
    /// </summary>
    /// <remarks>
    /// <para><b>Confidentiality:</b> Internal</para>
    /// </remarks>
    public class DeviceApplicationBuilderModule : Engineering.IEngineeringModule
    {
        /// <summary>
        /// Adds services within <see cref="Engineering.EngineeringServicesContainer"/>.
        /// </summary>
        /// <param name="services"><see cref="Engineering.EngineeringServicesContainer"/> which should be modified.</param>
        /// <remarks>
        /// <para><b>Confidentiality:</b> Internal</para>
        /// </remarks>
        public void AddServices(Lanrovel.Engineering.EngineeringServicesContainer services)
        {
            // Callers asking the container for IDeviceApplicationBuilder get
            // DeviceApplicationBuilder; this is the only service this module adds, and Initialize
            // has no further setup.
            services.Add<Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationBuilder, DeviceApplicationBuilder>();
        }

        /// <summary>
        /// Performs initialization after all modules have been loaded.
        /// </summary>
        /// <remarks>
        /// <para><b>Confidentiality:</b> Internal</para>
        /// </remarks>
        public void Initialize()
        {
        }
    }
}

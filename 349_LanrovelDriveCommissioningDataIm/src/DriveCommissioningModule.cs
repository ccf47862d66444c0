using Lanrovel.DriveCommissioningData.Contracts.Services;
using Lanrovel.Engineering;

namespace Lanrovel.DriveCommissioningData.Implementations
{
    /// <summary>
    /// The module class of the Drive Commissioning Data component
    /// </summary>
    public class DriveCommissioningModule: IEngineeringModule
    {

        /// <summary>
        /// Add the Drive Commissioning Data services into the Easy Starter container
        /// </summary>
        /// <param name="services">container with EasyStarter services</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // publish public service endpoint to the system
            services.Add<IDriveCommissioningDataService, DriveCommissioningService>();
        }

        /// <summary>
        /// Initialize the "Drive Commissioning Data" module
        /// </summary>
        public void Initialize()
        {
           
        }

    }
}

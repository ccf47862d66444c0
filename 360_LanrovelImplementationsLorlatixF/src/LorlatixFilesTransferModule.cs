using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemFacade;

namespace Lanrovel.Implementations.LorlatixFilesTransfer
{
    /// <summary>
    /// The module to initialize all LorlaTix file transfer components.
    /// </summary>
    public class LorlatixFilesTransferModule : Lanrovel.Engineering.IEngineeringModule
    {
        /// <summary>
        /// Adds the lorlatix file transfer components.
        /// </summary>
        /// <param name="services">The services container to initialize.</param>
        public void AddServices(Lanrovel.Engineering.EngineeringServicesContainer services)
        {
            // The component is registered as the public download service and creates the transfers
            // handed to callers.
            services.Add<ILorlatixProjectFilesDownload, LorlatixProjectFilesDownloadComponent>();
            // Registers the transfer as the notification receiver that download strategies report
            // progress and errors to.
            services.Add<ILorlatixProjectsFilesTransferNotification, LorlatixProjectFilesDownloadTransfer>();
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void Initialize()
        {
        }
    }
}

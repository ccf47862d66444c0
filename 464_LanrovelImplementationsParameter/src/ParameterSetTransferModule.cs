/*
 * Registers this assembly's parameter set services by binding each transfer contract to its
 * component in the engineering services container. Initialize does no work.
 */
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    public class ParameterSetTransferModule : IEngineeringModule
    {
        /// <inheritdoc />
        public void AddServices(EngineeringServicesContainer services)
        {
            // Add returns the container, so the four registrations are chained, one component per
            // contract.
            services
                .Add<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ICompleteParameterSetDownload, CompleteParameterSetDownloadComponent>()
                .Add<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.IParameterSetDownload, ParameterSetDownloadComponent>()
                .Add<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.IParameterSetUpload, ParameterSetUploadComponent>()
                .Add<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet, SaveParameterSetComponent>();
        }

        /// <inheritdoc />
        public void Initialize()
        {
            // no code nescessary -> keep empty    
        }
    }
}

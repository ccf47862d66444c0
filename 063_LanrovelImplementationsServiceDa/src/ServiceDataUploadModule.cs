using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Services;

namespace Lanrovel.Implementations.ServiceDataUpload {
    /// <summary>
    /// Registers ServiceDataUploadComponent as the IServiceDataUpload implementation; nothing
    /// needs setting up in Initialize.
    /// </summary>
    public class ServiceDataUploadModule : IEngineeringModule {
        public void AddServices(EngineeringServicesContainer services) {
            services.Add<IServiceDataUpload, ServiceDataUploadComponent>();
        }

        public void Initialize() {
        }
    }
}

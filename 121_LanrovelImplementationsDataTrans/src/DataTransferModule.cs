/*
 * Registers DataTransferManagerComponent as the IDataTransferManager implementation; Initialize
 * does nothing further.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;

namespace Lanrovel.Implementations.DataTransferManager {
  public class DataTransferModule : IEngineeringModule {
    public void AddServices(EngineeringServicesContainer services) {
      services.Add<IDataTransferManager, DataTransferManagerComponent>();
    }

    public void Initialize() {
    }
  }
}

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Engineering.Device.Contracts.Services.Identification
{
    /// <summary>
    /// Identifies the device behind a connection.
    /// </summary>
    public interface IIdentification
    {
        IIdentificationResult Identify(IConnection connection, IIdentificationProcessHandler processHandler);
    }
}

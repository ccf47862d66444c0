using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Finds the description of the application that runs on the device behind the connection:
    /// uploaded from the device, or matched against the application descriptions of the repository.
    /// </summary>
    public interface IApplicationIdentification : IConnectionStrategy
    {
        bool SupportsUploadDescriptionAsFallback { get; }

        bool IsCompatible(IApplicationDescription applicationDescription);

        IApplicationDescription UploadDescriptionAsDefault();

        IApplicationDescription UploadDescriptionAsFallback();
    }
}

using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SliceIO.Contracts.Services
{
    /// <summary>The add-in page that configures the modules of a SliceIO station.</summary>
    public interface ISliceIOAddInControl : IAddInControl
    {
        void Initialize(IAddInControlDescription controlDescription, IDevice device);
    }
}

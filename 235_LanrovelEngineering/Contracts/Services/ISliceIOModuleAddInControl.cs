using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SliceIO.Contracts.Services
{
    /// <summary>The add-in page that configures one module of a SliceIO station.</summary>
    public interface ISliceIOModuleAddInControl : IAddInControl
    {
        void Initialize(IAddInControlDescription controlDescription, IDeviceModule module);
    }
}

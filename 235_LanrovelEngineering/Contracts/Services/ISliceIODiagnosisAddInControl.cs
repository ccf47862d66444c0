using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SliceIO.Contracts.Services
{
    /// <summary>The add-in page that shows the diagnosis of a SliceIO station.</summary>
    public interface ISliceIODiagnosisAddInControl : IAddInControl
    {
        void Initialize(IAddInControlDescription controlDescription, IDevice device);
    }
}

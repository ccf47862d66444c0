using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// A custom delegate to retrieve parameters from a device container
  /// </summary>
  /// <param name="device">the device container</param>
  /// <param name="indexId">the unique index id of a parameter</param>
  /// <returns>the specified parameter or null</returns>
  public delegate IParameter GetParameterDelegate(IDevice device, IndexId indexId);
}

/*
 * Decides whether a context object is a device whose description's encoded type starts with "82",
 * ignoring case. Non-devices, devices without a description and empty encoded types all give
 * false.
 */
using System;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device8200.Strategies
{
  public static class EncodedTypeEquator8200
  {
    static IDescriptionManager descriptionManager;
    public static bool Is8200(object context)
    {
      if (!(context is IDevice device))
        return false;
      var description = DescriptionManager.GetDescription(device);
      if (description is null)
        return false;
      string encodedType = description.Identity.EncodedType;
      if (string.IsNullOrEmpty(encodedType))
        return false;
      return encodedType.StartsWith("82", StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Resolved on first access and cached in the static field, so later calls reuse the same
    /// service.
    /// </summary>
    private static IDescriptionManager DescriptionManager => descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
  }
}

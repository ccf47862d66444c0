/*
 * Classifies a context object by its encoded type string, taken from a device application preview
 * directly or looked up for a device through the description manager. Any code starting with the
 * prefix counts as I700, while only an exact match counts as double-axis.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering;
using Microsoft.Practices.Unity;
using System;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI700Base
{
  public class I700EncodedTypeEquator
  {
    private IDescriptionManager descriptionManager;
    [Dependency]
    public IDescriptionManager DescriptionManager
    {
      get
      {
        // The injection is attempted on every get while the field is still null. If it assigns
        // nothing, null is returned.
        if (descriptionManager == null)
        {
          SystemManager.InjectServices(this);
        }
        return descriptionManager;
      }
      set => descriptionManager = value;
    }

    private const string EncodedTypePrefix = "690700";
    private const string EncodedTypeDoubleAxis = "69070002";

    public bool IsI700(object context)
    {
      var encodedType = GetEncodedType(context);
      if (string.IsNullOrEmpty(encodedType))
      {
        return false;
      }

      return encodedType.StartsWith(EncodedTypePrefix, StringComparison.OrdinalIgnoreCase);
    }

    public bool IsDoubleAxis(object context)
    {
      var encodedType = GetEncodedType(context);
      if (string.IsNullOrEmpty(encodedType))
      {
        return false;
      }

      // This is exact equality, so a longer code that merely begins with "69070002" is not treated
      // as double-axis.
      return encodedType == EncodedTypeDoubleAxis;
    }

    private string GetEncodedType(object context)
    {
      string encodedType = null;

      // A null context or any other type leaves the value null, so both checks return false.
      if (context is IDeviceApplicationPreview preview)
      {
        encodedType = preview.EncodedType;
      }
      else if (context is IDevice device)
      {
        // A missing description or identity yields null here instead of throwing.
        encodedType = DescriptionManager.GetDescription(device)?.Identity?.EncodedType;
      }

      return encodedType;
    }
  }
}

/*
 * Decides whether a library's CodeMeter licence is present by searching for a dongle that carries
 * the product code under the main firm code or any alternative firm code. It also builds user
 * texts from the stored codes and the display name.
 */
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
  internal class CodeMeterLibraryLicenseInfo : ICodeMeterLibraryLicenseInfo2
  {
    public CodeMeterLibraryLicenseInfo(string displayName, uint firmCode, uint productCode, string activationUrl, string activationMail, IEnumerable<uint> alternativeFirmCodes)
    {
      DisplayName = displayName;
      FirmCode = firmCode;
      ProductCode = productCode;
      ActivationUrl = activationUrl;
      ActivationMail = activationMail;
      AlternativeFirmCodes = alternativeFirmCodes;
    }

    public string DisplayName { get; }
    public uint FirmCode { get; }
    public uint ProductCode { get; }
    public string ActivationUrl { get; }
    public string ActivationMail { get; }

    public bool CheckLicense()
    {
      try {
        try {
          // The main firm code comes first, followed by any alternatives; a null alternative list
          // leaves just the main code.
          IList<uint> firmCodes = new List<uint> { FirmCode };
          if (AlternativeFirmCodes != null) {
            firmCodes.AddRange(AlternativeFirmCodes);
          }
          // Only whether the lookup succeeds matters: the found dongle is disposed at once, and
          // any exception, including one from a null result, makes the check return false.
          CodeMeterDongle.FindByProductCode(firmCodes, ProductCode, false, false).Dispose();
        }
        catch {
          return false;
        }
        return true;
      }
      catch {
        return false;
      }
    }

    public string DetailsText {
      get {
        return string.Format(Strings.LicenseDetailsText, FirmCode, ProductCode);
      }
    }

    public string NoLicenseText {
      get {
        return string.Format(Strings.NoLicenseText, DisplayName);
      }
    }

    public IEnumerable<uint> AlternativeFirmCodes { get; }
  }
}

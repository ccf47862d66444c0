using Lanrovel.PlcDesigner.Common;

namespace Lanrovel.PlcDesigner.Fast.Plugin
{
  /// <summary>
  /// Limits of the technology application (TA) numbers the product code page accepts.
  /// </summary>
  internal static class Helper
  {
    /// <summary>
    /// With the "ta_lanrovel_edit" option on, every TA number from 1; else only those from the
    /// first PTA number on.
    /// </summary>
    internal static uint GetMinimalTaNumber()
    {
      return LanrovelHelper.Is_TaLanrovelOn_ArgSet() ? 1 : APEnvironment.LanrovelLesAdapter.TaIdentification.TaPtaNumber;
    }
  }
}

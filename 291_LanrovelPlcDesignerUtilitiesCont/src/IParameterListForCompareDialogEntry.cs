/*
 * Compare-dialog parameter entry: fixed index and subindex, plus a settable ignore flag and
 * compare window.
 */
namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface IParameterListForCompareDialogEntry
  {
    int Index { get; }

    int SubIndex { get; }

    bool Ignore { get; set; }

    int CompareWindowInIncrementsOfDeviceValue { get; set; }
  }
}

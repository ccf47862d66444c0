/*
 * Lists the device variants that safety validation code can tell apart.
 */
namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    public enum LanrovelDeviceType
    {
        i950TaCia402Ori750,
        i950TaCiaAdvanced,
        i950OtherTa
    }
}

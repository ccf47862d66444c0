// Holds the safety configuration names the TOS placeholders read; written below as they are needed.
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Hardware.SafetyConfiguration
{
}

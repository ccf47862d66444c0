// Holds the safety validation's utilities; the names its files use from it are written below as they are needed.
namespace Lanrovel.Oscilloscope2.SafetyValidation.Utility
{
}

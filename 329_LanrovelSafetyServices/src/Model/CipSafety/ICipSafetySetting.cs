/*
 * Marker interface without members for settings in the CIP Safety model.
 */
namespace Lanrovel.Safety.Model.CipSafety
{
    public interface ICipSafetySetting
    {
    }
}

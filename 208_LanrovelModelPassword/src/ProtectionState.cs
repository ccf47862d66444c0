/*
 * Defines three protection states: disabled, enabled and unknown.
 */
namespace Lanrovel.Model.Password
{
    public enum ProtectionState
    {
        Disabled = 0,
        Enabled = 1,
        Unknown = 2
    }
}

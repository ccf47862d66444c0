/*
 * Two-value enum splitting commands into default and generic groups.
 */
namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum CommandGroup
    {
        Default = 0,
        Generic = 1,
    }
}

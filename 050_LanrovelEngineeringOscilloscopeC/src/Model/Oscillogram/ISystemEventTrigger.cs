/*
 * A trigger tied to a system event, given by the event's name as a string.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ISystemEventTrigger : ITrigger
    {
        string SystemEvent { get; set; }
    }
}

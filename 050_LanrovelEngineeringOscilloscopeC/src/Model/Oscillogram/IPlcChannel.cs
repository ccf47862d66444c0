/*
 * A PLC channel that carries a current task context and a loaded one.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IPlcChannel : IChannel
    {
        ITask TaskContext { get; set; }
        ITask LoadedTaskContext { get; set; }
    }
}

/*
 * Channel that also carries two task references. Clone copies the base channel state through
 * CopyTo into a new PlcChannel built with a cloned signal source, then copies both task references
 * as they are, so the original and the clone point to the same task objects.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A channel recording a PLC variable in the context of a PLC task.
    /// </summary>
    internal sealed class PlcChannel : Channel, IPlcChannel
    {
        public PlcChannel(uint number) : base(number)
        {
        }

        public PlcChannel(uint number, ISignalSource signalSource) : base(number, signalSource)
        {
        }

        public ITask TaskContext { get; set; }

        public ITask LoadedTaskContext { get; set; }

        public override IChannel Clone()
        {
            PlcChannel channel = CopyTo(new PlcChannel(Number, SignalSource?.Clone()));
            channel.TaskContext = TaskContext;
            channel.LoadedTaskContext = LoadedTaskContext;
            return channel;
        }
    }
}

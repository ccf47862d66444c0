using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// An online oscillogram recorded in one of several control stages.
    /// </summary>
    internal sealed class StagedOscillogram : OnlineOscillogram, IStagedOscillogram
    {
        public StagedOscillogram(IChannelCollection channels) : base(channels)
        {
            SelectableStages = new Collection<Stage>();
        }

        public Stage ActiveStage { get; set; }

        public Collection<Stage> SelectableStages { get; set; }
    }
}

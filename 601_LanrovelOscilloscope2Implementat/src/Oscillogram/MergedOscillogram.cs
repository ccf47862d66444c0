using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// The view that lays the other oscillograms of the list over each other, each shifted by its own position.
    /// </summary>
    internal sealed class MergedOscillogram : Oscillogram, IMergedOscillogram
    {
        private readonly Dictionary<IOscillogram, long> _positions = new Dictionary<IOscillogram, long>();

        public MergedOscillogram(IChannelCollection channels) : base(channels)
        {
        }

        /// <summary>
        /// The oscillograms of the list other than this one.
        /// </summary>
        public ReadOnlyCollection<IOscillogram> MergedOscillograms
        {
            get
            {
                var oscillograms = ParentList?.Oscillograms.Where(o => !ReferenceEquals(o, this)).ToList() ?? new List<IOscillogram>();
                return oscillograms.AsReadOnly();
            }
        }

        public long GetPosition(IOscillogram oscillogram)
        {
            long position;
            return oscillogram != null && _positions.TryGetValue(oscillogram, out position) ? position : 0;
        }

        public void SetPosition(IOscillogram oscillogram, long position)
        {
            if (oscillogram == null)
            {
                return;
            }

            _positions[oscillogram] = position;
            OnPropertyChanged("MergedOscillograms");
        }
    }
}

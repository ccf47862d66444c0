/*
 * Holds the open oscillograms, one of which can be selected, and raises events when one is added,
 * removed or selected.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IOscillogramList
    {
        IOscillogram SelectedOscillogram { get; set; }
        ReadOnlyCollection<IOscillogram> Oscillograms { get; }

        void Add(IOscillogram oscillogram);
        /// <summary>
        /// Looks up an oscillogram by type T rather than by instance. T must implement
        /// IOscillogram.
        /// </summary>
        T Find<T>() where T : IOscillogram;
        void Remove(IOscillogram oscillogram);
        void Clear();

        event EventHandler<OscillogramEventArgs> OscillogramAdded;
        event EventHandler<OscillogramEventArgs> OscillogramRemoved;
        event EventHandler<OscillogramEventArgs> OscillogramSelected;
    }
}

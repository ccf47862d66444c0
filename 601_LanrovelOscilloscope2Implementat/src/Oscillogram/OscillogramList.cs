/*
 * Keeps the ordered list of oscillograms and the current selection, and raises added, removed and
 * selected events. Adding a member sets its ParentList to this list, and removing one sets it to
 * null. When a second oscillogram is added, a merged oscillogram with eight channels is inserted
 * just ahead of it. When removals bring the list down to two entries, that merged oscillogram is
 * taken out again. After a removal the first remaining entry is selected, unless the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// An oscillogram list.
    /// </summary>
    internal sealed class OscillogramList : IOscillogramList
    {
        #region fields

        /// <summary>
        /// The underlying oscillogram collection.
        /// </summary>
        private readonly List<IOscillogram> _oscillograms = new List<IOscillogram>();

        /// <summary>
        /// The currently selected oscillogram.
        /// </summary>
        private IOscillogram _selectedOscillogram;

        #endregion

        #region IOscillogramList implementation

        public IOscillogram SelectedOscillogram
        {
            get
            {
                return _selectedOscillogram;
            }

            set
            {
                // Only a member of the list can be selected; any other value, null included,
                // clears the selection. The event fires on every assignment, even when the
                // selection stays the same.
                _selectedOscillogram = _oscillograms.Contains(value) ? value : null;

                if (OscillogramSelected != null)
                {
                    OscillogramSelected(this, new OscillogramEventArgs(_selectedOscillogram));
                }
            }
        }

        public event EventHandler<OscillogramEventArgs> OscillogramAdded;

        public event EventHandler<OscillogramEventArgs> OscillogramRemoved;

        public event EventHandler<OscillogramEventArgs> OscillogramSelected;

        /// <summary>
        /// Gets oscillograms.
        /// </summary>
        public ReadOnlyCollection<IOscillogram> Oscillograms
        {
            get
            {
                // The wrapper is read-only but views the live list, so it shows later adds and
                // removes.
                return _oscillograms.AsReadOnly();
            }
        }

        public T Find<T>() where T : IOscillogram
        {
            // Returns the first match in list order and throws InvalidOperationException when no
            // member is a T.
            return (T)Oscillograms.First(o => o is T);
        }

        public void Add(IOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException("oscillogram", "oscillogram may not be null.");
            }

            //
            // Automatically add a merged oscillogram, if this is the second oscillogram instance to be added.
            //

            if (_oscillograms.Count == 1)
            {
                // Runs only when exactly one oscillogram is present. Example: with [A], Add(B)
                // gives [A, merged, B] and raises OscillogramAdded twice, merged first; a third
                // Add finds Count 3 and adds no further merged oscillogram.
                MergedOscillogram mergedOscillogram = new MergedOscillogram(new ChannelList(new MergedChannel[]
                                                                                {
                                                                                    new MergedChannel(1),
                                                                                    new MergedChannel(2),
                                                                                    new MergedChannel(3),
                                                                                    new MergedChannel(4),
                                                                                    new MergedChannel(5),
                                                                                    new MergedChannel(6),
                                                                                    new MergedChannel(7),
                                                                                    new MergedChannel(8)
                                                                                }))
                {
                    ParentList = this
                };
                _oscillograms.Add(mergedOscillogram);

                if (OscillogramAdded != null)
                {
                    OscillogramAdded(this, new OscillogramEventArgs(mergedOscillogram));
                }
            }

            //
            // Add the oscillogram.
            //

            _oscillograms.Add(oscillogram);
            // The parent link is set after the item is in the list and before handlers run, so
            // handlers already see it attached.
            oscillogram.ParentList = this;

            if (OscillogramAdded != null)
            {
                OscillogramAdded(this, new OscillogramEventArgs(oscillogram));
            }
        }

        /// <summary>
        /// Null is ignored. Otherwise the item is detached and announced, the merged entry may be
        /// dropped, and the first entry is selected.
        /// </summary>
        public void Remove(IOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                return;
            }

            //
            // Remove the oscillogram.
            //

            _oscillograms.Remove(oscillogram);
            oscillogram.ParentList = null;

            if (OscillogramRemoved != null)
            {
                OscillogramRemoved(this, new OscillogramEventArgs(oscillogram));
            }

            // Stops on an empty list, since the reselection below reads index 0.
            if (_oscillograms.Count == 0)
            {
                return;
            }

            //
            // Automatically remove the merged oscillogram, if the last but one oscillogram instance was removed. 
            //

            if (_oscillograms.Count == 2)
            {
                // Example: [A, merged, B] minus B leaves [A, merged], so the merged entry is
                // removed and announced, leaving [A], which is then selected. If the merged entry
                // itself was removed, none is found and nothing more is dropped.
                IMergedOscillogram mergedOscillogram = _oscillograms.OfType<IMergedOscillogram>().FirstOrDefault();
                if (mergedOscillogram != null)
                {
                    _oscillograms.Remove(mergedOscillogram);
                    mergedOscillogram.ParentList = null;

                    if (OscillogramRemoved != null)
                    {
                        OscillogramRemoved(this, new OscillogramEventArgs(mergedOscillogram));
                    }
                }
            }

            //
            //1st in list will be selected, this can only happen if user removes an oscillogram.
            //

            SelectedOscillogram = _oscillograms[0];
        }

        public void Clear()
        {
            List<IOscillogram> oscillogramsToRemove = new List<IOscillogram>();
            // Removes from a copy, because Remove changes _oscillograms and enumerating the live
            // list while it changes would throw.
            oscillogramsToRemove.AddRange(_oscillograms);

            foreach (IOscillogram oscillogram in oscillogramsToRemove)
            {
                Remove(oscillogram);
            }
        }

        #endregion
    }
}

/*
 * Tracks a count of finished steps against a total that can grow while work runs. Subscribers of
 * Updated are notified on the primary thread after every change.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal class Progress
    {
        private string _taskName;
        private int _nTotal;
        private int _i;

        private WeakMulticastDelegate _updated;

        private void SignalUpdate()
        {
            if (_updated != null)
            {
                Common.InvokeInPrimaryThread(() => _updated.Invoke(new object[0]));
            }
        }

        public void Start(int nTotal)
        {
            _nTotal = nTotal;
            _i = 0;
            SignalUpdate();
        }

        public void Stop()
        {
            // Setting both counters to zero makes Running false and Value zero.
            _i = 0;
            _nTotal = 0;
            _taskName = string.Empty;
            SignalUpdate();
        }

        public void Add(int n)
        {
            // Raising the total lowers Value until more steps finish.
            _nTotal += n;
            SignalUpdate();
        }

        public void Increment()
        {
            // The count is capped at the total, so extra increments never push Value above 1.
            _i = System.Math.Min(_i + 1, _nTotal);
            SignalUpdate();
        }

        /// <summary>
        /// Value is zero while no total is set. For example, 1 of 4 gives 0.25, and Percent gives
        /// 25.
        /// </summary>
        public double Value { get { return (_nTotal >= 1) ? (_i / (double)_nTotal) : 0; } }

        public int Percent { get { return (int)(Value * 100.0); } }

        public override string ToString()
        {
            return string.Format("{0}: {1}/{2} ({3}%)",
                Strings.ProgressCollectingCrossReferences,
                _i, _nTotal, Percent);
        }

        public bool Running { get { return _nTotal > 0 && _i < _nTotal; } }

        public event ProgressUpdated Updated
        {
            add { _updated = WeakMulticastDelegate.CombineUnique(_updated, value); }
            remove { _updated = WeakMulticastDelegate.Remove(_updated, value); }
        }
    }
}

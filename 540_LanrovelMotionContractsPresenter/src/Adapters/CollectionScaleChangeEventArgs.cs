using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// Collection change event args carrying the changed item and its scale type.
    /// </summary>
    public class CollectionScaleChangeEventArgs : CollectionChangeEventArgs
    {
        private MeasureSystemType scaleType;
        private PhaseData item;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="action">The action that created the change</param>
        /// <param name="scaleType">The scale type of the item that has been changed</param>
        /// <param name="item">The item that has been changed</param>
        public CollectionScaleChangeEventArgs(
            CollectionChangeAction action,
            MeasureSystemType scaleType,
            PhaseData item) : 
                base(action, item)
        {
            // The base class also keeps the item as Element, typed as object. Item exposes the
            // same reference as PhaseData.
            this.scaleType = scaleType;
            // A separate typed copy avoids casting Element. Both always refer to the same item
            // because the private setter is never called.
            this.item = item;
        }

        /// <summary>
        /// The item that is being changed, resized or deleted
        /// </summary>
        public PhaseData Item 
        {
            // This may be null if the constructor was given null. No check is made.
            get { return this.item; }
            private set { this.item = value; }
        }

        /// <summary>
        /// The scale type of item that is being changed, resized or deleted
        /// </summary>
        public MeasureSystemType ScaleType 
        {
            get { return this.scaleType; }
            private set { this.scaleType = value; }
        }
    }

}

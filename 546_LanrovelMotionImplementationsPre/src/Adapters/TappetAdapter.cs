/*
 * Wraps an ITrack for the presenter. Id, Name, WorkingDirection and TrackMode are read straight
 * through from the wrapped track, while selection and visibility are state kept only by the
 * adapter. Changes raised by the track are raised again under the same property name with the
 * adapter as sender, so listeners on the adapter see both kinds of change.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System.ComponentModel;
    using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    internal class TappetAdapter
        : ITrackAdapter
    {
        /// <summary>
        /// The wrapped track; its change notifications are forwarded through this adapter.
        /// </summary>
        private readonly ITrack tappet;

        private bool isSelected;
        private bool isVisible;

        /// <summary>
        /// Backing delegate for the explicit PropertyChanged accessors; null while nobody is
        /// subscribed.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        public TappetAdapter(
            ITrack tappet)
        {
            this.tappet = tappet;
            ((INotifyPropertyChanged)this.tappet).PropertyChanged += this.TappetPropertyChanged;
            // Adapters start visible and unselected, since isSelected keeps its default of false.
            this.isVisible = true;
        }

        public int Id
        {
            get { return this.tappet.Id; }
        }

        public string Name
        {
            get { return this.tappet.Name; }
        }

        public WorkingDirection WorkingDirection
        {
            get { return this.tappet.WorkingDirection; }
        }

        public TrackMode TrackMode
        {
            get { return this.tappet.TrackMode; }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            internal set
            {
                // The equality guard means setting the current value raises no event.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.InvokePropertyChanged("IsSelected");
                }
            }
        }

        public bool IsVisible
        {
            get { return this.isVisible; }
            internal set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.InvokePropertyChanged("IsVisible");
                }
            }
        }

        private void TappetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The track's property name passes through unchanged, e.g. a "Name" change on the
            // track reaches adapter listeners as "Name".
            this.InvokePropertyChanged(e.PropertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.propertyChanged += value; }

            remove { this.propertyChanged -= value; }
        }

        private void InvokePropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
            {
                // The event args carry the adapter itself along with the property name.
                this.propertyChanged(this, new ElementPropertyArgs(propertyName, this));
            }
        }
    }
}

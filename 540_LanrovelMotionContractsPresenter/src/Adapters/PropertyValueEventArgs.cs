using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// Property changed occurring for property.
    /// </summary>
    public sealed class PropertyValueEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// The value is kept alongside the property name so handlers need not read the property
        /// back from the sender.
        /// </summary>
        private object value;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Current value of property.</param>
        public PropertyValueEventArgs(string propertyName, object value) : base (propertyName)
        {
            this.Value = value;
        }
        /// <summary>
        /// Value of property
        /// </summary>
        public object Value
        {
            get { return this.value; }
            // The internal setter lets this assembly replace the value after construction, while
            // other handlers see it read-only.
            internal set { this.value = value; }
        }
    }
}

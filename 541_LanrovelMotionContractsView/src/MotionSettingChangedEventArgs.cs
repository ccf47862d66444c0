using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Event Arguments for motion setting changed event
    /// </summary>
    public class MotionSettingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the MotionSettingChangedEventArgs class.
        /// </summary>
        /// <param name="propertyName">PropertyName to be changed.</param>
        /// <param name="propertyValue">PropertyValue to be changed.</param>
        public MotionSettingChangedEventArgs(string propertyName, object propertyValue)
        {
            // Name and value are set once; handlers must cast PropertyValue to the type that goes
            // with PropertyName.
            PropertyName = propertyName;
            PropertyValue = propertyValue;
        }

        /// <summary>
        /// Gets the name of the changed motion setting property.
        /// </summary>
        public string PropertyName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the new value of the changed motion setting property.
        /// </summary>
        public object PropertyValue
        {
            // Boxed as object, so a value type arrives boxed and null stays possible.
            get;
            private set;
        }
    }
}

namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using System;
    using Motion.Gui.PropertyControl;

    /// <summary>
    /// Condition event args.
    /// </summary>
    public class ConditionEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Get and Set Parameter.
        /// </summary>
        public MarginProperty Parameter { get; set; }

        /// <summary>
        /// Get and Set Value.
        /// </summary>
        public string Value { get; set; }


        /// <summary>
        /// Gets and sets component id.
        /// </summary>
        public int ComponentId { get; set; }
        #endregion Properties
    }
}

namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using System;
    using Motion.Gui.PropertyControl;

    /// <summary>
    /// Position event arguments.
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Get and Set Parameter.
        /// </summary>
        public PositionParameter Parameter { get; set; }

        /// <summary>
        /// Gets and sets value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets and sets component id.
        /// </summary>
        public int ComponentId { get; set; }

        #endregion Properties
    }
}

using System;

using Lanrovel.Motion.Gui.PropertyControl;

namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    /// <summary>
    /// Class for handling the property event of contactors.
    /// </summary>
    public class ContactorPropertyEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ContactorPropertyEventArgs()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the parameter property.
        /// </summary>
        public ContactorProperty Parameter { get; set; }

        /// <summary>
        /// Gets/sets the value of the parameter.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets/sets the id of the component.
        /// </summary>
        public int ComponentId { get; set; }

        #endregion
    }
}

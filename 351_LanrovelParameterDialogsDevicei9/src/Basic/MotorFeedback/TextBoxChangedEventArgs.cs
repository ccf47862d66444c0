namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    using System;

    /// <summary>
    /// Custom event arguments for change of <see cref="LinearIntegerValueControl"/> textbox.
    /// </summary>
    public class TextBoxChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether [text is valid value].
        /// </summary>
        internal bool TextIsValidValue { get; set; }
    }
}

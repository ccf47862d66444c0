namespace Lanrovel.Motion.Gui.PropertyControl.Properties;

using System;

/// <summary>
/// The point table property event args.
/// </summary>
public class PointTablePropertyEventArgs : EventArgs
{
    #region Properties

    /// <summary>
    /// Gets or sets the property name.
    /// </summary>
    public string PropertyName { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    public object Value { get; set; }

    #endregion
}

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// Event handler for an object related notification.
    /// </summary>
    /// <param name="sender">
    /// Sender of this notification, i.e. the source of the event.
    /// </param>
    /// <param name="e">
    /// See <see cref="System.EventArgs"/> or one of its derived classes.
    /// </param>
    public delegate void ObjectNodeEventHandler(object sender, ObjectNodeEventArgs e);
}

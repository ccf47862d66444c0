namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
	/// <summary>
	/// Incoming object event handler for incoming object events.
	/// </summary>
	public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);
}

namespace PELTELOR.ElreVia.VisuGenerated
{
	/// <summary>
	/// Used to delegate the MessageEvent
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)6400)]
	public delegate void LogMessageEventHandler(object sender, LogMessageEventArgs e);
}

namespace PELTELOR.ElreVia.CFCObject
{
	[Core.Components.ReleasedInterface]
	public interface ICFCRoutingConnection
	{
		/// <summary>
		/// Identifies the connection that this routing data belongs to.
		/// </summary>
		long ConnectionId { get; set; }
		
		ICFCPoint StartPoint { get; set; }
		
		/// <summary>
		/// Wenn <c>true</c> wird die Page trotz Optimierung nicht geroutet sondern es wird eine Linie von Anfangs- zu Endpunkt gezeichnet.
		/// </summary>
		bool IsUnroutable { get; set; }

        /// <summary>
        /// Returns a ChaptedPage Id or null.
        /// </summary>
        long? CorrespondingPageId { get; set; }
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCRoutingConnection2 : ICFCRoutingConnection
    {
        /// <summary>
        /// Adds a lock flag to the routing data.
        /// </summary>
        bool IsLocked { get; set; }
    }
}

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// Implement this interface in all ConfigNodeData-objects that should be able integrate
	/// into the driver managment.
	/// </summary>
	internal interface IBlockDriverNode
	{
		/// <summary>
		/// Defines the name corresponding to this driver.
		/// </summary>
		string Name
		{
			// The name is the link that ties this node to its entry in the driver management.
			get;
		}

		/// <summary>
        /// The driver which is sharing the settings with this driver node.
		/// </summary>
        ICmpBlkDrv Driver
		{
			// Read-only here; the node exposes the shared driver but does not reassign it.
			get;

		}
	}
}

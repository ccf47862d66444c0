/*
 * Helpers that find gateway nodes in the network tree: one reports whether any top-level gateway
 * is scanning, and the other walks up from a node to its enclosing gateway.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	using System;

	using PELTELOR.ElreVia.Controls.Controls;
	
	internal abstract class NetworkModelHelper
	{
		public static bool AnyGatewayScanRunning (ITreeTableNode sentinel)
		{
			// Only direct children of the sentinel are checked, and children that are not gateways
			// are skipped.
			for (int i = 0; i < sentinel.ChildCount; i++)
			{
				GatewayNetworkNode node = sentinel.GetChild (i) as GatewayNetworkNode;
				if (node != null && node.NetworkScanInProgress)
					return true;
			}
			return false;
		}

		public static GatewayNetworkNode GetGatewayNode (NetworkNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			// Extended-scan nodes belong to no gateway, so null is returned without walking up.
			if (node is ExtendedNetworkScanParentNode || node is ExtendedNetworkScanResultNode)
				return null;
			GatewayNetworkNode gateway = node as GatewayNetworkNode;
			if (gateway != null)
				return gateway;
			for (node = (NetworkNode)node.Parent; node != null; node = (NetworkNode)node.Parent)
			{
				gateway = node as GatewayNetworkNode;
				if (gateway != null)
					return gateway;
			}
			return null;
		}
	}
}

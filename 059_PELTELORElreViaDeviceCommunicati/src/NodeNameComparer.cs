/*
 * Orders device nodes by name, with null names first, and breaks ties with SystemAddressComparer;
 * any non-device object compares as equal.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class NodeNameComparer : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			DeviceNetworkNode nodeX = x as DeviceNetworkNode;
			DeviceNetworkNode nodeY = y as DeviceNetworkNode;

			if (nodeX != null && nodeY != null)
			{
				// Equal names, including two null names, fall back to address order.
				if (nodeX.Name == nodeY.Name)
				{
					return (new SystemAddressComparer()).Compare(x, y);
				}

				if (nodeX.Name == null)
				{
					return -1;
				}

				if (nodeY.Name == null)
				{
					return 1;
				}

				return nodeX.Name.CompareTo(nodeY.Name);
			}

			return 0;
		}

		#endregion
	}
}

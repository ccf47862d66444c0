/*
 * Orders device nodes by their address strings, read as dot-separated groups of four hex digits
 * and compared numerically group by group. When the leading groups are equal, the shorter address
 * sorts first. Missing nodes or addresses, and text that fails to parse, compare as equal.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class SystemAddressComparer : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			DeviceNetworkNode nodeX = x as DeviceNetworkNode;
			DeviceNetworkNode nodeY = y as DeviceNetworkNode;

			if (nodeX != null && nodeY != null && nodeX.DeviceAddress != null && nodeY.DeviceAddress != null)
			{
				string stX = nodeX.DeviceAddress.ToString();
				string stY = nodeY.DeviceAddress.ToString();
				uint nX = 0, nY = 0;

				if (stX == stY)
				{
					return 0;
				}

				try
				{
					while (true)
					{
						nX = Convert.ToUInt16(stX.Substring(0,4), 16);
						nY = Convert.ToUInt16(stY.Substring(0,4), 16);

						if (nX < nY)
						{
							return -1;
						}

						if (nX > nY)
						{
							return 1;
						}

						if (stX.Length <= 4 || stY.Length <= 4)
						{
							break;
						}

						// Skips the four digits and the separator. For example, 0001.00A0 against
						// 0001.0100 ties on the first group, then 0x00A0 < 0x0100 gives -1.
						stX = stX.Substring(5);
						stY = stY.Substring(5);
					}

					if (stX.Length < stY.Length)
					{
						return -1;
					}

					return stX.Length > stY.Length ? 1 : 0;
				}
				catch
				{
				}
			}

			return 0;
		}

		#endregion
	}
}

/*
 * Leaf node for one endpoint found by an extended scan. It holds the IP address and port set at
 * construction, plus an optional host name. It takes no children and starts no online-state
 * update. Its property table lists the host name when one is set, then the address, the port and
 * an information text.
 */
using System;
using System.Collections;
using System.Net;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class ExtendedNetworkScanResultNode : NetworkNode
	{
		#region Implementation of ITreeTableNode

		public override string Name { get; set; }

		public override string NewName { get; set; }

		public override string TreeString => Name;

		#endregion

		public string HostName { get; set; } = string.Empty;

		/// <summary>
		/// ipAddress has to be non-null by the time FillPropertyTable runs, because that method
		/// calls ToString on it.
		/// </summary>
		public ExtendedNetworkScanResultNode(IPAddress ipAddress, ushort port)
		{
			IPAddress = ipAddress;
			Port = port;
		}

		public IPAddress IPAddress { get; private set; }

		public UInt16 Port {get; private set; }

		public override IAsyncResult BeginUpdateOnlineState(System.AsyncCallback callback, object state)
		{
			return null;
		}

		public override bool CanAddChildNode(NetworkNode node)
		{
			return false;
		}

		public override OnlineState EndUpdateOnlineState(
			IAsyncResult asyncResult
		)
		{
			return OnlineState.DontKnow;
		}

		public override void FillPropertyTable(
			IDictionary dictionary)
		{
			// Both null and empty host names leave this entry out, so only a resolved name is
			// shown.
			if (!string.IsNullOrEmpty(HostName))
			{
				dictionary[Strings.EnsHostName] = HostName;
			}
			dictionary[Strings.EnsIpAddress] = IPAddress.ToString();
			dictionary[Strings.EnsPort] = Port.ToString();
			dictionary[Strings.Information] = Strings.EnsResultInformation;
		}

		public override string GetNodeAddress()
		{
			return string.Empty;
		}

		public override NetworkNodeData GetNodeData()
		{
			const int EnsResultIndex = 6;

			// TreeString also returns Name here, so the tree string and the label match.
			return new NetworkNodeData(TreeString, Name, System.Drawing.FontStyle.Regular, EnsResultIndex);
		}
	}
}

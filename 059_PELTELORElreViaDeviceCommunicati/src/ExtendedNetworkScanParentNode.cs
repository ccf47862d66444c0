/*
 * Tree node that groups extended scan results under one parent. It accepts any child node and has
 * no address of its own. It starts no online-state update and always reports an unknown online
 * state. Its shown text gets the scanning label appended while ExtendedScanRunning is set.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class ExtendedNetworkScanParentNode : NetworkNode
	{
		#region Implementation of ITreeTableNode

		public override string Name { get; set; } = Strings.EnsName;
		public override string NewName { get; set; } = Strings.EnsName;

		/// <summary>
		/// GetNodeData reads this when it builds node data, so the flag's value at that moment
		/// decides the text. For example, with the flag set, name N is shown as "N (scanning
		/// label)".
		/// </summary>
		public override string TreeString 
			=> ExtendedScanRunning 
				? $"{Name} ({Strings.GWScanningLabel})" 
				: Name;
		
		#endregion

		public bool ExtendedScanRunning { get; set; }

		public override IAsyncResult BeginUpdateOnlineState(System.AsyncCallback callback, object state)
		{
			// No update is started, so null is returned instead of an async result.
			return null;
		}

		public override bool CanAddChildNode(NetworkNode node)
		{
			return true;
		}

		public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			return OnlineState.DontKnow;
		}

		public override void FillPropertyTable(IDictionary dictionary)
		{
			dictionary[Strings.Information] = Strings.EnsInformation;
		}

		public override string GetNodeAddress()
		{
			return string.Empty;
		}

		public override NetworkNodeData GetNodeData()
		{
			// The same text is used for both the tree string and the label.
			const int EnsImageIndex = 2;

			return new NetworkNodeData(TreeString, TreeString, System.Drawing.FontStyle.Regular, EnsImageIndex);
		}
	}
}

/*
 * List box wrapper for an address space node that shows the node's display name. Two items are
 * equal when their nodes are equal by the default comparer. The hash code comes from the same
 * node, so lookups agree with Equals.
 */
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using System.Collections.Generic;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	public class AddressSpaceNodeListBoxItem
	{
		internal readonly IAddressSpaceNode AddressSpaceNode;

		public AddressSpaceNodeListBoxItem( IAddressSpaceNode asn )
		{
			this.AddressSpaceNode = asn;
		}

		public override bool Equals( object obj )
		{
			var item = obj as AddressSpaceNodeListBoxItem;
			return item != null &&
				   EqualityComparer<IAddressSpaceNode>.Default.Equals( AddressSpaceNode, item.AddressSpaceNode );
		}

		public override int GetHashCode()
		{
			return 1152744431 + EqualityComparer<IAddressSpaceNode>.Default.GetHashCode( AddressSpaceNode );
		}

		public override string ToString()
		{
			return AddressSpaceNode.DisplayName;
		}
	}
}

/*
 * Orders address space tree nodes by their Name through one shared Instance; the private
 * constructor means no other instances are created.
 */
using System.Collections.Generic;
using Opc.Ua;
using ELREVIA.OpcUaDataModel.UI.Presenter;

namespace ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel
{
	class AdressSpaceNodeComparer : IComparer<AdressSpaceNode>
	{
		internal static AdressSpaceNodeComparer Instance { get; } = new AdressSpaceNodeComparer();

		AdressSpaceNodeComparer() { }

		public int Compare(AdressSpaceNode x, AdressSpaceNode y)
		{
			return x.Name.CompareTo(y.Name);
		}
	}
}

using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
	#region DeviceRepositoryNodeComparer

	/// <summary>
	/// Comparer to sort tree table view nodes of the device reposititory tree.
	/// </summary>
	internal class DeviceRepositoryNodeComparer : IComparer
	{
		#region Comparer members
		#region IComparer implementation

		/// <summary>
		/// Compare two objects of type ITreeTableNode
		/// </summary>
		/// <param name="x">object 1 to compare (must be of type ITreeTableNode)</param>
		/// <param name="y">object 2 to compare (must be of type ITreeTableNode)</param>
		/// <returns>compare result. Refer IComparer interface for details</returns>
		public int Compare(Object x, Object y)
		{
			ITreeTableNode node1 = x as ITreeTableNode;
			ITreeTableNode node2 = y as ITreeTableNode;

			// Null arguments are rejected. The type checks below decide the order for everything
			// else.
			if (x == null || y == null) throw new InvalidOperationException("Only tree table nodes can be compared.");

			// Same-kind nodes use the node's own CompareTo. Mixed kinds get a fixed sign from the
			// branches below.
			if (node1 is DeviceDescriptionNode)
			{
				if (node2 is DeviceDescriptionNode)
				{
					return ((DeviceDescriptionNode)node1).CompareTo(node2);
				}
				else
				{
					// A device description sorts after every other kind of node.
					return 1;
				}
			}
			else if (node1 is DefinedDeviceCategoryNode)
			{
				if (node2 is DefinedDeviceCategoryNode)
				{
					return ((DefinedDeviceCategoryNode)node1).CompareTo(node2);
				}
				else if (node2 is DeviceDescriptionNode)
				{
					return -1;
				}
				else
				{
					// Against a family, miscellaneous or subcategory node, a defined category
					// returns 1.
					return 1;
				}
			}
			else if (node1 is DeviceFamilyNode)
			{
				if (node2 is DeviceFamilyNode)
				{
					return ((DeviceFamilyNode)node1).CompareTo(node2);
				}
				else if (node2 is DeviceDescriptionNode || node2 is DefinedDeviceCategoryNode)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			else if (node1 is MiscellaneousDeviceCategoryNode)
			{
				if (node2 is MiscellaneousDeviceCategoryNode)
				{
					// All miscellaneous category nodes compare equal among themselves.
					return 0;
				}
				else
				{
					// A miscellaneous category returns -1 against every other kind of node.
					return -1;
				}
			}
			else if (node1 is SubCategoryNode)
			{
				if (node2 is SubCategoryNode)
				{
					// Subcategories are ordered by their SubCategory values.
					return (node1 as SubCategoryNode).SubCategory.CompareTo((node2 as SubCategoryNode).SubCategory);
				}
				else if (node2 is MiscellaneousDeviceCategoryNode)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				// An ITreeTableNode of a kind not listed above, or a non-node first argument, ends
				// here.
				throw new InvalidOperationException("Unknown tree table node type.");
			}
		}
		#endregion

		#endregion

	}
	#endregion
}

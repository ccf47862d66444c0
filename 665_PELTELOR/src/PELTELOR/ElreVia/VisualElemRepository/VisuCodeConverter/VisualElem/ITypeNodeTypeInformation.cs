/*
 * Provides helpers over a tree of type nodes: a comparer that sorts nodes by CRC id, an adapter
 * exposing a node as type information together with a library path, and static walks up the Parent
 * chain. The walks find the nearest multiple-usage or animation-pointer ancestor and build dotted
 * paths from normalized identifiers. Each path is assembled from the root down by prepending
 * ancestor names.
 */
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem
{
	internal sealed class TypeNodeComparer : System.Collections.IComparer
	{
		/// <summary>
		/// Sorts ascending by CRCIdNumber. For example, ids 5 and 9 give -1. Equal ids, or any
		/// argument that is not an ITypeNode, give 0.
		/// </summary>
		public int Compare(object x, object y)
		{
			int result = 0;

			if ((x is ITypeNode) && (y is ITypeNode))
			{
				ITypeNode tn1 = (ITypeNode)x;
				ITypeNode tn2 = (ITypeNode)y;
				if (tn1.CRCIdNumber < tn2.CRCIdNumber)
				{
					result = -1;
				}
				else if (tn1.CRCIdNumber > tn2.CRCIdNumber)
				{
					result = 1;
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Delegates on each call to the wrapped node, so name and attributes always reflect the node's
	/// current state; the library path is fixed at construction.
	/// </summary>
	internal sealed class TypeNodeTypeInformation : ITypeInformation2
	{
		private ITypeNode _typeNode;
		private string _stLibraryPath;

		internal TypeNodeTypeInformation(ITypeNode typeNode, string stLibraryPath)
		{
			_typeNode = typeNode;
			_stLibraryPath = stLibraryPath;
		}

		public string Name
		{
			get { return _typeNode.Name; }
		}

		public bool HasAttribute(string stAttribute)
		{
			return _typeNode.Attributes.HasAttribute(stAttribute);
		}

		public string LibraryPath
		{
			get { return _stLibraryPath; }
		}
	}

	internal abstract class TypeNodeUtilities
	{
		/// <summary>
		/// Walks from the given node towards the root. Until a node with the "MultipleUsage"
		/// attribute is met, the ref node moves along, so it ends at that node, or at the root if
		/// there is none. From that node up, names are prepended with dots and the leading dot is
		/// then stripped. With an empty start and the chain C (marked) to B to A, the path becomes
		/// ".C", then ".B.C", then ".A.B.C", and finally "A.B.C".
		/// </summary>
		internal static bool BelongsToMultipleUsageNode(
			IConverterContext converterContext,
			ref ITypeNode multipleUsageNode,
			ref string stNormalizedNodePath)
		{
			bool bBelongsToMUNode = false;
			ITypeNode tn = multipleUsageNode;
			while (tn != null)
			{
				if (!bBelongsToMUNode)
				{
					bBelongsToMUNode = tn.Attributes.HasAttribute("MultipleUsage");
					multipleUsageNode = tn;
				}

				if (bBelongsToMUNode)
				{
					string node = converterContext.IdentifierGenerator.GetNormalizedIdentifier(tn.Name,IdentifierType.GlobalPLCIdentifier);
					stNormalizedNodePath = stNormalizedNodePath.Insert(0, node);
					stNormalizedNodePath = stNormalizedNodePath.Insert(0, ".");
				}

				tn = tn.Parent;
			}

			if (stNormalizedNodePath != string.Empty)
			{
				stNormalizedNodePath = stNormalizedNodePath.Remove(0, 1);
			}

			return bBelongsToMUNode;
		}
		
		/// <summary>
		/// Only ancestors are checked, never the node itself; the walk stops at the first pointer
		/// node that points to an animation.
		/// </summary>
		internal static bool BelongsToAnimationNode(ITypeNode typeNode)
		{
			bool bBelongs = false;
			ITypeNode tn = typeNode;
			while (tn != null && tn.Parent != null && !bBelongs)
			{
				tn = tn.Parent;
				if (tn != null &&(tn is IPointerTypeNode))
				{
					bBelongs = ((IPointerTypeNode)tn).IsPointerToAnimation;
				}
			}

			return bBelongs;
		}

		/// <summary>
		/// Uses the same walk as BelongsToAnimationNode, then builds the dotted path from the node
		/// it stopped on up to the root. For the chain R to P (animation pointer) to N, it stops at
		/// P and returns "R.P"; with no such ancestor it stops at the root.
		/// </summary>
		internal static string GetAnimationParentNodeInstanceName(IConverterContext converterContext, ITypeNode typeNode)
		{
			bool bBelongs = false;
			ITypeNode tn = typeNode;
			while (tn != null && tn.Parent != null && !bBelongs)
			{
				tn = tn.Parent;
				if (tn != null && (tn is IPointerTypeNode))
				{
					bBelongs = ((IPointerTypeNode)tn).IsPointerToAnimation;
				}
			}

			string node = converterContext.IdentifierGenerator.GetNormalizedIdentifier(tn.Name,IdentifierType.GlobalPLCIdentifier);
			ITypeNode parent = tn.Parent;
			while (parent != null)
			{
				node = converterContext.IdentifierGenerator.GetNormalizedIdentifier(parent.Name,IdentifierType.GlobalPLCIdentifier) + "." + node;
				parent = parent.Parent;
			}

			return node;
		}

		/// <summary>
		/// Ancestors whose normalized name is empty are skipped, which keeps doubled dots out of
		/// the path: the chain R, then an unnamed node, then N gives "R.N".
		/// </summary>
		internal static string GetBasicTypeNodePath(IConverterContext converterContext, ITypeNode typeNode)
		{
			System.Text.StringBuilder sbTNPath = new System.Text.StringBuilder();
			string node = converterContext.IdentifierGenerator.GetNormalizedIdentifier(typeNode.Name,IdentifierType.GlobalPLCIdentifier);
			sbTNPath.Append(node);
			ITypeNode parent = typeNode.Parent;
			while (parent != null)
			{
				node = converterContext.IdentifierGenerator.GetNormalizedIdentifier(parent.Name,IdentifierType.GlobalPLCIdentifier);
				if (!string.IsNullOrEmpty(node))
				{
					if (sbTNPath.Length > 0)
					{
						sbTNPath.Insert(0, ".");
					}

					sbTNPath.Insert(0, node);
				}

				parent = parent.Parent;
			}

			return sbTNPath.ToString();
		}
	}
}

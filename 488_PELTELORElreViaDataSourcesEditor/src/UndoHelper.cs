using System;

using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Copies node values into mapping data objects; the undo actions call it after the node has
	/// been assigned.
	/// </summary>
	internal static class UndoHelper
	{
		/// <summary>
		/// Fills the mapping with the values of the node.
		/// </summary>
		/// <param name="node">node with values that should set in the mapping</param>
		/// <param name="mappingInstance">target mapping instance</param>
		internal static void FillMappingByNode(IMappingNode node,
			IMappingInstanceBase mappingInstance)
		{
			mappingInstance.LocalVariableName = node.LocalName;
			mappingInstance.MappingTypeName = node.MappingType;
			mappingInstance.RemoteVariableName = node.RemoteName;
			// Access rights are copied only from instance nodes; for other node kinds the target
			// keeps its current rights.
			if (node is IMappingInstanceNode)
			{
				mappingInstance.AccessRight = ((IMappingInstanceNode)node).AccessRight;
				mappingInstance.MaximalAccessRight =
					((IMappingInstanceNode)node).MaximalAccessRight;
			}
			if (mappingInstance is IMappingInstanceToplevel)
			{
				((IMappingInstanceToplevel)mappingInstance).MapCreateType = node.MapCreateType;
			}
		}

		/// <summary>
		/// Fills the mapping with the values of the node.
		/// </summary>
		/// <param name="node">node with values that should set in the mapping</param>
		/// <param name="mappingType">target mapping instance</param>
		internal static bool FillMappingByNode(IMappingNode node,
			IMappingTypeBase mappingType)
		{
			bool bBaseTypeChanged = false;

			mappingType.LocalType = node.LocalName;
			mappingType.Name = node.MappingType;
			mappingType.RemoteType = node.RemoteName;
			if (mappingType is IMappingTypeStructured)
			{
				IMappingTypeStructured structuredType = (IMappingTypeStructured)mappingType;

				IMappingTypeStructured2 structuredType2 = mappingType as IMappingTypeStructured2;

				structuredType.MapCreateType = node.MapCreateType;

				// The naming flag is copied only from type nodes and only while the target's flag
				// is false, so this method never clears it.
				if(node is IMappingTypeNode && !structuredType.MappingTypeNameSet) 
				{
					structuredType.MappingTypeNameSet = ((IMappingTypeNode)node).MappingTypeNameSet;
				}

				if (structuredType2 != null)
				{
					// node.BaseTypeName must not be null. The base type is always overwritten, and
					// true is returned only if it differed, e.g. "A" replaced by "B".
					if (!node.BaseTypeName.Equals(structuredType2.BaseType))
						bBaseTypeChanged = true;
					structuredType2.BaseType = node.BaseTypeName;
				}
			}


			return bBaseTypeChanged;
		}
	}
}

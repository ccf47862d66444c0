/*
 * Walks a type node tree as a visitor and records each basic type node it reaches in a table keyed
 * by CRC id, so a member id can later be resolved to its type node. Pointer, array, structured and
 * dynamic array nodes just pass the walk to their children.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{	
	internal class VisualElemMemberIDToTypeNodeHelper : ITypeNodeVisitor
	{
        /// <summary>
        /// Static, so all instances share one table; building a new helper discards the previous
        /// tree's entries.
        /// </summary>
        private static System.Collections.Hashtable _htTypeNodeTable = new System.Collections.Hashtable();

	    private VisualElemMemberIDToTypeNodeHelper()
		{
		}

		public VisualElemMemberIDToTypeNodeHelper(ITypeNodeTree tntree)
		{
            _htTypeNodeTable.Clear();
            tntree.Accept(this);
        }

		public void visit(IBasicTypeNode node)
		{
			// When two basic nodes share an id, the first one visited is kept.
			if ( !_htTypeNodeTable.Contains(node.CRCIdNumber) )
			{
                _htTypeNodeTable.Add(node.CRCIdNumber, node);
            }
        }

		public void visit(IPointerTypeNode node)
		{
			foreach ( ITypeNode subnode in node )
			{
				subnode.Accept(this);
			}
		}

		public void visit(IArrayTypeNode node)
		{
			foreach ( ITypeNode subnode in node )
			{
				subnode.Accept(this);
			}
		}

		public void visit(IStructuredTypeNode node)
		{
			foreach ( ITypeNode subnode in node )
			{
				subnode.Accept(this);
			}
		}

		public void visit(IDynamicArrayNode node)
		{
			foreach ( ITypeNode subnode in node )
			{
				subnode.Accept(this);
			}
		}
	    

		/// <summary>
		/// The walk does not descend into visualization nodes, so nothing below them is recorded.
		/// </summary>
		public void visit(IVisualizationNode node)
		{
			
		}

		public ITypeNode GetTypeNodeFromCRCId(Int64 ulId)
		{
            // Returns null when no node with this id was recorded.
            return (ITypeNode)(_htTypeNodeTable[ulId]);
        }
	}
	    
}

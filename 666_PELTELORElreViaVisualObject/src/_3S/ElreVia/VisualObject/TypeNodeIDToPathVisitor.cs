namespace PELTELOR.ElreVia.VisualObject
{
	#region Using directives
	using System.Diagnostics;
	using System.Collections;
	using PELTELOR.ElreVia.VisualElem;
	#endregion

	/// <summary>
	/// A visitor for the different types of visualisation type node.
	/// </summary>
	internal class TypeNodeIDToPathVisitor : ITypeNodeVisitor
	{
		/// <summary>
		/// Maps ids to paths, but nothing in the shown code fills it, so the lookup in FindPathToID
		/// is always a miss.
		/// </summary>
		ITypeNodeTree _tree;
		Hashtable _htIdToPath = new Hashtable();
		string _stPath = string.Empty;
		bool _cancelled;
		long _lID;

		/// <summary>
		/// Construction.
		/// </summary>
		internal TypeNodeIDToPathVisitor()
		{
		}

		#region Properties

		internal ITypeNodeTree CurrentTypeNodeTree
		{
			set { _tree = value; }
		}
		#endregion

		#region Operations.

		/// <summary>
		/// Returns the CompletePath of the first node whose CRCIdNumber matches id, searching
		/// depth-first.
		/// </summary>
		internal string FindPathToID(long id)
		{
			Debug.Assert(_tree != null, "_tree != null");

			_lID = id;
			// Resets the stop flag so a previous hit does not cut this search short.
			_cancelled = false;
			_stPath = string.Empty;

			if (_htIdToPath.ContainsKey(id))
				return (string)_htIdToPath[id];

			// The loop over top-level nodes keeps running after a match, but each HelpVisit
			// returns at once because _cancelled stays set.
			foreach (ITypeNode node in _tree.TypeNodes)
				HelpVisit(node);

			// When nothing matches, this returns an empty string.
			return _stPath;
		}

		/// <summary>
		/// Calls <see cref="HelpVisit"/> for all <see cref="ITypeNode"/>s in the tree
		/// </summary>
		internal void Visit()
		{
			foreach (ITypeNode node in _tree.TypeNodes)
				HelpVisit(node);
		}

		/// <summary>
		/// Searches the node and its children for the searched id and remembers the complete path of the match.
		/// </summary>
		/// <param name="node">
		/// The node to search, together with its children.
		/// </param>
		private void HelpVisit(ITypeNode node)
		{
			// Check if this is the one
			if (node.CRCIdNumber == _lID)
			{
				_stPath = node.CompletePath;
				_cancelled = true;
				return;
			}

			// Ok, not yet. Do the more time consuming search
			foreach (ITypeNode subNode in node) 
			{
				HelpVisit(subNode);

				// Stops walking the remaining siblings once a match has set _cancelled.
				if (_cancelled)
					return;
			}
		}
		#endregion

		#region Implementation of ITypeNodeVisitor

		public void visit(IStructuredTypeNode node) 
		{ HelpVisit(node); }

		public void visit(IArrayTypeNode node) 
		{ HelpVisit(node); }

		public void visit(IPointerTypeNode node) 
		{ HelpVisit(node); }

		public void visit(IBasicTypeNode node) 
		{ HelpVisit(node); }

		public void visit(IDynamicArrayNode node) 
		{ HelpVisit(node); }

		public void visit(IVisualizationNode node) 
		{ HelpVisit(node); }
		#endregion
	}	
}

namespace PELTELOR.ElreVia.RecipeManObject
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Builds the structured view of the variables of a recipe definition: a variable name is split at each
	/// '.' and '[' into the paths that lead to it ("PLC_PRG.arr[1].x": "PLC_PRG", "PLC_PRG.arr", "PLC_PRG.arr[1]",
	/// "PLC_PRG.arr[1].x"), each path is one node below the node of the path before it, and the node of the whole
	/// name carries the variable. A node whose path ends with an index is an array child node, its parent an array
	/// main node. The variables are taken in the sorted order of the structured view.
	/// </summary>
	[TypeGuid("{6A2D9E41-0B7C-4E58-A3F6-2C91D4B8E7A5}")]
	public class StructuredTreeBuilder : IStructuredTreeBuilder
	{
		private readonly List<Node> _rootNodes = new List<Node>();

		public void Initialize(IRecipeDefinitionObject rdo)
		{
			_rootNodes.Clear();
			IEnumerable<IRecipeVariable> variables = ((IRecipeVariableList3)rdo.Variables).SortRecipeVariableListForStructuredView();
			if (variables == null)
				return;

			foreach (IRecipeVariable variable in variables)
			{
				List<Node> siblings = _rootNodes;
				Node node = null;
				foreach (string stPath in GetPaths(variable.VariableName))
				{
					Node parent = node;
					node = siblings.Find(n => string.Equals(n.VariablePathToNode, stPath, StringComparison.OrdinalIgnoreCase));
					if (node == null)
					{
						node = new Node(parent, stPath);
						siblings.Add(node);
					}
					siblings = node.Children;
				}
				if (node != null)
					node.VariableId = ((IRecipeVariable3)variable).Id;
			}
		}

		public IEnumerable<IRecipeVariableTreeTableNode> RootNodes
		{
			get { return _rootNodes; }
		}

		private static IEnumerable<string> GetPaths(string stVariableName)
		{
			string stName = stVariableName.Trim();
			for (int i = 1; i < stName.Length; i++)
			{
				if (stName[i] == '.' || stName[i] == '[')
					yield return stName.Substring(0, i);
			}
			if (stName.Length > 0)
				yield return stName;
		}

		private sealed class Node : IRecipeVariableTreeTableNode
		{
			internal readonly List<Node> Children = new List<Node>();
			private readonly Node _parent;
			private readonly string _stPath;

			internal Node(Node parent, string stPath)
			{
				_parent = parent;
				_stPath = stPath;
				VariableId = -1;
				IndexInParent = -1;
			}

			public int ChildCount
			{
				get { return Children.Count; }
			}

			public bool HasChildren
			{
				get { return Children.Count > 0; }
			}

			public IRecipeVariableTreeTableNode RecipeVariableParent
			{
				get { return _parent; }
			}

			public IRecipeVariableTreeTableNode GetRecipeVariableChild(int nIndex)
			{
				return Children[nIndex];
			}

			/// <summary>
			/// The first column shows the node's path; the node has no further columns of its own.
			/// </summary>
			public object GetValue(int nColumnIndex)
			{
				return nColumnIndex == 0 ? _stPath : null;
			}

			/// <summary>
			/// The id of the variable of this node; -1 for a node that only leads to variables.
			/// </summary>
			public int VariableId { get; internal set; }

			public StructuredNodeType NodeType
			{
				get
				{
					if (_stPath.EndsWith("]"))
						return StructuredNodeType.ArrayChildNode;
					return Children.Exists(n => n._stPath.EndsWith("]")) ? StructuredNodeType.ArrayMainNode : StructuredNodeType.None;
				}
			}

			/// <summary>
			/// The last part of the node's path: the member or index it adds to its parent's path.
			/// </summary>
			public string VariableName
			{
				get { return _parent == null ? _stPath : _stPath.Substring(_parent._stPath.Length).TrimStart('.'); }
			}

			public string VariablePathToNode
			{
				get { return _stPath; }
			}

			public long IndexInParent { get; set; }
		}
	}
}

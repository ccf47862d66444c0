using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Calculates the interface checksum of a visualization, once from its interface variables (written into the
	/// generated visualization) and once from the parameter node of a frame that references it (compared with the
	/// written one). Both sides take the variables that the visualization's declaration puts into VAR_INPUT, each by
	/// its name and its type (the base type of a reference), so an unchanged interface gives the same value.
	/// </summary>
	[TypeGuid("{6C0E4F27-3B8D-4A51-9E72-1D5A0B8C34F6}")]
	public class VisualizationInterfaceChecksumCalculator : IVisualizationInterfaceChecksumCalculator
	{
		private const string HIERARCHICAL_NODE_ID = "HierarchicalNodeId";
		private const string VARIABLE_NAME_TO_GENERATE = "VariableNameToGenerate";

		private readonly SortedList<string, object> _slEntries = new SortedList<string, object>();

		/// <summary>
		/// Adds an interface variable. Only the inputs and in-outs count (the VAR_INPUT section of the declaration
		/// a referencing frame reads); the visualization's other variables do not reach a frame's parameters.
		/// </summary>
		public void AddVariable(VarInfo vi)
		{
			if (vi == null)
				throw new ArgumentNullException("vi");
			if (vi.vartype == Operator.VarInput || vi.vartype == Operator.VarInOut || (int)vi.vartype == 186 /*VarInOutAsPointer*/)
				AddEntry(vi.name, vi.type);
		}

		/// <summary>
		/// The CRC32 of the variables added so far, in sorted order (independent of the declaration order).
		/// </summary>
		public long CalculateChecksumFromVariables()
		{
			var stbAll = new StringBuilder();
			foreach (string stEntry in _slEntries.Keys)
				stbAll.AppendLine(stEntry);

			var crc32 = new Crc32();
			crc32.Reset();
			crc32.Update(Encoding.UTF8.GetBytes(stbAll.ToString()));
			return crc32.Value;
		}

		/// <summary>
		/// The checksum of a frame's visualization parameter node: its children are the referenced visualization's
		/// inputs; the nodes of its hierarchical interface are walked down to the ones that generate a variable.
		/// </summary>
		public long CalculateChecksumFromNode(ITypeNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			_slEntries.Clear();
			AddChildNodes(node);
			return CalculateChecksumFromVariables();
		}

		/// <summary>
		/// The form the textual code generation calls.
		/// </summary>
		public long CalculateVisualizationNodeChecksum(IVisualizationNode node)
		{
			return CalculateChecksumFromNode(node);
		}

		/// <summary>
		/// The checksum of the visualization's own interface, as its generated function block carries it.
		/// </summary>
		public long CalculateVisualizationChecksum(IVisualObject vo)
		{
			if (vo == null)
				throw new ArgumentNullException("vo");
			_slEntries.Clear();
			bool bDialog = CompilerVersions.GE_V33_2_0 && Utilities.IsDialogVisualization(vo.MetaObject);
			VisualizationInterfaceInfo vii = VisualizationInterfaceInfo.CreateIfNeeded(vo, bDialog, false);
			if (vii == null)
				return CalculateChecksumFromVariables();
			return vii.Checksum;
		}

		private void AddChildNodes(ITypeNode node)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode child = node.GetChild(i);
				if (child == null)
					continue;
				if (child.Attributes != null && child.Attributes.HasAttribute(HIERARCHICAL_NODE_ID))
				{
					// A node of the hierarchical interface: it stands for a variable where it names one; its children
					// are nodes of the same tree.
					string stVariable = child.Attributes.HasAttribute(VARIABLE_NAME_TO_GENERATE)
						? child.Attributes.GetAttributeValue(VARIABLE_NAME_TO_GENERATE) : null;
					if (!string.IsNullOrEmpty(stVariable) && child.Type != null)
						AddEntry(stVariable, child.Type.Name);
					AddChildNodes(child);
				}
				else if (child.Type != null)
				{
					// An input of the declaration (a structure expanded in full keeps its members below it).
					AddEntry(child.Name, child.Type.Name);
				}
			}
		}

		private void AddEntry(string stName, string stType)
		{
			string entry = (stName ?? string.Empty).Trim().ToUpperInvariant() + ":" + (stType ?? string.Empty).Trim().ToUpperInvariant();
			// A variable counts once, however often it is added.
			if (!_slEntries.ContainsKey(entry))
				_slEntries.Add(entry, null);
		}
	}
}

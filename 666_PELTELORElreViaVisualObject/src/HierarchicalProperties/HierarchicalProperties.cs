/*
 * Keeps a tree of property nodes, stored as a list of top-level nodes whose children hang below
 * root nodes, and gives it ids, lookup, editing, search-and-replace and interface-code generation.
 * Every add or insert first makes the node's id unique across the flattened tree (EntriesFlat),
 * then renumbers its descendants and, for property nodes, makes the name unique among siblings.
 * Search works on positions that encode a node id and an editor column: GetSearchableTextBlocks
 * produces them, and Replace, GetPositionText and GetContentString decode them and use GetEntry to
 * find the node again. GetTextDocument turns the configured property nodes into VAR_IN_OUT and
 * VAR_INPUT declarations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject.FontSettings;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	[TypeGuid("{AF53E824-E51F-4BE1-B210-D001EF8EFBD1}")]
	[StorageVersion("4.2.0.0")]
	public class HierarchicalProperties : GenericObject2, IHierarchicalProperties, IFindReplace
	{
		public HierarchicalProperties()
			: base()
		{
			if (datamodel == null)
				datamodel = new List<HierarchicalPropertiesNodeBase>();
		}

		[DefaultSerialization("HierarchicalProperties")] 
		[StorageVersion("4.2.0.0")] 
		[StorageDefaultValue(null)] 
		[DefaultDuplication(DuplicationMethod.Deep)]
		private readonly List<HierarchicalPropertiesNodeBase> datamodel;

		#region IHierarchicalProperties Members

		/// <summary>
		/// Top-level nodes only, in stored order; the null fallback yields an empty sequence
		/// instead of null.
		/// </summary>
		public IEnumerable<IHierarchicalPropertiesNodeBase> Entries
		{
			get
			{
				var list = (datamodel?.AsEnumerable<IHierarchicalPropertiesNodeBase>()); 
				return list ?? new List<HierarchicalPropertiesNodeBase>();
			}
		}

		/// <summary>
		/// Depth-first, pre-order list of all nodes: each top-level node comes before its own
		/// descendants.
		/// </summary>
		public IEnumerable<IHierarchicalPropertiesNodeBase> EntriesFlat
		{
			get
			{
				List<IHierarchicalPropertiesNodeBase> flatList = new List<IHierarchicalPropertiesNodeBase>();
				foreach (IHierarchicalPropertiesNodeBase baseNode in Entries)
				{
					flatList.AddRange(FlattenListRecursive(baseNode));
				}
				return flatList;
			}
		}

		/// <summary>
		/// Top-level nodes without the description node, which AddEntry keeps at index 0.
		/// </summary>
		public IEnumerable<IHierarchicalPropertiesNodeBase> StandardEntries
		{
			get
			{
				var list = (datamodel?.Where(e => !(e is IHierarchicalDescriptionNode)).AsEnumerable<IHierarchicalPropertiesNodeBase>());
				return list ?? new List<HierarchicalPropertiesNodeBase>();
			}
		}

		public IEnumerable<IHierarchicalPropertiesNodeBase> StandardPropertyEntries
		{
			get
			{
				var list = (datamodel?.Where(e => e is IHierarchicalStandardPropertyNode)
										.AsEnumerable<IHierarchicalPropertiesNodeBase>());
				return list ?? new List<HierarchicalPropertiesNodeBase>();
			}
		}

		/// <summary>
		/// Lazily yields the node and then, recursively, every descendant in child order.
		/// </summary>
		private IEnumerable<IHierarchicalPropertiesNodeBase> FlattenListRecursive(IHierarchicalPropertiesNodeBase node)
		{
			yield return node;

			var flattenedChildren = node.Children.SelectMany(child => FlattenListRecursive(child));
			foreach (var child in flattenedChildren)
			{
				yield return child;
			}
		}

		/// <summary>
		/// A node that is not the concrete base type is refused with -1, because the list stores
		/// HierarchicalPropertiesNodeBase.
		/// </summary>
		public long AddEntry(IHierarchicalPropertiesNodeBase newEntry, long lParentId = -1)
		{
			if (!(newEntry is HierarchicalPropertiesNodeBase))
				return -1;

			var parent = GetEntry(lParentId);
			if (parent != null)
			{
				// Only when the given parent itself sits directly under a root node is the entry
				// added below that root, not below the parent; in every other case it goes to the
				// top level.
				if (GetEntry(parent.ParentId) is HierarchicalRootNode rootNode)
				{
					var lResultId = AddEntryBelow(newEntry, rootNode.Id);
					if (lResultId != -1)
						return lResultId;
				}
			}

			newEntry.Id = GetNextFreeIdOrKeepCurrent(newEntry.Id);
			// Only one description node is kept, and it is put first so StandardEntries can skip
			// it.
			if (newEntry is IHierarchicalDescriptionNode)
			{
				// For now we allow a description only once, so only add it if there isn't already one
				if (!datamodel.OfType<IHierarchicalDescriptionNode>().Any())
				{
					datamodel.Insert(0, (HierarchicalPropertiesNodeBase)newEntry);
				}
			}
			else
			{
				datamodel.Add((HierarchicalPropertiesNodeBase)newEntry);
				// Runs after the entry is in the list, so descendant ids are checked against a
				// tree that already holds the new subtree.
				AdaptChildNodeIds(newEntry);
				CreateUniqueName(datamodel, newEntry);
			}
			return newEntry.Id;
		}

		/// <summary>
		/// Returns -1 and changes nothing unless lParentId names a root node; only root nodes take
		/// children here.
		/// </summary>
		public long AddEntryBelow(IHierarchicalPropertiesNodeBase newEntry, long lParentId)
		{
			var parent = GetEntry(lParentId);
			if (parent is HierarchicalRootNode parentNode)
			{
				newEntry.Id = GetNextFreeIdOrKeepCurrent(newEntry.Id);
				newEntry.ParentId = parentNode.Id;
				parentNode.AddChild(newEntry as HierarchicalPropertiesNodeBase);
				AdaptChildNodeIds(newEntry);
				CreateUniqueName(parentNode.Children, newEntry);

				return newEntry.Id;
			}
			return -1;
		}

		/// <summary>
		/// Keeps the id if no node has it, otherwise returns the smallest non-negative id not in
		/// use. Example: ids 0, 1 and 3 are taken and the entry has 1, so the loop tries 0, then 1,
		/// and stops at 2. An id of -1 counts as free because GetEntry returns null for it.
		/// </summary>
		private long GetNextFreeIdOrKeepCurrent(long lCurrentId)
		{
			if (GetEntry(lCurrentId) == null)
			{
				return lCurrentId;
			}

			long lNextFreeId = 0;
			while (EntriesFlat.Any(entry => entry.Id == lNextFreeId))
			{
				lNextFreeId++;
			}
			return lNextFreeId;
		}

		/// <summary>
		/// Only property nodes are renamed; the name is checked against the given siblings, not the
		/// whole tree. Example: with "Speed" and "Speed_1" already present, "Speed" becomes
		/// "Speed_2"; the suffix is always appended to the original name.
		/// </summary>
		private void CreateUniqueName(IEnumerable<IHierarchicalPropertiesNodeBase> nodeList, IHierarchicalPropertiesNodeBase newEntry)
		{
			string newUniqueName;
			if (newEntry is IHierarchicalPropertyNode)
			{
				newUniqueName = newEntry.DataEntry.Name;
				int possibleSuffix = 1;
				while (nodeList.Any(c => c.DataEntry.Name == newUniqueName && c.Id != newEntry.Id))
				{
					newUniqueName = newEntry.DataEntry.Name + "_" + possibleSuffix;
					possibleSuffix++;
				}
				newEntry.DataEntry.Name = newUniqueName;
			}
		}

		private void AdaptChildNodeIds(IHierarchicalPropertiesNodeBase newEntry)
		{
			foreach (var child in newEntry.Children)
			{
				AdaptNodeIdRec(child);
			}
		}

		/// <summary>
		/// Walks the subtree depth-first so that every descendant id is made free as well.
		/// </summary>
		private void AdaptNodeIdRec(IHierarchicalPropertiesNodeBase child)
		{
			child.Id = GetNextFreeIdOrKeepCurrent(child.Id);
			foreach (var entry in child.Children)
			{
				AdaptNodeIdRec(entry);
			}
		}

		/// <summary>
		/// A negative position appends through AddEntry. Otherwise the entry is inserted at that
		/// top-level index; names are not made unique on this path.
		/// </summary>
		public long InsertEntry(IHierarchicalPropertiesNodeBase newEntry, int iInsertPosition)
		{
			if (iInsertPosition < 0)
				return AddEntry(newEntry);

			newEntry.Id = GetNextFreeIdOrKeepCurrent(newEntry.Id);
			datamodel.Insert(iInsertPosition, newEntry as HierarchicalPropertiesNodeBase);
			AdaptChildNodeIds(newEntry);

			return newEntry.Id;
		}

		/// <summary>
		/// Falls back to a top-level insert when the parent is not a root node, and to appending
		/// below the root when the position is negative.
		/// </summary>
		public long InsertEntryBelow(IHierarchicalPropertiesNodeBase newEntry, long lParentId, int iInsertPosition)
		{
			var parent = GetEntry(lParentId);
			if (!(parent is HierarchicalRootNode parentNode))
				return InsertEntry(newEntry, iInsertPosition);

			if (iInsertPosition < 0)
				return AddEntryBelow(newEntry, lParentId);

			newEntry.Id = GetNextFreeIdOrKeepCurrent(newEntry.Id);
			newEntry.ParentId = parentNode.Id;
			parentNode.InsertChildAt(newEntry as HierarchicalPropertiesNodeBase, iInsertPosition);
			AdaptChildNodeIds(newEntry);

			return newEntry.Id;
		}

		/// <summary>
		/// -1 is the "no node" id and is never searched for. Top-level nodes are checked first,
		/// then each node is asked to search its own descendants.
		/// </summary>
		public IHierarchicalPropertiesNodeBase GetEntry(long id)
		{
			if (id == -1)
				return null;

			// first level
			foreach (HierarchicalPropertiesNodeBase node in datamodel)
			{
				if (node.Id == id)
					return node;

				IHierarchicalPropertiesNodeBase res = node.GetEntry(id);
				if (res != null)
					return res;
			}
			return null;
		}

		/// <summary>
		/// Returning right after Remove keeps the foreach from going on over a changed list. Only
		/// the first match is removed, either at the top level or within a node's children.
		/// </summary>
		public void RemoveEntry(long id)
		{
			foreach (HierarchicalPropertiesNodeBase node in datamodel)
			{
				if (node.Id == id)
				{
					datamodel.Remove(node);
					return;
				}

				if (node.RemoveChild(id))
					return;
			}
		}


		/// <summary>
		/// Gives the node the requested id only if no node has it yet; otherwise returns null and
		/// the node keeps its id.
		/// </summary>
		public IHierarchicalPropertiesNodeBase RestoreId(IHierarchicalPropertiesNodeBase node, long lNewId)
		{
			if (GetEntry(lNewId) == null)
			{
				node.Id = lNewId;
				return node;
			}
			return null;
		}

		#region Text-Provider
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			var resultList = new List<SearchableTextBlock>();

			// Standard property nodes are left out of the search.
			foreach (var node in EntriesFlat.Where(e => !(e is IHierarchicalStandardPropertyNode)))
			{
				resultList.AddRange(CreateTextBlocksFromHierarchicalNode(node));
			}

			return resultList.ToArray();
		}

		/// <summary>
		/// One position object is reused: the column index is set before each AddText so that each
		/// block's position encodes the node id together with its column. TextId is skipped for
		/// description nodes, Value is added only when it holds a string, and Variable and
		/// VariableType are added only for property nodes, the type only when it can be edited.
		/// </summary>
		private List<SearchableTextBlock> CreateTextBlocksFromHierarchicalNode(IHierarchicalPropertiesNodeBase node)
		{
			var posInfo = new VisualSourcePosition(node.Id);
			posInfo.HierarchicalPropertyEditorPosition = true;
			var textBlockHelper = new SearchableTextBlockHelper();

			posInfo.HierarchicalPropertyColumnIdx = (int)EditorColumns.Name;
			textBlockHelper.AddText(node.DataEntry.Name, posInfo.Position);

			posInfo.HierarchicalPropertyColumnIdx = (int)EditorColumns.DescriptionId;
			textBlockHelper.AddText(node.DataEntry.DescriptionId, posInfo.Position);

			if (!(node is IHierarchicalDescriptionNode))
			{
				posInfo.HierarchicalPropertyColumnIdx = (int)EditorColumns.TextId;
				textBlockHelper.AddText(node.DataEntry.TextId, posInfo.Position);
			}
			
			if ((node is IHierarchicalPropertyNode || node is IHierarchicalDescriptionNode) && node.DataEntry.GenericValue.ValueIsString)
			{
				posInfo.HierarchicalPropertyColumnIdx = (int)EditorColumns.Value;
				textBlockHelper.AddText(node.DataEntry.GenericValue.Value.ToString(), posInfo.Position);
			}

			if (node is IHierarchicalPropertyNode)
			{
				posInfo.HierarchicalPropertyColumnIdx = (int)EditorColumns.Variable;
				textBlockHelper.AddText(node.DataEntry.Variable, posInfo.Position);

				if (!node.DataEntry.IsVariableTypeReadonly(out var type))
				{
					posInfo.HierarchicalPropertyColumnIdx = (int)EditorColumns.VariableType;
					textBlockHelper.AddText(node.DataEntry.VariableType, posInfo.Position);
				}
			}
			return textBlockHelper.GetTextBlocks();
		}

		/// <summary>
		/// The combined position splits into the node-and-column part and an offset within that
		/// column's text, which ReplaceInString uses as start index. A missing node or a column not
		/// listed leaves everything unchanged.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long nPositionFromBook; short nContextFromBook;
			PositionHelper.SplitPosition(nPosition, out nPositionFromBook, out nContextFromBook);
			VisualSourcePosition visPosition = new VisualSourcePosition(nPositionFromBook);
			if (visPosition.HierarchicalPropertyEditorPosition)
			{
				EditorColumns columnIndex = (EditorColumns)visPosition.HierarchicalPropertyColumnIdx;
				IHierarchicalPropertiesNodeBase node = GetEntry(visPosition.HierarchicalPropertyNodeId);

				if (node == null)
					return;

				switch (columnIndex)
				{
					case EditorColumns.Name:
						node.DataEntry.Name = ReplaceInString(node.DataEntry.Name, nContextFromBook, nLength, stReplacement);
						break;
					case EditorColumns.Value:
						node.DataEntry.GenericValue.Value = ReplaceInString((string)node.DataEntry.GenericValue.Value, nContextFromBook, nLength, stReplacement);
						break;
					case EditorColumns.Variable:
						node.DataEntry.Variable = ReplaceInString(node.DataEntry.Variable, nContextFromBook, nLength, stReplacement);
						break;
					case EditorColumns.VariableType:
						node.DataEntry.VariableType = ReplaceInString(node.DataEntry.VariableType, nContextFromBook, nLength, stReplacement);
						break;
					case EditorColumns.TextId:
						node.DataEntry.TextId = ReplaceInString(node.DataEntry.TextId, nContextFromBook, nLength, stReplacement);
						break;
					case EditorColumns.DescriptionId:
						node.DataEntry.DescriptionId = ReplaceInString(node.DataEntry.DescriptionId, nContextFromBook, nLength, stReplacement);
						break;
				}
			}
		}

		/// <summary>
		/// Replaces length characters at startIndex only if that range fits. Example: "Speed",
		/// start 1, length 2, replacement "XY" gives "Sed" and then "SXYed"; a range that does not
		/// fit returns the text as it was.
		/// </summary>
		string ReplaceInString(string baseString, int startIndex, int length, string replacement)
		{
			if (startIndex + length <= baseString.Length)
			{
				string baseTemp = baseString.Remove(startIndex, length);
				return baseTemp.Insert(startIndex, replacement);
			}
			return baseString;
		}

		/// <summary>
		/// Text for a hit is the editor's frame pattern filled with the column title; positions
		/// outside the property editor give an empty string.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			long nPositionFromBook; short nContextFromBook;
			PositionHelper.SplitPosition(nPosition, out nPositionFromBook, out nContextFromBook);
			VisualSourcePosition visPosition = new VisualSourcePosition(nPositionFromBook);
			if (visPosition.HierarchicalPropertyEditorPosition)
			{
				string columns = GetColumnTitles((EditorColumns)visPosition.HierarchicalPropertyColumnIdx);
				return string.Format(Strings.VisualSourcePosition_FrameConfigurationPattern, columns);
			}
			return string.Empty;
		}

		/// <summary>
		/// Without a title converter from the environment the enum member name is used as the
		/// title.
		/// </summary>
		private string GetColumnTitles(EditorColumns column)
		{
			var converter = APEnvironment.TryCreateHierarchicalEditorColumnTitleConverter();
			return converter != null ? converter.GetColumnTitle(column) : column.ToString();
		}

		/// <summary>
		/// Value is returned only when it holds a string; columns not listed give an empty string.
		/// </summary>
		private string GetValueFromColumn(IHierarchicalPropertiesNodeBase node, EditorColumns HierarchicalNodePositionInfo)
		{
			string value = string.Empty;
			switch (HierarchicalNodePositionInfo)
			{
				case EditorColumns.Name:
					value = node.DataEntry.Name;
					break;
				case EditorColumns.Value:
					if (node.DataEntry.GenericValue.ValueIsString)
						value = node.DataEntry.GenericValue.Value.ToString();
					break;
				case EditorColumns.VariableType:
					value = node.DataEntry.VariableType;
					break;
				case EditorColumns.TextId:
					value = node.DataEntry.TextId;
					break;
				case EditorColumns.DescriptionId:
					value = node.DataEntry.DescriptionId;
					break;
				case EditorColumns.Variable:
					value = node.DataEntry.Variable;
					break;
			}
			return value;
		}

		/// <summary>
		/// The ref arguments are not changed; the whole text of the addressed column is returned.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int Length, bool bWord)
		{
			long nPositionFromBook; short nContextFromBook;
			PositionHelper.SplitPosition(nPosition, out nPositionFromBook, out nContextFromBook);
			VisualSourcePosition visPosition = new VisualSourcePosition(nPositionFromBook);
			if (visPosition.HierarchicalPropertyEditorPosition)
			{
				var node = GetEntry(visPosition.HierarchicalPropertyNodeId);
				if (node != null)
					return GetValueFromColumn(node, (EditorColumns)visPosition.HierarchicalPropertyColumnIdx);
			}

			return string.Empty;
		}
		#endregion

		/// <summary>
		/// Only top-level counts are compared; each top-level node is then looked up by id in the
		/// other tree, so the order of entries does not matter.
		/// </summary>
		public bool IsEqual(IHierarchicalProperties other)
		{
			if (other == null)
				return false;

			if (other.Entries.Count() != datamodel.Count)
				return false;

			foreach (HierarchicalPropertiesNodeBase node in datamodel)
			{
				IHierarchicalPropertiesNodeBase otherNode = other.GetEntry(node.Id);
				if (!node.IsEqual(otherNode))
					return false;
			}
			return true;
		}

		public TextDocument.ITextDocument GetTextDocument()
		{
			TextDocument.ITextDocument3 textDocument = APEnvironment.CreateTextDocument();
			textDocument.SetUniqueIdGenerator(new LocalUniqueIdGenerator());
			// The interface is built from the flattened tree, so property nodes at every depth are
			// declared.
			textDocument.Text = CreateInterface(EntriesFlat);
			return textDocument;
		}

		/// <summary>
		/// A node takes part in the interface only with a non-blank variable, canonical type and
		/// name.
		/// </summary>
		private bool VariableProperlyConfigured(IHierarchicalPropertyNode node)
		{
			var data = node.DataEntry;
			return !string.IsNullOrWhiteSpace(data.Variable) && !string.IsNullOrWhiteSpace(data.CanonicalVariableType) && !string.IsNullOrWhiteSpace(data.Name);
		}

		/// <summary>
		/// Returns an empty string when no node is configured. VAR_IN_OUT is written before
		/// VAR_INPUT, each only if it has members, and nodes with any other mapping type are left
		/// out.
		/// </summary>
		private string CreateInterface(IEnumerable<IHierarchicalPropertiesNodeBase> nodes)
		{
			StringBuilder interfaceCode = new StringBuilder();

			var propertyNodes = nodes.OfType<IHierarchicalPropertyNode>().Where(n => VariableProperlyConfigured(n));
			if (!propertyNodes.Any())
				return string.Empty;

			var inputNodes = propertyNodes.Where(n => n.DataEntry.MappingType == MappingType.Input);
			var inOutNodes = propertyNodes.Where(n => n.DataEntry.MappingType == MappingType.InOut);

			if (inOutNodes.Any())
			{
				interfaceCode.AppendLine("VAR_IN_OUT");
				foreach (var inOutNode in inOutNodes)
				{
					interfaceCode.AppendLine(string.Format("\t{0}: {1}; (* {2} *)", inOutNode.DataEntry.Variable,
											inOutNode.DataEntry.CanonicalVariableType, inOutNode.DataEntry.Name));
				}
				interfaceCode.AppendLine("END_VAR");
			}

			if (inputNodes.Any())
			{
				interfaceCode.AppendLine("VAR_INPUT");
				foreach (var inputNode in inputNodes)
				{
					// Example line: "\tspeed: INT := 5; (* Speed *)"; the initial value is
					// appended only when Value is a non-blank string.
					interfaceCode.Append(string.Format("\t{0}: {1}", inputNode.DataEntry.Variable, inputNode.DataEntry.CanonicalVariableType));
					if (!string.IsNullOrWhiteSpace(inputNode.DataEntry.GenericValue.Value as string))
					{
						interfaceCode.Append(" := " + inputNode.DataEntry.GenericValue.Value.ToString());
					}
					interfaceCode.AppendLine(string.Format("; (* {0} *)", inputNode.DataEntry.Name));
				}
				interfaceCode.AppendLine("END_VAR");
			}

			return interfaceCode.ToString();
		}
		#endregion
	}
}

/*
 * Builds and maintains the tree-table model behind a parameter type editor, with one root node for
 * each FB or DUT whose precompiled signature carries a LanrovelParamExist attribute. Each root
 * holds variable template nodes followed by base index offset nodes. Init registers the columns
 * from five parallel static arrays and subscribes to the static UnknownDataType event; Destroy
 * removes that subscription. The event sets AreMissingDataTypes, which UpdateAllMissingDataTypes
 * later uses to decide whether to retry resolving variables still typed T_ERROR. Other helpers
 * search the tree, sort it, save and restore expansion keyed on IPeNode.Id, and raise events when
 * variables or FBs/DUTs are added or deleted.
 */
namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType
{
	using PELTELOR.ElreVia.Controls.Collections;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
	using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using ApplicationObject = PELTELOR.ElreVia.ApplicationObject.IApplicationObject;
	using DUTObject         = PELTELOR.ElreVia.DUTObject.IDUTObject;
	using POUObject         = PELTELOR.ElreVia.POUObject.IPOUObject;
	using ButtonRenderer    = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.ButtonRenderer;

	/// <summary>
	/// Column naming, default widths, column index mapping, loading and sorting are virtual, so a
	/// derived model can change the column set without changing the tree logic.
	/// </summary>
	internal class PeTypeModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Headings for each column; this array and the four that follow are indexed by the same
		/// position, in ColTypeIndex order, so a new column needs an entry at the same position in
		/// every one of them.
		/// </summary>
		private static readonly string[] ColHeadingsType =
		{
			ResourcesEditor.ColVar,
			ResourcesEditor.ColDataType,
			ResourcesEditor.ColEdit,
			ResourcesEditor.ColIndexOffset,
			ResourcesEditor.ColSubIndex,
			ResourcesEditor.ColDisplayName,
			ResourcesEditor.ColDisplayNameDE,
			ResourcesEditor.ColValue,
			ResourcesEditor.ColUnit,
			ResourcesEditor.ColAccess,
			ResourcesEditor.ColMin,
			ResourcesEditor.ColMax
		};

		/// <summary>
		/// Editable flag passed to AddColumn for each column; Type is the only column the user
		/// cannot edit.
		/// </summary>
		private static readonly bool[] ColEditable =
		{
			true,    //ColType.Var
			false,   //ColType.Type
			true,   //ColType.Edit
			true,    //ColType.Index
			true,    //ColType.SubIndex
			true,    //ColType.DispName
			true,    //ColType.DispNameDE
			true,    //ColType.Value
			true,    //ColType.Unit
			true,    //ColType.Access
			true,    //ColType.Min
			true,    //ColType.Max
		};

		/// <summary>
		/// Renderer for each column: Var, Edit and Access have their own renderers, and every other
		/// column is a read-only string label.
		/// </summary>
		private static readonly ITreeTableViewRenderer[] ColRenderer = new ITreeTableViewRenderer[]
		{
			VariableRenderer.Singleton,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			ButtonRenderer.Singleton,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			AccessRightRenderer.Singleton,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
			LabelTreeTableViewRenderer.NormalStringWithReadOnly,
		};

		/// <summary>
		/// Editor for each column: Index, SubIndex, Value, Min and Max use the text box with error
		/// handling, the two display names use a multi-line box, and Edit and Access have dedicated
		/// editors.
		/// </summary>
		private static readonly ITreeTableViewEditor[] ColEditors = new ITreeTableViewEditor[]
		{
			IconTextBoxTreeTableViewEditor.TextBox,
			TextBoxTreeTableViewEditor.TextBox,
			ButtonEditor.Singleton,
			TextBoxTreeTableEditorWithErrorHandling.TextBoxWithErrorHandling,
			TextBoxTreeTableEditorWithErrorHandling.TextBoxWithErrorHandling,
			MultiLineTextBoxTreeTableViewEditor.TextBox,
			MultiLineTextBoxTreeTableViewEditor.TextBox,
			TextBoxTreeTableEditorWithErrorHandling.TextBoxWithErrorHandling,
			TextBoxTreeTableViewEditor.TextBox,
			AccessRightEditor.Singleton,
			TextBoxTreeTableEditorWithErrorHandling.TextBoxWithErrorHandling,
			TextBoxTreeTableEditorWithErrorHandling.TextBoxWithErrorHandling
		};

		/// <summary>
		/// Default column widths; -1 tells SetColumnDefaultWidth to leave that column's width
		/// unchanged, which is the case for Edit, Value and Access.
		/// </summary>
		private static readonly int[] ColDefaultWidth =
		{
			250,
			50,
			-1,
			70,
			70,
			170,
			170,
			-1,
			50,
			-1,
			50,
			50
		};

		public event EventHandler<PeTypeFbOrDutEventArgs> FbOrDutDeleted;

		public event EventHandler<PeTypeVariableEventArgs> VariableAdded;

		public event EventHandler<PeTypeVariableEventArgs> VariableDeleted;

		/// <summary>
		/// Column index of the last call to SortByColumn.
		/// </summary>
		public int LastSortedColumn { get; protected set; }

		public bool IsOnline { get; set; }

		/// <summary>
		/// Cleared at the start of InsertAllExitingPragmas, set by the UnknownDataType handler, and
		/// recomputed by UpdateAllMissingDataTypes.
		/// </summary>
		public bool AreMissingDataTypes { get; protected set; }

		private readonly Dictionary<string, Type>       storedSelectedNodes = new Dictionary<string, Type>();
		/// <summary>
		/// Maps the Id of each node found expanded by StoreExpandedNodes to the node's runtime
		/// type; RestoreExpandedNodesRecursive only checks the keys.
		/// </summary>
		private readonly Dictionary<string, Type>       storedExpandedNodes = new Dictionary<string, Type>();

		/// <summary>
		/// Values match the array positions above; ColumnComparer casts its int column index to
		/// this enum.
		/// </summary>
		public enum ColTypeIndex
		{
			Var,
			Type,
			Edit,
			Index,
			SubIndex,
			DispName,
			DispNameDE,
			Value,
			Unit,
			Access,
			Min,
			Max
		}

		public PeTypeModel() : base()
		{
		}

		/// <summary>
		/// Must run once before the model is shown. Columns are added in array order, so the view's
		/// column index equals the array index.
		/// </summary>
		public virtual void Init()
		{
			for (int i = 0; i < ColHeadingsType.Length; i++)
			{
				UnderlyingModel.AddColumn(GetColName(i), HorizontalAlignment.Left, ColRenderer[i], ColEditors[i], ColEditable[i]);
			}

			// Subscribing to a static event keeps this model reachable until Destroy unsubscribes
			// it, so every Init needs a matching Destroy.
			LanrovelParamTemplateExt.UnknownDataType += LanrovelParamTemplateExt_UnknownDataType;
		}

		/// <summary>
		/// Identity mapping; a derived model can override it to translate view column indexes.
		/// </summary>
		public virtual int GetAdaptedColIndex(int i)
		{
			return i;
		}

		/// <summary>
		/// Holds an object stub together with the application it was found under and whether it is
		/// a DUT or an FB, while InsertAllExitingPragmas gathers candidates.
		/// </summary>
		protected class FbsAndDutListEntry
		{
			public Guid ApplicationGuid { get; set; }

			public IMetaObjectStub       MosObject       { get; set; }

			public PeTypeNodeFbDut.NodeType EntryType { get; set; }

			public FbsAndDutListEntry(Guid applicationGuid, IMetaObjectStub mosObject, PeTypeNodeFbDut.NodeType entryType)
			{
				this.ApplicationGuid = applicationGuid;
				this.MosObject       = mosObject;
				this.EntryType       = entryType;
			}
		}

		public class PeTypeVariableEventArgs : EventArgs
		{
			public PeTypeVariableEventArgs(LanrovelParamTemplateExt parTemplExt)
			{
				this.ParTemplExt = parTemplExt;
			}

			public LanrovelParamTemplateExt ParTemplExt { get; }
		}

		public class PeTypeFbOrDutEventArgs : EventArgs
		{
			public PeTypeFbOrDutEventArgs(Guid guidFbOrDut)
			{
				this.GuidFbOrDut = guidFbOrDut;
			}

			public Guid GuidFbOrDut { get; }
		}

		/// <summary>
		/// Only ever sets the flag; resetting it is left to InsertAllExitingPragmas and
		/// UpdateAllMissingDataTypes.
		/// </summary>
		private void LanrovelParamTemplateExt_UnknownDataType(object sender, EventArgs e)
		{
			this.AreMissingDataTypes = true;
		}

		public void Destroy()
		{
			LanrovelParamTemplateExt.UnknownDataType -= LanrovelParamTemplateExt_UnknownDataType;
		}

		protected virtual string GetColName(int i)
		{
			return ColHeadingsType[i];
		}

		protected virtual int GetColDefaultWidth(int i)
		{
			return ColDefaultWidth[i];
		}

		/// <summary>
		/// Rebuilds the whole tree from scratch for the given PLC device, replacing every existing
		/// root node.
		/// </summary>
		public virtual void InsertAllExitingPragmas(IDeviceObject devObjPlc)
		{
			this.UnderlyingModel.ClearRootNodes();
			// Reset before rebuilding, so that only unknown data types reported during this pass
			// set the flag again.
			this.AreMissingDataTypes = false;

			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			DevDescCustomItemsPlc devDescCustomItemPlc = Helper.GetDevDescCustomItemsForPlc(devObjPlc);

			// Starts with every application in the primary project; the check below keeps only
			// those that belong to devObjPlc.
			List<Guid> allApplicationGuidsOfCurrentDevice = new List<Guid>();
			foreach (IMetaObjectStub appMos in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(ApplicationObject)))
			{
				allApplicationGuidsOfCurrentDevice.Add(appMos.ObjectGuid);
			}

			// Guid.Empty is added as one extra pass; the condition below skips the device check
			// for it, so objects found under the empty application guid are always considered.
			allApplicationGuidsOfCurrentDevice.Add(Guid.Empty);

			foreach (Guid applicationGuid in allApplicationGuidsOfCurrentDevice)
			{
				if ((applicationGuid == Guid.Empty) || (devObjPlc == APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid)))
				{
					// Keyed by object guid. DUTs are inserted first, so an object returned by both
					// queries keeps the Dut node type and is listed only once.
					Dictionary<Guid, FbsAndDutListEntry> allFbsAndDuts = new Dictionary<Guid, FbsAndDutListEntry>();

					foreach(IMetaObjectStub dutMos in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(DUTObject), applicationGuid))
					{
						if (!allFbsAndDuts.ContainsKey(dutMos.ObjectGuid))
						{
							allFbsAndDuts.Add(dutMos.ObjectGuid, new FbsAndDutListEntry(applicationGuid, dutMos, PeTypeNodeFbDut.NodeType.Dut));
						}
					}

					foreach (IMetaObjectStub fbMos in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(POUObject), applicationGuid))
					{
						if (!allFbsAndDuts.ContainsKey(fbMos.ObjectGuid))
						{
							allFbsAndDuts.Add(fbMos.ObjectGuid, new FbsAndDutListEntry(applicationGuid, fbMos, PeTypeNodeFbDut.NodeType.Fb));
						}
					}

					// The application's own context is used for the signature and template
					// lookups; the array of all contexts is passed on to the template lookup as
					// well.
					IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
					IPreCompileContext[] allPrecompileContexts = Helper.GetAllPreCompileContexts();

					foreach (FbsAndDutListEntry entry in allFbsAndDuts.Values)
					{
						// Objects whose signature is missing, or lacks the LanrovelParamExist
						// attribute, yield null here and get no node at all.
						string lanrovelParamExistInCompContext = precompileContext.GetSignature(entry.MosObject.ObjectGuid)?.GetAttributeValue("LanrovelParamExist");
						if (lanrovelParamExistInCompContext == null)
						{
							continue;
						}

						LanrovelParamExist lanrovelParamExist = new LanrovelParamExist(entry.MosObject.Name, entry.MosObject.ObjectGuid);
						lanrovelParamExist.Parse(lanrovelParamExistInCompContext);

						PeTypeNodeFbDut nodeFbDut = new PeTypeNodeFbDut(this, entry.EntryType, lanrovelParamExist);

						// Add parameter templates.
						List<LanrovelParamTemplateExt> lanrovelParamTemplates = new List<LanrovelParamTemplateExt>();
						LanrovelParamTemplateExt.GetLanrovelParamTemplates(devDescCustomItemPlc, APEnvironment.LanguageModelUtilities, precompileContext, allPrecompileContexts,
											   lanrovelParamTemplates, applicationGuid, entry.MosObject.ObjectGuid, entry.MosObject.Name, false);
						foreach (LanrovelParamTemplateExt lanrovelParamTemplate in lanrovelParamTemplates)
						{
							PeTypeNodeVar nodeVar = new PeTypeNodeVar(nodeFbDut, this, lanrovelParamTemplate);
							nodeFbDut.Children.Add(nodeVar);
						}

						// Base index offset nodes are appended after the template nodes, so each
						// FB/DUT node lists its templates first.
						List<LanrovelParamInst> lanrovelParamInsts = new List<LanrovelParamInst>();
						LanrovelParamInst.GetLanrovelParamInstFromFromPouVariables(APEnvironment.LanguageModelUtilities, precompileContext, lanrovelParamInsts, applicationGuid, entry.MosObject);
						foreach (LanrovelParamInst lanrovelParamInst in lanrovelParamInsts)
						{
							PeTypeNodeBaseIndexOffset nodeBaseIndexOffset = new PeTypeNodeBaseIndexOffset(nodeFbDut, this, lanrovelParamInst);
							nodeFbDut.Children.Add(nodeBaseIndexOffset);
						}
						// The root node is added even when it has no templates and no instances.
						this.UnderlyingModel.AddRootNode(nodeFbDut);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing unless some template reported an unknown type. Otherwise it retries every
		/// variable still typed T_ERROR and keeps the flag true only if at least one of them
		/// remains unresolved. For example, with three unresolved variables of which two now
		/// resolve, two change events are raised and the flag stays true.
		/// </summary>
		public void UpdateAllMissingDataTypes()
		{
			if (!this.AreMissingDataTypes)
			{
				return;
			}

			bool areMissingDataTypes = false;

			IPreCompileContext[] allPreCompileContexts = Helper.GetAllPreCompileContexts();
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				UpdateAllMissingDataTypesRecursive(this.UnderlyingModel.Sentinel.GetChild(i), allPreCompileContexts, ref areMissingDataTypes);
			}
			this.AreMissingDataTypes = areMissingDataTypes;
		}

		private void UpdateAllMissingDataTypesRecursive(ITreeTableNode node, IPreCompileContext[] allPreCompileContexts, ref bool areMissingDataTypes)
		{
			PeTypeNodeVar nodeVar = node as PeTypeNodeVar;
			if (nodeVar != null)
			{
				// Only template variables that are still unresolved are retried; resolved ones are
				// left untouched.
				if ((nodeVar.ParTemplExt == null) || (nodeVar.ParTemplExt.OriginalType != TypeClass.T_ERROR))
				{
					return;
				}

				IMetaObjectStub mosInstanceOfFbOrVarlst = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, nodeVar.ParTemplExt.ObjectGuid);
				// If the owning object no longer exists, the variable is skipped without setting
				// the flag, so it cannot keep the flag true.
				if (mosInstanceOfFbOrVarlst == null)
				{
					return;
				}

				IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(nodeVar.ParTemplExt.ApplGuid);

				// Resolved against the precompile context of the variable's own application, using
				// the owning object's current name.
				TypeClass typeClass = LanrovelParamTemplateExt.GetDataTypeFromVariable(APEnvironment.LanguageModelUtilities, precompileContext, allPreCompileContexts, precompileContext.ApplicationGuid,
				                                                                    nodeVar.ParTemplExt.ObjectGuid, mosInstanceOfFbOrVarlst.Name, nodeVar.ParTemplExt.VariableName);
				if (typeClass != TypeClass.T_ERROR)
				{
					nodeVar.ParTemplExt.OriginalType = typeClass;
				}

				if (nodeVar.ParTemplExt.OriginalType == TypeClass.T_ERROR)
				{
					areMissingDataTypes = true;
				}
				else
				{
					// Notifies listeners that this node's values changed now that its type is
					// known.
					RaiseValueChanged(new TreeTableModelEventArgs(null, -1, nodeVar));
				}

				// A variable node cannot have further (children) nodes.
				return;
			}

			// Any other node is only a container, so the search continues into its children.
			for (int i = 0; i < node.ChildCount; i++)
			{
				UpdateAllMissingDataTypesRecursive(node.GetChild(i), allPreCompileContexts, ref areMissingDataTypes);
			}
		}

		/// <summary>
		/// Walks the view's columns and applies each default width except -1.
		/// </summary>
		public void SetColumnDefaultWidth(TreeTableView treeTableView)
		{
			for (int colIdx = 0; colIdx < treeTableView.Columns.Count; colIdx++)
			{
				int defaultWidth = GetColDefaultWidth(colIdx);
				if (defaultWidth != -1)
				{
					treeTableView.Columns[colIdx].Width = defaultWidth;
				}
			}
		}

		/// <summary>
		/// Starts from Fb, so an object that is neither a DUT nor a POU is treated as an FB. The
		/// new root has no children; the caller adds them.
		/// </summary>
		public PeTypeNodeFbDut AddNewFbOrDutNode(IMetaObject moDutOrFb, LanrovelParamExist paramExist)
		{
			PeTypeNodeFbDut.NodeType nodeType = PeTypeNodeFbDut.NodeType.Fb;
			if (moDutOrFb.Object is DUTObject)
			{
				nodeType = PeTypeNodeFbDut.NodeType.Dut;
			}
			else if (moDutOrFb.Object is POUObject)
			{
				nodeType = PeTypeNodeFbDut.NodeType.Fb;
			}

			PeTypeNodeFbDut newNode = new PeTypeNodeFbDut(this, nodeType, paramExist);
			this.UnderlyingModel.AddRootNode(newNode);

			return newNode;
		}

		public void AddRootNode(ITreeTableNode node)
		{
			this.UnderlyingModel.AddRootNode(node);
		}

		public void RemoveRootNode(ITreeTableNode node)
		{
			this.UnderlyingModel.RemoveRootNode(node);
		}

		public void ClearRootNodes()
		{
			this.UnderlyingModel.ClearRootNodes();
		}

		public void RaiseValueChanged(TreeTableModelEventArgs e)
		{
			this.RaiseChanged(e);
		}

		/// <summary>
		/// Searches only the top-level nodes and returns the first whose ParaExist guid matches, or
		/// null. Nodes without ParaExist never match because of the null-conditional.
		/// </summary>
		public PeTypeNodeFbDut GetNodeFbDutWithObjectGuid(Guid objectGuid)
		{
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				PeTypeNodeFbDut nodeFbDut = this.UnderlyingModel.Sentinel.GetChild(i) as PeTypeNodeFbDut;
				if ((nodeFbDut != null) && (nodeFbDut.ParaExist?.ObjectGuid == objectGuid))
				{
					return nodeFbDut;
				}
			}

			return null;
		}

		/// <summary>
		/// Depth-first search over all roots for the first variable node whose ObjectGuid and
		/// VariableName both match parTemplExt; returns null if there is none.
		/// </summary>
		public PeTypeNodeVar FindVariableNode(LanrovelParamTemplateExt parTemplExt)
		{
			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				PeTypeNodeVar nodeVar = FindVariableNodeRecursive(this.UnderlyingModel.Sentinel.GetChild(i), parTemplExt);
				if (nodeVar != null)
				{
					return nodeVar;
				}
			}

			return null;
		}

		private static PeTypeNodeVar FindVariableNodeRecursive(ITreeTableNode parentNode, LanrovelParamTemplateExt parTemplExt)
		{
			for (int i = 0; i < parentNode.ChildCount; i++)
			{
				ITreeTableNode node = parentNode.GetChild(i);

				PeTypeNodeVar nodeVar = node as PeTypeNodeVar;
				if ((nodeVar != null) && (nodeVar.ParTemplExt.ObjectGuid == parTemplExt.ObjectGuid) && (nodeVar.ParTemplExt.VariableName == parTemplExt.VariableName))
				{
					return nodeVar;
				}

				if (node.HasChildren)
				{
					PeTypeNodeVar nodeVarInChildren = FindVariableNodeRecursive(node, parTemplExt);
					if (nodeVarInChildren != null)
					{
						return nodeVarInChildren;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gathers BaseIndexOffset from the direct children of each root in tree order, keeping
		/// duplicates. Values that do not convert as T_UINT are skipped silently, so an entry such
		/// as "abc" contributes nothing.
		/// </summary>
		public int[] GetIndexOffsetList()
		{
			List<int> baseIndexOffsets = new List<int>();

			for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; i++)
			{
				ITreeTableNode nodeFbDut = this.UnderlyingModel.Sentinel.GetChild(i);
				for (int j = 0; j < nodeFbDut.ChildCount; j++)
				{
					PeTypeNodeBaseIndexOffset nodeBaseIndexOffset = nodeFbDut.GetChild(j) as PeTypeNodeBaseIndexOffset;
					if (nodeBaseIndexOffset != null)
					{
						object val;
						string errText;
						if (Helper.ConvertStringValue(TypeClass.T_UINT, nodeBaseIndexOffset.ParamInst.BaseIndexOffset, out val, out errText))
						{
							baseIndexOffsets.Add(Convert.ToInt32(val));
						}
					}
				}
			}

			return baseIndexOffsets.ToArray();
		}

		/// <summary>
		/// Raises VariableAdded for the caller; when no handler is attached, the null-conditional
		/// makes it a no-op. The two methods below behave the same way.
		/// </summary>
		public void FireEventVariableAdded(LanrovelParamTemplateExt parTemplExt)
		{
			this.VariableAdded?.Invoke(this, new PeTypeVariableEventArgs(parTemplExt));
		}

		public void FireEventVariableDeleted(LanrovelParamTemplateExt parTemplExt)
		{
			this.VariableDeleted?.Invoke(this, new PeTypeVariableEventArgs(parTemplExt));
		}

		public void FireEventFbOrDutDeleted(Guid guidFbOrDut)
		{
			this.FbOrDutDeleted?.Invoke(this, new PeTypeFbOrDutEventArgs(guidFbOrDut));
		}

		/// <summary>
		/// Sorts the whole tree from the sentinel with ColumnComparer, then records the column.
		/// </summary>
		public virtual void SortByColumn(int iColumnIndex)
		{
			this.UnderlyingModel.Sort(this.UnderlyingModel.Sentinel, true, new ColumnComparer(iColumnIndex));
			this.LastSortedColumn = iColumnIndex;
		}

		/// <summary>
		/// Only visible rows are checked, so an expanded node hidden under a collapsed parent is
		/// not recorded. A repeated Id is stored once.
		/// </summary>
		public void StoreExpandedNodes(TreeTableView treeTableView)
		{
			this.storedExpandedNodes.Clear();
			this.storedSelectedNodes.Clear();

			for (int i = 0, cnt = treeTableView.VisibleRowCount; i < cnt; i++)
			{
				TreeTableViewNode viewNode = treeTableView.GetNodeAtRow(i);
				if ((viewNode != null) && viewNode.Expanded)
				{
					ITreeTableNode node = treeTableView.GetModelNode(viewNode);
					IPeNode peNode = node as IPeNode;
					if ((peNode != null) && !this.storedExpandedNodes.ContainsKey(peNode.Id))
					{
						this.storedExpandedNodes.Add(peNode.Id, node.GetType());
					}
				}
			}

			foreach (TreeTableViewNode selNode in treeTableView.SelectedNodes)
			{
				ITreeTableNode node = treeTableView.GetModelNode(selNode);
			}
		}

		/// <summary>
		/// Walks the whole model and expands every node whose Id was stored; any exception is
		/// swallowed, which can leave expansion only partly restored. The tree must be rebuilt with
		/// the same Ids for the saved state to match.
		/// </summary>
		public void RestoreExpandedNodes(TreeTableView treeTableView)
		{
			try
			{
				List<TreeTableViewNode> newExpandedNodeList = new List<TreeTableViewNode>();
				this.RestoreExpandedNodesRecursive(treeTableView, newExpandedNodeList, this.UnderlyingModel.Sentinel);

				foreach (TreeTableViewNode viewNode in newExpandedNodeList)
				{
					viewNode.Expand();
				}
			}
			catch
			{
			}
		}

		private void RestoreExpandedNodesRecursive(TreeTableView treeTableView, List<TreeTableViewNode> list, ITreeTableNode parentNode)
		{
			for (int i = 0; i < parentNode.ChildCount; i++)
			{
				ITreeTableNode node = parentNode.GetChild(i);
				IPeNode peNode = node as IPeNode;
				if ((peNode != null) && this.storedExpandedNodes.ContainsKey(peNode.Id))
				{
					TreeTableViewNode viewNodeToExpand = treeTableView.GetViewNode(node);
					viewNodeToExpand.Expand();
				}

				// Recursion continues into every child, so nested stored nodes are restored
				// regardless of whether their parent was stored.
				this.RestoreExpandedNodesRecursive(treeTableView, list, node);
			}
		}

		/// <summary>
		/// Expands every node whose exact runtime type appears in expandNodeTypes; derived types do
		/// not match because the types are compared with ==. Exceptions are swallowed.
		/// </summary>
		public void Expand(TreeTableView treeTableView, Type[] expandNodeTypes)
		{
			try
			{
				ExpandRecursive(treeTableView, expandNodeTypes, this.UnderlyingModel.Sentinel);
			}
			catch
			{
			}
		}

		private void ExpandRecursive(TreeTableView treeTableView, Type[] expandNodeTypes, ITreeTableNode parentNode)
		{
			for (int i = 0; i < parentNode.ChildCount; i++)
			{
				ITreeTableNode node = parentNode.GetChild(i);

				Type nodeType = node.GetType();
				foreach (Type expandType in expandNodeTypes)
				{
					if (nodeType == expandType)
					{
						treeTableView.GetViewNode(node).Expand();
						break;
					}
				}

				this.ExpandRecursive(treeTableView, expandNodeTypes, node);
			}
		}

		/// <summary>
		/// Compares sibling nodes for the column given at construction. Any pair it does not
		/// handle, and any exception, yields 0, so those nodes are treated as equal.
		/// </summary>
		protected class ColumnComparer : IComparer
		{
			protected readonly int iColumn;

			public ColumnComparer(int iColumnIndex)
			{
				this.iColumn = iColumnIndex;
			}

			public virtual int Compare(object o1, object o2)
			{
				try
				{
					// For the Var column, FB/DUT roots are ordered by FbOrStructName with an
					// ordinal comparison, and variables by VariableName only when both belong to
					// the same object.
					if (this.iColumn == (int)ColTypeIndex.Var) // Var sorting means FB / DUT instances alphabetically.
					{
						PeTypeNodeFbDut node1 = o1 as PeTypeNodeFbDut;
						if (node1 != null)
						{
							PeTypeNodeFbDut node2 = o2 as PeTypeNodeFbDut;
							if (node2 != null)
							{
								return String.CompareOrdinal(node1.ParaExist.FbOrStructName, node2.ParaExist.FbOrStructName);
							}
						}
						else
						{
							// Possibly still standard vars to sort.
							PeTypeNodeVar var1 = o1 as PeTypeNodeVar;
							if (var1 != null)
							{
								PeTypeNodeVar var2 = o2 as PeTypeNodeVar;
								// Variables of different objects compare as equal, so their
								// relative order is not decided here.
								if ((var2 != null) && (var1.ParTemplExt.ObjectGuid == var2.ParTemplExt.ObjectGuid))
								{
									return String.CompareOrdinal(var1.ParTemplExt.VariableName, var2.ParTemplExt.VariableName);
								}
							}
						}
						return 0;
					}
					else
					{
						PeTypeNodeVar var1 = o1 as PeTypeNodeVar;
						if (var1 != null)
						{
							PeTypeNodeVar var2 = o2 as PeTypeNodeVar;
							if ((var2 != null) && (var1.ParTemplExt.ObjectGuid == var2.ParTemplExt.ObjectGuid))
							{
								switch ((ColTypeIndex)this.iColumn)
								{
									case ColTypeIndex.DispName:
										return String.CompareOrdinal(var1.ParTemplExt.DisplayName, var2.ParTemplExt.DisplayName);

									case ColTypeIndex.DispNameDE:
										return String.CompareOrdinal(var1.ParTemplExt.DisplayName_DE, var2.ParTemplExt.DisplayName_DE);

									case ColTypeIndex.Unit:
										return String.CompareOrdinal(var1.ParTemplExt.Unit, var2.ParTemplExt.Unit);

									// Index and SubIndex share one ordering: first by IndexOffset
									// converted numerically, then by SubIndex. For example,
									// offsets "2" and "10" sort as 2 before 10, whereas an ordinal
									// string comparison would put "10" first. A SubIndex that does
									// not parse makes the pair compare as equal.
									case ColTypeIndex.Index:
									case ColTypeIndex.SubIndex:
										if (Helper.ConvertStringValue(TypeClass.T_UINT, var1.ParTemplExt.IndexOffset, out object v1, out string _) &&
										    Helper.ConvertStringValue(TypeClass.T_UINT, var2.ParTemplExt.IndexOffset, out object v2, out string _))
										{
											int i1 = Convert.ToInt32(v1);
											int i2 = Convert.ToInt32(v2);
											if (i1 != i2)
											{
												return (i1 < i2) ? -1 : 1;
											}

											if (!Int32.TryParse(var1.ParTemplExt.SubIndex, out int si1) || !Int32.TryParse(var2.ParTemplExt.SubIndex, out int si2))
											{
												return 0;
											}

											if (si1 == si2)
											{
												return 0;
											}

											return (si1 < si2) ? -1 : 1;
										}
										// An IndexOffset that does not convert leads to a result
										// of 0. The Type, Edit, Value, Access, Min and Max columns
										// are not listed in this switch and also compare as equal.
										break;
								}
							}
						}
					}
				}
				catch
				{
				}

				return 0;
			}
		}
	}
}

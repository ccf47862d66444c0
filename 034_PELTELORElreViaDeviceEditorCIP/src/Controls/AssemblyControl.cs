/*
 * A user control that shows the parameters of one CIP assembly as rows in a tree table and lets
 * the user add, delete, reorder, edit, cut, copy and paste them. Reload stores the assembly, its
 * direction and the EDS file, then Refill rebuilds the table model from the assembly's parameter
 * list. Each edit changes that list and the table model together, so row positions and list
 * indexes stay aligned, then raises the matching parameter event and AssemblyLayoutChanged. The
 * toolbar, context menu and standard edit commands share CanExecuteStandardCommand and
 * UpdateButtons, which run again after each selection change or read-only change.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
	public partial class AssemblyControl : UserControl
	{
		private AbstractTreeTableModel _assemblyModel = null;
		private CIPAssembly _assembly = null;
		/// <summary>
		/// Chooses both the size limit used when adding parameters and the wording of the group box
		/// title.
		/// </summary>
		private bool _bIsProducing = false;
		private CIPEDSFile _eds = null;
		/// <summary>
		/// Read-only state set from outside; an assembly with indirect parameters is treated as
		/// read-only separately in UpdateReadonlyState.
		/// </summary>
		private bool _isReadOnlyControl;

		public AssemblyControl()
		{
			InitializeComponent();
			// Set after InitializeComponent, so it replaces the renderer the designer gave the
			// tool strip.
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
		}

		/// <summary>
		/// With a selection, delete, select-all and cut need an editable table and copy is always
		/// allowed. Any other command, and every command when nothing is selected, falls through to
		/// the paste check, so select-all is only offered while something is already selected.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (_ttVParamNEntries.SelectedNodes.Count > 0)
			{
				if (commandGuid == CommandGuids.GUID_EDITDELETE)
				{
					return !_ttVParamNEntries.ReadOnly;
				}
				else if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
				{
					return !_ttVParamNEntries.ReadOnly;
				}
				else if (commandGuid == CommandGuids.GUID_EDITCUT)
				{
					return !_ttVParamNEntries.ReadOnly;
				}
				else if (commandGuid == CommandGuids.GUID_EDITCOPY)
				{
					return true;
				}
			}
			return ((commandGuid == CommandGuids.GUID_EDITPASTE) && (CommunicationClipboard.GetFromClipboard() != null) && !_ttVParamNEntries.ReadOnly);
		}

		/// <summary>
		/// Passing a null assembly disables the whole control and leaves an empty table. The title
		/// combines the direction text with the assembly name when it has one, and adds the
		/// non-editable marker when the assembly has indirect parameters.
		/// </summary>
		public void Reload(CIPAssembly assembly, bool bIsProducing, CIPEDSFile eds)
		{
			try
			{
				_ttVParamNEntries.BeginUpdate();
				Enabled = (assembly != null);

				_eds = eds;
				_bIsProducing = bIsProducing;
				_assembly = assembly;
				Refill();

				string assemblyName = bIsProducing ? Strings.InputAssembly : Strings.OutputAssembly;
				string assemblY = bIsProducing ? Strings.TreetableNameProducing : Strings.TreetableNameConsuming;

				if (assembly?.HasIndirectParameters == true)
				{
					assemblY += ", " + Strings.nonEditable;
				}

				if (assembly != null && string.IsNullOrWhiteSpace(assembly.Name) == false)
				{
					_gBAssembly.Text = string.Format(Strings.AssemblyControlTextFormat, assemblyName, assembly.Name, assemblY);
				}
				else
				{
					_gBAssembly.Text = string.Format(Strings.AssemblyControlTextFormatWithoutAssemblyName, assemblyName, assemblY);
				}
			}
			finally
			{
				_ttVParamNEntries.EndUpdate();
			}
		}

		public event CipParameterChangedEventHandler ParameterAdded;
		public event CipParameterChangedEventHandler ParameterRemoved;
		public event CipParameterChangedEventHandler ParameterChanged;
		public event CipParameterSwappedEventHandler ParameterSwapped;
		public event EventHandler AssemblyLayoutChanged;

		public void SelectAll()
		{
			try
			{
				_ttVParamNEntries.BeginUpdate();
				foreach (TreeTableViewNode node in _ttVParamNEntries.Nodes)
				{
					node.Selected = true;
				}
			}
			finally
			{
				_ttVParamNEntries.EndUpdate();
			}
		}

		public void SetReadonly(bool value)
		{
			_isReadOnlyControl = value;
			UpdateReadonlyState();
		}

		/// <summary>
		/// Indirect parameters make the table read-only and disable the toolbar, but the context
		/// menu stays enabled unless the control itself is read-only, so copy is still reachable
		/// from it.
		/// </summary>
		private void UpdateReadonlyState()
		{
			bool assemblyreadOnly = _assembly?.HasIndirectParameters == true;
			_ttVParamNEntries.ReadOnly = _isReadOnlyControl || assemblyreadOnly;
			_toolStrip.Enabled = !assemblyreadOnly && !_isReadOnlyControl;
			_contextMenuStrip.Enabled = !_isReadOnlyControl;

			UpdateButtons();
		}

		/// <summary>
		/// Copy and cut need at least one row; paste is tried whatever the selection, and Paste
		/// does nothing when the clipboard holds no parameter data.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
			{
				SelectAll();
			}
			else if (commandGuid == CommandGuids.GUID_EDITDELETE)
			{
				RemoveSelectedItems();
			}
			if (_ttVParamNEntries.Nodes.Count > 0)
			{
				if (commandGuid == CommandGuids.GUID_EDITCOPY)
				{
					Copy();
				}
				else if (commandGuid == CommandGuids.GUID_EDITCUT)
				{
					Cut();
				}
			}
			if (commandGuid == CommandGuids.GUID_EDITPASTE)
			{
				Paste();
			}
		}

		private void Cut()
		{
			// Copy runs before removal so the parameters are still in the assembly when they are
			// put on the clipboard.
			Copy();
			RemoveSelectedItems();
		}

		private void Copy()
		{
			// Cleared first, so copying with no selection leaves the clipboard empty instead of
			// keeping older data.
			Clipboard.Clear();
			SelectedTreeTableViewNodeCollection selectedNodes = _ttVParamNEntries.SelectedNodes;
			if (selectedNodes.Count > 0)
			{
				CommunicationClipboard clipboard = new CommunicationClipboard();
				foreach (TreeTableViewNode node in selectedNodes)
				{
					// The row index is used directly as the list index, which holds only while
					// table rows and AssemblyParameters keep the same order.
					AssemblyParameter param = _assembly.AssemblyParameters[node.Index];
					clipboard.AddEntry(param);
				}
				clipboard.CopyToClipboard();
			}
		}

		private void Paste()
		{
			CommunicationClipboard clipboard = CommunicationClipboard.GetFromClipboard();
			if (clipboard != null)
			{
				AddParameter(clipboard.GetAssemblyParameters().ToList(), GetInsertIndex());
			}
		}

		/// <summary>
		/// New rows go just after the last entry of the selection, or at the end when nothing is
		/// selected; for example, with rows 0 to 4 and row 2 last in the selection, the result is
		/// 3.
		/// </summary>
		private int GetInsertIndex()
		{
			TreeTableViewNode selectedNode = _ttVParamNEntries.SelectedNodes.LastOrDefault();
			if (selectedNode == null)
			{
				return _ttVParamNEntries.Nodes.Count;
			}
			else
			{
				return selectedNode.Index + 1;
			}
		}

		public void RemoveSelectedItems()
		{
			List<AssemblyParameter> deleteParams = new List<AssemblyParameter>();
			try
			{
				_ttVParamNEntries.BeginUpdate();
				foreach (TreeTableViewNode node in _ttVParamNEntries.SelectedNodes)
				{
					ParamNNode paramNode = _ttVParamNEntries.GetModelNode(node) as ParamNNode;
					if (paramNode != null)
					{
						deleteParams.Add(paramNode.ItemData);
					}
				}
				RemoveParameter(deleteParams);
			}
			finally
			{
				_ttVParamNEntries.EndUpdate();
			}
		}

		private void Refill()
		{
			try
			{
				_ttVParamNEntries.BeginUpdate();
				// The table is cleared and a new model is built on every call, so no row from the
				// previous assembly survives.
				_ttVParamNEntries.Clear();

				if (_assembly != null)
				{
					_assemblyModel = new ParamNModel(_ttVParamNEntries);
					_ttVParamNEntries.Model = _assemblyModel;

					if (_assembly.AssemblyParameters != null)
					{
						foreach (AssemblyParameter ioParameter in _assembly.AssemblyParameters)
						{
							if (_assemblyModel is ParamNModel model)
							{
								model.AddParameterNode(ioParameter);
							}
						}
					}
				}
				// Runs after the assembly is replaced because the read-only state depends on its
				// indirect parameters.
				UpdateReadonlyState();
			}
			finally
			{
				_ttVParamNEntries.EndUpdate();
			}
		}

		private void UpdateButtons()
		{
			bool addIsEnabled = false;
			bool deleteIsEnabled = false;
			bool moveDownIsEnabled = false;
			bool moveUpIsEnabled = false;

			if (_assembly != null)
			{
				addIsEnabled = true;

				if (_ttVParamNEntries.SelectedNodes.Count > 0 && _ttVParamNEntries.Nodes.Count > 0)
				{
					// Move up is disabled as soon as the first row is part of the selection, and
					// move down as soon as the last row is.
					moveUpIsEnabled = !_ttVParamNEntries.SelectedNodes.Contains(_ttVParamNEntries.Nodes[0]);
					moveDownIsEnabled = !_ttVParamNEntries.SelectedNodes.Contains(_ttVParamNEntries.Nodes[_ttVParamNEntries.Nodes.Count - 1]);
				}
			}

			_btnAdd.Enabled = addIsEnabled && !_ttVParamNEntries.ReadOnly;
			_btnDelete.Enabled = CanExecuteStandardCommand(CommandGuids.GUID_EDITDELETE);
			_btnMoveDown.Enabled = moveDownIsEnabled && !_ttVParamNEntries.ReadOnly;
			_btnMoveUp.Enabled = moveUpIsEnabled && !_ttVParamNEntries.ReadOnly;

			_addToolStripMenuItem.Enabled = _btnAdd.Enabled;
			_deleteToolStripMenuItem.Enabled = _btnDelete.Enabled;
			_moveDownToolStripMenuItem.Enabled = _btnMoveDown.Enabled;
			_moveUpToolStripMenuItem.Enabled = _btnMoveUp.Enabled;
			_copyToolStripMenuItem.Enabled = CanExecuteStandardCommand(CommandGuids.GUID_EDITCOPY);
			_cutToolStripMenuItem.Enabled = CanExecuteStandardCommand(CommandGuids.GUID_EDITCUT);
			_pasteToolStripMenuItem.Enabled = CanExecuteStandardCommand(CommandGuids.GUID_EDITPASTE);
		}

		private void SetWaitCursor()
		{
			Cursor = Cursors.WaitCursor;
		}

		private void RestoreCurrentCursor()
		{
			Cursor = Cursors.Default;
		}

		private void AddParameter(List<AssemblyParameter> newParams, int index)
		{
			// The producing direction allows a larger total size than the consuming one.
			int maxSize = _bIsProducing ? 65533 : 65429;
			try
			{
				SetWaitCursor();
				Cursor.Current = Cursors.WaitCursor;
				_ttVParamNEntries.BeginUpdate();
				_ttVParamNEntries.DeselectAll();
				foreach (AssemblyParameter param in newParams)
				{
					// Each parameter is inserted and the size recalculated before the check, so
					// the limit applies to the assembly as it would be after the insert.
					_assembly.AssemblyParameters.Insert(index, param);
					_assembly.RecalculateSize(true);
					if (_assembly.Size <= maxSize)
					{
						(_assemblyModel as ParamNModel)?.InsertParameterNode(index, param);
						ParameterAdded?.Invoke(this, EventArgs.Empty);
						// Inserted rows become the new selection; index advances so the next
						// parameter lands after this one and pasted order is kept.
						_ttVParamNEntries.Nodes[index].Selected = true;
						index++;
					}
					else
					{
						// Undoes only the parameter that overflowed and stops. For example,
						// pasting three parameters at index 2 where the second overflows: the
						// first stays at 2, the second is inserted at 3, removed again, an error
						// is shown, and the third is never tried.
						_assembly.AssemblyParameters.RemoveAt(index);
						_assembly.RecalculateSize(true);
						APEnvironment.MessageService.Error(String.Format(Strings.MaximalIoSizeExceeded), "MaximalIoSizeExceeded", Array.Empty<object>());
						break;
					}
				}
				// Raised even when nothing was added because the first parameter already
				// overflowed.
				AssemblyLayoutChanged?.Invoke(this, EventArgs.Empty);
			}
			finally
			{
				RestoreCurrentCursor();
				_ttVParamNEntries.EndUpdate();
				_ttVParamNEntries.Focus();
			}
		}

		private void RemoveParameter(List<AssemblyParameter> deleteParams)
		{
			if (deleteParams.Count == 0)
			{
				return;
			}

			try
			{
				SetWaitCursor();
				_ttVParamNEntries.BeginUpdate();
				// Nodes are gathered first and removed afterwards, because removing inside the
				// index loop would shift the remaining children and skip entries.
				List<ParamNNode> removes = new List<ParamNNode>();
				for (int i = 0; i < _assemblyModel.Sentinel.ChildCount; ++i)
				{
					var node = (ParamNNode)((ParamNModel)_assemblyModel).GetNode(i);
					if (deleteParams.Contains(node.ItemData))
					{
						removes.Add(node);
					}
				}
				foreach (ParamNNode node in removes)
				{
					((ParamNModel)_assemblyModel).RemoveNode(node);
					_assembly.AssemblyParameters.Remove(node.ItemData);
					ParameterRemoved?.Invoke(this, EventArgs.Empty);
				}
				// The size is recalculated once after all removals, while ParameterRemoved fires
				// once per removed parameter.
				_assembly.RecalculateSize(true);
				AssemblyLayoutChanged?.Invoke(this, EventArgs.Empty);
			}
			finally
			{
				RestoreCurrentCursor();
				_ttVParamNEntries.EndUpdate();
				_ttVParamNEntries.Focus();
			}
		}

		private void MoveUp()
		{
			if (_ttVParamNEntries.SelectedNodes.Count == 0)
			{
				return;
			}

			List<ITreeTableNode> selectedModelNodes = new List<ITreeTableNode>();
			foreach (TreeTableViewNode node in _ttVParamNEntries.SelectedNodes)
			{
				selectedModelNodes.Add(_ttVParamNEntries.GetModelNode(node));
			}

			try
			{
				_ttVParamNEntries.BeginUpdate();

				foreach (ITreeTableNode modelNode in selectedModelNodes)
				{
					int index = _ttVParamNEntries.Model.Sentinel.GetIndex(modelNode);
					ITreeTableNode indexNode = _ttVParamNEntries.Model.Sentinel.GetChild(index - 1);
					// A node only moves when its upper neighbour is not selected, so a selected
					// block touching the top stays put: with rows 0 and 1 selected, row 0 is at
					// index 0 and row 1's neighbour is selected, so nothing swaps.
					if (index > 0 && selectedModelNodes.Contains(indexNode) == false)
					{
						SwapParameter(index, index - 1);
					}
				}
			}
			finally
			{
				AssemblyLayoutChanged?.Invoke(this, EventArgs.Empty);
				_ttVParamNEntries.EndUpdate();
				_ttVParamNEntries.Focus();
			}
		}
		private void MoveDown()
		{
			if (_ttVParamNEntries.SelectedNodes.Count == 0)
			{
				return;
			}

			List<ITreeTableNode> selectedModelNodes = new List<ITreeTableNode>();
			foreach (TreeTableViewNode node in _ttVParamNEntries.SelectedNodes)
			{
				// Inserting at the front reverses the selection order. With a top-to-bottom
				// selection of rows 1 and 2 among rows 0 to 3, row 2 swaps with 3 first, then row
				// 1 swaps with the former row 3 now at index 2.
				selectedModelNodes.Insert(0, _ttVParamNEntries.GetModelNode(node));
			}

			try
			{
				_ttVParamNEntries.BeginUpdate();

				foreach (ITreeTableNode modelNode in selectedModelNodes)
				{
					int index = _ttVParamNEntries.Model.Sentinel.GetIndex(modelNode);
					ITreeTableNode indexNode = _ttVParamNEntries.Model.Sentinel.GetChild(index + 1);
					if (index < _ttVParamNEntries.Nodes.Count - 1 && selectedModelNodes.Contains(indexNode) == false)
					{
						SwapParameter(index, index + 1);
					}
				}
			}
			finally
			{
				AssemblyLayoutChanged?.Invoke(this, EventArgs.Empty);
				_ttVParamNEntries.EndUpdate();
				_ttVParamNEntries.Focus();
			}
		}

		private void SwapParameter(int index1, int index2)
		{
			// Out-of-range indexes are ignored, so no swap and no ParameterSwapped event happen at
			// the ends.
			if (index1 >= 0 && index1 < _assembly.AssemblyParameters.Count && index2 >= 0 && index2 < _assembly.AssemblyParameters.Count)
			{
				AssemblyParameter tempParam1 = _assembly.AssemblyParameters[index1];
				_assembly.AssemblyParameters[index1] = _assembly.AssemblyParameters[index2];
				_assembly.AssemblyParameters[index2] = tempParam1;
				(_assemblyModel as ParamNModel)?.SwapNodes(index1, index2);
				ParameterSwapped?.Invoke(this, EventArgs.Empty);
			}
		}

		private void ChangeParameter(int index)
		{
			// The edit has already been written into the parameter; this only recalculates the
			// assembly size and raises the change events.
			if (index >= 0 && index < _assembly.AssemblyParameters.Count)
			{
				_assembly.RecalculateSize(true);
				ParameterChanged?.Invoke(this, EventArgs.Empty);
				AssemblyLayoutChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public int SelectedItemCount
		{
			get
			{
				return _ttVParamNEntries.SelectedNodes.Count;
			}
		}

		private void _btnAdd_Click(object sender, EventArgs e)
		{
			using (AddAssemblyParameterForm addParameterForm = new AddAssemblyParameterForm())
			{
				addParameterForm.SetFormData(ParamNNode.SupportedDataTypes, _eds);
				addParameterForm.ShowDialog();
				if (addParameterForm.DialogResult == DialogResult.OK)
				{
					var newParams = addParameterForm.GetFormData();
					AddParameter(newParams, GetInsertIndex());
				}
			}
		}

		private void _btnDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedParameter();
		}

		/// <summary>
		/// Builds the same list as RemoveSelectedItems, but without wrapping it in BeginUpdate,
		/// which RemoveParameter does itself.
		/// </summary>
		private void DeleteSelectedParameter()
		{
			List<AssemblyParameter> deleteParams = new List<AssemblyParameter>();
			foreach (TreeTableViewNode node in _ttVParamNEntries.SelectedNodes)
			{
				ParamNNode paramNode = _ttVParamNEntries.GetModelNode(node) as ParamNNode;
				if (paramNode != null)
				{
					deleteParams.Add(paramNode.ItemData);
				}
			}
			RemoveParameter(deleteParams);
		}

		private void _btnMoveUp_Click(object sender, EventArgs e)
		{
			MoveUp();
		}

		private void _btnMoveDown_Click(object sender, EventArgs e)
		{
			MoveDown();
		}

		private void cutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteStandardCommand(CommandGuids.GUID_EDITCUT);
		}

		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteStandardCommand(CommandGuids.GUID_EDITCOPY);
		}

		private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExecuteStandardCommand(CommandGuids.GUID_EDITPASTE);
		}

		private void _ttVParamNEntries_SelectionChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void _ttVParamNEntries_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			// Only a single selected row is treated as the edited parameter; with several rows
			// selected no change event is raised.
			if (_ttVParamNEntries.SelectedNodes.Count == 1)
			{
				int index = _ttVParamNEntries.SelectedNodes[0].Index;
				ChangeParameter(index);
			}
		}
	}
}

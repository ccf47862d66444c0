/*
 * Builds a read-only table of which local variables each task accesses, taken from a compile
 * context, and drives a tree-table view with it. SetCompileContext walks every non-library,
 * non-hidden compiled POU and collects the variables its parse tree touches. It merges their
 * read/write access into one VariableUsageNode per variable, for each task that references the
 * POU. Refill then rebuilds the columns (name, type, usage count, one per visible task) and the
 * rows. The visible-task set holds indices into the task array; the nodes read it to render cells
 * and counts, and the context menu edits it and refills. Sort column, sort direction and per-task
 * column widths survive each refill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel.Design;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Model behind the variable-usage tree table; every row is a flat VariableUsageNode root with
	/// no children.
	/// </summary>
	public class VariableUsageModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Identifies the view that BrowseCrossReferences opens.
		/// </summary>
		public static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");

		TreeTableView _ttv;

		/// <summary>
		/// Indices into _tasks whose columns are shown; each node also uses this set to filter its
		/// usage count.
		/// </summary>
		HashSet<int> _hsVisibleTasks = new HashSet<int>();
		ITaskInfo[] _tasks;
		List<VariableUsageNode> _alVariableUsages = new List<VariableUsageNode>();

		bool _bSortedAscending;

		/// <summary>
		/// Checksums of the last context that was built; uint.MaxValue means nothing has been built
		/// yet, so the next context with checksums is processed.
		/// </summary>
		uint _uiCheckSumCode = uint.MaxValue;
		uint _uiCheckSumData = uint.MaxValue;

		/// <summary>
		/// Index of the column last sorted, -1 when none; together with _bSortedAscending it lets
		/// Refill reapply the same sort.
		/// </summary>
		int _iColumnIndexSorted = -1;

		/// <summary>
		/// Installs the two sort-arrow icons; SortByColumn relies on ascending being image 0 and
		/// descending image 1.
		/// </summary>
		public VariableUsageModel(TreeTableView ttv)
		{
			_ttv = ttv;

			var imagelist = new ImageList();
			imagelist.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.Ascending.ico"));
			imagelist.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.Descending.ico"));
			_ttv.SmallImageList = imagelist;
		}

		/// <summary>
		/// Rebuilds the rows from the given context, or empties the table and shows incompleteLabel
		/// when the context is not an ICompileContext10; both paths end with Refill.
		/// </summary>
		public void SetCompileContext(ICompileContext comconIn, Label incompleteLabel)
		{
			var comcon = comconIn as ICompileContext10;
			if (comcon != null)
			{
				incompleteLabel.Hide();

				if (comcon != null)
				{
					// Nonzero code and data checksums that match the last build mean the previous
					// result still holds, so nothing is rebuilt or refilled.
					if (comcon.CheckSumCode != 0 &&
						comcon.CheckSumData != 0 &&
						comcon.CheckSumCode == this._uiCheckSumCode &&
						comcon.CheckSumData == this._uiCheckSumData)
					{
						return;
					}
					this._uiCheckSumCode = comcon.CheckSumCode;
					this._uiCheckSumData = comcon.CheckSumData;
				}

				// Visibility resets to all tasks visible only when the task count or any name
				// changes, so the user's column choice survives recompiles; on the first call
				// _tasks is null and this branch always runs.
				if (!TasksEqual(this._tasks, comcon.AllTasks))
				{
					this._tasks = comcon.AllTasks;
					this._hsVisibleTasks.Clear();
					for (int i=0; i<this._tasks.Length; i++)
					{
						_hsVisibleTasks.Add(i);
					}
				}

				this._alVariableUsages.Clear();
				Int64Union union = Int64Union.Empty();
				LDictionary<ulong, VariableUsageNode> variablesToNode = new LDictionary<ulong, VariableUsageNode>();

				// Library signatures, signatures hidden by any of these flags and signatures
				// without a compiled POU are skipped.
				foreach (ISignature sig in comcon.AllSignatures)
				{
					if (!string.IsNullOrEmpty(sig.LibraryPath))
						continue;
					if (APEnvironment.LanguageModelMgr.IsHiddenSignature(sig, unchecked(GUIHidingFlags.Global | GUIHidingFlags.Project | GUIHidingFlags.Library | GUIHidingFlags.Lib | GUIHidingFlags.Types_etc | GUIHidingFlags.ClassesInterfaces | GUIHidingFlags.Global_Vars | GUIHidingFlags.Library_Vars | GUIHidingFlags.Project_Vars | GUIHidingFlags.Lib_Vars | GUIHidingFlags.Protocol | GUIHidingFlags.Application | GUIHidingFlags.Crossref | GUIHidingFlags.Debugger | GUIHidingFlags.Invisible | GUIHidingFlags.NotInObjectMgr)))
						continue;

					ICompiledPOU compiledPOU = comcon.GetCompiledPOUById(sig.Id);
					if (compiledPOU == null)
						continue;

					// Indices of the tasks that reference this POU; every variable the POU
					// accesses is attributed to each of them.
					byte[] arrTaskReferences = sig.TaskReferenceList;
					IScope scope = comcon.CreateIScope(sig.Id);

					VariableVisitor variableVisitor = new VariableVisitor();

					((ICompileUtilities6)APEnvironment.LanguageModelUtilities.CompileUtils).VisitAllVariables(variableVisitor, compiledPOU.ParseTree);

					// Each key is written into the union and read back as two ints: the first
					// selects the signature from this POU's scope, the second the variable within
					// that signature.
					foreach (ulong u in variableVisitor.Variables.Keys)
					{
						union.m_ulong = u;
						ISignature sigAccessedVar = scope[union.m_int0];
						if (sigAccessedVar == null)
							continue;
						IVariable varAccessed = sigAccessedVar[union.m_int1];
						if (varAccessed == null)
							continue;
						// Only classic variables are kept; externals and globals are dropped.
						if (!varAccessed.GetFlag(VarFlag.ClassicVar))
							continue;
						if (varAccessed.GetFlag(VarFlag.External))
							continue;
						if (varAccessed.GetFlag(VarFlag.VarGlobal))
							continue;

						VariableUsageNode vun = null;
						// One node per key across all POUs, so accesses from different POUs merge
						// into the same row.
						if (!variablesToNode.ContainsKey(u))
						{
							vun = new VariableUsageNode(this, sigAccessedVar, varAccessed);
							variablesToNode[u] = vun;
						}
						else
						{
							vun = variablesToNode[u];
						}

						bool bRW_Read = false;
						bool bRW_Write = false;
						AccessFlag af = variableVisitor.Variables[u];
						// Read sets r; Write or Adr sets w, so a variable whose address is taken
						// shows as written. Example: flags Read|Adr give both, rendered "rw".
						if (((int)af & (int)AccessFlag.Read) == (int)AccessFlag.Read)
							bRW_Read = true;
						if (((int)af & (int)AccessFlag.Write) == (int)AccessFlag.Write ||
							((int)af & (int)AccessFlag.Adr) == (int)AccessFlag.Adr)
							bRW_Write = true;

						var dTaskIds = vun.TaskIds;
						// Flags are only ever added per task. Example: POU A reads x and POU B
						// writes x, both referenced by task 2, so task 2 ends with Read and Write
						// set and shows "rw".
						foreach (byte b in arrTaskReferences)
						{
							if (!dTaskIds.ContainsKey(b))
							{
								dTaskIds[b] = new TaskDeployment(b, bRW_Read, bRW_Write);
							}
							else
							{
								if (bRW_Read) dTaskIds[b].Read = true;
								if (bRW_Write) dTaskIds[b].Write = true;
							}
						}
					}
				}

				this._alVariableUsages.AddRange(variablesToNode.Values);
			}
			else
			{
				// Without a usable context everything resets, checksums included, so the next
				// valid context is rebuilt in full.
				this._tasks = new ITaskInfo[0];
				this._hsVisibleTasks.Clear();
				this._alVariableUsages.Clear();

				_uiCheckSumCode = uint.MaxValue;
				_uiCheckSumData = uint.MaxValue;

				incompleteLabel.Show();
			}
			Refill();
		}		

		public bool IsTaskVisible(int nTaskId)
		{
			return _hsVisibleTasks.Contains(nTaskId);
		}

		/// <summary>
		/// Compares only task names, position by position; null on either side counts as different.
		/// </summary>
		static bool TasksEqual(ITaskInfo[] tasks1, ITaskInfo[] tasks2)
		{
			if (tasks1 == null || tasks2 == null)
				return false;

			if (tasks1.Length != tasks2.Length)
				return false;

			for (int i = 0; i < tasks1.Length; i++)
			{
				if (tasks1[i].TaskName != tasks2[i].TaskName)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Rebuilds all columns and root nodes from the current tasks, visibility set and usage
		/// list, keeping column widths and the sort.
		/// </summary>
		void Refill()
		{
			//Safe and remember column widths
			int iWidth0 = _ttv.Columns.Count > 0 ? _ttv.Columns[0].Width : -1;
			int iWidth1 = _ttv.Columns.Count > 1 ? _ttv.Columns[1].Width : -1;
			int iWidth2 = _ttv.Columns.Count > 2 ? _ttv.Columns[2].Width : -1;

			// Task column widths are saved by task index, not by column position, so a width
			// follows its task when other task columns are hidden or shown.
			Dictionary<int, int> dTaskId2Width = new System.Collections.Generic.Dictionary<int, int>();

			if (_ttv.Columns.Count > 3)
			{
				for (int i = 3; i < this.UnderlyingModel.ColumnCount; i++)
				{
					int iCurrentTaskId = (int)GetColumn(i).Tag;
					dTaskId2Width.Add(iCurrentTaskId, _ttv.Columns[i].Width);
				}
			}

			// The sorted column object is captured before the columns are removed; its Tag (a task
			// index, null for the first three columns) locates its new position afterwards.
			TreeTableViewColumn ttvSortedColumn = null;
			if (_iColumnIndexSorted > 0 && _iColumnIndexSorted < base.ColumnCount)
				ttvSortedColumn =  GetColumn(_iColumnIndexSorted);

			try
			{
				_ttv.BeginUpdate();
				_ttv.SuspendLayout();

				this.UnderlyingModel.ClearRootNodes();

				// Columns are removed from last to first so each index is still valid when it is
				// removed.
				for (int i = this.UnderlyingModel.ColumnCount - 1; i >= 0; i--)
					this.UnderlyingModel.RemoveColumn(i);

				this.UnderlyingModel.AddColumn(Resources.Variables, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				this.UnderlyingModel.AddColumn(Resources.Type, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				this.UnderlyingModel.AddColumn(Resources.UsageCount, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				
				for (int i = 0; i < _tasks.Length; i++) 
				{
					if (!IsTaskVisible(i))
						continue;
					int iNew = this.UnderlyingModel.AddColumn(_tasks[i].TaskName, HorizontalAlignment.Center, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
					// Tag holds the task index; the nodes and the width and sort restore look
					// columns up by it.
					GetColumn(iNew).Tag = i;
				}

				foreach (VariableUsageNode vun in _alVariableUsages)
					this.UnderlyingModel.AddRootNode(vun);
			}
			finally
			{
				//Restore width
				_ttv.Columns[0].Width = iWidth0 > 0 ? iWidth0 : 250;
				_ttv.Columns[1].Width = iWidth1 > 0 ? iWidth1 : 150;
				_ttv.Columns[2].Width = iWidth2 > 0 ? iWidth2 : 80;

				// Task columns get their saved width, or 80 when the task had no column before.
				for (int i = 3; i < this.UnderlyingModel.ColumnCount; i++)
				{
					int iTaskId = (int)GetColumn(i).Tag;
					_ttv.Columns[i].Width = dTaskId2Width.ContainsKey(iTaskId) ? dTaskId2Width[iTaskId] : 80;
				}

				if (ttvSortedColumn != null)
				{
					int ii = _iColumnIndexSorted;

					if (ttvSortedColumn.Tag != null)
					{
						int nTaskId = (int)ttvSortedColumn.Tag;
						ii = GetColumnByTaskId(nTaskId);
					}

					// _bSortedAscending is flipped here because SortByColumn flips it back when
					// given the same index, which keeps the previous direction; if the task column
					// has moved to a new index, SortByColumn starts ascending instead.
					if (ii > 0)
					{
						_bSortedAscending = !_bSortedAscending;
						this.SortByColumn(ii);
					}
				}

				_ttv.ResumeLayout();
				_ttv.EndUpdate();
			}
		}

		/// <summary>
		/// Shows one checkable item per task plus cross-reference and copy actions, then applies
		/// the picked item; task items carry their int index as Tag and actions carry a string,
		/// which is how the choice is told apart.
		/// </summary>
		public void DoContextMenu(System.Drawing.Point pt)
		{
			TD.SandBar.MenuBar mb = new TD.SandBar.MenuBar();
			TD.SandBar.MenuBarItem mbi = new TD.SandBar.MenuBarItem("");

			// insert Menu Action

			if (_tasks == null || _tasks.Length == 0)
				return;
			
			TD.SandBar.MenuButtonItem actionItem = null;
				
			for (int i = 0; i < _tasks.Length; i++)
			{
				actionItem = new TD.SandBar.MenuButtonItem(_tasks[i].TaskName);
				actionItem.Tag = i;
				actionItem.Enabled = true;
				actionItem.Checked = IsTaskVisible(i);
				actionItem.BeginGroup = false;
				actionItem.Icon = null;
				mbi.Items.Add(actionItem);
			}

			actionItem = new TD.SandBar.MenuButtonItem(Resources.BrowseCrossRefs);
			actionItem.Tag= "BrowseCrossRefs";
			// Cross-referencing needs exactly one selected row; copying accepts any number of
			// rows.
			actionItem.Enabled= (GetSelectedNode() != null);
			actionItem.Checked = false;
			actionItem.BeginGroup = true;
			actionItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.CrossRefSmall.ico");
			mbi.Items.Add(actionItem);

			actionItem = new TD.SandBar.MenuButtonItem(Resources.CopyRows);
			actionItem.Tag = "Copy";
			actionItem.Enabled = GetSelectedNodes().Any();
			actionItem.Checked = false;
			actionItem.BeginGroup = true;
			actionItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.Copy.ico");
			mbi.Items.Add(actionItem);
			
			mb.Items.Add(mbi);

			TD.SandBar.MenuButtonItem selected = mbi.Show(_ttv, pt);
			if (selected == null)
				return;
			
			// An item that was shown unchecked makes its task visible and a checked one hides it;
			// Refill then rebuilds the columns.
			if (selected.Tag is int)
			{
				int nTaskId = (int) selected.Tag;
				if (!selected.Checked)
				    _hsVisibleTasks.Add(nTaskId);
				else
				    _hsVisibleTasks.Remove(nTaskId);
				this.Refill();	
			}
			else if (selected.Tag is string)
			{
				string stTag = (string) selected.Tag;
				switch (stTag)
				{
					case "BrowseCrossRefs":
					{
						var ttvn = GetSelectedNode();
						if (ttvn != null)
							BrowseCrossReferences((string)ttvn.GetValue(0));
						break;
					}
					case "Copy":
					{
						CopySelectedNodesIntoClipboard();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns a node only when exactly one row is selected, otherwise null.
		/// </summary>
		internal VariableUsageNode GetSelectedNode()
		{
			if (_ttv.SelectedNodes.Count == 1)
			    return _ttv.GetModelNode(_ttv.SelectedNodes[0]) as VariableUsageNode;
			return null;
		}
		internal IEnumerable<VariableUsageNode> GetSelectedNodes()
		{
			int iCount = _ttv.SelectedNodes.Count;
			if (iCount == 0)
				yield break;

			for (int i = 0; i < iCount; i++)
			{
				var node = _ttv.GetModelNode(_ttv.SelectedNodes[i]) as VariableUsageNode;
				if (node != null)
					yield return node;
			}
		}
		/// <summary>
		/// Opens the cross-reference view and searches for the given name, which callers take from
		/// column 0 in the form Signature.Variable.
		/// </summary>
		internal void BrowseCrossReferences(string stVariable)
		{
			var r = APEnvironment.Engine.Frame.OpenView(GUID_CROSSREFERENCEVIEW, null) as ICrossReferenceView;
			if (r != null)
				r.PerformSearchForSymbol(stVariable);
		}

		/// <summary>
		/// Writes a tab-separated header line from the view's column captions, then one line per
		/// selected node, and puts the text on the clipboard.
		/// </summary>
		internal void CopySelectedNodesIntoClipboard()
		{
			var items = GetSelectedNodes();
			if (items.Any())
			{
				LStringBuilder sb = new LStringBuilder();
				bool bFirst = false;
				foreach (ColumnHeader col in _ttv.Columns)
				{
					// A tab goes before every caption except the first.
					if (bFirst) sb.Append("\t");
					sb.Append(col.Text);
					bFirst = true;
				}
				sb.AppendLine();
				foreach (VariableUsageNode vun in items)
				{
					sb.AppendLine(vun.GetStringRepresentationForClipboard());
				}
				PutTextIntoClipboard(sb.ToString());
			}
		}
		/// <summary>
		/// Makes up to five attempts, 100 ms apart, because setting the clipboard can throw
		/// ExternalException; a failed attempt also ends the loop if the clipboard already holds
		/// exactly this text.
		/// </summary>
		void PutTextIntoClipboard(string stText)
		{
			System.Diagnostics.Debug.Assert(stText != null);
			for (int i = 0; i < 5; i++)
			{
				try
				{
					Clipboard.SetDataObject(stText, true);
				}
				catch (System.Runtime.InteropServices.ExternalException)
				{
					// check if it already worked and we just got another exception
					try
					{
						IDataObject data = Clipboard.GetDataObject();
						if (data != null && data.GetDataPresent(DataFormats.StringFormat) && (string)data.GetData(DataFormats.StringFormat) == stText)
						{
							break;
						}
					}
					catch
					{
						// don't care
					}
					// wait a bit and try again
					System.Threading.Thread.Sleep(100);
					continue;
				}
				// success
				break;
			}
		}
		/// <summary>
		/// Returns the column whose Tag equals the task index, or -1 if that task has no column.
		/// </summary>
		int GetColumnByTaskId(int nTaskId)
		{
			for (int i = 0; i < base.ColumnCount; i++) 
			{
				TreeTableViewColumn col = GetColumn(i);
				if (col.Tag != null && (int)col.Tag == nTaskId)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Sorting the same column again reverses the order, while a different column starts
		/// ascending. Afterwards the sorted column gets its arrow icon, and every other column has
		/// its icon cleared and its text left-aligned.
		/// </summary>
		public void SortByColumn(int iColumnIndex)
		{
			if (_iColumnIndexSorted == iColumnIndex)
			{
				_bSortedAscending = !_bSortedAscending;
			}
			else
			{
				_iColumnIndexSorted = iColumnIndex;
				_bSortedAscending = true;
			}
			this.UnderlyingModel.Sort(this.UnderlyingModel.Sentinel, false, new VariableUsageColumnComparer(iColumnIndex, _bSortedAscending));

			for (int i = 0; i < _ttv.Columns.Count; i++) 
			{
				if (i == _iColumnIndexSorted)
				{
					if (_bSortedAscending)
					{
						_ttv.Columns[i].ImageIndex = 0;
					}
					else
					{
						_ttv.Columns[i].ImageIndex = 1;
					}
				}
				else
				{
					_ttv.Columns[i].ImageIndex = -1;
					_ttv.Columns[i].TextAlign = HorizontalAlignment.Left;
				}
			}
		}

		internal int CountColumns { get { return _ttv.Columns.Count; } }
	}
}

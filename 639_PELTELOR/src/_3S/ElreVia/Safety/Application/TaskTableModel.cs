/*
 * Feeds the safety task table view. The constructor defines the three columns with their renderers
 * and editors, and Refill mirrors the editor's TaskTableNodes list into the root nodes. Refill
 * either rebuilds everything or, given a diff, applies only the insertions, deletions and changes
 * in place. It reads both TaskTableNodes and TaskTableView from the editor, so those must already
 * reflect the new state when it is called.
 */
using System.Windows.Forms;

using _3S.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Safety.Application
{
	public class TaskTableModel : AbstractTreeTableModel
	{
		private SafetyTaskEditor _editor;

		/// <summary>
		/// Column order matters: index 0 is the check box, 1 the program and 2 the comment. These
		/// match the indices SafetyTaskTableNode uses in GetValue and SetValue.
		/// </summary>
		public TaskTableModel(SafetyTaskEditor editor)
		{
			_editor = editor;

			//column 0
			UnderlyingModel.AddColumn(string.Empty, //header
									   HorizontalAlignment.Left,
									   //column 0
									   new TaskCheckBoxTreeTableViewRenderer(),
									   new CheckBoxTreeTableViewEditor(),
									   true);
			//column 1
			UnderlyingModel.AddColumn(StringsSafety.TaskTableColumnProgram, //header
									   HorizontalAlignment.Left,
									   //column 1
									   new TaskLabelTreeTableViewRenderer(),
									   new TextBoxTreeTableViewEditor(),
									   false);
			//column 2
			UnderlyingModel.AddColumn(StringsSafety.TaskTableColumnComment, //header
									   HorizontalAlignment.Left,
									   //column 2
									   new TaskLabelTreeTableViewRenderer(),
									   new TextBoxTreeTableViewEditor(),
									   true);
		}

		#region IAbstractTreeTableModel implementation

		public SafetyTaskEditor Editor
		{
			get
			{
				return (SafetyTaskEditor)_editor;
			}
			set
			{
				_editor = (SafetyTaskEditor)value;
			}
		}

		//to avoid lots of objects created in case of 'refillng all' (Reset()) (introduced with 3.2)
		//we use this handling:   diff parameter = [null] means 'refill everything'
		public void Refill(IDiffItem[] diff)
		{
			// A null diff clears all root nodes and re-adds every node from the editor's list in
			// order.
			if (diff == null)
			{
				//refill all
				UnderlyingModel.ClearRootNodes();

				for (int nIndex = 0; nIndex < _editor.TaskTableNodes.Count; nIndex++)
				{
					UnderlyingModel.AddRootNode(_editor.TaskTableNodes[nIndex]);
				}

			}
			else
			{
				//call reset for all changed objects 
				int i = 0;
				// i walks the diff while j tracks the current row in the table. A deleted row
				// removes the node at j and steps j back, so the next diff item lands on the same
				// position. Example: for the diff Unchanged, Deleted, Inserted, row 1 is removed,
				// j returns to 1, and TaskTableNodes[1] is inserted at row 1.
				int j = 0;
				for (; i < diff.Length; i++, j++)
				{
					IDiffItem di = diff[i];

					switch (di.DiffState)
					{
						// The inserted node is taken from the editor's list at the same index, so
						// that list must already contain it.
						case DiffState.Inserted:
							this.UnderlyingModel.InsertRootNode(j,
								(ITreeTableNode)_editor.TaskTableNodes[j]);
							break;

						case DiffState.Deleted:
							this.UnderlyingModel.RemoveRootNode(j);
							j--;
							break;

						// A changed row is looked up in the view at row j and announced via
						// RaiseChanged. Any other state only advances both counters.
						case DiffState.Changed:
							SafetyTaskTableNode obj =
								_editor.TaskTableView.GetModelNode(_editor.TaskTableView.Nodes[j]) as SafetyTaskTableNode;
							this.RaiseChanged(new TreeTableModelEventArgs(null, 0, obj));
							break;
					} //switch
				} //for
			}
		} //function

		#endregion

	}	// class TaskTableModel

}

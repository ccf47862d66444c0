/*
 * Supplies the five-column tree-table model behind the safety protocol parameter page: name,
 * value, symbolic value, comment and unit. The constructor defines the columns once. Refill
 * handles two cases. With no compare result, it rebuilds one leaf node for each visible entry of
 * the editor's current object. With a compare result, it walks the existing rows, points each at
 * its updated entry and raises a change so the view redraws it.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	internal class ParamModel : AbstractTreeTableModel
	{
		private ISafetyCommunicationParametersObject _lio;
		private SafetyProtocolParameterPage _editor;

		public ParamModel(ISafetyCommunicationParametersObject lio, SafetyProtocolParameterPage editor)
		{
			_lio = lio;
			_editor = editor;
			// Passed to every column renderer as its nLastColumn argument; the five columns are
			// indices 0 to 4.
			int nFldHeight = 4; //+SI3439
			base.UnderlyingModel.AddColumn(StringsSafety.ParamHeaderName, System.Windows.Forms.HorizontalAlignment.Left,
				new ConfigLabelTreeTableViewRenderer(nFldHeight), new TextBoxTreeTableViewEditor(), false);
			// The final argument is true only for this value column, matching the node's
			// IsEditable, which allows editing only column 1.
			base.UnderlyingModel.AddColumn(StringsSafety.ParamHeaderValue, System.Windows.Forms.HorizontalAlignment.Right,
				new ConfigLabelTreeTableViewRenderer(nFldHeight), new TextBoxTreeTableViewEditor(), true);
			base.UnderlyingModel.AddColumn(StringsSafety.ParamHeaderSymbValue, System.Windows.Forms.HorizontalAlignment.Right,
				new ConfigLabelTreeTableViewRenderer(nFldHeight), new TextBoxTreeTableViewEditor(), false);
			base.UnderlyingModel.AddColumn(StringsSafety.ParamHeaderComment, System.Windows.Forms.HorizontalAlignment.Left,
				new ConfigLabelTreeTableViewRenderer(nFldHeight), new TextBoxTreeTableViewEditor(), false);
			base.UnderlyingModel.AddColumn(StringsSafety.ParamHeaderUnit, System.Windows.Forms.HorizontalAlignment.Left,
				new ConfigLabelTreeTableViewRenderer(nFldHeight), new TextBoxTreeTableViewEditor(), false);
		}
		#region Helper

		internal void Refill(_3S.ElreVia.ProjectCompare.IDiffItem[] diff)
		{
			// Entries are read from the editor's current object, not from the object stored by the
			// constructor.
			ISafetyCommunicationParametersObject lio = _editor.Object;
			ISafetyLogicalIOParamEntry[] aEntries = lio.TableEntries.ToArray();
			if (aEntries != null)
			{
				if (diff == null)
				{
					base.UnderlyingModel.ClearRootNodes();
					for (int nEntryIndex = 0; nEntryIndex < aEntries.Length; nEntryIndex++)
					{
						// Hidden entries get no row, but each row keeps its original entry index,
						// so the indexes can skip numbers.
						if (aEntries[nEntryIndex].ShowEntry) //+SI3439
						{
							base.UnderlyingModel.AddRootNode(new SafetyParameterTableNode(aEntries[nEntryIndex], nEntryIndex, _editor));
						}
					}
				}
				else
				{
					// k is the view row that matches entry i; a hidden entry cancels out the
					// increment at the loop end. With entries shown, hidden, shown, entry 2 maps
					// to row 1.
					int k = 0;
					for (int i = 0; i < diff.Length; i++)
					{
						if (!aEntries[i].ShowEntry) //+SI3439
						{
							k--;
						}
						else
						{
							_3S.ElreVia.ProjectCompare.IDiffItem item = diff[i];
							switch (item.DiffState)
							{
								case _3S.ElreVia.ProjectCompare.DiffState.SourceExists:
								case _3S.ElreVia.ProjectCompare.DiffState.TargetExists:
									// Rows are updated in place, so an entry that exists on only
									// one side has no row to pair with and is reported as an
									// internal error.
									throw new SafetyException(StringsSafety.InternalErrorOccured);
								case _3S.ElreVia.ProjectCompare.DiffState.Different:
								case _3S.ElreVia.ProjectCompare.DiffState.Equal://Then Read New because if it is non-edit for one it is perhaps edit for the other
								{
									SafetyParameterTableNode pTblNodeTmp = _editor.CParamTableView.GetModelNode(_editor.CParamTableView.Nodes[k]) as SafetyParameterTableNode;
									pTblNodeTmp.Entry = aEntries[i];
									RaiseChanged(new TreeTableModelEventArgs(null, 0, pTblNodeTmp));
								}
								break;
							}
						}
						k++;
					}
				}
			}
		}


		#endregion
	}
}

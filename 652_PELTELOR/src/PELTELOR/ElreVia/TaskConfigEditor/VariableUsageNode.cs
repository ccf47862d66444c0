/*
 * Represents one variable as a childless, read-only row of the usage table, recording for each
 * task index whether the variable is read and written. Cells are computed on demand from that map
 * and from the owning model. The model supplies the visible-task set and the task index stored in
 * each task column's Tag. Changing visibility in the model therefore changes counts and cells
 * without rebuilding the nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public class VariableUsageNode : ITreeTableNode2
	{
		public const int COLIDX_VARNAME = 0;
		public const int COLIDX_TYPE = 1;
		public const int COLIDX_USAGECOUNT = 2;
		/// <summary>
		/// Task columns start here; indices 0 to 2 are the fixed columns.
		/// </summary>
		public const int COLIDX_FIRSTTASK = 3;

		VariableUsageModel _model;
		IVariable _variable;
		ISignature _signature;
		Dictionary<byte, TaskDeployment> _taskIds = null;
		
		internal const string DELIMITER_FOR_CLIPBOARD = "\t";

		public VariableUsageNode(VariableUsageModel model, ISignature signature, IVariable variable)
		{
			_model = model;
			_signature = signature;
			_variable = variable;
			_taskIds = new Dictionary<byte, TaskDeployment>();
		}

		public Dictionary<byte, TaskDeployment> TaskIds { get { return _taskIds; } }

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
				case COLIDX_VARNAME:
					return _signature.OrgName + "." + _variable.OrgName;
				case COLIDX_TYPE:
					return _variable.OriginalType.ToString();
				// Counts only tasks that are currently visible, so the number matches the task
				// columns shown.
				case COLIDX_USAGECOUNT: 
				{
					int iCount = 0;
					foreach (byte iTaskId in _taskIds.Keys)
					{
						int nIndex = iTaskId;
						if (_model.IsTaskVisible(nIndex))
							iCount++;
					}
					return iCount.ToString();
				}
				// The column Tag gives a task index, which is matched against the byte keys.
				// Example: an entry with Read and Write gives "rw" and Read alone gives "r"; no
				// entry, or neither flag, gives an empty string.
				default: 
				{ 
					TreeTableViewColumn col = _model.GetColumn(nColumnIndex);
					if (col.Tag == null)
						return string.Empty;
					int iTaskId = (int) col.Tag;
					foreach (byte iTaskIdInList in _taskIds.Keys)
					{
						if (iTaskIdInList == iTaskId)
						{
							TaskDeployment var = _taskIds[iTaskIdInList];
							if (var.Read && var.Write)
								return "rw";
							if (var.Read)
								return "r";
							if (var.Write)
								return "w";
						}
					}					
					return string.Empty;
				}
			} 
		}

		/// <summary>
		/// Rows are read-only leaves, so the editing and child members do nothing, and GetChild
		/// throws because no index is valid.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return null;
		}

		/// <summary>
		/// Produces one tab-separated line in model column order, matching the header line that the
		/// model's copy writes.
		/// </summary>
		internal string GetStringRepresentationForClipboard()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(GetValue(COLIDX_VARNAME)).Append(DELIMITER_FOR_CLIPBOARD);
			sb.Append(GetValue(COLIDX_TYPE)).Append(DELIMITER_FOR_CLIPBOARD);
			sb.Append(GetValue(COLIDX_USAGECOUNT));

			int iColCount = _model.ColumnCount;
			for (int i = COLIDX_FIRSTTASK; i < iColCount; i++)
			{
				sb.Append(DELIMITER_FOR_CLIPBOARD);
				sb.Append(GetValue(i));
			}
			return sb.ToString();
		}
		#endregion
	}
	
}

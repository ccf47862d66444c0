/*
 * Shows the progress of building the full-text search index as eight fixed, single-column rows in
 * a tree table. ProgressTreeTableModel receives the IProgressCallback calls. Each call updates a
 * counter and then rewrites every row's text. The rows are ProgressTreeTableNode leaves that
 * callers cannot edit and that only the model fills in.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
	#region ProgressTreeTableModel
	internal class ProgressTreeTableModel : AbstractTreeTableModel, IProgressCallback
	{
		private int _nCurrent;
		private int _nTotal;
		private string _stCurrent;

		/// <summary>
		/// There is one node per display row, in this order: title, current library, counts, a
		/// blank line and four explanatory lines.
		/// </summary>
		private readonly ProgressTreeTableNode _node0 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node1 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node2 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node3 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node4 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node5 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node6 = new ProgressTreeTableNode();
		private readonly ProgressTreeTableNode _node7 = new ProgressTreeTableNode();

		internal ProgressTreeTableModel()
		{
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddRootNode(_node0);
			UnderlyingModel.AddRootNode(_node1);
			UnderlyingModel.AddRootNode(_node2);
			UnderlyingModel.AddRootNode(_node3);
			UnderlyingModel.AddRootNode(_node4);
			UnderlyingModel.AddRootNode(_node5);
			UnderlyingModel.AddRootNode(_node6);
			UnderlyingModel.AddRootNode(_node7);
		}

		#region IProgressCallback Members

		/// <summary>
		/// Reports true, since an abort request is recorded through Aborting. Setting it to false
		/// is not supported and throws.
		/// </summary>
		public bool Abortable
		{
			get
			{
				return true;
			}
			set
			{
				if (value == false)
					throw new NotImplementedException();
			}
		}

		public bool Aborting
		{
			get;
			set;
		}

		/// <summary>
		/// Starts a new task. The counter is reset and nItemsTotal becomes the denominator for the
		/// percentage. The task name and unit are not shown.
		/// </summary>
		public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
		{
			_nCurrent = 0;
			_nTotal = nItemsTotal;
			_stCurrent = string.Empty;
			Update();
		}

		/// <summary>
		/// Each call counts one more item and shows its name as the library being processed.
		/// </summary>
		public void TaskProgress(string stItem)
		{
			_stCurrent = stItem;
			_nCurrent++;
			Update();
		}

		public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
			_stCurrent = stItem;
			_nCurrent += nItemsCompletedIncrement;
			Update();
		}

		public void Finish()
		{
		}

		#endregion

		/// <summary>
		/// Rewrites all eight rows on every call and raises a structure-changed event so the view
		/// repaints.
		/// </summary>
		private void Update()
		{
			_node0.SetValue(Strings.GeneratingFulltextSearchIndex);
			_node1.SetValue(string.Format(Strings.ProcessingLibrary, _stCurrent));
			// Uses an integer percentage. For example, 3 of 8 items gives 300/8 = 37. A total of
			// zero shows 0/0 at 0%, which avoids dividing by zero.
			if (_nTotal > 0)
				_node2.SetValue(string.Format(Strings.GeneratingFulltextSearchIndexProgress, _nCurrent, _nTotal, (100*_nCurrent)/_nTotal));
			else
				_node2.SetValue(string.Format(Strings.GeneratingFulltextSearchIndexProgress, 0, 0, 0));
			_node3.SetValue("");
			_node4.SetValue(Strings.OneTimeOperation1);
			_node5.SetValue(Strings.OneTimeOperation2);
			_node6.SetValue(Strings.OneTimeOperation3);
			_node7.SetValue(Strings.OneTimeOperation4);
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));	
		}
	}
	#endregion ProgressTreeTableModel

	#region ProgressTreeTableNode
	/// <summary>
	/// A leaf with no children that reports no parent. Its only column is read-only through the
	/// interface. The internal SetValue is the only way the text changes.
	/// </summary>
	internal class ProgressTreeTableNode : ITreeTableNode
	{
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");
			return _stValue;
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		private string _stValue = string.Empty;

		internal void SetValue(string stValue)
		{
			_stValue = stValue;
		}
	}
	#endregion ProgressTreeTableNode
}

/*
 * Builds a two-column tree table model, POU name and comment, and fills its root nodes from a
 * task's POU list, one node per POU. SetTreeTableView must hand over the owning view before Refill
 * runs, because Refill brackets its work with that view's update and layout calls. Each PouNode
 * gets its list index, the shared view listener and this model.
 */
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
	public class POUModel : AbstractTreeTableModel
	{

		ITaskConfigViewListener _taskConfigViewListener;

		TreeTableView _ttv = null;

		public POUModel(ITaskConfigViewListener taskConfigViewListener)
			: base()
		{
			_taskConfigViewListener = taskConfigViewListener;
			// Columns are added in a fixed order: column 0 shows the POU name with an icon
			// renderer and editor, and column 1 shows the plain-text comment.
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextPOU"),
				HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				IconTextBoxTreeTableViewEditor.TextBox,
				true);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextComment"),
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);
		}

		internal void SetTreeTableView(TreeTableView owningTreeTableView)
		{
			_ttv = owningTreeTableView;
		}

		/// <summary>
		/// Returns the number of POUs added; a null task returns 0 without touching the view. The
		/// finally block resumes layout and ends the update even if building a node throws, so the
		/// view is not left frozen.
		/// </summary>
		internal int Refill(ITaskObject task)
		{
			int iCount = 0;
			if (task == null)
			{
				return iCount;
			}
			try
			{
				// alle Root-Nodes löschen
				_ttv.BeginUpdate();
				_ttv.SuspendLayout();
				iCount = task.POUs.Count;
				UnderlyingModel.ClearRootNodes();
            
				for (int iIndex = 0; iIndex < task.POUs.Count; iIndex++)
				{
					IPouObject pou = task.POUs[iIndex];
					PouNode n =
						new PouNode(pou.Name,
						pou.Id,
						pou.Comment, iIndex, _taskConfigViewListener, this);
					UnderlyingModel.AddRootNode(n);
				}
			}
			finally
			{
				_ttv.ResumeLayout();
				_ttv.EndUpdate();
			}
			return iCount;
		}

		public void Initialize(bool firstCall)
		{
			_ttv = new TreeTableView();
		}

	}
}

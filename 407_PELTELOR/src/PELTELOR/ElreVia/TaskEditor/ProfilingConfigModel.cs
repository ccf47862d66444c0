/*
 * Tree-table model behind a task's profiling configuration. When a call-tree root is given, it
 * shows a POU column plus localized Profile and Coverage checkbox columns over one
 * ProfilingConfigNode root. Without a root, it shows only the POU column and a placeholder row
 * asking for a build. It holds the editor, task, view and profiler so that its nodes can reach
 * them.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskEditor
{
	internal class ProfilingConfigModel  : AbstractTreeTableModel
	{
		public ProfilingConfigModel(TaskEditor editor, ITaskObject task, IProfilingInfoNode node, TreeTableView view, Profiler profiler)
		{
			_editor = editor;
			_task = task;	
			_root = (IProfilingInfoNode)node;
			_view = view;
			_profiler = profiler;
			// The object cast compares references and skips any overloaded equality operator.
			if ((object)_root != null)
			{
				this.UnderlyingModel.AddColumn("POU", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				this.UnderlyingModel.AddColumn(I18N("ColumnProfile"), HorizontalAlignment.Left,  CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox,true);
				this.UnderlyingModel.AddColumn(I18N("ColumnCoverage"), HorizontalAlignment.Left,  CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox,true);
				Refill();
			}
			else
			{
				this.UnderlyingModel.AddColumn("POU", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				IProfilingInfoNode node2 =  new ProfilingInfoNode("<please build application first>",System.Guid.Empty,new string[0]);
				this.UnderlyingModel.AddRootNode(new ProfilingConfigNode(_view,node2,this,null,null));
			}
		}
		
		

		public TaskEditor Editor
		{
			get
			{
				return _editor;
			}
		}
		public TreeTableView View
		{
			get
			{
				return _view;
			}
		}

		public Profiler GetProfiler()
		{
			return _profiler;
		}

		public ITaskObject GetTask()
		{
			return _task;
		}

	
		/// <summary>
		/// Clears the roots before adding one, so repeated calls never duplicate the root row.
		/// </summary>
		private void Refill()
		{
			this.UnderlyingModel.ClearRootNodes();
			if( (object)_root == null ){
				return;
			}
			this.UnderlyingModel.AddRootNode(new ProfilingConfigNode(_view,_root,this,null, null));
		}

		private TaskEditor _editor;
		private ITaskObject _task;
		private IProfilingInfoNode _root;
		private TreeTableView _view;
		private Profiler _profiler;

		/// <summary>
		/// Reads st from the Strings resources; a resource that is not a string makes the cast
		/// throw.
		/// </summary>
		public static string I18N(string st)
		{
			return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
		}



	}
}

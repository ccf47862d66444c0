/*
 * Wizard page with one name text box for a new task. Validate asks the task configuration's
 * checker, when it implements ITaskChecker6, whether the typed name is acceptable and shows the
 * outcome through an ErrorProvider on the box; the MaxTasksReached setter shows or clears a
 * resource-loaded message there. Each text change reruns Validate and, if the name passes,
 * reapplies the max-tasks message. TaskConfigObject must be set before any validation runs, since
 * Validate reads its Checker.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TaskObject
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_task_configuration.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.taskconfigeditor.editor.chm::/Task_Editor.htm")]
	public class TaskObjectWizardPage : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Core.Views.IValidateableControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbName;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Kept so the text-change handler can restore the max-tasks message after a successful
		/// Validate clears the error.
		/// </summary>
		private bool _bMaxTasksReached = false;
		private ITaskConfigObject _tco;

		public TaskObjectWizardPage()
		{

			InitializeComponent();
		}



		public System.Windows.Forms.Control NameControl
		{
			get
			{
				return _tbName;
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Visual Studio .NET Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskObjectWizardPage));
			this.label1 = new System.Windows.Forms.Label();
			this._tbName = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._errorProvider.SetIconPadding(this._tbName, ((int)(resources.GetObject("_tbName.IconPadding"))));
			this._tbName.Name = "_tbName";
			this._tbName.TextChanged += new System.EventHandler(this.OnTextBoxNameTextChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// TaskObjectWizardPage
			// 
			this.Controls.Add(this._tbName);
			this.Controls.Add(this.label1);
			resources.ApplyResources(this, "$this");
			this.Name = "TaskObjectWizardPage";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public ITaskConfigObject TaskConfigObject
		{
			set
			{
				_tco = value;
			}
		}

		public bool MaxTasksReached
		{
			set
			{
				_bMaxTasksReached = value;
				if ( _bMaxTasksReached )
				{
					string stErrorMessage = APEnvironment.Engine.ResourceManager.GetString( typeof(Resources), "ErrMaxTasksReached" );
					_errorProvider.SetError( _tbName, stErrorMessage );
				}
				else
				{
					_errorProvider.SetError( _tbName, null );
				}
			}

		}

		#region IValidateableControl Members

		/// <summary>
		/// Without an ITaskChecker6 every name passes, stMessage keeps its incoming value and the
		/// error is cleared.
		/// </summary>
		public bool Validate( ref string stMessage, ref System.Windows.Forms.Control failedControl )
		{
			ITaskChecker6 checker = _tco.Checker as ITaskChecker6;
			if ( null != checker && !checker.CheckTaskName( NameControl.Text, out stMessage ) )
			{
				failedControl = NameControl;
				_errorProvider.SetError( _tbName, stMessage );
				return false;
			}
			else
			{
				_errorProvider.SetError( _tbName, null );
				return true;
			}
		}
		#endregion

		private void OnTextBoxNameTextChanged(object sender, System.EventArgs e)
		{
			string stMessage = string.Empty;
			Control failedControl = null;
			// A rejected name's message takes precedence over the max-tasks message; only an
			// accepted name lets the max-tasks error show.
			if ( !Validate( ref stMessage, ref failedControl ) )
			{
				_errorProvider.SetError( _tbName, stMessage );
			}
			else if ( _bMaxTasksReached )
			{
				string stErrorMessage = APEnvironment.Engine.ResourceManager.GetString( typeof(Resources), "ErrMaxTasksReached" );
				_errorProvider.SetError( _tbName, stErrorMessage );
			}
			else
				_errorProvider.SetError( _tbName, null );
		}
	}
}

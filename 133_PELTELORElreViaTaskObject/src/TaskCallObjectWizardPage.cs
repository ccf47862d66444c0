/*
 * A wizard page where the user names a program to call and enters a comment. NameControl exposes
 * the name text box. The user can type into it or fill it from the input assistant, which the
 * button opens. The assistant lists only program POUs and uses a callback to drop signatures
 * marked hidden from task configuration. CurrentTask must be set before the button is clicked,
 * because the assistant is invoked with that task's project handle and object guid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject
{
	/// <exclude/>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_task_configuration.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.taskconfigeditor.editor.chm::/Task_Editor.htm")]
	public class TaskCallObjectWizardPage : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbName;
	    private System.ComponentModel.IContainer components;
	    private System.Windows.Forms.Button _InputAssistantButton;
        private ErrorProvider _errorProvider;
        private Label _lbComment;
        private TextBox _tbComment;
        
		#region Constructors
		public TaskCallObjectWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}		
		#endregion

		/// <summary>
		/// Returns the text box itself, so callers can read, focus or validate the entered name
		/// directly on the control.
		/// </summary>
		public System.Windows.Forms.Control NameControl
		{
 			get	{ return _tbName; }
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container, which owns the error provider, is disposed only on explicit disposal
			// and not from the finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Initialize Components
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskCallObjectWizardPage));
            this.label1 = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tbComment = new System.Windows.Forms.TextBox();
            this._InputAssistantButton = new System.Windows.Forms.Button();
            this._lbComment = new System.Windows.Forms.Label();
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
            this._errorProvider.SetIconPadding(this._tbName, ((int)(resources.GetObject("_tbName.IconPadding"))));
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _tbComment
            // 
            this._errorProvider.SetIconPadding(this._tbComment, ((int)(resources.GetObject("_tbComment.IconPadding"))));
            resources.ApplyResources(this._tbComment, "_tbComment");
            this._tbComment.Name = "_tbComment";
            // 
            // _InputAssistantButton
            // 
            resources.ApplyResources(this._InputAssistantButton, "_InputAssistantButton");
            this._InputAssistantButton.Name = "_InputAssistantButton";
            this._InputAssistantButton.Click +=new EventHandler(OnInputAssistantButtonClick);
            // 
            // _lbComment
            // 
            resources.ApplyResources(this._lbComment, "_lbComment");
            this._lbComment.Name = "_lbComment";
            this._lbComment.UseMnemonic = false;
            // 
            // TaskCallObjectWizardPage
            // 
            this.Controls.Add(this._lbComment);
            this.Controls.Add(this._tbComment);
            this.Controls.Add(this._InputAssistantButton);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this.label1);
            this.Name = "TaskCallObjectWizardPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}	
		#endregion
        
		#region Properties
		public ITaskObject CurrentTask
		{
			get { return _currentTask; }
			set { _currentTask = value; }
		} 

	    public string Comment
	    {
	        get
	        {
	            // Trimmed on read, so leading and trailing whitespace is never returned; the
	            // setter stores the value unchanged.
	            return _tbComment.Text.Trim();
	        }
	        set
	        {
	            _tbComment.Text = value;
	        }
	    }
		#endregion
	
		#region Event Handlers
		private void OnInputAssistantButtonClick(object sender, EventArgs e)
		{
			PELTELOR.ElreVia.InputAssistant.IInputAssistantService iInputAssistantService = APEnvironment.CreateInputAssistantService();
			System.Diagnostics.Debug.Assert(iInputAssistantService != null);
			
			IInputAssistantCategory[] inputAssistantCategories = 
				new IInputAssistantCategory[1];
			IPOUsInputAssistantCategory iPOUsInputAssistantCategory = 
				APEnvironment.CreatePOUsInputAssistantCategory();
			iPOUsInputAssistantCategory.Name = 
				APEnvironment.Engine.ResourceManager.GetString(typeof(Resources),
				"ProgramInputAssistantCategory");

			// s_InputAssistantOperators holds only Operator.Program, so the category offers
			// programs, and the next statement clears the library flag.
			iPOUsInputAssistantCategory.POUTypes = s_InputAssistantOperators;
            ((IInputAssistantCategory2)iPOUsInputAssistantCategory).SetFlag(CategoryFlags.Library, false);
            // Each candidate signature is passed to InputHelpCallback, and only those it accepts
            // are offered.
            iPOUsInputAssistantCategory.CallbackSignature =	new AcceptSignatureEventHandler(InputHelpCallback);

			inputAssistantCategories[0] = iPOUsInputAssistantCategory;
            // Dereferences CurrentTask and its MetaObject, so both must be non-null here; the
            // owning factory sets CurrentTask when it accepts a task parent.
            string s = iInputAssistantService.Invoke(inputAssistantCategories,
				null,
				null,
				null,
				null,
				null,
				CurrentTask.MetaObject.ProjectHandle,
                CurrentTask.MetaObject.ObjectGuid,
				this);
			// A null or empty selection leaves the name box unchanged.
			if (s == null || s == string.Empty)
				return;

			_tbName.Text = s;
        }

        /// <summary>
        /// Only the signature's attributes matter here; the context and the other signatures are
        /// not read.
        /// </summary>
        private static bool InputHelpCallback(IPreCompileContext pcc,
        ISignature signature, ISignature signParent,
        ISignature signCurrent)
        {
            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION))
                return false;
            return true;
        }
		#endregion
		
		#region Members
		private ITaskObject _currentTask;
		/// <summary>
		/// A static array shared by every page instance and assigned to each category it builds.
		/// </summary>
		private static readonly Operator[] s_InputAssistantOperators =
			new Operator[]{
												 Operator.Program
											 };
		#endregion

	}
}

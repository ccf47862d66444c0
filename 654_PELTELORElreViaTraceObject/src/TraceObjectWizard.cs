/*
 * Windows Forms page for creating a trace, with a name box and a task drop-down that can show an
 * error icon. It builds a TraceObjectWizardController with itself as the model listener and starts
 * it once the window handle exists. Through the listener methods it receives the task list,
 * visibility and error text. It forwards the user's task picks to the controller through
 * TaskChanged, while _bFromController keeps list refills from being reported as picks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TraceObject.Resources;

namespace PELTELOR.ElreVia.TraceObject
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_data_acquiring_with_trace.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.tracesampling.chm::/core_traceeditor_tracesampling_home.htm")]
	public class TraceObjectWizard : UserControl, ITraceObjectWizardModelListener
	{
	    private TextBox cNameControl;
	    private Label label1;
	    private readonly ITraceObjectWizardViewListener _traceObjectWizardViewListener;
	    private IconComboBox _cmbTask;
	    private Label _lblTask;
	    /// <summary>
	    /// True only while ShowTasks rebuilds the list, so SelectedIndexChanged events raised by
	    /// that rebuild are not forwarded to the controller.
	    /// </summary>
	    private bool _bFromController;
	    private readonly bool _bDeviceTrace;
	    private ErrorProvider _errorProvider;
	    private System.ComponentModel.IContainer components;
        public TextBox NameControl => cNameControl;

        public TraceObjectWizard(bool bDeviceTrace)
        {
            InitializeComponent();
            label1.Text = Strings.NameOfTrace;
            _bDeviceTrace = bDeviceTrace;
            _traceObjectWizardViewListener = new TraceObjectWizardController(this);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
	        base.OnHandleCreated(e);
            // Runs after the handle exists rather than in the constructor, and runs again each
            // time the handle is created.
            _traceObjectWizardViewListener.Initialize(_bDeviceTrace);
        }

	    /// <summary>
	    /// Null until the user picks a task, and always null for device traces, whose task list is
	    /// hidden.
	    /// </summary>
	    internal string SelectedTask => _traceObjectWizardViewListener?.SelectedTask;

	    protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceObjectWizard));
            this.cNameControl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._cmbTask = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._lblTask = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // cNameControl
            // 
            resources.ApplyResources(this.cNameControl, "cNameControl");
            this.cNameControl.Name = "cNameControl";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cmbTask
            // 
            resources.ApplyResources(this._cmbTask, "_cmbTask");
            this._cmbTask.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTask.Name = "_cmbTask";
            this._cmbTask.SelectedIndexChanged += new System.EventHandler(this._cmbTask_SelectedIndexChanged);
            // 
            // _lblTask
            // 
            resources.ApplyResources(this._lblTask, "_lblTask");
            this._lblTask.Name = "_lblTask";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // TraceObjectWizard
            // 
            this.Controls.Add(this._lblTask);
            this.Controls.Add(this._cmbTask);
            this.Controls.Add(this.cNameControl);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.Name = "TraceObjectWizard";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

	    public void SetVisible(EEditorPosition editorPosition, bool bVisible)
	    {
	        // Only the task position is handled; other positions are ignored.
	        if (EEditorPosition.Task == editorPosition)
	        {
	            _cmbTask.Visible = bVisible;
	            _lblTask.Visible = bVisible;
	        }
	    }

	    public void ShowTasks(ICollection<string> allTasks)
	    {
	        try
	        {
	            _bFromController = true;
                _cmbTask.Items.Clear();
                if (allTasks != null)
                {
                    // One icon is shared by all entries. Each item stores the task name as both
                    // its text and its tag, and the change handler reads the tag back.
                    var icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TraceObject.Resources.TaskSmall.ico");
                    foreach (var value in allTasks)
                    {
                        var item = new IconComboBoxItem(value, icon, value);
                        _cmbTask.Items.Add(item);
                    }
                }
	        }
            finally
	        {
	            _bFromController = false;
	        }
        }

	    public void ShowErrorMessage(string stErrorMessage)
	    {
            // An empty message clears the error icon, which is how the controller signals a valid
            // selection.
            _errorProvider.SetError(_cmbTask, stErrorMessage);
            _errorProvider.SetIconAlignment(_cmbTask, ErrorIconAlignment.MiddleRight);
        }

	    private void _cmbTask_SelectedIndexChanged(object sender, EventArgs e)
	    {
            if (!_bFromController)
            {
                if (_cmbTask.SelectedItem is IconComboBoxItem selItem)
                {
                    _traceObjectWizardViewListener.TaskChanged(selItem.Tag as string);
                }
            }
        }
	}
}

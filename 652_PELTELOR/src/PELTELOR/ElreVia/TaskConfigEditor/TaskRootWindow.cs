/*
 * A user control that shows the target's task information as text lines in a single label.
 * SetEditor stores the editor that the read and modify calls forward to, so it must be called
 * before GetObjectToRead or GetObjectToModify. Save, Select and GetSelection do nothing, because
 * the view has no editable or selectable positions.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.Win32;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public class TaskRootWindow : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label _labelSettings;

		public TaskRootWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

        // editor data connection
        private IEditor _editor;

        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// There are no positions to select, so every request reports failure.
        /// </summary>
        public bool Select(long lPosition)
        {
            return false;
        }

        public bool GetSelection(out long lPosition)
        {
            // -1 together with false tells callers that nothing is selected.
            lPosition = -1;
            return false;
        }

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskRootWindow));
            this._labelSettings = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _labelSettings
            // 
            resources.ApplyResources(this._labelSettings, "_labelSettings");
            this._labelSettings.Name = "_labelSettings";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._labelSettings);
            this.Name = "TaskRootWindow";
            this.ResumeLayout(false);

		}

        // set editor data connection
        public void SetEditor(TaskConfigEditor editor)
        {
            _editor = editor;
            // If the task configuration object is not an ITaskConfigObject2, the "as" yields null
            // and the member call throws. If the target info is not ITargetTaskInfo4, null is
            // passed to Show.
            TaskConfig.ITargetTaskInfo4 tti = (editor.GetTaskConfigObject(false) as
                TaskConfig.ITaskConfigObject2).GetITargetTaskInfo() as TaskConfig.ITargetTaskInfo4;
            Show(tti);
        }

        public void Show(TaskConfig.ITargetTaskInfo4 tti)
        {
            // Lines are joined with CRLF so that the label shows one setting per line.
            Utilities.LList<string> testlines = TaskConfigEditor.CollectTargetTaskInfoStrings(tti);
            string stText = string.Join("\r\n", testlines.ToArray());
            _labelSettings.Text = stText;
        }
    }
}

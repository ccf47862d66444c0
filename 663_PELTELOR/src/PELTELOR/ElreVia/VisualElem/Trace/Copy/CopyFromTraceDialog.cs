/*
 * Lists the project's trace objects in a combo box and, when OK is clicked, has a controller copy
 * the chosen trace's settings into the trace manager packet passed to the constructor. The
 * constructor builds the controls and creates a CopyFromTraceDialogController with this form as
 * its listener. It then calls Initialize, which calls back into ShowAvailableTraces, ShowTrace,
 * SetEnabled and ShowError. The _bFromController flag is raised around the list and selection
 * updates, so selection changes caused by the controller are not reported back to it. Selections
 * the user makes go to TraceChanged, and the OK click runs ExecuteCopy.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    /// <summary>
    /// Dialog which enables copying of trace configuration from another trace instance. 
    ///
    /// Copy dialog 
    /// + Select source trace:
    /// Contains a list of all trace instances of the project. 
    /// From the trace instance the parameter can be copied to the trace instance currently configured.
    ///</summary>
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_configure_trace.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_copy_settings_from_trace_instance.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_copy_settings_from_trace_instance.htm")]
    internal sealed class CopyFromTraceDialog : Form, ICopyFromTraceDialogModelListener
    {
        /// <summary>
        /// The controller receives the user's selection changes and the OK click.
        /// </summary>
        private ICopyFromTraceDialogViewListener _copyFromTraceDialogViewListener;
        /// <summary>
        /// True only while ShowAvailableTraces or ShowTrace changes the combo box, so
        /// m_cmdSourceTrace_SelectedIndexChanged does not forward those changes to the controller.
        /// </summary>
        private bool _bFromController = false;

		#region Controls

		private IconComboBox m_cmbSourceTrace;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.ToolTip m_tt;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private Dictionary<Control, bool> m_errorCtrls = new Dictionary<Control,bool>();   
        #endregion Controls


        #region constructor / destructor
        #region Dispose
        /// <summary>
        /// The tooltip and error provider are created on the components container, so disposing the
        /// container releases them too.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region InitializeComponent
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyFromTraceDialog));
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_tt = new System.Windows.Forms.ToolTip(this.components);
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_cmbSourceTrace = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btCancel
			// 
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.Name = "m_btCancel";
			// 
			// m_btOK
			// 
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// m_cmbSourceTrace
			// 
			resources.ApplyResources(this.m_cmbSourceTrace, "m_cmbSourceTrace");
			this.m_cmbSourceTrace.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.m_cmbSourceTrace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbSourceTrace.FormattingEnabled = true;
			this.m_cmbSourceTrace.Name = "m_cmbSourceTrace";
			this.m_cmbSourceTrace.SelectedIndexChanged += new System.EventHandler(this.m_cmdSourceTrace_SelectedIndexChanged);
			// 
			// CopyFromTraceDialog
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.m_cmbSourceTrace);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopyFromTraceDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		#region constructor
		/// <summary>
		/// InitializeComponent has to run first because the controller's Initialize fills and
		/// selects in m_cmbSourceTrace straight away.
		/// </summary>
		internal CopyFromTraceDialog(int nProjectHandle, ITraceMgrPacket traceMgrPacket)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            _copyFromTraceDialogViewListener = new CopyFromTraceDialogController(this, traceMgrPacket);
            // Initialize fills the list and preselects the first trace, or disables OK and shows
            // an error when the project has no traces.
            _copyFromTraceDialogViewListener.Initialize(nProjectHandle);
		}  
		#endregion 
		#endregion


        #region ICopyFromTraceDialogListener Members

        /// <summary>
        /// Set enabled the specified edit field.
        /// </summary>
        /// <param name="editorPosition">The editor position.</param>
        /// <param name="bEnable">The value in enabled state should be set.</param>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            // Only the OK position is handled; requests for any other position are ignored.
            if (EditorPosition.Ok == editorPosition)
            {
                m_btOK.Enabled = bEnable;            
            }
        }

        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="editorPosition">The editor position.</param>
        /// <param name="stErrorMsg">The error message.</param>
        public void ShowError(EditorPosition editorPosition, string stErrorMsg)
        {
            // Only the trace list shows errors; the icon is placed left of the combo box, and
            // requests for other positions are ignored.
            if (EditorPosition.AvailableTrace == editorPosition)
            {
                this.m_errorProvider.SetError(this.m_cmbSourceTrace, stErrorMsg);
                this.m_errorProvider.SetIconAlignment(this.m_cmbSourceTrace, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            }
        }

        /// <summary>
        /// Shows the available traces.
        /// </summary>
        /// <param name="availableTraces">The available traces.</param>
        public void ShowAvailableTraces(ICollection<IObject> availableTraces)
        {
            // Replacing the items can raise SelectedIndexChanged; the flag keeps those events from
            // reaching the controller.
            _bFromController = true;
            // The finally block lowers the flag even if filling the list throws, so later user
            // selections are still forwarded.
            try
            {
                this.m_cmbSourceTrace.Items.Clear();

                // A single icon is loaded once and shared by every item.
                System.Drawing.Icon tracingIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TraceSmall.ico");

                foreach (IObject currentTrace in availableTraces)
                {
                    // The item shows the object's name and keeps the object itself in Tag, where
                    // the selection handler and ShowTrace read it back.
                    IconComboBoxItem item = new IconComboBoxItem(currentTrace.MetaObject.Name, tracingIcon, currentTrace);
                    this.m_cmbSourceTrace.Items.Add(item);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the trace.
        /// </summary>
        /// <param name="trace">The trace.</param>
        public void ShowTrace(ITraceObject trace)
        {
            _bFromController = true;
            try
            {
                bool bFound = false;
                int nCount = 0;
                // This is a linear search that stops at the first item whose tagged trace has the
                // same name. When it fails, nCount ends equal to Items.Count.
                while (false == bFound && nCount < this.m_cmbSourceTrace.Items.Count)
                {
                    IconComboBoxItem item = this.m_cmbSourceTrace.Items[nCount] as IconComboBoxItem;
                    // Entries that are not IconComboBoxItems, or whose Tag is not a trace, are
                    // passed over.
                    if (null == item)
                    {
                        nCount++;
                        continue;
                    }

                    ITraceObject nextTrace = item.Tag as ITraceObject;
                    if (null == nextTrace)
                    {
                        nCount++;
                        continue;
                    }

                    // Traces are matched by name, not by reference, so with two equal names the
                    // first one is selected.
                    bFound = nextTrace.MetaObject.Name.Equals(trace.MetaObject.Name);
                    if (false == bFound)
                    {
                        nCount++;
                    }
                }

                // When no item matches, the current selection is left as it was.
                if (bFound)
                {
                    // This raises SelectedIndexChanged, but the raised flag suppresses it; the
                    // controller already stored this trace before calling ShowTrace.
                    this.m_cmbSourceTrace.SelectedIndex = nCount;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }
        #endregion

        #region Events
        private void m_cmdSourceTrace_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only selections made by the user reach the controller.
            if (false == _bFromController)
            {
                IconComboBoxItem item = m_cmbSourceTrace.SelectedItem as IconComboBoxItem;
                if (null != item)
                {
                    // A Tag that is not an ITraceObject gives null here. ExecuteCopy then does
                    // nothing, because the null does not cast to ITraceObject6.
                    ITraceObject trace = item.Tag as ITraceObject;
                    _copyFromTraceDialogViewListener.TraceChanged(trace);
                }
            }
        }

        private void m_btOK_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so the copy runs here in the click handler while
            // the dialog is closing.
            _copyFromTraceDialogViewListener.ExecuteCopy();
        }
        #endregion
    }
}

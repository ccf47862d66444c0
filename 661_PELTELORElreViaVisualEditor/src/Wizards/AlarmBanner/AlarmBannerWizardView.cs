/*
 * Shows the alarm banner wizard dialog and hands each user action to an
 * AlarmBannerWizardController, which it creates with itself as the target. The controller pushes
 * state back through the IAlarmBannerWizardModelListener methods. While these run,
 * _bFromController is set, so the combo box and text box change handlers do not echo the update
 * back. On OK the controller fills the four result fields through out parameters before the form
 * closes, and the internal properties read them afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
	#region View

	[AssociatedOnlineHelpTopicAttribute( @"core_visualization.chm::/_visu_cmd_insert_elements_for_scrolling_alarms.htm")]
	public sealed class AlarmBannerWizardView : System.Windows.Forms.Form, IAlarmBannerWizardModelListener
	{
		#region Constructors

		public AlarmBannerWizardView(
			string stSwitchNextVariable,
			string stSwitchPrevVariable,
			string stMultipleAlarmsActiveVariable)
		{
			this.InitializeComponent();
			// The controls exist before the controller is created and given the three starting
			// variable names.
			_alarmBannerWizardViewListener = new AlarmBannerWizardController(this);
			_alarmBannerWizardViewListener.Initialize( 
				stSwitchNextVariable,
				stSwitchPrevVariable,
				stMultipleAlarmsActiveVariable);
		}		

		#endregion

		#region Methods

		#region Implementation of IAlarmBannerWizardModelListener

		public void SetVisualElements(VisualElementDescription[] visualElements)
		{
			// The flag is reset in finally, so an exception cannot leave the change handlers
			// suppressed.
			_bFromController = true;
			try
			{
				// Each item's Tag keeps its description, which SelectVisualElement and the
				// selection handler read back; a null array leaves the list empty.
				this._cmbElement.Items.Clear();
				if (visualElements != null)
				{
					for (int i=0; i<visualElements.Length; i++)
					{
						IconComboBoxItem item = new IconComboBoxItem(visualElements[i].DisplayName, visualElements[i].Icon, visualElements[i]);
						_cmbElement.Items.Add(item);

					}
				}
			}
			finally
			{
				_bFromController = false;
			}
		}


		public void SelectVisualElement(VisualElementDescription visualElement)
		{
			_bFromController = true;
			try
			{
				bool bFound = false;
				int nItem = 0;
				// A linear search compares each item's Tag with Equals; when nothing matches, the
				// current selection stays as it was.
				while (!bFound && nItem < this._cmbElement.Items.Count)
				{
					IconComboBoxItem item = _cmbElement.Items[nItem] as IconComboBoxItem;
					if (item != null)
					{
						bFound = item.Tag.Equals(visualElement);
					}
					if (!bFound)
					{
						nItem++;
					}					
				}
				if (bFound)
				{
					this._cmbElement.SelectedIndex = nItem;
				}
			} 
			finally
			{
				_bFromController = false;
			}
		}

		public void SetTableModel(AlarmBannerWizardTreeTableModel tableModel)
		{
			_bFromController = true;
			try
			{
				this._tblAdditionalParameter.Model = tableModel;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void SetMultipleAlarmsActiveVariable(string stVariable)
		{
			_bFromController = true;
			try
			{
				this._tbMultipleAlarmsActive.Text = stVariable;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void SetOkEnabled(bool bEnabled)
		{
			// No guard flag is needed here, because no handler in this form listens to the
			// button's state.
			this._btnOk.Enabled = bEnabled;
		}

		#endregion

		#endregion

		#region Declarations

		private IAlarmBannerWizardViewListener _alarmBannerWizardViewListener;
		private bool _bFromController;
		/// <summary>
		/// This field and the three after it are filled only by _btnOk_Click and stay null until OK
		/// is pressed.
		/// </summary>
		private string _stVisuElementTypeName;
		private string _stSwitchNextVariable;
		private string _stSwitchPrevVariable;
		private string _stMultipleAlarmsActiveVariable;

		#endregion

		#region Properties

		internal string VisuElementTypeName
		{
			get
			{
				return _stVisuElementTypeName;
			}
		}

		internal string SwitchNextVariable
		{
			get
			{
				return _stSwitchNextVariable;
			}
		}

		internal string SwitchPrevVariable
		{
			get { return _stSwitchPrevVariable; }
		}


		internal string MultipleAlarmsActiveVariable
		{
			get
			{
				return _stMultipleAlarmsActiveVariable;
			}
		}
		#endregion

		#region Designer generated
		private System.ComponentModel.IContainer components;
		private IconComboBox _cmbElement;
		private Label _lblElement;
		private Button _btnCancel;
		private Button _btnOk;
		private TreeTableView _tblAdditionalParameter;
		private Label _lblMultipleAlarmsActive;
		private TextBox _tbMultipleAlarmsActive;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; besides sizes and texts from resources, it wires the three event
		/// handlers that feed the controller.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmBannerWizardView));
			this._cmbElement = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this._lblElement = new System.Windows.Forms.Label();
			this._tblAdditionalParameter = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this._lblMultipleAlarmsActive = new System.Windows.Forms.Label();
			this._tbMultipleAlarmsActive = new System.Windows.Forms.TextBox();
			this.SuspendLayout();

            // 
            // _cmbElement
            // 
            resources.ApplyResources(this._cmbElement, "_cmbElement");
            this._cmbElement.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbElement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbElement.FormattingEnabled = true;
            this._cmbElement.Name = "_cmbElement";
            this._cmbElement.SelectedIndexChanged += new System.EventHandler(this._cmbElement_SelectedIndexChanged);
            // 
            // _lblElement
            // 
            resources.ApplyResources(this._lblElement, "_lblElement");
            this._lblElement.Name = "_lblElement";
            // 
            // _tblAdditionalParameter
            // 
            this._tblAdditionalParameter.AllowColumnReorder = false;
            resources.ApplyResources(this._tblAdditionalParameter, "_tblAdditionalParameter");
            this._tblAdditionalParameter.AutoRestoreSelection = false;
            this._tblAdditionalParameter.BackColor = System.Drawing.SystemColors.Window;
            this._tblAdditionalParameter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblAdditionalParameter.DoNotShrinkColumnsAutomatically = false;
            this._tblAdditionalParameter.ForceFocusOnClick = false;
            this._tblAdditionalParameter.GridLines = false;
            this._tblAdditionalParameter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._tblAdditionalParameter.HideSelection = false;
            this._tblAdditionalParameter.ImmediateEdit = false;
            this._tblAdditionalParameter.Indent = 20;
            this._tblAdditionalParameter.KeepColumnWidthsAdjusted = true;
            this._tblAdditionalParameter.Model = null;
            this._tblAdditionalParameter.MultiSelect = true;
            this._tblAdditionalParameter.Name = "_tblAdditionalParameter";
            this._tblAdditionalParameter.NoSearchStrings = false;
            this._tblAdditionalParameter.OnlyWhenFocused = false;
            this._tblAdditionalParameter.OpenEditOnDblClk = true;
            this._tblAdditionalParameter.ReadOnly = false;
            this._tblAdditionalParameter.Scrollable = true;
            this._tblAdditionalParameter.ShowLines = false;
            this._tblAdditionalParameter.ShowPlusMinus = false;
            this._tblAdditionalParameter.ShowRootLines = false;
            this._tblAdditionalParameter.ToggleOnDblClk = false;
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _lblMultipleAlarmsActive
			// 
			resources.ApplyResources(this._lblMultipleAlarmsActive, "_lblMultipleAlarmsActive");
			this._lblMultipleAlarmsActive.Name = "_lblMultipleAlarmsActive";
			// 
			// _tbMultipleAlarmsActive
			//
			resources.ApplyResources(this._tbMultipleAlarmsActive, "_tbMultipleAlarmsActive");
			this._tbMultipleAlarmsActive.Name = "_tbMultipleAlarmsActive";
			this._tbMultipleAlarmsActive.TextChanged += new System.EventHandler(this._tbMultipleAlarmsActive_TextChanged);
			// 
			// AlarmBannerWizardView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tbMultipleAlarmsActive);
			this.Controls.Add(this._lblMultipleAlarmsActive);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._lblElement);
			this.Controls.Add(this._cmbElement);
			this.Controls.Add(this._tblAdditionalParameter);
			this.Name = "AlarmBannerWizardView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void _cmbElement_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored while the controller updates the list; otherwise the description kept in the
			// item's Tag is forwarded.
			if (!_bFromController)
			{
				IconComboBoxItem comboBoxItem = _cmbElement.SelectedItem as IconComboBoxItem;
				if (comboBoxItem != null)
				{
					_alarmBannerWizardViewListener.VisualElementChanged(comboBoxItem.Tag as VisualElementDescription);
				}
			}
		}

		private void _btnOk_Click(object sender, EventArgs e)
		{
			// The button also carries DialogResult OK; Ok returns all four results through out
			// parameters before Close.
			_alarmBannerWizardViewListener.Ok(out _stVisuElementTypeName, out _stSwitchNextVariable, out _stSwitchPrevVariable, out _stMultipleAlarmsActiveVariable);
			this.Close();
		}

		private void _tbMultipleAlarmsActive_TextChanged(object sender, EventArgs e)
		{
			// User edits only; text set by SetMultipleAlarmsActiveVariable is not sent back.
			if (!_bFromController)
			{
				_alarmBannerWizardViewListener.MultipleAlarmsActiveVariableChanged(_tbMultipleAlarmsActive.Text);
			}
		}
		#endregion

	}

	#endregion
}

/*
 * A Windows Forms wizard page that asks for an object name and lets the user pick one task from
 * the project. On load, it reads the one selected node of the primary project and scans that
 * node's child objects for task configuration objects. The name and object guid of each task found
 * fill the combo box, and the first entry is preselected. Validate accepts the page only when the
 * trimmed name is an identifier. SelectedWriteTask returns the guid of the chosen task.
 */
namespace PELTELOR.ElreVia.GVLObject
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject.Views;
	using PELTELOR.ElreVia.ObjectManagement;
	using PELTELOR.ElreVia.Utilities.Name;
	using PELTELOR.ElreVia.Utilities.UI;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.TaskConfig;

	public class TasklocalGVLWizardPage : UserControl, IValidateableControl, IHasAssociatedOnlineHelpTopic
	{
		
		#region Constructor
		
		public TasklocalGVLWizardPage()
		{
			// The icon is loaded before the controls are built, and InitTasklist later gives it to
			// every combo box item.
			_taskIcon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(),"PELTELOR.ElreVia.GVLObject.Resources.Task.ico");
			InitializeComponent();
		}
	
		#endregion
		
		#region overrides
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			
			// The task list is built when the page loads, not in the constructor, so it reflects
			// the project selection at that moment.
			this.InitTasklist();
		}
		
		#endregion
		
		#region properties
		
		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}
		
		public Guid SelectedWriteTask
		{
			// Each item's Tag holds the task guid set in InitTasklist. With no selection, for
			// example when no tasks were found, this returns Guid.Empty.
			get { return _writeTaskComboBox.SelectedIndex != -1 ? (Guid)((IconComboBoxItem)_writeTaskComboBox.SelectedItem).Tag : Guid.Empty; }
		}
		
		#endregion
		
		#region helper methods
		
		private void InitTasklist()
		{
			Dictionary<string, Guid> taskNamesAndGuids = GetTaskNamesAndGuids();
			_writeTaskComboBox.Items.Clear();
			foreach(KeyValuePair<string,Guid> pair in taskNamesAndGuids)
			{
				_writeTaskComboBox.Items.Add(new IconComboBoxItem(pair.Key, _taskIcon, pair.Value));
			}
			// An index of -1 leaves the combo box empty with nothing selected. Otherwise the first
			// entry, in dictionary enumeration order, is chosen.
			int selected = -1;
			if (taskNamesAndGuids.Count > 0)
			{
				selected = 0;
			}
			_writeTaskComboBox.SelectedIndex = selected;
		}
		
		private Dictionary<string, Guid> GetTaskNamesAndGuids()
		{
			Dictionary<string, Guid> result = new Dictionary<string, Guid>();
            int projectHandle = 0;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// Only a selection of exactly one node sets _moApplication. With zero or several
				// selected nodes, the field keeps whatever value it already had.
				if (APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes != null && APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes.Length == 1)
				{
					Guid guidPredecessor = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectGuid;
                    _moApplication = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidPredecessor);
				}
			}
			if (_moApplication !=null)
			{
				List<Guid> childGuids = new List<Guid>(_moApplication.SubObjectGuids);
				foreach (Guid child in childGuids)
				{
					// Only the metadata stub is read to test the type. The full object is loaded
					// only for task configuration objects.
					if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(_moApplication.ProjectHandle, child).ObjectType))
					{
						IMetaObject moTaskConfig = APEnvironment.ObjectMgr.GetObjectToRead(_moApplication.ProjectHandle, child);
						ITaskConfigObject tco = (ITaskConfigObject)moTaskConfig.Object;
						foreach(ITaskObject taskObject in tco.Tasks)
						{
							// Dictionary.Add throws ArgumentException if two tasks across the
							// scanned configurations have the same name.
							result.Add(taskObject.Name, ((IObject)taskObject).MetaObject.ObjectGuid);
						}								
					}
				}
			}
			return result;
		}
		
		#endregion
		
		#region IValidateableControl
		
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// On failure, the message and the offending control go back to the caller through the
			// ref parameters.
			if (!Common.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}
			return true;
		}
		
		#endregion
		
		#region IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword()
		{
			return null;			
		}

		public string GetOnlineHelpUrl()
		{
           return "elrevia.chm::/_fenvavel_obj_task_local_gvl.htm";
        }
		
		#endregion
		
		#region Dispose
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#endregion
		
		#region Windows Form Designer generated code
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TasklocalGVLWizardPage));
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this._writeTaskLabel = new System.Windows.Forms.Label();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this._writeTaskComboBox = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this.notifyIcon2 = new System.Windows.Forms.NotifyIcon(this.components);
			this.SuspendLayout();
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _writeTaskLabel
			// 
			resources.ApplyResources(this._writeTaskLabel, "_writeTaskLabel");
			this._writeTaskLabel.Name = "_writeTaskLabel";
			// 
			// notifyIcon1
			// 
			resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
			// 
			// _writeTaskComboBox
			// 
			this._writeTaskComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._writeTaskComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._writeTaskComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._writeTaskComboBox, "_writeTaskComboBox");
			this._writeTaskComboBox.Name = "_writeTaskComboBox";
			// 
			// notifyIcon2
			// 
			resources.ApplyResources(this.notifyIcon2, "notifyIcon2");
			// 
			// TasklocalGVLWizardPage
			// 
			this.Controls.Add(this._writeTaskComboBox);
			this.Controls.Add(this._writeTaskLabel);
			this.Controls.Add(this._nameLabel);
			this.Controls.Add(this._nameTextBox);
			resources.ApplyResources(this, "$this");
			this.Name = "TasklocalGVLWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		private TextBox _nameTextBox;
		private Label _nameLabel;
		private Label _writeTaskLabel;
		private NotifyIcon notifyIcon1;
		private NotifyIcon notifyIcon2;
		private IContainer components;
		private IconComboBox _writeTaskComboBox;
		private Icon _taskIcon;
		/// <summary>
		/// Holds the selected node's object once it has been read, and is reused by later calls to
		/// GetTaskNamesAndGuids.
		/// </summary>
		private IMetaObject _moApplication;
	}
}

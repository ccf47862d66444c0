/*
 * Provides the property editor for an NVL object and the factory that builds it. The factory walks
 * up the object tree from the NVL to its application and device. It collects the task names from
 * the application's task configuration children. It also builds a map from full name to Guid for
 * the network-enabled GVLs in applications under other devices. The control reads the NVL through
 * the IEditor given to Initialize, fills both combo boxes in Reload, and writes each user choice
 * straight back to the object to modify from its event handlers. Initialize must run before Reload
 * or any handler, because every object access goes through _editor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.AddIn;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.NVLObject
{
	/// <summary>
	/// The PropertiesEditor for NVL
	/// </summary>
	public class NVLPropertiesControl : UserControl, IPropertiesEditorView, IEditor
	{
		/// <summary>
		/// Source of the read and modify objects; null until Initialize is called.
		/// </summary>
		private IEditor _editor;
		/// <summary>
		/// Maps each sender GVL's full name to its object Guid; the keys become the sender combo
		/// entries, and the selected text is looked up here to get the Guid.
		/// </summary>
		private Hashtable _htGVLs;
		private ArrayList _alTaskNames;
		/// <summary>
		/// True while Reload fills the controls, so the change handlers return early instead of
		/// writing the values they see back to the object.
		/// </summary>
		private bool _bDuringReload;

		private System.ComponentModel.IContainer components;
		private ComboBox _comboBoxTasks;
		private System.Windows.Forms.Label _labelTask;
		private System.Windows.Forms.Label _labelSender;
		private System.Windows.Forms.ComboBox _comboBoxNVLSender;
		private ErrorProvider _errorProvider;
		private System.Windows.Forms.Button _buttonBrowse;
		private System.Windows.Forms.Label _labelFilename;
		private System.Windows.Forms.TextBox _textBoxFileName;


		public NVLPropertiesControl(
			ArrayList alTaskNames,
			Hashtable htSenderGVLs)
		{
			InitializeComponent();
			_htGVLs = htSenderGVLs;
			_alTaskNames = alTaskNames;
		}

		#region IPropertiesEditorView Members

		public Control Control
		{
			get { return this; }
		}

		public void Initialize(IEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");

			_editor = editor;
		}

		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead( );
		}

		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify( );
		}

		public Guid ObjectGuid
		{
			get { return _editor.ObjectGuid; }
		}

		/// <summary>
		/// Setting the file name text and the combo text raises TextChanged and
		/// SelectedIndexChanged; the flag keeps those from writing back, and the finally block
		/// clears it even on the early return or an exception.
		/// </summary>
		public void Reload()
		{
			try
			{
				_bDuringReload = true;

				INVLObject3 nvl = this.GetNVLToRead();
				if(nvl==null)
					return;

				bool bImportFromFile = false;
				// The import flag is not used here; InitializeSenderComboBox reads it again to
				// choose the selection.
				string sImportFileName = nvl.GetImportFromFile(out bImportFromFile);
								
				_textBoxFileName.Text = sImportFileName;

				this.InitializeSenderComboBox();
				this.InitailizeTaskComboBox();
				this.Check();
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		/// <summary>
		/// Does nothing; the handlers apply every edit to the object immediately.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		public int ProjectHandle
		{
			get { return _editor.ProjectHandle; }
		}

		/// <summary>
		/// Nothing is buffered, so there is nothing to commit here.
		/// </summary>
		public void Save(bool bCommit)
		{
		}						

		#endregion

		/// <summary>
		/// The direct cast throws InvalidCastException if the object is not an INVLObject3, so only
		/// a null object yields null.
		/// </summary>
		private INVLObject3 GetNVLToModify()
		{
			IMetaObject mo = GetObjectToModify();
			if(mo==null)
				return null;
			INVLObject3 nvl = (INVLObject3) mo.Object;
			if(nvl==null)
				return null;
			return nvl;
		}

		private INVLObject3 GetNVLToRead()
		{
			IMetaObject mo = GetObjectToRead();
			if(mo==null)
				return null;
			INVLObject3 nvl = (INVLObject3) mo.Object;
			if(nvl==null)
				return null;

			return nvl;
		}

		/// <summary>
		/// The import item is always the first entry, followed by the GVL names in Hashtable order.
		/// A GVL whose Guid matches the stored SenderGVLGuid is selected by name; otherwise the
		/// stored SenderGVLName is tried. With the DropDownList style, text that matches no entry
		/// leaves nothing selected, and Check then reports GVLNotFound.
		/// </summary>
		private void InitializeSenderComboBox()
		{
			_comboBoxNVLSender.Items.Clear();
			INVLObject3 nvl = this.GetNVLToRead();
			if(nvl==null)
				return;

			_comboBoxNVLSender.Items.Add(ImportFromFileItem.Singleton());

			string err = string.Empty;

			foreach(string st in _htGVLs.Keys)
			{
				_comboBoxNVLSender.Items.Add(st);

				if((Guid)_htGVLs[st]==nvl.SenderGVLGuid)
				{
					err = st;
				}
			}

			bool bFile=false;
			nvl.GetImportFromFile(out bFile);
			if(!bFile)
			{
				if(err!=string.Empty)
				{
					_comboBoxNVLSender.Text = err;
				}
				else
				{
					_comboBoxNVLSender.Text = nvl.SenderGVLName;
				}

				// A GVL sender makes the file name irrelevant, so the file controls are disabled.
				_textBoxFileName.Enabled = false;
				_buttonBrowse.Enabled = false;
			}
			else
			{
				_comboBoxNVLSender.SelectedItem = ImportFromFileItem.Singleton();				
				_textBoxFileName.Enabled = true;
				_buttonBrowse.Enabled = true;
			}
		}

		/// <summary>
		/// Setting Text selects the entry with the stored task name; if that task no longer exists,
		/// nothing is selected and Check shows TaskNotFound.
		/// </summary>
		private void InitailizeTaskComboBox()
		{
			_comboBoxTasks.Items.Clear();
			INVLObject nvl = this.GetNVLToRead();
			if(nvl==null)
				return;

			foreach(string taskname in _alTaskNames)
			{
				_comboBoxTasks.Items.Add(taskname);
			}

			_comboBoxTasks.Text = nvl.TaskName;
		}

		/// <summary>
		/// The as-cast yields null for any INVLObject3 that is not an NVLObject, and then nothing
		/// is written. File import keeps the typed file name with the flag set and clears
		/// SenderGVLGuid. A GVL choice keeps the file name but clears the flag.
		/// </summary>
		private void _comboBoxNVLSender_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
				return;

			NVLObject nvl = GetNVLToModify() as NVLObject;
			if(nvl==null)
				return;

			if(_comboBoxNVLSender.SelectedItem is ImportFromFileItem)
			{
				nvl.SetImportFromFile(_textBoxFileName.Text.Trim(),true);
				nvl.SenderGVLGuid = System.Guid.Empty;
				_textBoxFileName.Enabled = true;
				_buttonBrowse.Enabled = true;
			}
			else
			{
				nvl.SetImportFromFile(_textBoxFileName.Text.Trim(),false);				
				string stGvlName = _comboBoxNVLSender.Text;
				if(stGvlName!=string.Empty)
				{
					// Apart from the import item, the list holds only keys of _htGVLs, so the
					// selected text is looked up as one of them.
					nvl.SenderGVLGuid = (Guid)_htGVLs[stGvlName];
				}
				_textBoxFileName.Enabled = false;
				_buttonBrowse.Enabled = false;
			}			
			// Runs after both the import settings and the sender Guid are stored.
			nvl.UpdateInterface();

			Check();
		}

		private void _comboBoxTasks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
				return;

			INVLObject nvl = GetNVLToModify();
			if(nvl==null)
				return;

			nvl.TaskName = _comboBoxTasks.Text;

			Check();
		}

		/// <summary>
		/// The text box is enabled only while the import item is selected, so the name is always
		/// stored with the import flag true.
		/// </summary>
		private void _textBoxFileName_TextChanged(object sender, System.EventArgs e)
		{
			if(this._bDuringReload)
				return;
			
			NVLObject nvl = GetNVLToModify() as NVLObject;
			if(nvl==null)
				return;

			nvl.SetImportFromFile(_textBoxFileName.Text.Trim(),true);			
			nvl.UpdateInterface();

			Check();
		}

		/// <summary>
		/// CheckFileExists is false so a file name that does not yet exist can be chosen, but its
		/// folder must exist; assigning the result raises TextChanged, which stores it on the
		/// object.
		/// </summary>
		private void _buttonBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = "gvl";			
			dlg.Filter = APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "FileLinkFilter");
			dlg.Title = 
				APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "SelectImportFile");
			dlg.FileName = this._textBoxFileName.Text.Trim();
			dlg.CheckFileExists = false;
			dlg.CheckPathExists = true;			
			if(dlg.ShowDialog(APEnvironment.FrameForm)==DialogResult.OK)
			{
				this._textBoxFileName.Text = dlg.FileName;
			}
			
		}

		/// <summary>
		/// Refreshes three error icons, where an empty message clears an icon. A missing task
		/// selection is flagged. For file import, the trimmed name is resolved against the primary
		/// project's folder and its existence checked; otherwise the file icon is cleared and a
		/// missing sender selection is flagged.
		/// </summary>
		private void Check()
		{
			if(_comboBoxTasks.SelectedIndex<0)
			{
				//assigned error						
				string st = I18N("TaskNotFound");
				this._errorProvider.SetError(_comboBoxTasks, st);
				this._errorProvider.SetIconAlignment(_comboBoxTasks, ErrorIconAlignment.MiddleLeft);
			}
			else
			{
				this._errorProvider.SetError(_comboBoxTasks, "");
			}

			if (_comboBoxNVLSender.SelectedItem is ImportFromFileItem)
			{
				if(!AuthFile.Exists(
					ImportFromFileItem.GetAbsolutePath(_textBoxFileName.Text.Trim(),
					APEnvironment.Engine.Projects.PrimaryProject.Path,
					true)))
				{
					//assigned error						
					string st = I18N("FileNotFound");
					this._errorProvider.SetError(_textBoxFileName, st);
					this._errorProvider.SetIconAlignment(_textBoxFileName, ErrorIconAlignment.MiddleLeft);
				}
				else
				{
					this._errorProvider.SetError(_textBoxFileName, "");
				}

				this._errorProvider.SetError(_comboBoxNVLSender, "");
			}
			else
			{
				this._errorProvider.SetError(_textBoxFileName, "");
				if(_comboBoxNVLSender.SelectedIndex<0)
				{
					//assigned error						
					string st = I18N("GVLNotFound");
					this._errorProvider.SetError(_comboBoxNVLSender, st);
					this._errorProvider.SetIconAlignment(_comboBoxNVLSender, ErrorIconAlignment.MiddleLeft);
				}
				else
				{
					this._errorProvider.SetError(_comboBoxNVLSender, "");
				}
			}
		}
	
		/// <summary>
		/// Looks up a localized message by its key in the Strings resources.
		/// </summary>
		private string I18N(string st)
		{
			return APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), st);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NVLPropertiesControl));
			this._comboBoxTasks = new System.Windows.Forms.ComboBox();
			this._labelTask = new System.Windows.Forms.Label();
			this._labelSender = new System.Windows.Forms.Label();
			this._comboBoxNVLSender = new System.Windows.Forms.ComboBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._buttonBrowse = new System.Windows.Forms.Button();
			this._labelFilename = new System.Windows.Forms.Label();
			this._textBoxFileName = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _comboBoxTasks
			// 
			this._comboBoxTasks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxTasks.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxTasks, "_comboBoxTasks");
			this._comboBoxTasks.Name = "_comboBoxTasks";
			this._comboBoxTasks.SelectedIndexChanged += new System.EventHandler(this._comboBoxTasks_SelectedIndexChanged);
			// 
			// _labelTask
			// 
			resources.ApplyResources(this._labelTask, "_labelTask");
			this._labelTask.Name = "_labelTask";
			// 
			// _labelSender
			// 
			resources.ApplyResources(this._labelSender, "_labelSender");
			this._labelSender.Name = "_labelSender";
			// 
			// _comboBoxNVLSender
			// 
			this._comboBoxNVLSender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxNVLSender.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxNVLSender, "_comboBoxNVLSender");
			this._comboBoxNVLSender.Name = "_comboBoxNVLSender";
			this._comboBoxNVLSender.SelectedIndexChanged += new System.EventHandler(this._comboBoxNVLSender_SelectedIndexChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _buttonBrowse
			// 
			resources.ApplyResources(this._buttonBrowse, "_buttonBrowse");
			this._buttonBrowse.Name = "_buttonBrowse";
			this._buttonBrowse.Click += new System.EventHandler(this._buttonBrowse_Click);
			// 
			// _labelFilename
			// 
			resources.ApplyResources(this._labelFilename, "_labelFilename");
			this._labelFilename.Name = "_labelFilename";
			// 
			// _textBoxFileName
			// 
			resources.ApplyResources(this._textBoxFileName, "_textBoxFileName");
			this._textBoxFileName.Name = "_textBoxFileName";
			this._textBoxFileName.TextChanged += new System.EventHandler(this._textBoxFileName_TextChanged);
			// 
			// NVLPropertiesControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._buttonBrowse);
			this.Controls.Add(this._labelFilename);
			this.Controls.Add(this._textBoxFileName);
			this.Controls.Add(this._comboBoxTasks);
			this.Controls.Add(this._labelTask);
			this.Controls.Add(this._labelSender);
			this.Controls.Add(this._comboBoxNVLSender);
			this.Name = "NVLPropertiesControl";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
				
	}

	/// <summary>
	/// Factory that creates <see cref="NVLPropertiesControl">NVLPropertiesControls</see>.
	/// </summary>
	[TypeGuid("{69F8F001-C432-4351-BFEC-7AEC8B2ABD71}")]
	public class NVLPropertiesControlFactory :
		PELTELOR.ElreVia.Core.Views.IPropertiesEditorViewFactory, IEditorViewFactory
	{
		/// <summary>
		/// Returns null when the object is missing, or when no application or no device lies above
		/// it. For an NVL under an application under a device, the control receives that
		/// application's task names and the GVLs of other devices.
		/// </summary>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			if (mo == null)
				return null;			
			INVLObject nvl = (INVLObject) mo.Object;
			if (nvl == null)
				return null;

			IApplicationObject2 appl = FindApplication(nvl);
			if(appl==null)
				return null;
						
			// The search starts at the NVL itself and walks up through its parents.
			IDeviceObject dev = FindDeviceObject(mo.ProjectHandle ,mo.ObjectGuid);
			if(dev==null)
				return null;
			ArrayList al = GetTaskNames(appl);
			Hashtable ht = GetAllSenderGVLs(dev,appl);
	
			return new NVLPropertiesControl(al,ht);
		}		

		public bool AcceptsObjectType(Type objectType, Type[ ] embeddedObjectTypes)
		{
			return objectType != null &&
				typeof(INVLObject).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// The same small icon is used for both sizes.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(
					this.GetType(), "PELTELOR.ElreVia.GVLObject.Resources.NVLSmall.ico");
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "NVLPropertiesControlFactory_Description");
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "NVLPropertiesControlFactory_Name");
			}
		}


		/// <summary>
		/// The search starts at the parent and stops at the first IApplicationObject. If that
		/// object is not an IApplicationObject2, the as-cast returns null rather than searching
		/// further. A missing parent or reaching the root also returns null.
		/// </summary>
		public IApplicationObject2 FindApplication(INVLObject nvl)
		{
			int nHandle = nvl.MetaObject.ProjectHandle;
			Guid parentGuid = nvl.MetaObject.ParentObjectGuid;
			while (parentGuid != Guid.Empty)
			{				
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nHandle,parentGuid);
				if (mo == null)				
					return null;				
			
				if (mo.Object is IApplicationObject)				
					return mo.Object as IApplicationObject2;				
				
				parentGuid = mo.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// Unlike FindApplication, the starting object itself is tested first, so a device Guid
		/// returns that device.
		/// </summary>
		public static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guid)
		{
			Guid parentGuid = guid;
			while (parentGuid != Guid.Empty)
			{				
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid);
				if (mo == null)				
					return null;				
			
				if (mo.Object is IDeviceObject)				
					return mo.Object as IDeviceObject;

				parentGuid = mo.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// Only direct children of the application are examined. Each task configuration child adds
		/// all its task names in order, and duplicates are kept.
		/// </summary>
		public ArrayList GetTaskNames(IApplicationObject2 appl)
		{
			ArrayList al = new ArrayList();
			IMetaObjectStub metaObject = null;
			foreach(Guid g in appl.MetaObject.SubObjectGuids)
			{
				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(appl.MetaObject.ProjectHandle, g);				
				if(typeof(ITaskConfigObject).IsAssignableFrom(metaObject.ObjectType))				
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(appl.MetaObject.ProjectHandle, g);
					ITaskConfigObject tasks = (ITaskConfigObject) mo.Object;
					foreach(ITaskObject task in tasks.Tasks)
					{
						al.Add(task.Name);
					}
				}				
			}
			return al;
		}

		/// <summary>
		/// Scans every object in the primary project. It returns an empty map if there is no
		/// project, no object list, no network settings, or zero protocols. Only visible
		/// applications are kept, and only those whose device differs from myDevice. From each one,
		/// it takes the visible GVL children with enabled network properties whose protocol name
		/// the given application supports.
		/// </summary>
		public static Hashtable GetAllSenderGVLs(IDeviceObject myDevice,IApplicationObject2 appl)
		{
			Hashtable ht = new Hashtable();

			IProject p = APEnvironment.Engine.Projects.PrimaryProject;
			if(p==null)
				return ht;

			int nProjectHandle = p.Handle;

			Guid[] allObjs = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			if(allObjs==null)
				return ht;

			INetVarTargetSettings nets = appl.NetVarTargetSettings;
			if(nets==null)
				return ht;

			if(nets.ProtocolCount==0)
				return ht;

			ArrayList alProtoNames = nets.GetProtocolNames();
			foreach(Guid objGuid in allObjs)			
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

				string st = mos.Name;				

				if (!typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					continue;
				}

				if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) ||
					APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
				{
					continue;
				}

				IDeviceObject dev = FindDeviceObject(mos.ProjectHandle, mos.ObjectGuid);
				if(dev==null)
					continue;

				// Compares by Guid, so GVLs under the NVL's own device are never offered as
				// senders.
				if(dev.MetaObject.ObjectGuid==myDevice.MetaObject.ObjectGuid)
					continue;

				foreach(Guid objGuid2 in mos.SubObjectGuids)
				{
					IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid2);
					
					if (!typeof(IGVLObject2).IsAssignableFrom(mosChild.ObjectType))										
						continue;				
					if (typeof(IHiddenObject).IsAssignableFrom(mosChild.ObjectType) ||
						APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosChild)))															
						continue;
																							
					IMetaObject mo2 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosChild.ObjectGuid);
					IGVLObject2 gvl = mo2.Object as IGVLObject2;
					if(gvl.NetVarProperties!=null && gvl.NetVarProperties.Enabled)
					{
						// A GVL whose protocol name is not in alProtoNames is skipped, even when
						// its network properties are enabled.
						if(alProtoNames.IndexOf(gvl.NetVarProperties.ProtocolName)>=0)
						{
							string stName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle,mosChild.ObjectGuid);							
							// The full object name is the key, and it is the text shown in the
							// sender combo.
							ht.Add(stName,mo2.ObjectGuid);
						}
					}
				}
			}
			return ht;
		}
	}
}

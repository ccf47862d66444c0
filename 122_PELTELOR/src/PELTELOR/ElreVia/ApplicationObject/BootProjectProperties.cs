/*
 * A properties-editor view that shows an application's boot application settings as four check
 * boxes and writes each user change straight back to the application object. The hosting editor
 * must call Initialize first, because every read and write goes through the stored editor. Reload
 * copies the settings into the boxes and greys them out when there is no online application
 * object, the target cannot create a boot application on download, or the device's target settings
 * mark these options read-only. Each CheckedChanged handler opens the object for modification,
 * sets one flag and reverts its box if that throws. The _bReloadActive flag keeps the handlers
 * from writing back while the code itself sets check states.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.ApplicationObject
{
	public class BootProjectProperties : UserControl, IPropertiesEditorView
	{
        #region fields

		/// <summary>
		/// Set by Initialize and dereferenced by ProjectHandle, ObjectGuid, Reload and every
		/// handler, so all of them fail until Initialize has run.
		/// </summary>
		IEditor _editor = null;

		/// <summary>
		/// True while Reload or a handler's rollback sets Checked in code; the CheckedChanged
		/// handlers skip their write-back while it is set, so filling the view never opens the
		/// object for modification.
		/// </summary>
		bool _bReloadActive = false;
		private System.Windows.Forms.CheckBox _checkReminder;
		private System.Windows.Forms.CheckBox _checkOnOnlineChange;
		private System.Windows.Forms.CheckBox _checkOnDownload;
		private System.Windows.Forms.CheckBox _checkVerifyAfterCreation;
		private System.Windows.Forms.Label _lblDisabledInformation;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region construction / destruction

		/// <summary>
		/// Creates a new instance of BootProjectProperties.
		/// </summary>
		public BootProjectProperties()
		{
			InitializeComponent();

		}		
		#endregion
	
        #region public members

		/// <summary>
        /// initializes view with editor that contains it
		/// </summary>
        /// <param name="editor">editor containing this view</param>
        public void Initialize(IEditor editor)
		{
			// Null is rejected here so the later read and modify calls can rely on _editor being
			// set.
			if (editor == null)
				throw new System.ArgumentNullException("editor");
			_editor = editor;
		}

		/// <summary>
		/// Gets the control implementing the IPropertiesEditorView.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets the project handle.
		/// </summary>
		public int ProjectHandle 
		{
			get
			{
				return _editor.ProjectHandle;
			}
		}

        /// <summary>
        /// The guid of the object to edit
        /// </summary>
        public Guid ObjectGuid
        {
            get
            {
                return _editor.ObjectGuid;
            }
        }

        /// <summary>
        /// Sets a new object which should be edited by the view.
        /// </summary>
        /// <param name="nProjectHandle">The project handle of the object.</param>
        /// <param name="objectGuid">The guid of the object.</param>
        public void SetObject(int nProjectHandle, System.Guid objectGuid)
        {
        }

        /// <summary>
		/// Interface method called by frame.
		/// </summary>
		public void Reload()
		{
			// Raised before any Checked assignment below, because each one fires CheckedChanged;
			// the finally block lowers it again even if reading the object throws.
			_bReloadActive = true;
			
			try
			{
				IMetaObject meta= GetObjectToRead();
				PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject5 appObject = meta.Object as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject5;

				PELTELOR.ElreVia.Core.Online.IBootApplicationSettings bootSetting = null;
				if (appObject != null)
					bootSetting = appObject.BootApplicationSettings;
				
				// If the object is not an IOnlineApplicationObject5 or reports no settings, a
				// newly constructed settings object supplies the values shown.
				if (bootSetting == null)
					bootSetting = new BootApplicationSettings(); // default behaviour
					
				_checkOnDownload.Checked	 = bootSetting.CreateBootApplicationOnDownload;
				_checkOnOnlineChange.Checked = bootSetting.CreateBootApplicationOnOnlineChange;
				_checkReminder.Checked		 = bootSetting.RemindBootApplicationOnProjectClose;

                // The verify option exists only on IBootApplicationSettings2; when the settings
                // lack it, this box keeps whatever state it had before.
                PELTELOR.ElreVia.Core.Online.IBootApplicationSettings2 bootSetting2 = bootSetting as PELTELOR.ElreVia.Core.Online.IBootApplicationSettings2;
                if (bootSetting2 != null)
                    _checkVerifyAfterCreation.Checked = bootSetting2.VerifyBootApplicationAfterCreation;

				// The condition short-circuits, so the device target settings are queried only
				// when appObject is non-null and supports boot application on download. The else
				// branch only hides the label and leaves the Enabled states as they are.
				if (appObject == null || 
                    !appObject.TargetSupportsBootApplicationOnDownload || 
                    LocalTargetSettings.BootProjectReadOnlySettings.GetBoolValue(ApplicationObject.GetTargetSettings(meta.ProjectHandle, appObject.DeviceGuid)))				
				{
					_checkOnDownload.Enabled      = false;
					_checkOnOnlineChange.Enabled  = false;
					_checkReminder.Enabled        = false;
                    _checkVerifyAfterCreation.Enabled = false;
					_lblDisabledInformation.Visible = true;
				}
				else
				{
					_lblDisabledInformation.Visible = false;
				}
				// A separate check: a target that reports no support for boot application on
				// online change forces that box unchecked and disabled. Objects without
				// IOnlineApplicationObject7 skip this check.
				PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject7 appObject7 = appObject as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject7;
				if (appObject7 != null)
					if (!appObject7.TargetSupportsBootApplicationOnOnlineChange)
					{
						_checkOnOnlineChange.Checked = false;
						_checkOnOnlineChange.Enabled = false;
					}
			}
			finally
			{
				_bReloadActive = false;
			}
		}
        
        /// <summary>
		/// Interface method called by frame.
		/// </summary>
		public void Save(bool bCommit)
		{
		}

        /// <summary>
		/// Gets an object to read.
		/// </summary>
		/// <returns>The object to read.</returns>
		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

        /// <summary>
        /// Gets an object to modify.
        /// </summary>
        /// <returns>The object to modify.</returns>
        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

		#endregion

		#region eventhandlers

		/// <summary>
		/// returns the application object by opening a metaobject for modify
		/// </summary>
		/// <returns></returns>
		private IOnlineApplicationObject5 GetAppObjectToModify()
		{
            // Each call opens the object for modification through the editor. The result is null
            // when the object is not an IOnlineApplicationObject5, and the caller's property
            // access then throws into its catch block.
            IMetaObject metaobj = _editor.GetObjectToModify();
			return metaobj.Object as IOnlineApplicationObject5;
		}
	
		/// <summary>
		/// Called when the download setting is changed by user.
		/// </summary>
		private void _checkOnDownload_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				// bFailed captures the new state before the write. On any exception the box is set
				// to its negation, which is the state before the click. Example: the user checks
				// the box, the write throws, bFailed is true, so the box returns to unchecked.
				bool bFailed = false;
				try
				{
					bFailed = _checkOnDownload.Checked;
					IOnlineApplicationObject5 oao5 = GetAppObjectToModify();
					oao5.BootApplicationSettings.CreateBootApplicationOnDownload = _checkOnDownload.Checked;
				}
				catch
				{				
					// The flag is raised around the rollback so that setting Checked does not
					// re-enter this handler and try the write again.
					_bReloadActive = true;					
					_checkOnDownload.Checked = !bFailed;					
					_bReloadActive = false;
				}
			}
		}

		/// <summary>
		/// Called when the online change setting is changed by user.
		/// </summary>
		private void _checkOnOnlineChange_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				bool bFailed = false;
				try
				{
					// Same capture-and-revert pattern as the download handler, applied to the
					// online change setting.
					bFailed = _checkOnOnlineChange.Checked;
					IOnlineApplicationObject5 oao5 = GetAppObjectToModify();
					oao5.BootApplicationSettings.CreateBootApplicationOnOnlineChange = _checkOnOnlineChange.Checked;
				}
				catch
				{				
					_bReloadActive = true;					
					_checkOnOnlineChange.Checked = !bFailed;					
					_bReloadActive = false;
				}
			}
		}
		
		/// <summary>
		/// Called when the reminder setting is changed by user.
		/// </summary>
		private void _checkReminder_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				bool bFailed = false;
				try
				{
					// Same capture-and-revert pattern, applied to the reminder on project close.
					bFailed = _checkReminder.Checked;
					IOnlineApplicationObject5 oao5 = GetAppObjectToModify();
					oao5.BootApplicationSettings.RemindBootApplicationOnProjectClose = _checkReminder.Checked;
				}
				catch
				{				
					_bReloadActive = true;					
					_checkReminder.Checked = !bFailed;					
					_bReloadActive = false;
				}
			}
		}
		/// <summary>
		/// The settings are cast to IBootApplicationSettings2; if they do not implement it, the
		/// cast throws and the catch reverts the box like the other handlers do.
		/// </summary>
		private void _checkVerifyAfterCreation_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				bool bFailed = false;
				try
				{
					bFailed = _checkVerifyAfterCreation.Checked;
					IOnlineApplicationObject5 oao5 = GetAppObjectToModify();
					((PELTELOR.ElreVia.Core.Online.IBootApplicationSettings2)oao5.BootApplicationSettings).VerifyBootApplicationAfterCreation = _checkVerifyAfterCreation.Checked;
				}
				catch
				{				
					_bReloadActive = true;					
					_checkVerifyAfterCreation.Checked = !bFailed;					
					_bReloadActive = false;
				}
			}
		}
		#endregion

		#region windows form designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose; the base call runs in
			// both cases.
			if (disposing)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BootProjectProperties));
            this._checkReminder = new System.Windows.Forms.CheckBox();
            this._checkOnOnlineChange = new System.Windows.Forms.CheckBox();
            this._checkOnDownload = new System.Windows.Forms.CheckBox();
            this._checkVerifyAfterCreation = new System.Windows.Forms.CheckBox();
            this._lblDisabledInformation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _checkReminder
            // 
            resources.ApplyResources(this._checkReminder, "_checkReminder");
            this._checkReminder.Name = "_checkReminder";
            this._checkReminder.UseVisualStyleBackColor = true;
            this._checkReminder.CheckedChanged += new System.EventHandler(this._checkReminder_CheckedChanged);
            // 
            // _checkOnOnlineChange
            // 
            resources.ApplyResources(this._checkOnOnlineChange, "_checkOnOnlineChange");
            this._checkOnOnlineChange.Name = "_checkOnOnlineChange";
            this._checkOnOnlineChange.UseVisualStyleBackColor = true;
            this._checkOnOnlineChange.CheckedChanged += new System.EventHandler(this._checkOnOnlineChange_CheckedChanged);
            // 
            // _checkOnDownload
            // 
            resources.ApplyResources(this._checkOnDownload, "_checkOnDownload");
            this._checkOnDownload.Name = "_checkOnDownload";
            this._checkOnDownload.UseVisualStyleBackColor = true;
            this._checkOnDownload.CheckedChanged += new System.EventHandler(this._checkOnDownload_CheckedChanged);
            // 
            // _checkVerifyAfterCreation
            // 
            resources.ApplyResources(this._checkVerifyAfterCreation, "_checkVerifyAfterCreation");
            this._checkVerifyAfterCreation.Name = "_checkVerifyAfterCreation";
            this._checkVerifyAfterCreation.UseVisualStyleBackColor = true;
            this._checkVerifyAfterCreation.CheckedChanged += new System.EventHandler(this._checkVerifyAfterCreation_CheckedChanged);
            // 
            // _lblDisabledInformation
            // 
            resources.ApplyResources(this._lblDisabledInformation, "_lblDisabledInformation");
            this._lblDisabledInformation.Name = "_lblDisabledInformation";
            this._lblDisabledInformation.UseMnemonic = false;
            // 
            // BootProjectProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lblDisabledInformation);
            this.Controls.Add(this._checkVerifyAfterCreation);
            this.Controls.Add(this._checkReminder);
            this.Controls.Add(this._checkOnOnlineChange);
            this.Controls.Add(this._checkOnDownload);
            this.Name = "BootProjectProperties";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}

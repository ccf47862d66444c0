using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
	/// Editor to parametrize a safety application.
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_app_editor_config.htm")]
	public class SafetyAppParamEditor : UserControl, IDisposable
	{
		#region Fields

		/// <summary>
		/// Application parameter data.
		/// </summary>
		private SafetyAppParamAuxObject _appParamObject = null;

		/// <summary>
		/// Application editor.
		/// </summary>
		private SafetyApplicationEditor _appEditor = null;

		/// <summary>
		/// Online application belonging to the edited application.
		/// </summary>
		private IOnlineApplication _onlApp = null;

		private Panel _panelSPT;

		private Label _labelPinInfo;

		/// <summary>If true, <see cref="DestroyParameterView()"/> is already done</summary>
		private bool _disposed = false;

		/// <summary>If true, the files for editing are already created</summary>
		private bool m_bInitDone = false;

		System.ComponentModel.IContainer components = null;

		#endregion

		/// <summary>
		/// <see cref="SafetyAppParamEditor"/>
		/// </summary>
		/// <param name="appParamObject"><see cref="SafetyAppParamAuxObject"/></param>
		/// <param name="appEditor"><see cref="SafetyApplicationEditor"/></param>
		public SafetyAppParamEditor(SafetyAppParamAuxObject appParamObject, SafetyApplicationEditor appEditor)
		{
			_appParamObject = appParamObject;
			_appEditor = appEditor;
			InitializeComponent();
		}

		#region IDisposable Members

		/// <summary>
		/// Destructor of class SafetyAppParamEditor
		/// </summary>
		~SafetyAppParamEditor()
		{
			// Passing false keeps the finalizer from touching managed components.
			Dispose(false);
		}

		/// <summary>
		/// Releases the resources of the editor.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
			// After an explicit dispose the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Initialize safety view editor: get file for editing.
		/// </summary>
		public void InitializeSafetyView()
		{
			// Repeated Reload calls create the files only once.
			if (!m_bInitDone)
			{
				_appParamObject.CreateFiles();
				m_bInitDone = true;
			}
		}

		/// <summary>
		/// Prepares safety parameter editor for unloading or closing
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The project closing info</param>
		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			// Only the primary project's closing matters. The handler unsubscribes itself, so it
			// does its work once.
			if (APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				DestroyParameterView();
				APEnvironment.ObjectMgr.ProjectClosing -= new ProjectClosingEventHandler(OnProjectClosing);
			}
		}

		/// <summary>
		/// Updates the editor content for the specified object and its specified object version.
		/// </summary>
		public void Reload()
		{
			try
			{
				InitializeSafetyView();
				// Passing true lets a missing pin string raise an error, which the catch below
				// shows as a message.
				UpdatePinInfo(true);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Calls when the control's handle is created.
		/// </summary>
		/// <remarks>
		/// Create the control's handle when the control is created on some other thread and
		/// Control.CreateControl() method is called. See MSDN for more information on HandleCreated events.
		/// </remarks>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// The files are created again on every handle creation, whatever m_bInitDone says.
			// OnHandleDestroyed deletes the temporary files, so a recreated handle needs them made
			// again.
			_appParamObject.CreateFiles();

			// These subscriptions are paired with the removals in OnHandleDestroyed. Removing with
			// a new delegate works because delegates compare equal by target and method.
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
		}

		/// <summary>
		/// Object was modified.
		/// </summary>
		/// <param name="sender">Sender of the event</param>
		/// <param name="e">Event arguments</param>
		[SuppressMessage("AP.Naming", "MethodName")]
		void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			// Changes to any other object type leave the pin line unchanged.
			if (typeof(SafetyApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				// Passing false because no caller up the chain catches an exception from this
				// event handler.
				UpdatePinInfo(false);
			}
		}

		/// <summary>
		/// The editor window handle has been destroyed.
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
			APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
			APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
			// Removing a handler that was not added has no effect, so this line is harmless when
			// OnProjectClosing already removed itself.
			APEnvironment.ObjectMgr.ProjectClosing -= new ProjectClosingEventHandler(OnProjectClosing);

			// This runs on every handle destruction, independent of _disposed.
			_appParamObject.DeleteTempFiles();
		}

		/// <summary>
		/// Destroy the panel and free all files
		/// </summary>
		public void DestroyParameterView()
		{
			// This runs at most once, whether from project closing or a direct call.
			if (!_disposed)
			{
				// The temporary files must be unpacked before the test hook sees the object, and
				// deleted only after it.
				_appParamObject.UnpackTempFilesOnDemand();

				if (TestHelper.DataManipulationManager != null)
				{
					TestHelper.DataManipulationManager.ManipulateIncomingObject(_appParamObject, "SPT");
				}
				_appParamObject.DeleteTempFiles();

				_disposed = true;
			}
		}

		/// <summary>
		/// Update the PinInfo.
		/// This is called when the safety parameter file is set to another value.
		/// </summary>
		public void UpdatePinInfo(bool bThrowException)
        {
            SafetyApplicationObject appObject = (SafetyApplicationObject)_appEditor.GetObjectToRead().Object;
            appObject.InitializeAppParamsForCodeObjects(); //needed because of system data capsulation (also "UpdatePinInfo" can be called before the plcProgs are compiled+loaded)
            SafetyProtParamAuxObject safetyConfigObj = _appParamObject.ConfigObj;
            string pinInfo = appObject.GetObjectPinString(appObject.ObjectName + IOConstants.stOBJECTN_APPPARAMS, safetyConfigObj.ObjectVersion, safetyConfigObj.ContentCRC);
            // On a null pin string the label keeps its previous text.
            if (pinInfo == null )
            {
                EditorsCommon.ShowInternalErrorAndCloseEditor(appObject.ObjectName, bThrowException);
            }
            else
            {
                _labelPinInfo.Text = pinInfo;
            }
        }

		/// <summary>
		/// Called after application has been logged in.
		/// </summary>
		/// <param name="sender">Who send this event</param>
		/// <param name="args">Additional info about the event</param>
		[SuppressMessage("AP.Naming", "MethodName")]
		void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs args)
		{
            // Login and logout both query the online application again rather than setting or
            // clearing _onlApp directly.
            _onlApp = APEnvironment.OnlineMgr.GetApplication(_appEditor.GetObjectToRead().ObjectGuid);
		}

		/// <summary>
		/// Called after application has been logged out.
		/// </summary>
		/// <param name="sender">Who send this event</param>
		/// <param name="args">Additional info about the event</param>
		[SuppressMessage("AP.Naming", "MethodName")]
		void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs args)
		{
            _onlApp = APEnvironment.OnlineMgr.GetApplication(_appEditor.GetObjectToRead().ObjectGuid);
        }

		/// <summary>
		/// Adapt the color of pininfo if the text is modified
		/// </summary>
		/// <param name="sender">_labelPinInfo</param>
		/// <param name="e">the event parameter</param>
		[SuppressMessage("AP.Naming", "MethodName")]
		private void _labelPinInfo_TextChanged(object sender, EventArgs e)
		{
			// The handler is attached after the initial "In Work" text is set, so that text is not
			// recoloured.
			EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
		}

		#endregion

		#region MyRegion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._panelSPT = new System.Windows.Forms.Panel();
            this._labelPinInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _panelSPT
            // 
            this._panelSPT.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._panelSPT.Location = new System.Drawing.Point(3, 23);
            this._panelSPT.Name = "_panelSPT";
            this._panelSPT.Size = new System.Drawing.Size(571, 233);
            this._panelSPT.TabIndex = 0;
            // 
            // _labelPinInfo
            // 
            this._labelPinInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._labelPinInfo.BackColor = System.Drawing.SystemColors.Control;
            this._labelPinInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelPinInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._labelPinInfo.Location = new System.Drawing.Point(3, 0);
            this._labelPinInfo.Name = "_labelPinInfo";
            this._labelPinInfo.Size = new System.Drawing.Size(571, 20);
            this._labelPinInfo.TabIndex = 6;
            this._labelPinInfo.Text = "In Work";
            this._labelPinInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._labelPinInfo.TextChanged += new System.EventHandler(this._labelPinInfo_TextChanged);
            // 
            // SafetyAppParamEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelPinInfo);
            this.Controls.Add(this._panelSPT);
            this.Name = "SafetyAppParamEditor";
            this.Size = new System.Drawing.Size(574, 259);
            this.ResumeLayout(false);
        }
		#endregion

		#endregion


	}
}

/*
 * Shows a hint label and a link that opens the library parameter dialog. InitializedWith must run
 * before any click: it copies the owner editor's project handle and object GUID into fields, and
 * takes the view listener when the owner is a LibManControl. When the object exists and has no
 * parent GUID, the hint text changes and the link is hidden. Clicking the link looks the object up
 * again by those stored fields and hands it, together with the listener, to the parameter dialog
 * command.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManEditor.LibraryParameters;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManEditor
{
	public class ParameterView : UserControl
	{
		private int _iProjectHandle;
		private Guid _gdLibManObject;
		private ILibManViewListener _listener;
		private IContainer components;
		private Label _hintLabel;
		private LinkLabel _linkLabelOpenConfigurationDialog;

		public ParameterView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns this so the call can be chained onto construction; a null owner or editor leaves
		/// the fields at their defaults and the control unchanged.
		/// </summary>
		internal ParameterView InitializedWith(ILibManEditor owner)
		{
			bool isGlobalLibManObject = false;
			if (owner?.Editor == null)
			{
				return this;
			}
			_iProjectHandle = owner.Editor.ProjectHandle;
			_gdLibManObject = owner.Editor.ObjectGuid;

			LibManControl libManControl = owner as LibManControl;
			if (libManControl != null)
			{
				_listener = libManControl.LibManViewListener;
			}

			// The parent is only read for an existing object; a missing object counts as
			// non-global, so the link stays visible.
			if (APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, _gdLibManObject))
			{
				isGlobalLibManObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _gdLibManObject).ParentObjectGuid == Guid.Empty;
			}

			if (isGlobalLibManObject)
			{
				_hintLabel.Text = Strings.NoLibraryParameterCommandHint;
				_linkLabelOpenConfigurationDialog.Visible = false;
			}
			return this;
		}

		/// <summary>
		/// Each check returns silently: the object is gone, it is not an ILibManObject9, or there
		/// is no listener because the owner was not a LibManControl.
		/// </summary>
		private void OnLinkLabelOpenConfigurationDialog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, _gdLibManObject))
				return;

			ILibManObject9 libManObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, _gdLibManObject)?.Object as ILibManObject9;
			if (libManObject == null)
			{
				return;
			}
			if (this._listener == null)
			{
				return;
			}

			OpenParameterDialogCommand.OpenParameterDialog(libManObject, this._listener);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterView));
			this._hintLabel = new Label();
			this._linkLabelOpenConfigurationDialog = new LinkLabel();
			SuspendLayout();
			// 
			// _hintLabel
			// 
			resources.ApplyResources(this._hintLabel, "_hintLabel");
			this._hintLabel.Name = "_hintLabel";
			// 
			// _linkLabelOpenConfigurationDialog
			// 
			resources.ApplyResources(this._linkLabelOpenConfigurationDialog, "_linkLabelOpenConfigurationDialog");
			this._linkLabelOpenConfigurationDialog.Name = "_linkLabelOpenConfigurationDialog";
			this._linkLabelOpenConfigurationDialog.TabStop = true;
			this._linkLabelOpenConfigurationDialog.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkLabelOpenConfigurationDialog_LinkClicked);
			// 
			// ParameterView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._linkLabelOpenConfigurationDialog);
			this.Controls.Add(this._hintLabel);
			this.Name = "ParameterView";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

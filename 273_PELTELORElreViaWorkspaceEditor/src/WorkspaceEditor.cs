/*
 * A modal dialog that edits the project's workspace options. The left list holds one entry per
 * option editor, and the panel shows that editor's control. On load, the dialog serializes option
 * storage into a byte snapshot. OK asks each opened editor to save, then re-serializes. If the
 * data changed but the workspace object cannot be obtained for modification, the snapshot is
 * reloaded. Cancel always reloads the snapshot. The object manager's meta object is cached in
 * _metaObject. Save(bool) writes the current storage bytes into it and drops the cache.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;

using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	[TypeGuid("{0282A8A6-5D3E-40d4-A720-4182BB04C3D2}")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Approved classes as this one shall not be refactored on the fly.")]
	[SuppressMessage("Minor Code Smell", "S1450:Private fields only used as local variables in methods should become local variables", Justification = "Approved classes as this one shall not be refactored on the fly.")]
	public class WorkspaceEditor : Form, IWorkspaceEditor, IHasAssociatedOnlineHelpTopic, IPrintable
	{
		/// <summary>
		/// The storage state taken in OnLoad. Cancel, and an OK that cannot get the object for
		/// modification, reload it.
		/// </summary>
		private byte[] _optionData = null;
		private int _nProjectHandle = 0;
		private Guid _objectGuid = Guid.Empty;
		private IMetaObject _metaObject = null;
		/// <summary>
		/// The editor type GUID to preselect on load. Guid.Empty matches no editor, so the first
		/// entry is chosen.
		/// </summary>
		private Guid _optionEditorToSelect = Guid.Empty;
		private IOnlineHelpService _srvOnlineHelp = null;

		private TreeTableView _categoryList;
		private Label _categoryLabel;
		private Panel _panel;
		private Label _divider;
		private Button _okButton;
		private Button _cancelButton;
		private Container components = null;

		public WorkspaceEditor()
		{
			InitializeComponent();
			AutoScaleDimensions = new SizeF(6, 13);
			AutoScaleMode = AutoScaleMode.Font;
		}

		/// <summary>
		/// Must be called before the form loads, because OnLoad reads this value only once.
		/// </summary>
		public void InitializeSelection(Guid optionEditorGuid)
		{
			_optionEditorToSelect = optionEditorGuid;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			try
			{
				Cursor = Cursors.WaitCursor;
				// The model is built before the snapshot is taken, so the snapshot reflects
				// storage as the editors found it.
				_categoryList.Model = new CategoryListModel();

				MemoryStream stream = new MemoryStream();
				APEnvironment.OptionStorage.Save(0, stream);
				stream.Close();
				_optionData = stream.GetBuffer();

				bool selected = false;
				foreach(TreeTableViewNode node in _categoryList.Nodes)
				{
					CategoryListItem item = _categoryList.GetModelNode(node) as CategoryListItem;
					IOptionEditor editor = (item != null) ? item.OptionEditor : null;
					if((editor != null) && (TypeGuidAttribute.FromObject(editor).Guid == _optionEditorToSelect))
					{
						selected = true;
                        node.Selected = true;
						node.Focus(0);
						break;
					}
				}
					
				// Falls back to the first entry when no editor matches. Selecting a node raises
				// SelectionChanged, which shows its page.
				if( ! selected && (_categoryList.Nodes.Count > 0) )
				{
                    _categoryList.Nodes[0].Selected = true;
					_categoryList.Nodes[0].Focus(0);
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Each item's control is created at most once and kept on the item. The status callback is
		/// registered only then, so it is never registered twice. Only this one control sits in the
		/// panel at a time.
		/// </summary>
		private void DisplayItem(CategoryListItem item)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				_categoryLabel.Text = item.OptionEditor.Name;
				_categoryList.Focus();
				_panel.Controls.Clear();
				if(item.Control == null)
				{
					item.Control = item.OptionEditor.CreateControl();
					IOperationStatusProvider statusprovider = item.OptionEditor as IOperationStatusProvider;
					if (statusprovider != null)
					{
						statusprovider.RegisterCallback(OperationStatusCallback);
					}
				}
				if(item.Control != null)
				{
					_panel.Controls.Add(item.Control);
                    // Adapted after it is added to the panel, on each display.
                    APEnvironment.DpiAdapter.AdaptControl(item.Control);
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		#region Initialize Component

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkspaceEditor));
			this._categoryList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._categoryLabel = new System.Windows.Forms.Label();
			this._panel = new System.Windows.Forms.Panel();
			this._divider = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this._categoryList.BackColor = System.Drawing.SystemColors.Window;
			this._categoryList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._categoryList.DoNotShrinkColumnsAutomatically = false;
			this._categoryList.GridLines = false;
			this._categoryList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._categoryList.HideSelection = false;
			this._categoryList.ImmediateEdit = false;
			this._categoryList.Indent = 20;
			this._categoryList.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._categoryList, "_categoryList");
			this._categoryList.Model = null;
			this._categoryList.MultiSelect = false;
			this._categoryList.Name = "_categoryList";
			this._categoryList.OpenEditOnDblClk = false;
			this._categoryList.Scrollable = true;
			this._categoryList.ShowLines = false;
			this._categoryList.ShowPlusMinus = false;
			this._categoryList.ShowRootLines = false;
			this._categoryList.SelectionChanged += new System.EventHandler(this.OnCategoryListSelectionChanged);
			this._categoryLabel.BackColor = System.Drawing.Color.DarkGray;
			resources.ApplyResources(this._categoryLabel, "_categoryLabel");
			this._categoryLabel.ForeColor = System.Drawing.Color.White;
			this._categoryLabel.Name = "_categoryLabel";
			this._categoryLabel.UseMnemonic = false;
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._divider, "_divider");
			this._divider.Name = "_divider";
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._panel);
			this.Controls.Add(this._categoryLabel);
			this.Controls.Add(this._categoryList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WorkspaceEditor";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows a page only for a single selection. With no selection or multiple selections, the
		/// current page stays.
		/// </summary>
		private void OnCategoryListSelectionChanged(object sender, EventArgs e)
		{
			if(_categoryList.SelectedNodes.Count == 1)
			{
				TreeTableViewNode node = _categoryList.SelectedNodes[0];
				CategoryListItem item = _categoryList.GetModelNode(node) as CategoryListItem;
				if(item != null)
				{
					DisplayItem(item);
				}
			}
		}

		/// <summary>
		/// Restores the snapshot, which also undoes editors that already saved during an OK that
		/// later failed. Load errors are shown instead of thrown.
		/// </summary>
		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				MemoryStream stream = new MemoryStream(_optionData);
				APEnvironment.OptionStorage.Load(0, stream);
				stream.Close();
			}
			catch(Exception x)
			{
				APEnvironment.Engine.MessageService.Error(x.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Only editors whose page was opened have a control, so only they are asked to save. On
		/// the first failure, the method shows the message, switches to that page, focuses the
		/// control the editor named, and sets DialogResult to None to keep the dialog open.
		/// </summary>
		private void OnOkButtonClick(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				foreach(TreeTableViewNode node in _categoryList.Nodes)
				{
					CategoryListItem item = _categoryList.GetModelNode(node) as CategoryListItem;
					Control control = (item != null) ? item.Control : null;
					string message = null;
					Control focusControl = null;
					if((control != null) && ! item.OptionEditor.Save(control, ref message, ref focusControl))
					{
						if(message != null)
							APEnvironment.Engine.MessageService.Error(message);
						DisplayItem(item);
						if(focusControl != null)
							focusControl.Focus();
						DialogResult = DialogResult.None;
						return;
					}
				}

				MemoryStream stream = new MemoryStream();
				APEnvironment.OptionStorage.Save(0, stream);
				stream.Close();

				byte[] data = stream.GetBuffer();
				// If nothing changed, the workspace object is not touched.
				if(!ArrayHelper.Equals(_optionData, data))
				{
					// If the object cannot be obtained for modification, the new values are rolled
					// back to the snapshot instead of being left in storage.
					if(GetObjectToModify() == null)
					{
						stream = new MemoryStream(_optionData);
						APEnvironment.OptionStorage.Load(0, stream);
						stream.Close();
					}
				}
			}
			catch(Exception x)
			{
				APEnvironment.Engine.MessageService.Error(x.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns the cached object when there is one, so repeated reads do not query the object
		/// manager again.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if(_metaObject == null)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			}

			return _metaObject;
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

        public void Reload()
        {
        }

		/// <summary>
		/// Loads the object for reading at once, so GetObjectToRead and Save have a cached object
		/// from the start.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Does nothing unless the cached object is in modify state. After the object is handed to
		/// the object manager, the cache is cleared, so the next read fetches it again.
		/// </summary>
		public void Save(bool bCommit)
		{
			if((_metaObject != null) && _metaObject.IsToModify)
			{
				MemoryStream stream = new MemoryStream();
				APEnvironment.OptionStorage.Save(0, stream);
				stream.Close();

				IWorkspaceObject workspaceObject = _metaObject.Object as IWorkspaceObject;
				Debug.Assert(workspaceObject != null);
				// ToArray copies only the written bytes, unlike GetBuffer, which can return
				// trailing unused capacity.
				workspaceObject.OptionData = stream.ToArray();

				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
				_metaObject = null;
			}
		}

		/// <summary>
		/// Reuses the cached object if the manager still counts it as modifiable, otherwise
		/// requests it again. Any exception yields null, which OK treats as "could not modify".
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				if((_metaObject != null) && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}

				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		public IEditor Editor
		{
			get { return this; }
		}

		public Form Form
		{
			get { return this; }
		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Creates the help service on first use, if a provider exists. The URL is looked up on the
		/// current page control in this order: the control's URL list, then its single URL, then
		/// its topic attributes, then its default-topic attributes.
		/// </summary>
		public string GetOnlineHelpUrl()
		{
			if(_srvOnlineHelp == null)
			{
				if (APEnvironment.OnlineHelpServiceProviderOrNull != null)
				{
					_srvOnlineHelp = APEnvironment.OnlineHelpServiceProviderOrNull.Create();
				}
			}

			if(_panel.Controls.Count > 0 && _srvOnlineHelp != null && _srvOnlineHelp.HasContextSensitiveHelp(_panel.Controls[0], true))
			{
				object control = _panel.Controls[0];

				// True when the sequence exists and holds at least one non-null URL. For example,
				// {null, "a"} passes and yields "a".
				Func<IEnumerable<string>, bool> areAllNonNull =
					(IEnumerable<string> urlfs) => urlfs != null && urlfs.Any(
						(string url) => url != null);

				if (control is IHasAssociatedOnlineHelpTopic2)
				{
					IEnumerable<string> urls = ((IHasAssociatedOnlineHelpTopic2)control).GetOnlineHelpUrls();

					if(areAllNonNull(urls))
					{
						return urls.First(url => url != null);
					}
				}

				#pragma warning disable 618
				if(control is IHasAssociatedOnlineHelpTopic)
				{
					string url = ((IHasAssociatedOnlineHelpTopic)control).GetOnlineHelpUrl();
					if (areAllNonNull(new string[] {url}))
					{
						return url;
					}
				}
				#pragma warning restore 618

				var attrs = control.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), true);
				IEnumerable<string> attrUrls = attrs.Select(attr => ((AssociatedOnlineHelpTopicAttribute)attr).Url);

				if (areAllNonNull(attrUrls))
				{
					return attrUrls.First(url => url != null);
				}

				var attrDefaults = control.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpDefaultTopicAttribute), true);
				IEnumerable<string> attrDefaultUrls = attrDefaults.Select(attr => ((AssociatedOnlineHelpDefaultTopicAttribute)attr).Url);

				if (areAllNonNull(attrDefaultUrls))
				{
					return attrDefaultUrls.First(url => url != null);
				}

				return null;
			}
			else
			{
				// Used when no page is shown, no help service exists, or the page has no
				// context-sensitive help.
				return "elrevia.chm::/_fenvavel_cmd_project_settings.htm";
			}
		}

		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// The painter prints option storage directly, so the position and length arguments are
			// not used.
			return new WorkspaceEditorPrintPainter();
		}

		/// <summary>
		/// Locks the dialog while an editor runs a long operation, so OK, Cancel and page switching
		/// cannot interrupt it. Other status values change nothing.
		/// </summary>
		public void OperationStatusCallback (OperationStatus status)
		{
			switch(status)
			{
				case OperationStatus.Started:
					_okButton.Enabled = false;
					_cancelButton.Enabled = false; 
					_categoryList.Enabled = false; 
					this.Cursor = Cursors.WaitCursor;
					break;

				case OperationStatus.Finished:
					_okButton.Enabled = true;
					_cancelButton.Enabled = true;
					_categoryList.Enabled = true;
					this.Cursor = Cursors.Default;
					break;
			}
		}
	}
}

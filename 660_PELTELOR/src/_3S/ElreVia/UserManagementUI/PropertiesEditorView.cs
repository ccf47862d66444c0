/*
 * A properties editor page that shows object access rights in a tree table, beside a legend and
 * two notes. The factory creates a page for each object type that does not implement
 * IHiddenObject. The host must call Initialize with an editor before the control loads. OnLoad,
 * ProjectHandle, ObjectGuid and both GetObject methods all read from that editor. Reload installs
 * a fresh tree table model built on this view. Save with commit ends a pending cell edit without
 * cancelling it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UserManagement;

namespace _3S.ElreVia.UserManagementUI
{
    public class ObjectAccessPropertiesEditorView : System.Windows.Forms.UserControl, IPropertiesEditorView, IEditor
    {
        /// <summary>
        /// Set only by Initialize. Before that call it is null, and every member that delegates to
        /// it would throw.
        /// </summary>
        private IEditor _editor;
        private Label _label;
        private TreeTableView _treeTableView;
        private Label _legendLabel;
        private Label _deniedLabel;
        private Label _grantedLabel;
        private PictureBox _deniedPictureBox;
        private PictureBox _grantedPictureBox;

        private System.ComponentModel.Container components = null;
        private Label _clearedDeniedLabel;
        private Label _clearedGrantedLabel;
        private PictureBox _clearedDeniedPictureBox;
        private PictureBox _clearedGrantedPictureBox;
        private Label _note2Label;
		private Label _note1Label;


        public ObjectAccessPropertiesEditorView()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            IGroup ownerGroup = null;
            // Stops at the first group flagged IsOwnerGroup, whose name is shown in the second
            // note.
            foreach (IGroup group in APEnvironment.UserManagement.GetGroups(_editor.ProjectHandle))
            {
                if (group.IsOwnerGroup)
                {
                    ownerGroup = group;
                    break;
                }
            }
			Debug.Assert(ownerGroup != null);
            // Reads the localized format text through the engine's resource manager and inserts
            // the owner group's name as {0}.
            _note2Label.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OwnerIsAllowedToDoEverything"), ownerGroup.Name);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectAccessPropertiesEditorView));
			this._label = new System.Windows.Forms.Label();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._legendLabel = new System.Windows.Forms.Label();
			this._deniedLabel = new System.Windows.Forms.Label();
			this._grantedLabel = new System.Windows.Forms.Label();
			this._deniedPictureBox = new System.Windows.Forms.PictureBox();
			this._grantedPictureBox = new System.Windows.Forms.PictureBox();
			this._clearedDeniedLabel = new System.Windows.Forms.Label();
			this._clearedGrantedLabel = new System.Windows.Forms.Label();
			this._clearedDeniedPictureBox = new System.Windows.Forms.PictureBox();
			this._clearedGrantedPictureBox = new System.Windows.Forms.PictureBox();
			this._note2Label = new System.Windows.Forms.Label();
			this._note1Label = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._deniedPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._grantedPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clearedDeniedPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clearedGrantedPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _label
			// 
			this._label.AccessibleDescription = null;
			this._label.AccessibleName = null;
			resources.ApplyResources(this._label, "_label");
			this._label.Font = null;
			this._label.Name = "_label";
			// 
			// _treeTableView
			// 
			this._treeTableView.AccessibleDescription = null;
			this._treeTableView.AccessibleName = null;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BackgroundImage = null;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.Font = null;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			// 
			// _legendLabel
			// 
			this._legendLabel.AccessibleDescription = null;
			this._legendLabel.AccessibleName = null;
			resources.ApplyResources(this._legendLabel, "_legendLabel");
			this._legendLabel.Font = null;
			this._legendLabel.Name = "_legendLabel";
			// 
			// _deniedLabel
			// 
			this._deniedLabel.AccessibleDescription = null;
			this._deniedLabel.AccessibleName = null;
			resources.ApplyResources(this._deniedLabel, "_deniedLabel");
			this._deniedLabel.Font = null;
			this._deniedLabel.Name = "_deniedLabel";
			// 
			// _grantedLabel
			// 
			this._grantedLabel.AccessibleDescription = null;
			this._grantedLabel.AccessibleName = null;
			resources.ApplyResources(this._grantedLabel, "_grantedLabel");
			this._grantedLabel.Font = null;
			this._grantedLabel.Name = "_grantedLabel";
			// 
			// _deniedPictureBox
			// 
			this._deniedPictureBox.AccessibleDescription = null;
			this._deniedPictureBox.AccessibleName = null;
			resources.ApplyResources(this._deniedPictureBox, "_deniedPictureBox");
			this._deniedPictureBox.BackgroundImage = null;
			this._deniedPictureBox.Font = null;
			this._deniedPictureBox.ImageLocation = null;
			this._deniedPictureBox.Name = "_deniedPictureBox";
			this._deniedPictureBox.TabStop = false;
			// 
			// _grantedPictureBox
			// 
			this._grantedPictureBox.AccessibleDescription = null;
			this._grantedPictureBox.AccessibleName = null;
			resources.ApplyResources(this._grantedPictureBox, "_grantedPictureBox");
			this._grantedPictureBox.BackgroundImage = null;
			this._grantedPictureBox.Font = null;
			this._grantedPictureBox.ImageLocation = null;
			this._grantedPictureBox.Name = "_grantedPictureBox";
			this._grantedPictureBox.TabStop = false;
			// 
			// _clearedDeniedLabel
			// 
			this._clearedDeniedLabel.AccessibleDescription = null;
			this._clearedDeniedLabel.AccessibleName = null;
			resources.ApplyResources(this._clearedDeniedLabel, "_clearedDeniedLabel");
			this._clearedDeniedLabel.Font = null;
			this._clearedDeniedLabel.Name = "_clearedDeniedLabel";
			// 
			// _clearedGrantedLabel
			// 
			this._clearedGrantedLabel.AccessibleDescription = null;
			this._clearedGrantedLabel.AccessibleName = null;
			resources.ApplyResources(this._clearedGrantedLabel, "_clearedGrantedLabel");
			this._clearedGrantedLabel.Font = null;
			this._clearedGrantedLabel.Name = "_clearedGrantedLabel";
			// 
			// _clearedDeniedPictureBox
			// 
			this._clearedDeniedPictureBox.AccessibleDescription = null;
			this._clearedDeniedPictureBox.AccessibleName = null;
			resources.ApplyResources(this._clearedDeniedPictureBox, "_clearedDeniedPictureBox");
			this._clearedDeniedPictureBox.BackgroundImage = null;
			this._clearedDeniedPictureBox.Font = null;
			this._clearedDeniedPictureBox.ImageLocation = null;
			this._clearedDeniedPictureBox.Name = "_clearedDeniedPictureBox";
			this._clearedDeniedPictureBox.TabStop = false;
			// 
			// _clearedGrantedPictureBox
			// 
			this._clearedGrantedPictureBox.AccessibleDescription = null;
			this._clearedGrantedPictureBox.AccessibleName = null;
			resources.ApplyResources(this._clearedGrantedPictureBox, "_clearedGrantedPictureBox");
			this._clearedGrantedPictureBox.BackgroundImage = null;
			this._clearedGrantedPictureBox.Font = null;
			this._clearedGrantedPictureBox.ImageLocation = null;
			this._clearedGrantedPictureBox.Name = "_clearedGrantedPictureBox";
			this._clearedGrantedPictureBox.TabStop = false;
			// 
			// _note2Label
			// 
			this._note2Label.AccessibleDescription = null;
			this._note2Label.AccessibleName = null;
			resources.ApplyResources(this._note2Label, "_note2Label");
			this._note2Label.Font = null;
			this._note2Label.Name = "_note2Label";
			// 
			// _note1Label
			// 
			this._note1Label.AccessibleDescription = null;
			this._note1Label.AccessibleName = null;
			resources.ApplyResources(this._note1Label, "_note1Label");
			this._note1Label.Name = "_note1Label";
			// 
			// ObjectAccessPropertiesEditorView
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this._note2Label);
			this.Controls.Add(this._note1Label);
			this.Controls.Add(this._clearedDeniedLabel);
			this.Controls.Add(this._clearedGrantedLabel);
			this.Controls.Add(this._clearedDeniedPictureBox);
			this.Controls.Add(this._clearedGrantedPictureBox);
			this.Controls.Add(this._deniedLabel);
			this.Controls.Add(this._grantedLabel);
			this.Controls.Add(this._deniedPictureBox);
			this.Controls.Add(this._grantedPictureBox);
			this.Controls.Add(this._legendLabel);
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this._label);
			this.Name = "ObjectAccessPropertiesEditorView";
			((System.ComponentModel.ISupportInitialize)(this._deniedPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._grantedPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clearedDeniedPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clearedGrantedPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        #region IPropertiesEditorView Members

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void Initialize(IEditor editor)
        {
            // Rejecting null here lets every later delegation use _editor without its own check.
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            _editor = editor;
        }

        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public Guid ObjectGuid
        {
            get
            {
                return _editor.ObjectGuid;
            }
        }

        public void Reload()
        {
            // Builds a new model on each call and passes this view, which exposes the editor's
            // project handle, object Guid and object accessors. The previous model is replaced,
            // not updated.
            _treeTableView.Model = new ObjectAccessTreeTableModel(this);
        }

        /// <summary>
        /// Does nothing. The project and object come from the editor passed to Initialize.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        public int ProjectHandle
        {
            get
            {
                return _editor.ProjectHandle;
            }
        }

        public void Save(bool bCommit)
        {
            // Without commit nothing happens, so an open cell edit is neither applied nor
            // cancelled here.
            if (bCommit)
            {
                int nSubItem;
                // Also returns the focused sub-item index, which IsEditing and EndEdit need to
                // address the cell.
                TreeTableViewNode node = _treeTableView.GetFocusedNode(out nSubItem);
                if (node != null)
                {
                    if (node.IsEditing(nSubItem))
                    {
                        // Ends the edit with bCancel false, so the typed value is kept before the
                        // host finishes saving.
                        node.EndEdit(nSubItem, /* bCancel = */ false);
					}
				}
			}
		}
	    public IMetaObject GetObjectToModify()
	    {
		    return _editor.GetObjectToModify();
	    }
	    #endregion
    }

    [TypeGuid("{7F46F759-43D7-4a8a-8284-E0B8BCFB4E8A}")]
    public class ObjectAccessPropertiesEditorViewFactory : IPropertiesEditorViewFactory
    {
        #region IPropertiesEditorViewFactory Members

        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
            return new ObjectAccessPropertiesEditorView();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Accepts any type except hidden objects. The embedded object types do not affect the
            // result.
            return !typeof(IHiddenObject).IsAssignableFrom(objectType);
        }

        public Icon LargeIcon
        {
            get
            {
                // The icon comes from the engine's resource manager, by its resource name,
                // relative to this factory's type.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.UserManagementUI.Resources.LoginLarge.ico");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectAccessPropertiesEditorViewFactory_Description");
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectAccessPropertiesEditorViewFactory_Name");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.UserManagementUI.Resources.LoginSmall.ico");
            }
        }

        #endregion

    }
}

/*
 * A WinForms properties page for safety code objects that shows the content CRC as hex and
 * editable version and comment texts. It also provides IsObjectOnline, which the POU properties
 * view uses too. Initialize stores the host editor, and every object access goes through it.
 * GetObjectToRead caches the result in _metaObject until Reload clears it, and the first user edit
 * asks for a modifiable object, reloading if none is granted. On load a failed consistency check
 * hides the widgets, and a logged-in owning application makes the texts read-only. Save writes
 * both texts back and commits through the editor that matches the object's concrete type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.OptionStorage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Device;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.NetVar;
using PELTELOR.ElreVia.Safety.GVL;
using PELTELOR.ElreVia.Safety.Test;

using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>
    /// ProjectHandle and ObjectGuid forward to the host editor, so Initialize must run before they
    /// are read.
    /// </summary>
    public class SafetyPropertiesEditorView : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
    {
        #region Member variables

        Label _crcTitleLabel;
        Label _crcValueLabel;
        Label _versionTitleLabel;
        Label _commentTitleLabel;

        TextBox _commentTextBox;
        TextBox _versionTextBox;

        IEditor _editor;

        /// <summary>
        /// Holds either a read copy or a modifiable object (IsToModify); null means the next access
        /// fetches again from the host editor.
        /// </summary>
        IMetaObject _metaObject = null;
        /// <summary>
        /// True while Reload fills the text boxes, so the TextChanged handlers do not treat those
        /// updates as user edits.
        /// </summary>
        bool _bDuringReload = false;

        bool _bConsistencyCheckHappened = false;

        IContainer components = null;

        #endregion

        #region Construction and Deconstruction

        public SafetyPropertiesEditorView()
        {
            InitializeComponent();

            BackColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorLight;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region IEditor Members

        public int ProjectHandle
        {
            get { return _editor.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _editor.ObjectGuid; }
        }

        /// <summary>
        /// Does nothing; the object comes from the editor given to Initialize.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        #endregion

        #region IPropertiesEditorView Members

        /// <summary>
        /// The finally block clears the flag and the cache even when the cast or a property read
        /// throws.
        /// </summary>
        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                IMetaObject metaO = GetObjectToRead();
                Debug.Assert(metaO != null);

                // Any object that is not a safety code object throws InvalidCastException here.
                ISafetyCodeObject obj = (ISafetyCodeObject)metaO.Object;

                uint crc = obj.ContentCRC;
                _crcValueLabel.Text = ObjectsCommon.ConvertCrcToHex(crc);

                _versionTextBox.Text = obj.ObjectVersion;
                _commentTextBox.Text = obj.ObjectComment;
            }
            finally
            {
                _bDuringReload = false;
                _metaObject = null;
            }
        }

        /// <summary>
        /// When a test data manipulation manager is set, it is notified with the object's type name
        /// plus a marker before and after the check.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (GetObjectToRead().Object is ISafetyCodeObject)
            {
                ISafetyCodeObject obj = (ISafetyCodeObject)GetObjectToRead().Object;

                if (TestHelper.DataManipulationManager != null)
                {
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, obj.GetType().ToString() + ".ConsistencyCheckOnOpenImminent");
                }

                // On failure the object is reported as corrupted by name and the page is emptied.
                if (!obj.CheckPresentationBaseConsistency())
                {
                    _bConsistencyCheckHappened = true;

                    IMessageService msgSrvs = APEnvironment.Engine.MessageService;
                    msgSrvs.Error(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, obj.ObjectName));

                    MakeWidgetsInvisible();
                }
                else
                {
                    _bConsistencyCheckHappened = true;
                }

                if (TestHelper.DataManipulationManager != null)
                {
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, obj.GetType().ToString() + ".ConsistencyCheckOnOpenHappened");
                }

                if (!_bConsistencyCheckHappened)
                {
                    IMessageService msgSrvs = APEnvironment.Engine.MessageService;
                    msgSrvs.Error(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, obj.ObjectName));

                    MakeWidgetsInvisible();
                }
            }

            // Sets the read-only state for every object, whether or not it passed the check.
            AdaptOnlineState();
        }

        /// <summary>
        /// Hides all six controls.
        /// </summary>
        private void MakeWidgetsInvisible()
        {
            _crcTitleLabel.Visible = false;
            _crcValueLabel.Visible = false;

            _versionTitleLabel.Visible = false;

            _commentTitleLabel.Visible = false;

            _commentTextBox.Visible = false;

            _versionTextBox.Visible = false;
        }

        /// <summary>
        /// The consistency check throws SafetyException before anything is written, whatever
        /// bCommit is. Fields are written only when the cache holds a modifiable object obtained by
        /// an earlier edit.
        /// </summary>
        public virtual void Save(bool bCommit)
        {
            ISafetyCodeObject obj = (ISafetyCodeObject)GetObjectToRead().Object;

            if (!obj.CheckPresentationBaseConsistency())
            {
                throw new SafetyException(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, obj.ObjectName));
            }

            if (bCommit && (_metaObject.IsToModify))
            {
                obj.ObjectComment = _commentTextBox.Text;
                obj.ObjectVersion = _versionTextBox.Text;

                // The type tests run in this order, and the first match picks the commit: GVL,
                // task, NVL sender, then NVL receiver. Any other type gets its texts set and the
                // tree refresh, but no commit call here.
                if (obj is ISafetyGVLObject)
                {
                    SafetyGVLEditor.DoCommitObjectChange((ISafetyGVLObject)obj);
                }
                else if (obj is SafetyTaskObject)
                {
                    SafetyTaskEditor.DoCommitObjectChange((SafetyTaskObject)obj, null);
                }
                else if (obj is ISafetyNVLSenderObject)
                {
                    SafetyNVLSenderEditor.DoCommitObjectChange((ISafetyNVLSenderObject)obj, null);
                }
                else if (obj is ISafetyNVLReceiverObject)
                {
                    SafetyNVLReceiverEditor.DoCommitObjectChange((ISafetyNVLReceiverObject)obj, null);
                }

                EditorsCommon.TriggerParentApplicationProjectTreeUpdate(obj);
            }
        }

        /// <summary>
        /// Fetches a read copy only when the cache is empty; a cached modifiable object is returned
        /// as is.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (null == _metaObject)
            {
                _metaObject = _editor.GetObjectToRead();
            }

            return _metaObject;
        }

        /// <summary>
        /// A cached read copy is replaced by a modify attempt; a failed attempt leaves both the
        /// cache and the result null.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            if (null != _metaObject && _metaObject.IsToModify)
            {
                return _metaObject;
            }

            _metaObject = _editor.GetObjectToModify();

            //// When the modify attempt fails _metaObject is null.
            //// Calling functions have to cope with this return type.
            //// They usually call Reload which leads to a new accompliced modify attempt. 
            return _metaObject;
        }

        /// <summary>
        /// Throws ArgumentNullException on null, so _editor is never set to null here.
        /// </summary>
        public void Initialize(IEditor editor)
        {
            if (null == editor)
            {
                throw new ArgumentNullException("editor");
            }

            _editor = editor;
        }

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region Widget handling

        /// <summary>
        /// The first user edit requests a modifiable object; if none is granted, Reload writes the
        /// stored text back, undoing the edit.
        /// </summary>
        [SuppressMessage("AP.Naming", "MethodName")]
        private void _versionTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject modObj = GetObjectToModify();
                if (null == modObj)
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Same handling as the version text box.
        /// </summary>
        [SuppressMessage("AP.Naming", "MethodName")]
        private void _commentTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject modObj = GetObjectToModify();
                if (null == modObj)
                {
                    Reload();
                }
            }
        }

        #endregion

        #region Common methods

        /// <summary>
        /// Both text boxes become read-only while the owning application is logged in and editable
        /// otherwise.
        /// </summary>
        private void AdaptOnlineState()
        {
            IObject obj = GetObjectToRead().Object;

            if (IsObjectOnline(GetObjectToRead().Object))
            {
                _versionTextBox.ReadOnly = true;
                _commentTextBox.ReadOnly = true;
            }
            else
            {
                _versionTextBox.ReadOnly = false;
                _commentTextBox.ReadOnly = false;
            }
        }

        /// <summary>
        /// The owner is the object itself if it is a safety application, otherwise the parent found
        /// by FindParentSafetyAppObject. The result is true only when that owner and its meta
        /// object exist and the online manager holds a logged-in application for the owner's GUID.
        /// No owner, no meta object or no online application all give false.
        /// </summary>
        public static bool IsObjectOnline(IObject obj)
        {
            ISafetyApplicationObject objAppObj;
            if (obj is ISafetyApplicationObject)
            {
                objAppObj = (ISafetyApplicationObject)obj;
            }
            else
            {
                objAppObj = ObjectsCommon.FindParentSafetyAppObject(obj);
            }

            if (null != objAppObj && null != objAppObj.MetaObject)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(objAppObj.MetaObject.ObjectGuid);

                if (null != app && app.IsLoggedIn)
                {
                    // Online change is possible but not in case of safety POUs because of 2 PASSes BL code generator.
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Always returns null; only the URL below identifies the help topic.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string sKeyword = null;

            return sKeyword;
        }

        /// <summary>
        /// Returns the same properties help topic for every object type.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            string sUrl = OnlineHelpTopics.CTRL_PROPERTIES;

            return sUrl;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Texts and layout come from the resource file; the two TextChanged handlers are wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SafetyPropertiesEditorView));
            this._versionTextBox = new TextBox();
            this._crcTitleLabel = new Label();
            this._crcValueLabel = new Label();
            this._versionTitleLabel = new Label();
            this._commentTitleLabel = new Label();
            this._commentTextBox = new TextBox();
            this.SuspendLayout();
            // 
            // _versionTextBox
            // 
            resources.ApplyResources(this._versionTextBox, "_versionTextBox");
            this._versionTextBox.Name = "_versionTextBox";
            this._versionTextBox.TextChanged += new EventHandler(this._versionTextBox_TextChanged);
            // 
            // _crcTitleLabel
            // 
            resources.ApplyResources(this._crcTitleLabel, "_crcTitleLabel");
            this._crcTitleLabel.Name = "_crcTitleLabel";
            // 
            // _crcValueLabel
            // 
            resources.ApplyResources(this._crcValueLabel, "_crcValueLabel");
            this._crcValueLabel.Name = "_crcValueLabel";
            // 
            // _versionTitleLabel
            // 
            resources.ApplyResources(this._versionTitleLabel, "_versionTitleLabel");
            this._versionTitleLabel.Name = "_versionTitleLabel";
            // 
            // _commentTitleLabel
            // 
            resources.ApplyResources(this._commentTitleLabel, "_commentTitleLabel");
            this._commentTitleLabel.Name = "_commentTitleLabel";
            // 
            // _commentTextBox
            // 
            resources.ApplyResources(this._commentTextBox, "_commentTextBox");
            this._commentTextBox.Name = "_commentTextBox";
            this._commentTextBox.TextChanged += new EventHandler(this._commentTextBox_TextChanged);
            // 
            // SafetyPropertiesEditorView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._commentTextBox);
            this.Controls.Add(this._commentTitleLabel);
            this.Controls.Add(this._versionTextBox);
            this.Controls.Add(this._versionTitleLabel);
            this.Controls.Add(this._crcValueLabel);
            this.Controls.Add(this._crcTitleLabel);
            this.Name = "SafetyPropertiesEditorView";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

/*
 * A WinForms properties page for a safety POU that shows the content CRC as hex, editable version
 * and comment texts, and a call-once checkbox that is only enabled for non-program POUs. The host
 * editor is handed in through Initialize, which must run before anything else, because every
 * object access goes through it. Reads are cached in _metaObject until Reload or a committed Save
 * clears the cache. The first user edit swaps the cached read copy for a modifiable one, and a
 * failed swap makes Reload restore the stored values. On load the consistency check may hide every
 * widget, and the online state decides whether inputs can be edited.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.Test;

using __CP = PELTELOR.ElreVia;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>
    /// ProjectHandle and ObjectGuid forward to the host editor, so they throw
    /// NullReferenceException if read before Initialize.
    /// </summary>
    public class SafetyPOUPropertiesEditorView : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
    {
        #region Member variables

        IEditor _editor;

        /// <summary>
        /// Holds either a read copy or a modifiable object (IsToModify) from the host editor; null
        /// means the next access fetches again.
        /// </summary>
        IMetaObject _metaObject = null;

        CheckBox _checkBoxSingleCall;
        GroupBox _groupBoxCallOnce;
        TextBox _commentTextBox;
        Label _commentTitleLabel;
        TextBox _versionTextBox;
        Label _versionTitleLabel;
        Label _crcValueLabel;
        Label _crcTitleLabel;

        /// <summary>
        /// True while Reload fills the widgets, so the change handlers ignore these programmatic
        /// updates instead of requesting a modifiable object.
        /// </summary>
        bool _bDuringReload = false;

        bool _bConsistencyCheckHappened = false;

        IContainer components = null;

        #endregion

        #region Construction and Deconstruction

        public SafetyPOUPropertiesEditorView()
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
        /// Does nothing; the shown object always comes from the editor given to Initialize.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        #endregion

        #region IPropertiesEditorView Members

        /// <summary>
        /// The finally block clears the flag and drops the cache even if a cast or property read
        /// throws, so the next GetObjectToRead or GetObjectToModify asks the host editor again.
        /// </summary>
        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                IMetaObject metaO = GetObjectToRead();
                Debug.Assert(metaO != null);

                // Casts to the safety code interface here and to the POU interface below; an
                // object implementing neither throws InvalidCastException.
                ISafetyCodeObject obj = (ISafetyCodeObject)metaO.Object;

                uint crc = obj.ContentCRC;
                _crcValueLabel.Text = ObjectsCommon.ConvertCrcToHex(crc);

                _versionTextBox.Text = obj.ObjectVersion;
                _commentTextBox.Text = obj.ObjectComment;

                // Only function blocks can be called once.
                // No radio button for programs because all programs are called once in a task.
                _groupBoxCallOnce.Enabled = ("PROGRAM" != ((ISafetyPOUObject)obj).POUType);

                // The useage string encodes both flags; only the call-once flag is shown, and
                // bVisibleInVisu is discarded.
                bool bCallOnce, bVisibleInVisu;
                ObjectMetaInfo.UseageStringToProperties(((ISafetyPOUObject)obj).Useage, out bCallOnce, out bVisibleInVisu);
                _checkBoxSingleCall.Checked = bCallOnce;
            }
            finally
            {
                _bDuringReload = false;
                _metaObject = null;
            }
        }

        /// <summary>
        /// When a test data manipulation manager is set, it is notified with the object's type name
        /// plus a marker before and after the consistency check.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Objects that are not safety code objects skip the check but still get their
            // read-only state set below.
            if (GetObjectToRead().Object is ISafetyCodeObject)
            {
                ISafetyCodeObject obj = (ISafetyCodeObject)GetObjectToRead().Object;

                if (TestHelper.DataManipulationManager != null)
                {
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, obj.GetType().ToString() + ".ConsistencyCheckOnOpenImminent");
                }

                // A failed check reports the object as corrupted by name and hides every widget,
                // leaving an empty page.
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

            // Runs in every case, including after the widgets were hidden.
            AdaptOnlineState();
        }

        /// <summary>
        /// Hides all eight controls, including the call-once group box and its checkbox.
        /// </summary>
        private void MakeWidgetsInvisible()
        {
            _crcTitleLabel.Visible = false;
            _crcValueLabel.Visible = false;

            _versionTitleLabel.Visible = false;

            _commentTitleLabel.Visible = false;

            _commentTextBox.Visible = false;

            _versionTextBox.Visible = false;

            _checkBoxSingleCall.Visible = false;

            _groupBoxCallOnce.Visible = false;
        }

        /// <summary>
        /// The consistency check runs whatever bCommit is, and it throws SafetyException before any
        /// field is written. Writing happens only when the cache holds a modifiable object, which a
        /// change handler obtained earlier through GetObjectToModify.
        /// </summary>
        public virtual void Save(bool bCommit)
        {
            ISafetyPOUObject obj = (ISafetyPOUObject)GetObjectToRead().Object;

            if (!obj.CheckPresentationBaseConsistency())
            {
                throw new SafetyException(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, obj.ObjectName));
            }

            if (bCommit && (_metaObject.IsToModify))
            {
                obj.ObjectComment = _commentTextBox.Text;
                obj.ObjectVersion = _versionTextBox.Text;

                // Programs keep their stored useage; for function blocks the visibility flag is
                // written as false.
                if ("FUNCTION_BLOCK" == obj.POUType)
                {
                    //// Don't commit in case of PRG.
                    obj.Useage = ObjectMetaInfo.UseagePropertiesToString(_checkBoxSingleCall.Checked, false);
                }

                // After the commit and the project tree refresh, the cache is dropped so later
                // reads see the committed state.
                SafetyPOUEditor.DoCommitObjectChange(obj, typeof(ISafetyVarDeclObject));
                EditorsCommon.TriggerParentApplicationProjectTreeUpdate(obj);

                _metaObject = null;
            }
        }

        /// <summary>
        /// Fetches a read copy only when nothing is cached; a cached modifiable object is also
        /// returned here.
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
        /// Reuses the cache only if it is already modifiable. A cached read copy is replaced by a
        /// modify attempt, and a failed attempt leaves both the cache and the result null.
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
        /// Must be called before any other member, since all of them go through _editor.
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
        /// On the first user edit this requests a modifiable object; if that fails, Reload writes
        /// the stored value back, undoing the edit.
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

        /// <summary>
        /// Same handling for the call-once checkbox.
        /// </summary>
        [SuppressMessage("AP.Naming", "MethodName")]
        private void _checkBoxSingleCall_CheckedChanged(object sender, EventArgs e)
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
        /// While the owning safety application is logged in, version and comment become read-only
        /// and the checkbox is disabled; otherwise all three become editable again.
        /// </summary>
        private void AdaptOnlineState()
        {
            IObject obj = GetObjectToRead().Object;

            if (SafetyPropertiesEditorView.IsObjectOnline(GetObjectToRead().Object))
            {
                _versionTextBox.ReadOnly = true;
                _commentTextBox.ReadOnly = true;
                _checkBoxSingleCall.Enabled = false;
            }
            else
            {
                _versionTextBox.ReadOnly = false;
                _commentTextBox.ReadOnly = false;
                _checkBoxSingleCall.Enabled = true;

            }
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Always returns null; help is found only through GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string sKeyword = null;

            return sKeyword;
        }

        public string GetOnlineHelpUrl()
        {
            string sUrl = OnlineHelpTopics.CTRL_PROPERTIES;

            return sUrl;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Control texts and positions come from the resource file; the three change handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SafetyPOUPropertiesEditorView));
            this._checkBoxSingleCall = new CheckBox();
            this._groupBoxCallOnce = new GroupBox();
            this._commentTextBox = new TextBox();
            this._commentTitleLabel = new Label();
            this._versionTextBox = new TextBox();
            this._versionTitleLabel = new Label();
            this._crcValueLabel = new Label();
            this._crcTitleLabel = new Label();
            this._groupBoxCallOnce.SuspendLayout();
            this.SuspendLayout();
            // 
            // _checkBoxSingleCall
            // 
            resources.ApplyResources(this._checkBoxSingleCall, "_checkBoxSingleCall");
            this._checkBoxSingleCall.Name = "_checkBoxSingleCall";
            this._checkBoxSingleCall.UseVisualStyleBackColor = true;
            this._checkBoxSingleCall.CheckedChanged += new EventHandler(this._checkBoxSingleCall_CheckedChanged);
            // 
            // _groupBoxCallOnce
            // 
            this._groupBoxCallOnce.Controls.Add(this._checkBoxSingleCall);
            resources.ApplyResources(this._groupBoxCallOnce, "_groupBoxCallOnce");
            this._groupBoxCallOnce.Name = "_groupBoxCallOnce";
            this._groupBoxCallOnce.TabStop = false;
            // 
            // _commentTextBox
            // 
            resources.ApplyResources(this._commentTextBox, "_commentTextBox");
            this._commentTextBox.Name = "_commentTextBox";
            this._commentTextBox.TextChanged += new EventHandler(this._commentTextBox_TextChanged);
            // 
            // _commentTitleLabel
            // 
            resources.ApplyResources(this._commentTitleLabel, "_commentTitleLabel");
            this._commentTitleLabel.Name = "_commentTitleLabel";
            // 
            // _versionTextBox
            // 
            resources.ApplyResources(this._versionTextBox, "_versionTextBox");
            this._versionTextBox.Name = "_versionTextBox";
            this._versionTextBox.TextChanged += new EventHandler(this._versionTextBox_TextChanged);
            // 
            // _versionTitleLabel
            // 
            resources.ApplyResources(this._versionTitleLabel, "_versionTitleLabel");
            this._versionTitleLabel.Name = "_versionTitleLabel";
            // 
            // _crcValueLabel
            // 
            resources.ApplyResources(this._crcValueLabel, "_crcValueLabel");
            this._crcValueLabel.Name = "_crcValueLabel";
            // 
            // _crcTitleLabel
            // 
            resources.ApplyResources(this._crcTitleLabel, "_crcTitleLabel");
            this._crcTitleLabel.Name = "_crcTitleLabel";
            // 
            // SafetyPOUPropertiesEditorView
            // 
            this.Controls.Add(this._commentTextBox);
            this.Controls.Add(this._commentTitleLabel);
            this.Controls.Add(this._versionTextBox);
            this.Controls.Add(this._versionTitleLabel);
            this.Controls.Add(this._crcValueLabel);
            this.Controls.Add(this._crcTitleLabel);
            this.Controls.Add(this._groupBoxCallOnce);
            this.Name = "SafetyPOUPropertiesEditorView";
            resources.ApplyResources(this, "$this");
            this._groupBoxCallOnce.ResumeLayout(false);
            this._groupBoxCallOnce.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}

/*
 * Shows a modal form in which the user links a visual instance object, identified by project
 * handle and GUID, to a visualization given by its qualified name. The host calls SetObject, and
 * then Reload fills the text box, the window title and the error icon from a read copy of the
 * object. Every edit of the text box, whether typed or chosen through the input assistant, fetches
 * a modifiable copy, resolves the trimmed name and writes the result into the object's
 * visualization identification. All methods share the read or modifiable copy cached in
 * _metaObject until SetObject or Save drops it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.Instantiation
{
    /// <summary>
    /// The form is its own editor view, editor and host window, so Editor and Form both return this
    /// instance.
    /// </summary>
    [TypeGuid("{ABD4E352-4BD3-4CC6-8F92-39CAACF0BD6F}")]
    [AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_editor.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/f_visualization_editor.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.VisualEditor.Editor.chm::/core_visualeditor_editor_home.htm")]
    public class VisualInstanceEditor : System.Windows.Forms.Form, IModalEditorView, IEditor
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualInstanceEditor"/> class.
        /// </summary>
        public VisualInstanceEditor()
        {
            InitializeComponent();
        }

        #endregion

        #region Implementation of IEditorView

        /// <summary>
        /// Gets the editor interface to the object of to edit.
        /// </summary>
        /// <returns>The editor interface to the object to edit.</returns>
        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <value>The form.</value>
        public System.Windows.Forms.Form Form
        {
            get { return this; }
        }

        #endregion

        #region Implementation of IEditor

        /// <summary>
        /// Returns the object which is edited by this editor to read.
        /// </summary>
        /// <returns>The IMetaObject representation of the edited object for read access.</returns>
        public IMetaObject GetObjectToRead()
        {
            // The object is fetched once and then served from the cache; SetObject and Save empty
            // the cache so the next call fetches it again.
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

            }

            return _metaObject;
        }

        /// <summary>
        /// Gets the object guid.
        /// </summary>
        /// <value>The object guid.</value>
        public System.Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Reloads the contents of this editor.
        /// </summary>
        public void Reload()
        {
            // Assigning the text box raises TextChanged, and the flag stops that handler from
            // treating the loaded name as a user edit. The finally block clears the flag even if
            // loading throws.
            try
            {
                _bDuringReload = true;
                IVisualInstanceObject visuInstanceObject = GetVisualInstanceObject(false);
                _tbVisu.Text = visuInstanceObject.QualifiedVisualizationName;

                Text = APEnvironment.ObjectMgr.GetFullName(visuInstanceObject.MetaObject.ProjectHandle, visuInstanceObject.MetaObject.ObjectGuid);

                // The error icon appears when the referenced visualization does not exist.
                SetErrorState(!visuInstanceObject.ExistsVisualObject());
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        /// <summary>
        /// Called to setup the editor to edit a specific object.
        /// </summary>
        public void SetObject(int nProjectHandle, System.Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // Drops the cached copy of the previous object so the next read or modify fetches the
            // new one.
            _metaObject = null;
        }

        /// <summary>
        /// Gets the Project Handle.
        /// </summary>
        /// <value>The Project Handle.</value>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }


        /// <summary>
        /// Save the object and Commit it if necessary (and provided).
        /// If you have called <c>GetObjectToModify</c> and not already stored the modified object by Commit, use
        /// this method to commit the current set status.
        /// </summary>
        /// <param name="bCommit">Set if the object shall be commited.</param>
        public void Save(bool bCommit)
        {
            // Only a copy taken for modification is written back, with this form passed as the
            // editor. A read copy or an empty cache writes nothing.
            if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);

            }
            // The cache is cleared in every case, so the next access fetches the object again.
            _metaObject = null;
        }

        /// <summary>
        /// Returns the object which is edited by this editor to modify.
        /// </summary>
        /// <returns>The IMetaObject rpresentation of the edited object for write access.</returns>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // A cached modifiable copy is reused, so repeated edits go into the same copy; a
                // cached read copy is replaced by a modifiable one here.
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                {
                    return _metaObject;
                }
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                return _metaObject;
            }
            catch (System.Exception)
            {
                // Any failure to get a modifiable copy is returned as null, and the callers in
                // this form then skip the edit.
                return null;
            }
        }

        #endregion

        #region Implementation

        #region Windows Form Code

        /// <summary>
        /// AcceptButton and CancelButton both point to _btnOK, so Enter and Escape both close the
        /// form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualInstanceEditor));
            this.label1 = new System.Windows.Forms.Label();
            this._lblText = new System.Windows.Forms.Label();
            this._tbVisu = new System.Windows.Forms.TextBox();
            this._btnInputAssistant = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._errors = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errors)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this._errors.SetError(this.label1, resources.GetString("label1.Error"));
            this.label1.Font = null;
            this._errors.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            this._errors.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
            this.label1.Name = "label1";
            // 
            // _lblText
            // 
            this._lblText.AccessibleDescription = null;
            this._lblText.AccessibleName = null;
            resources.ApplyResources(this._lblText, "_lblText");
            this._errors.SetError(this._lblText, resources.GetString("_lblText.Error"));
            this._lblText.Font = null;
            this._errors.SetIconAlignment(this._lblText, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblText.IconAlignment"))));
            this._errors.SetIconPadding(this._lblText, ((int)(resources.GetObject("_lblText.IconPadding"))));
            // 
            // _tbVisu
            // 
            this._tbVisu.AccessibleDescription = null;
            this._tbVisu.AccessibleName = null;
            resources.ApplyResources(this._tbVisu, "_tbVisu");
            this._tbVisu.BackgroundImage = null;
            this._errors.SetError(this._tbVisu, resources.GetString("_tbVisu.Error"));
            this._tbVisu.Font = null;
            this._errors.SetIconAlignment(this._tbVisu, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbVisu.IconAlignment"))));
            this._errors.SetIconPadding(this._tbVisu, ((int)(resources.GetObject("_tbVisu.IconPadding"))));
            this._tbVisu.KeyPress += new System.Windows.Forms.KeyPressEventHandler(_tbVisu_KeyPress);
            this._tbVisu.TextChanged += new System.EventHandler(this._tbVisu_TextChanged);
            // 
            // _btnInputAssistant
            // 
            this._btnInputAssistant.AccessibleDescription = null;
            this._btnInputAssistant.AccessibleName = null;
            resources.ApplyResources(this._btnInputAssistant, "_btnInputAssistant");
            this._btnInputAssistant.BackgroundImage = null;
            this._errors.SetError(this._btnInputAssistant, resources.GetString("_btnInputAssistant.Error"));
            this._btnInputAssistant.Font = null;
            this._errors.SetIconAlignment(this._btnInputAssistant, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnInputAssistant.IconAlignment"))));
            this._errors.SetIconPadding(this._btnInputAssistant, ((int)(resources.GetObject("_btnInputAssistant.IconPadding"))));
            this._btnInputAssistant.Click += new System.EventHandler(this._btnInputAssistant_Click);
            // 
            // _btnOK
            // 
            this._btnOK.AccessibleDescription = null;
            this._btnOK.AccessibleName = null;
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.BackgroundImage = null;
            this._errors.SetError(this._btnOK, resources.GetString("_btnOK.Error"));
            this._btnOK.Font = null;
            this._errors.SetIconAlignment(this._btnOK, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnOK.IconAlignment"))));
            this._errors.SetIconPadding(this._btnOK, ((int)(resources.GetObject("_btnOK.IconPadding"))));
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _errors
            // 
            resources.ApplyResources(this._errors, "_errors");
            this._errors.ContainerControl = this;
            // 
            // VisualInstanceEditor
            // 
            this.AcceptButton = this._btnOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this._btnOK;
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnInputAssistant);
            this.Controls.Add(this._tbVisu);
            this.Controls.Add(this._lblText);
            this.Controls.Add(this.label1);
            this.Font = null;
            ((System.ComponentModel.ISupportInitialize)(this._errors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void _btnOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void _tbVisu_TextChanged(object sender, System.EventArgs e)
        {
            // Only user edits are applied; during Reload the handler does nothing.
            if (!_bDuringReload)
                AssignVisualObject();
        }

        void _btnInputAssistant_Click(object sender, System.EventArgs e)
        {
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            IInputAssistantCategory[] stategories = new IInputAssistantCategory[]
                {
                    APEnvironment.CreateAvailableVisualizationsInProjectInputAssistantCategory(),
                    APEnvironment.CreateAvailableVisualizationsInLibrariesInputAssistantCategory()
                };
            // The assistant offers visualizations from the project and from its libraries,
            // searched in the primary project; null means the user made no choice.
            string stResult = service.Invoke(stategories, null, null, null, null, null, APEnvironment.Engine.Projects.PrimaryProject.Handle, System.Guid.Empty, this);
            if (stResult != null)
            {
                // A modifiable copy is requested first, and if none is available the text stays
                // unchanged. Otherwise assigning the text raises TextChanged, which runs
                // AssignVisualObject.
                if (GetVisualInstanceObject(true) == null)
                    return;
                _tbVisu.Text = stResult;
            }
        }

        /// <summary>
        /// Returns the object behind the read or modifiable copy as a visual instance object, or
        /// null when no copy is available or the object has another type.
        /// </summary>
        private IVisualInstanceObject GetVisualInstanceObject(bool bToModify)
        {
            IMetaObject mo = null;
            if (bToModify)
            {
                mo = GetObjectToModify();

            }
            else
            {
                mo = GetObjectToRead();
            }
            if (mo != null)
                return mo.Object as IVisualInstanceObject;
            else
                return null;
        }

        private void AssignVisualObject()
        {

            IVisualInstanceObject visuInstanceObject = GetVisualInstanceObject(true);
            if (visuInstanceObject == null)
                return;

            IVisualObjectSearchAlgorithms2 alg2 = APEnvironment.CreateVisualizationAlgorithmHelper();
            int nVisuProjectHandle;
            System.Guid visuGuid;
            // The trimmed text is searched relative to the object's project and parent;
            // _metaObject holds the modifiable copy fetched above. For example, "  Visu1 " is
            // searched as "Visu1".
            if (alg2.FindVisualization(_tbVisu.Text.Trim(),
                                                           _metaObject.ProjectHandle,
                                                           _metaObject.ParentObjectGuid,
                                                           out nVisuProjectHandle, out visuGuid)
                )
            {
                IVisualObjectIdentification visuObjectIdent = visuInstanceObject.VisualizationIdentification;
                visuObjectIdent.ObjectGuid = visuGuid;
                // The library display name is looked up from the project handle in which the
                // visualization was found.
                visuObjectIdent.LibraryDisplayName = alg2.GetLibraryDisplayName(nVisuProjectHandle);
                // The changed identification is assigned back through the property so the edited
                // object holds it.
                GetVisualInstanceObject(true).VisualizationIdentification = visuObjectIdent;
                SetErrorState(false);
            }
            else
            {
                IVisualObjectIdentification visuObjectIdent = visuInstanceObject.VisualizationIdentification;
                // An unresolved name clears the identification and shows the error icon, so no
                // link to an earlier visualization remains.
                visuObjectIdent.Clear();
                GetVisualInstanceObject(true).VisualizationIdentification = visuObjectIdent;
                SetErrorState(true);
            }
        }


        private void SetErrorState(bool bSet)
        {
            // A null message removes the error icon from the text box.
            if (bSet)
                _errors.SetError(_tbVisu, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualObjectNotExisiting"));
            else
                _errors.SetError(_tbVisu, null);
        }

        private void _tbVisu_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Key presses are swallowed when no modifiable copy can be obtained, so the text box
            // cannot be typed into.
            if (GetVisualInstanceObject(true) == null)
                e.Handled = true;
        }

        #endregion

        #region Fields


        /// <summary>
        /// The project handle and GUID set by SetObject identify the edited object.
        /// </summary>
        private int _nProjectHandle;
        private System.Guid _objectGuid;
        /// <summary>
        /// Holds the cached read or modifiable copy; null means nothing is cached yet.
        /// </summary>
        private IMetaObject _metaObject;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button _btnInputAssistant;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.TextBox _tbVisu;
        private System.Windows.Forms.ErrorProvider _errors;
        private System.Windows.Forms.Label _lblText;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// True while Reload writes into the text box.
        /// </summary>
        private bool _bDuringReload;

        #endregion


        #endregion

    }
}

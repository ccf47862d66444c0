/*
 * Lets the user view and edit a visual object's VisualProperty: size mode and size, usage type,
 * internal and opaque flags, parent size use, and toolbox category and image. Initialize must run
 * before anything else, because Reload, ProjectHandle, ObjectGuid and every handler read through
 * _editor. Reload copies the stored property into the controls while _bDuringReload is set, so the
 * change handlers it triggers write nothing back. Most change handlers take the modifiable meta
 * object, create the VisualProperty if it is missing and write one field. When no modifiable
 * object is available they call Reload, which restores the stored values. Save only notifies the
 * object through BeforeSetObject, because each edit has already been written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// User control for visu properties dialog.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_visu_dlg_object_properties.htm")]
	public class VisualPropertiesControl : UserControl, IPropertiesEditorView, IEditor
	{
	    private GroupBox				groupBox1;
		private Label					label1;
		private TextBox					_tbWidth;
		private TextBox					_tbHeight;
		private Label					label2;
		private CheckBox				_cbIncludeBackgroundImage;
		private RadioButton				_rbSpecifiedVisuSize;
		private RadioButton				_rbAutoVisuSize;
		private CheckBox				_cbInternalUsage;
        /// <summary>
        /// Shows the "must be numeric" error next to the width and height boxes when their text
        /// does not parse.
        /// </summary>
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.ComponentModel.IContainer components;
		private CheckBox				_cbDialogOpaque;
		private ComboBox				_cmbVisuType;
		private Label					label3;
		private Label					_lbOnlyWithRtb;
        private CheckBox                _cbUseParentSizeProperties;
        private System.Windows.Forms.ToolTip toolTip1;
        private GroupBox _gbToolboxDisplay;
        private Button _btnToolboxImage;
        private TextBox _tbToolboxImage;
        private ComboBox _cmbToolboxCategory;
        private Label _lbToolboxImage;
        private Label _lbToolboxCategory;

        /// <summary>
		/// During reload we don't want to save our object.
		/// </summary>
		private bool _bDuringReload;
        /// <summary>
        /// Maps each category name shown in the toolbox combo to the value stored in
        /// ToolboxCategory. It is filled once in the constructor.
        /// </summary>
        private Dictionary<string, string> _toolboxCategories;
        private TextBox _tbToolboxCategory;
        private Button _btnToolboxCategory;
        private CheckBox _cbCustomCategory;
        /// <summary>
        /// May be null when the environment supplies no image pool assistant; every use checks for
        /// null first.
        /// </summary>
        private IInputAssistantImagePoolEditor _imagePoolEditor;
        private ToolTip _ttToolboxDisplay;
        private ToolTip _ttCustomCategory;
        /// <summary>
        /// May be null when the environment supplies no text list assistant; every use checks for
        /// null first.
        /// </summary>
        private IInputAssistantTextListEditor _textListEditor;

        /// <summary>
        /// Implements UserControl and IPropertiesEditorView.
        /// </summary>
        public VisualPropertiesControl()
		{
			InitializeComponent();
            // Must follow InitializeComponent, which creates the combo box that this call fills.
            FillToolboxCategories();
		}

        #region Component Designer generated code

        /// <summary>
        /// Attaches all the change handlers. From then on, any programmatic assignment to Text,
        /// Checked or SelectedIndex runs them, which is why Reload mutes them with _bDuringReload.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualPropertiesControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._tbHeight = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._tbWidth = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._cbIncludeBackgroundImage = new System.Windows.Forms.CheckBox();
            this._cmbVisuType = new System.Windows.Forms.ComboBox();
            this._rbSpecifiedVisuSize = new System.Windows.Forms.RadioButton();
            this._rbAutoVisuSize = new System.Windows.Forms.RadioButton();
            this._cbInternalUsage = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._cbDialogOpaque = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this._lbOnlyWithRtb = new System.Windows.Forms.Label();
            this._cbUseParentSizeProperties = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._gbToolboxDisplay = new System.Windows.Forms.GroupBox();
            this._tbToolboxCategory = new System.Windows.Forms.TextBox();
            this._btnToolboxCategory = new System.Windows.Forms.Button();
            this._cbCustomCategory = new System.Windows.Forms.CheckBox();
            this._btnToolboxImage = new System.Windows.Forms.Button();
            this._tbToolboxImage = new System.Windows.Forms.TextBox();
            this._cmbToolboxCategory = new System.Windows.Forms.ComboBox();
            this._lbToolboxImage = new System.Windows.Forms.Label();
            this._lbToolboxCategory = new System.Windows.Forms.Label();
            this._ttToolboxDisplay = new System.Windows.Forms.ToolTip(this.components);
            this._ttCustomCategory = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._gbToolboxDisplay.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._tbHeight);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._tbWidth);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _tbHeight
            // 
            resources.ApplyResources(this._tbHeight, "_tbHeight");
            this._tbHeight.Name = "_tbHeight";
            this._tbHeight.TextChanged += new System.EventHandler(this._tbHeight_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbWidth
            // 
            resources.ApplyResources(this._tbWidth, "_tbWidth");
            this._tbWidth.Name = "_tbWidth";
            this._tbWidth.TextChanged += new System.EventHandler(this._tbWidth_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbIncludeBackgroundImage
            // 
            resources.ApplyResources(this._cbIncludeBackgroundImage, "_cbIncludeBackgroundImage");
            this._cbIncludeBackgroundImage.Name = "_cbIncludeBackgroundImage";
            this._cbIncludeBackgroundImage.UseVisualStyleBackColor = true;
            this._cbIncludeBackgroundImage.CheckedChanged += new System.EventHandler(this._cbIncludeBackgroundImage_CheckedChanged);
            // 
            // _cmbVisuType
            // 
            resources.ApplyResources(this._cmbVisuType, "_cmbVisuType");
            this._cmbVisuType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbVisuType.FormattingEnabled = true;
            this._cmbVisuType.Items.AddRange(new object[] {
            resources.GetString("_cmbVisuType.Items"),
            resources.GetString("_cmbVisuType.Items1"),
            resources.GetString("_cmbVisuType.Items2"),
            resources.GetString("_cmbVisuType.Items3")});
            this._cmbVisuType.Name = "_cmbVisuType";
            this._cmbVisuType.SelectedIndexChanged += new System.EventHandler(this._cmbVisuType_SelectedIndexChanged);
            // 
            // _rbSpecifiedVisuSize
            // 
            resources.ApplyResources(this._rbSpecifiedVisuSize, "_rbSpecifiedVisuSize");
            this._rbSpecifiedVisuSize.Name = "_rbSpecifiedVisuSize";
            this._rbSpecifiedVisuSize.TabStop = true;
            this._rbSpecifiedVisuSize.UseVisualStyleBackColor = true;
            this._rbSpecifiedVisuSize.CheckedChanged += new System.EventHandler(this._rbSpecifiedVisuSize_CheckedChanged);
            // 
            // _rbAutoVisuSize
            // 
            resources.ApplyResources(this._rbAutoVisuSize, "_rbAutoVisuSize");
            this._rbAutoVisuSize.Name = "_rbAutoVisuSize";
            this._rbAutoVisuSize.TabStop = true;
            this._rbAutoVisuSize.UseVisualStyleBackColor = true;
            this._rbAutoVisuSize.CheckedChanged += new System.EventHandler(this._rbAutoVisuSize_CheckedChanged);
            // 
            // _cbInternalUsage
            // 
            resources.ApplyResources(this._cbInternalUsage, "_cbInternalUsage");
            this._cbInternalUsage.Name = "_cbInternalUsage";
            this._cbInternalUsage.UseVisualStyleBackColor = true;
            this._cbInternalUsage.CheckedChanged += new System.EventHandler(this._cbInternalUsage_CheckedChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _cbDialogOpaque
            // 
            resources.ApplyResources(this._cbDialogOpaque, "_cbDialogOpaque");
            this._cbDialogOpaque.Name = "_cbDialogOpaque";
            this._cbDialogOpaque.UseVisualStyleBackColor = true;
            this._cbDialogOpaque.CheckedChanged += new System.EventHandler(this._cbDialogOpaque_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _lbOnlyWithRtb
            // 
            resources.ApplyResources(this._lbOnlyWithRtb, "_lbOnlyWithRtb");
            this._lbOnlyWithRtb.Name = "_lbOnlyWithRtb";
            // 
            // _cbUseParentSizeProperties
            // 
            resources.ApplyResources(this._cbUseParentSizeProperties, "_cbUseParentSizeProperties");
            this._cbUseParentSizeProperties.Name = "_cbUseParentSizeProperties";
            this.toolTip1.SetToolTip(this._cbUseParentSizeProperties, Strings.tooltipContainerParentSize);
            this._cbUseParentSizeProperties.UseVisualStyleBackColor = true;
            this._cbUseParentSizeProperties.CheckedChanged += new System.EventHandler(this._cbUseParentSizeProperties_CheckedChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5500;
            this.toolTip1.InitialDelay = 400;
            this.toolTip1.ReshowDelay = 100;
            // 
            // _gbToolboxDisplay
            // 
            resources.ApplyResources(this._gbToolboxDisplay, "_gbToolboxDisplay");
            this._gbToolboxDisplay.Controls.Add(this._tbToolboxCategory);
            this._gbToolboxDisplay.Controls.Add(this._btnToolboxCategory);
            this._gbToolboxDisplay.Controls.Add(this._cbCustomCategory);
            this._gbToolboxDisplay.Controls.Add(this._btnToolboxImage);
            this._gbToolboxDisplay.Controls.Add(this._tbToolboxImage);
            this._gbToolboxDisplay.Controls.Add(this._cmbToolboxCategory);
            this._gbToolboxDisplay.Controls.Add(this._lbToolboxImage);
            this._gbToolboxDisplay.Controls.Add(this._lbToolboxCategory);
            this._gbToolboxDisplay.Name = "_gbToolboxDisplay";
            this._gbToolboxDisplay.TabStop = false;
            this._ttToolboxDisplay.SetToolTip(this._gbToolboxDisplay, Strings.TooltipToolboxDisplay);
            // 
            // _tbToolboxCategory
            // 
            resources.ApplyResources(this._tbToolboxCategory, "_tbToolboxCategory");
            this._tbToolboxCategory.Name = "_tbToolboxCategory";
            this._tbToolboxCategory.TextChanged += new System.EventHandler(this._tbToolboxCategory_TextChanged);
            // 
            // _btnToolboxCategory
            // 
            resources.ApplyResources(this._btnToolboxCategory, "_btnToolboxCategory");
            this._btnToolboxCategory.Name = "_btnToolboxCategory";
            this._btnToolboxCategory.UseVisualStyleBackColor = true;
            this._btnToolboxCategory.Click += new System.EventHandler(this._btnToolboxCategory_Click);
            // 
            // _cbCustomCategory
            // 
            resources.ApplyResources(this._cbCustomCategory, "_cbCustomCategory");
            this._cbCustomCategory.Name = "_cbCustomCategory";
            this._ttCustomCategory.SetToolTip(this._cbCustomCategory, Strings.TooltipCustomCategory);
            this._cbCustomCategory.UseVisualStyleBackColor = true;
            this._cbCustomCategory.CheckedChanged += new System.EventHandler(this._cbCustomCategory_CheckedChanged);
            // 
            // _btnToolboxImage
            // 
            resources.ApplyResources(this._btnToolboxImage, "_btnToolboxImage");
            this._btnToolboxImage.Name = "_btnToolboxImage";
            this._btnToolboxImage.UseVisualStyleBackColor = true;
            this._btnToolboxImage.Click += new System.EventHandler(this._btnToolboxImage_Click);
            // 
            // _tbToolboxImage
            // 
            resources.ApplyResources(this._tbToolboxImage, "_tbToolboxImage");
            this._tbToolboxImage.Name = "_tbToolboxImage";
            this._tbToolboxImage.TextChanged += new System.EventHandler(this._tbToolboxImage_TextChanged);
            // 
            // _cmbToolboxCategory
            // 
            resources.ApplyResources(this._cmbToolboxCategory, "_cmbToolboxCategory");
            this._cmbToolboxCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbToolboxCategory.FormattingEnabled = true;
            this._cmbToolboxCategory.Name = "_cmbToolboxCategory";
            this._cmbToolboxCategory.SelectedIndexChanged += new System.EventHandler(this._cmbToolboxCategory_SelectedIndexChanged);
            // 
            // _lbToolboxImage
            // 
            resources.ApplyResources(this._lbToolboxImage, "_lbToolboxImage");
            this._lbToolboxImage.Name = "_lbToolboxImage";
            // 
            // _lbToolboxCategory
            // 
            resources.ApplyResources(this._lbToolboxCategory, "_lbToolboxCategory");
            this._lbToolboxCategory.Name = "_lbToolboxCategory";
            // 
            // _ttToolboxDisplay
            // 
            this._ttToolboxDisplay.AutoPopDelay = 5500;
            this._ttToolboxDisplay.InitialDelay = 400;
            this._ttToolboxDisplay.ReshowDelay = 100;
            // 
            // _ttCustomCategory
            // 
            this._ttCustomCategory.AutoPopDelay = 5500;
            this._ttCustomCategory.InitialDelay = 400;
            this._ttCustomCategory.ReshowDelay = 100;
            // 
            // VisualPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gbToolboxDisplay);
            this.Controls.Add(this._cbUseParentSizeProperties);
            this.Controls.Add(this._lbOnlyWithRtb);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._cmbVisuType);
            this.Controls.Add(this._cbDialogOpaque);
            this.Controls.Add(this._cbInternalUsage);
            this.Controls.Add(this._rbAutoVisuSize);
            this.Controls.Add(this._rbSpecifiedVisuSize);
            this.Controls.Add(this._cbIncludeBackgroundImage);
            this.Controls.Add(this.groupBox1);
            this.Name = "VisualPropertiesControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._gbToolboxDisplay.ResumeLayout(false);
            this._gbToolboxDisplay.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Implements IPropertiesEditorView.Control.
        /// </summary>
        public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		#region Initialization

		/// <summary>
		/// Used to retrieve the project id since some editors cannot save that until save file has been changed.
		/// </summary>
		private IEditor			_editor;

		/// <summary>
		/// Implements IPropertiesEditorView.Initialize.
		/// </summary>
		public void Initialize(IEditor editor)
		{
			// Every later member goes through _editor, so a null editor is rejected at once rather
			// than failing later in a handler.
			if (editor == null)
			{
				throw new System.ArgumentNullException("editor");
			}
			// Must be assigned before the assistant editors are initialized below, because
			// ProjectHandle and ObjectGuid read from _editor.
			_editor	= editor;

            // image pool editor
            _imagePoolEditor = APEnvironment.CreateInputAssistantImagePoolEditor();
            if (_imagePoolEditor != null)
            {
                _imagePoolEditor.SetWorkingTextBox(_tbToolboxImage); 
                // Registers the same handler that the text box's TextChanged uses, so an image id
                // entered through the assistant is written to the property just as typed text is.
                _imagePoolEditor.RegisterTextBoxKeyPressDoneEvent(new EventHandler(_tbToolboxImage_TextChanged));
                _imagePoolEditor.Initialize(ProjectHandle, ObjectGuid);
            }

            // text list editor
            _textListEditor = APEnvironment.CreateInputAssistantTextListEditor();
            if (_textListEditor != null)
            {
                // The assistant fills the custom category text box, which
                // _tbToolboxCategory_TextChanged then writes to ToolboxCategory.
                _textListEditor.SetWorkingTextBox(_tbToolboxCategory);
                _textListEditor.SetTextListFilter(lvt: true,
                                                  ltVarnames: true,
                                                  textsFromTextLists: false,
                                                  variablesAndTypes: true,
                                                  bLibsIncluded: true);
                _textListEditor.Initialize(ProjectHandle, ObjectGuid);
            }
		}

		/// <summary>
		/// Implements IPropertiesEditorView.
		/// Returns readonly object.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

		/// <summary>
		/// Implements IPropertiesEditorView.ObjectGuid.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _editor.ObjectGuid; }
		}

		/// <summary>
		/// Implements IPropertiesEditorView.Reload.
		/// </summary>
		public void Reload()
		{
			// The finally block resets the flag even if reading the object throws. Otherwise every
			// handler would stay muted for the rest of the control's life.
			try
			{
				_bDuringReload	= true;

				IMetaObject		moProps		= GetObjectToRead();
				// The assert is only checked in debug builds. In a release build a null object
				// throws at the next line, and the finally block still clears the flag.
				System.Diagnostics.Debug.Assert(moProps != null);
				VisualProperty	prop		= moProps.GetProperty(VisualProperty.Guid) as VisualProperty;

                string          widthSize;
                string          heightSize;
              
                bool            bIsCustomCategory = false;
				if (prop != null)
				{
					widthSize				= prop.Size.Width.ToString();
					heightSize				= prop.Size.Height.ToString();

					// Maps the size mode to the controls: AutoWithoutBackgroundImage checks the
					// auto radio and the include checkbox, Auto checks only the auto radio, and
					// any other mode checks the specified radio.
					if (prop.VisuSizeMode == VisualVisuSizeMode.AutoWithoutBackgroundImage)
					{
						_rbAutoVisuSize.Checked					= true;
						_cbIncludeBackgroundImage.Checked		= true;
					}
					else if (prop.VisuSizeMode == VisualVisuSizeMode.Auto)
					{
						_rbAutoVisuSize.Checked					= true;
					}
					else
					{
						_rbSpecifiedVisuSize.Checked			= true;
					}
					// Including the background image applies only to auto size, so the checkbox is
					// greyed out in specified mode.
					if (!_rbAutoVisuSize.Checked)
					{
						_cbIncludeBackgroundImage.Enabled		= false;
					}
					// The combo index equals the enum's numeric value, so the order of the four
					// resource items must match VisualUsageType. An index outside the list makes
					// ComboBox throw ArgumentOutOfRangeException.
					_cmbVisuType.SelectedIndex					= (int)prop.UsageType;
					_cbInternalUsage.Checked					= prop.Internal;

					_cbDialogOpaque.Checked						= prop.DialogIsOpaque;
					// A dialog with no explicit opaque choice is shown as opaque, even if
					// DialogIsOpaque is false. Because handlers are muted here, this is only
					// displayed and not stored.
					if (prop.UsageType == VisualUsageType.Dialog && !prop.DialogIsOpaqueIsSet)
					{
						// set opaque by default 
						_cbDialogOpaque.Checked					= true;
					}
                    _cbUseParentSizeProperties.Checked          = prop.UseParentSizeProperties;

                    // toolbox display
                    bIsCustomCategory                           = _cbCustomCategory.Checked = prop.IsCustomCategory;
                    if (!bIsCustomCategory)
                    {
                        // The combo items are dictionary keys, so this finds an item only when the
                        // stored value equals one of the keys.
                        _cmbToolboxCategory.SelectedItem = prop.ToolboxCategory;
                    }
                    else
                    {
                        _tbToolboxCategory.Text                 = prop.ToolboxCategory;
                    }
                    _tbToolboxImage.Text                        = prop.ToolboxImageId;
				}
				else
				{
					// Without a property, defaults are shown but nothing is created or written
					// until the user edits a control.
					widthSize								= VisualProperty.DefaultWidth.ToString();
					heightSize								= VisualProperty.DefaultHeight.ToString();
					_rbAutoVisuSize.Checked					= true;
					_cbInternalUsage.Checked				= false;
					_cbDialogOpaque.Checked					= false;
                    _cbUseParentSizeProperties.Checked      = false;
                    _cmbVisuType.SelectedIndex				= (int)VisualUsageType.Image;

                    // toolbox display
                    _cmbToolboxCategory.SelectedIndex       = -1;
                    _tbToolboxImage.Text                    = string.Empty;
                    _cbCustomCategory.Checked               = false;
				}

				_tbWidth.Text								= widthSize;
				_tbHeight.Text								= heightSize;

				// The note label is visible only when the usage type is SchedulePage.
				_lbOnlyWithRtb.Visible						= (_cmbVisuType.SelectedIndex == (int)VisualUsageType.SchedulePage);

                // When there is no property, bIsCustomCategory is still false, so the combo path
                // is shown.
                SetToolboxCategoryControlsVisibility(bIsCustomCategory);
            }
            finally
			{
				_bDuringReload	= false;
			}
		}

		/// <summary>
		/// Implements IPropertiesEditorView.SetObject.
		/// Has been replaced by IPropertiesEditorView.Initialize.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		/// <summary>
		/// Implements IPropertiesEditorView.ProjectHandle.
		/// </summary>
		public int ProjectHandle
		{
			get { return _editor.ProjectHandle; }
		}
		#endregion

		#region Save view
		/// <summary>
		/// Implements IPropertiesEditorView.Save.
		/// </summary>
		public void Save(bool bCommit)
		{
			// Saving does nothing unless the object manager reports the object as one to modify.
			// Objects that do not implement IVisualObject8 are skipped.
			IMetaObject		moModify			= GetObjectToRead();
            if (moModify != null && APEnvironment.ObjectMgr.IsObjectToModify(moModify) == true)
			{
				IVisualObject8	visualObject	= moModify.Object as IVisualObject8;
				if (visualObject != null)
				{
					visualObject.BeforeSetObject(bCommit);
				}
			}
		}
		#endregion

		#region IPropertiesEditorView Members

		/// <summary>
		/// Implements IPropertiesEditorView.GetObjectToModify
		/// Returns modifiable object.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}

		#endregion

        /// <summary>
        /// User has edited width.
        /// </summary>
        private void _tbWidth_TextChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload)
			{
				// For example, "120" parses, so the error is cleared and Width becomes 120. "12a"
				// or an empty box fails TryParse, so the error is shown and the stored width is
				// unchanged. "-5" parses and is stored as it is.
				int			width   = 0;
				if (int.TryParse(_tbWidth.Text, out width))
				{
					_errorProvider.SetError(_tbWidth, String.Empty);

					IMetaObject		moModify	 = GetObjectToModify();
					if (moModify != null)
					{
						VisualProperty	prop		= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
						if (prop == null)
						{
							prop					= new VisualProperty();
							moModify.AddProperty(prop);
						}
						prop.Width					= width;
					}
					else
					{
						// No modifiable object, so Reload puts the stored width back into the box.
						// The TextChanged it causes is muted by the reload flag.
						Reload();
					}
				}
				else
				{
					_errorProvider.SetError(_tbWidth, Strings.ValueMustBeNumeric);
				}
			}
		}
		
		/// <summary>
		/// User has edited height.
		/// </summary>
		private void _tbHeight_TextChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload)
			{
				int			height	= 0;
				// Same parse, store or flag sequence as for width, applied to Height.
				if (int.TryParse(_tbHeight.Text, out height))
				{
					_errorProvider.SetError(_tbHeight, String.Empty);

					IMetaObject		moModify	= GetObjectToModify();
					if (moModify != null)
					{
						VisualProperty	prop		= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
						if (prop == null)
						{
							prop					= new VisualProperty();
							moModify.AddProperty(prop);
						}
						prop.Height					= height;
					}
					else
					{
						Reload();
					}
				}
				else
				{
					_errorProvider.SetError(_tbHeight, Strings.ValueMustBeNumeric);
				}
			}
		}
		
		/// <summary>
		/// Delegate method to add messages to MessageStorage.
		/// </summary>
		/// <param name="gdObj">Object's guid</param>
		/// <param name="iProjectHandle">Project id</param>
		/// <param name="stText">Message text</param>
		/// <param name="sev">Message severity</param>
		private void AddMessageStorageMessage(Guid gdObj, int iProjectHandle, string stText, Severity sev)
		{
			VisualMessage Msg	= new VisualMessage(gdObj, iProjectHandle, stText, sev);

            Common.AddVisualMessage(Msg);
		}

		/// <summary>
		/// User has edited include background image check box
		/// </summary>
		private void _cbIncludeBackgroundImage_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload)
			{
				IMetaObject		moModify	= GetObjectToModify();
				if (moModify != null)
				{
					VisualProperty	prop	= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
					if (prop == null)
					{
						prop				= new VisualProperty();
						moModify.AddProperty(prop);
					}

					// Checked stores AutoWithoutBackgroundImage and unchecked stores Auto. The
					// checkbox is disabled while specified size is selected, so user clicks arrive
					// only in auto mode.
					if (_cbIncludeBackgroundImage.Checked)
					{
						prop.VisuSizeMode	= VisualVisuSizeMode.AutoWithoutBackgroundImage;
					}
					else
					{
						prop.VisuSizeMode	= VisualVisuSizeMode.Auto;
					}
				}
				else
				{
					Reload();
				}
			}
		}

		/// <summary>
		/// Updates the language model guids.
		/// </summary>
		private void UpdateUsageType()
		{
			if (!_bDuringReload) 
			{
				IMetaObject		moModify		= GetObjectToModify();
				if (moModify != null) 
				{
					VisualProperty    prop		= GetProperty(moModify);

					// Casts the combo index to the enum, relying on the same order as in Reload.
					VisualUsageType   type      = (VisualUsageType)_cmbVisuType.SelectedIndex;
					// Runs before UsageType is replaced. If this flips the checkbox, the opaque
					// handler runs and sets DialogIsOpaqueIsSet to true, so later type changes
					// leave the checkbox alone.
					SetDialogOpaque(prop, type);

					VisualUsageType   oldType   = prop.UsageType;
					prop.UsageType				= type;

					// Language model guids are updated only on a real type change. The direct cast
					// requires the object to implement IVisualObject3.
					if (oldType != type)
					{
						((IVisualObject3)moModify.Object).UpdateLanguageModelGuids();
					}

                    // visibility komponent "only with emb. RTB"
                    _lbOnlyWithRtb.Visible      =  (_cmbVisuType.SelectedIndex == (int)VisualUsageType.SchedulePage);

				} 
				else 
				{
					Reload();
				}
			}
		}

		/// <summary>
		/// Sets the dialog opaque check box for the given usage type unless the user has set it explicitly.
		/// </summary>
		private void SetDialogOpaque(VisualProperty prop, VisualUsageType usageType)
		{
			// For example, Dialog with no explicit choice gives checked, another type with no
			// explicit choice gives unchecked, and any explicit choice leaves the checkbox
			// untouched.
			if (usageType == VisualUsageType.Dialog && !prop.DialogIsOpaqueIsSet)
			{
				_cbDialogOpaque.Checked		= true;
			}
			else if (!prop.DialogIsOpaqueIsSet)
			{
				_cbDialogOpaque.Checked		= false;
			}
		}

		/// <summary>
		/// Returns the visual property of the object, adding one if it is missing.
		/// </summary>
		private VisualProperty GetProperty(IMetaObject mo)
		{
			// Shared form of the get-or-add step that the older handlers write out inline. The
			// added property starts with the VisualProperty defaults.
			VisualProperty	prop	= mo.GetProperty(VisualProperty.Guid) as VisualProperty;
			if (prop == null)
			{
				prop				= new VisualProperty();
				mo.AddProperty(prop);
			}
			return prop;
		}
	
		/// <summary>
		/// User has edited specified size radio button.
		/// </summary>
		private void _rbSpecifiedVisuSize_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged fires on both the radio being checked and the one being unchecked.
			// Only the radio that becomes checked acts, and only outside a reload.
			if (_rbSpecifiedVisuSize.Checked && !_bDuringReload)
			{
				IMetaObject		moModify	= GetObjectToModify();
				if (moModify != null)
				{
					VisualProperty	prop	= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
					if (prop == null)
					{
						prop				= new VisualProperty();
						moModify.AddProperty(prop);
					}

					// The mode is derived from the controls rather than assumed. With the
					// specified radio checked, the stored mode is Specified.
					VisualVisuSizeMode	newMode	= VisualVisuSizeMode.Auto;
					if (_rbAutoVisuSize.Checked && _cbIncludeBackgroundImage.Checked)
					{
						newMode					= VisualVisuSizeMode.AutoWithoutBackgroundImage;
					}
					else if (_rbSpecifiedVisuSize.Checked)
					{
						newMode					= VisualVisuSizeMode.Specified;
					}
					prop.VisuSizeMode			= newMode;

					if (_rbSpecifiedVisuSize.Checked)
					{
						// Unchecking the auto radio here fires its handler, which returns at its
						// guard because that radio is now unchecked. The include checkbox is
						// disabled to match specified mode.
						_rbAutoVisuSize.Checked		= false;
						_cbIncludeBackgroundImage.Enabled	= false;
					}
					else
					{
						_rbAutoVisuSize.Checked		= true;
						_cbIncludeBackgroundImage.Enabled	= true;
					}
				}
				else
				{
					Reload();
				}
			}
		}
		
		/// <summary>
		/// User has edited auto visu size radio button.
		/// </summary>
		private void _rbAutoVisuSize_CheckedChanged(object sender, EventArgs e)
		{
			if (_rbAutoVisuSize.Checked && !_bDuringReload)
			{
				IMetaObject		moModify	= GetObjectToModify();
				if (moModify != null)
				{
					VisualProperty	prop	= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
					if (prop == null)
					{
						prop				= new VisualProperty();
						moModify.AddProperty(prop);
					}

					// For example, auto radio checked with include checked stores
					// AutoWithoutBackgroundImage, and with include unchecked stores Auto.
					VisualVisuSizeMode	newMode	= VisualVisuSizeMode.Auto;
					if (_rbAutoVisuSize.Checked && _cbIncludeBackgroundImage.Checked)
					{
						newMode					= VisualVisuSizeMode.AutoWithoutBackgroundImage;
					}
					else if (_rbSpecifiedVisuSize.Checked)
					{
						newMode					= VisualVisuSizeMode.Specified;
					}
					prop.VisuSizeMode			= newMode;

					if (_rbAutoVisuSize.Checked)
					{
						// Re-enables the include checkbox, whose state from earlier is kept and
						// decides the mode above.
						_rbSpecifiedVisuSize.Checked	= false;
						_cbIncludeBackgroundImage.Enabled	= true;
					}
					else
					{
						_rbSpecifiedVisuSize.Checked	= true;
						_cbIncludeBackgroundImage.Enabled	= false;
					}
				}
				else
				{
					Reload();
				}
			}
		}

		/// <summary>
		/// User has edited internal usage check box.
		/// </summary>
        private void _cbInternalUsage_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringReload)
			{
				IMetaObject		moModify	= GetObjectToModify();
				if (moModify != null)
				{
					VisualProperty	prop	= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
					if (prop == null)
					{
						prop				= new VisualProperty();
						moModify.AddProperty(prop);
					}

					prop.Internal				= _cbInternalUsage.Checked;
				}
				else
				{
					Reload();
				}
			}
		}
	
		/// <summary>
		/// User has edited dialog opaque check box.
		/// </summary>
		private void _cbDialogOpaque_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload)
			{
				IMetaObject		moModify	= GetObjectToModify();
				if (moModify != null)
				{
					VisualProperty	prop	= moModify.GetProperty(VisualProperty.Guid) as VisualProperty;
					if (prop == null)
					{
						prop				= new VisualProperty();
						moModify.AddProperty(prop);
					}

					prop.DialogIsOpaque			= _cbDialogOpaque.Checked;
					// Marks the opaque value as the user's own choice, so SetDialogOpaque and
					// Reload stop applying the dialog default.
					prop.DialogIsOpaqueIsSet	= true;
				}
				else
				{
					Reload();
				}
			}
		}

        /// <summary>
        /// User has edited visu type combo box.
        /// </summary>
        private void _cmbVisuType_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUsageType();
        }

		/// <summary>
        /// User has edited use parent size properties check box.
        /// </summary>
        private void _cbUseParentSizeProperties_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject			    metaObject  = GetObjectToModify();
                // No null check or Reload here. The meta object, possibly null, is passed straight
                // to the utility.
                VisualPropertyUtils.SetUseParentSizeProperties(metaObject, _cbUseParentSizeProperties.Checked);
            }
        }

        private void FillToolboxCategories()
        {
            _toolboxCategories = Utilities.GetCategories();

            // The names shown in the combo are the dictionary keys. An empty entry is put first so
            // that "no category" can be selected.
            List<string> listCategories = new List<string>(_toolboxCategories.Keys);
            listCategories.Insert(0, string.Empty);
            _cmbToolboxCategory.Items.AddRange(listCategories.ToArray());
        }

        private void _cmbToolboxCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject metaObject = GetObjectToModify();
                if (metaObject != null)
                {
                    VisualProperty prop = GetProperty(metaObject);

                    // The item is a display key, which is translated through the dictionary. Any
                    // item that is not a key, such as the empty first entry unless the dictionary
                    // holds that key, falls through and stores an empty category.
                    string selectedCategory = (string)_cmbToolboxCategory.SelectedItem;
                    if (_toolboxCategories.ContainsKey(selectedCategory))
                    {
                        prop.ToolboxCategory = _toolboxCategories[selectedCategory];
                        // Returns early so the empty-category fallback below does not overwrite
                        // the mapped value.
                        return;
                    }
                    prop.ToolboxCategory = string.Empty;
                }
                else
                {
                    Reload();
                }
            }
        }

        private void _btnToolboxImage_Click(object sender, EventArgs e)
        {
            if (_imagePoolEditor != null)
            {
                // Re-initialized before each dialog so that the assistant uses the current project
                // handle and object guid.
                _imagePoolEditor.Initialize(ProjectHandle, ObjectGuid);
                string text = _imagePoolEditor.OpenImagePoolInputAssistantDialog(this, this, string.Empty);
                // A null result leaves the text box and property as they are.
                if (text != null)
                {
                    _tbToolboxImage.Text = text.Trim();
                    // TextChanged fires only when the text differs, so this explicit call writes
                    // the property even when the picked id equals the current text.
                    _tbToolboxImage_TextChanged(sender, e);
                }
            }
        }

        private void _tbToolboxImage_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject metaObject = GetObjectToModify();
                if (metaObject != null)
                {
                    // Stores the trimmed id. Unlike most handlers, a missing modifiable object is
                    // simply ignored, with no Reload.
                    GetProperty(metaObject).ToolboxImageId = _tbToolboxImage.Text.Trim();
                }
            }
        }

        private void _cbCustomCategory_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject metaObject = GetObjectToModify();
                if (metaObject != null)
                {
                    VisualProperty prop = GetProperty(metaObject);

                    // Stores the mode and switches the visible inputs, then copies the category
                    // from the input that is now active. For example, with the combo on key K
                    // mapped to V and the box holding " abc ", checking stores "abc" and
                    // unchecking stores V.
                    bool bIsCustomCategory = prop.IsCustomCategory = _cbCustomCategory.Checked;
                    SetToolboxCategoryControlsVisibility(bIsCustomCategory);
                    if ( bIsCustomCategory)
                    {
                        prop.ToolboxCategory = _tbToolboxCategory.Text.Trim();
                    }
                    else
                    {
                        // The dictionary value for the selected combo item is stored here, as in
                        // the combo handler.
                        string selectedCategory = (string)_cmbToolboxCategory.SelectedItem;
                        prop.ToolboxCategory = (selectedCategory != null && _toolboxCategories.ContainsKey(selectedCategory))
                            ? _toolboxCategories[selectedCategory] : string.Empty;
                    }
                }
                else
                {
                    Reload();
                }
            }
        }

        private void SetToolboxCategoryControlsVisibility(bool bIsCustomCategory)
        {
            // Exactly one input path is usable at a time: the combo for listed categories, or the
            // text box and assistant button for a custom category.
            _cmbToolboxCategory.Enabled = !bIsCustomCategory;
            _cmbToolboxCategory.Visible = !bIsCustomCategory;

            _btnToolboxCategory.Enabled = bIsCustomCategory;
            _btnToolboxCategory.Visible = bIsCustomCategory;

            _tbToolboxCategory.Enabled = bIsCustomCategory;
            _tbToolboxCategory.Visible = bIsCustomCategory;
        }

        private void _tbToolboxCategory_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IMetaObject metaObject = GetObjectToModify();
                if (metaObject != null)
                {
                    // Stores the trimmed text. As with the image box, nothing happens when no
                    // modifiable object is available.
                    GetProperty(metaObject).ToolboxCategory = _tbToolboxCategory.Text.Trim();
                }
            }
        }

        private void _btnToolboxCategory_Click(object sender, EventArgs e)
        {
            if (_textListEditor != null)
            {
                // Re-initialized before each dialog, as for the image assistant, so it uses the
                // current project and object.
                _textListEditor.Initialize(ProjectHandle, ObjectGuid);
                string text = _textListEditor.OpenTextListInputAssistantDialog(this);
                if (text != null)
                {
                    _tbToolboxCategory.Text = text.Trim();
                    // Called explicitly for the same reason as the image button: an unchanged text
                    // would not raise TextChanged.
                    _tbToolboxCategory_TextChanged(sender, e);
                }
            }
        }
    }
}

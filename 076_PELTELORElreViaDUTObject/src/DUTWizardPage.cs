/*
 * Wizard page for creating a data unit type: the user picks structure, enumeration, alias or
 * union, enters a name and an optional extends list or base type, and InterfaceText turns those
 * choices into declaration text. Validate checks the name and the field that belongs to the
 * selected kind, then stores the extends choice in project options through OptionsHelper. Every
 * radio button and check box change calls UpdateControlStates, which enables only the inputs the
 * selected kind uses. The browse buttons open input assistant or array dialogs scoped to the
 * selected application, which GetCallContext finds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DUTObject
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_dut.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/Object_Data_type_Unit.htm")]
	public class DUTWizardPage : UserControl, IDUTWizardPage2, IValidateableControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.TextBox _extendsTextBox;
		private System.Windows.Forms.Button _extendsBrowseButton;
		private System.Windows.Forms.RadioButton _structureRadioButton;
		private System.Windows.Forms.Label _aliasBaseTypeLabel;
		private System.Windows.Forms.Button _aliasBaseTypeBrowseButton;
		private System.Windows.Forms.TextBox _aliasBaseTypeTextBox;
		private System.Windows.Forms.RadioButton _aliasRadioButton;
		private System.Windows.Forms.RadioButton _enumerationRadioButton;
		private System.Windows.Forms.CheckBox _extendsCheckBox;
		private System.Windows.Forms.RadioButton _unionRadioButton;
		private System.Windows.Forms.CheckBox _addTextlistCheckbox;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components;

		public DUTWizardPage()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

            // An OEM customization value can hide the text list option. It is read only when
            // present and is cast to bool, so it must be stored as a bool.
            if (APEnvironment.Engine.OEMCustomization.HasValue("TextList", "DisableTextListEnumerationSupport"))
            {
                if ((bool)APEnvironment.Engine.OEMCustomization.GetValue("TextList", "DisableTextListEnumerationSupport"))
                {
                    _addTextlistCheckbox.Visible = false;
                }
            }
		}

		public Control Control
		{
			get { return this; }
		}

		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		#region IDUTWizardPage2 Members

        /// <summary>
        /// Reports true only when both the enumeration kind and the text list box are checked.
        /// Setting true also selects enumeration; setting false clears only the box and leaves the
        /// selected kind unchanged.
        /// </summary>
        public bool IsTextListEnumeration
        {
            get
            {
                return _enumerationRadioButton.Checked && _addTextlistCheckbox.Checked;
            }
            set
            {
                if (value)
                {
                    _enumerationRadioButton.Checked = true;
                }
                _addTextlistCheckbox.Checked = value;
            }
        }

        #endregion

        /// <summary>
        /// Builds the declaration from the selected radio button and inserts the name, extends list
        /// or base type as typed, without trimming; with no kind selected the result is an empty
        /// string.
        /// </summary>
        public string InterfaceText
		{
			get
			{
                if (_structureRadioButton.Checked)
                {
                    if (_extendsCheckBox.Checked)
                    {
                        // Example: name MyStruct extending Base gives TYPE MyStruct EXTENDS Base :
                        // followed by STRUCT, END_STRUCT and END_TYPE on separate lines.
                        return String.Format("TYPE {0} EXTENDS {1} :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n",
                            _nameTextBox.Text,
                            _extendsTextBox.Text);
                    }
                    else
                    {
                        return String.Format("TYPE {0} :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n",
                            _nameTextBox.Text);
                    }
                }
                else if (_enumerationRadioButton.Checked)
                {
                    // The second format argument supplies the newline, so name Color yields TYPE
                    // Color :, then (, a tab-indented enum_member := 0, ); and END_TYPE, each on
                    // its own line.
                    string st = String.Format("TYPE {0} :{1}({1}\tenum_member := 0{1});{1}END_TYPE{1}", _nameTextBox.Text, "\n");
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, (ushort)7, (ushort)0))
                    {
                        st = "{attribute 'strict'}\n" + st;
                    }
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, (ushort)8, (ushort)0))
                    {
                        st = "{attribute 'qualified_only'}\n" + st;
                    }
                    return st;
                }
                else if (_aliasRadioButton.Checked)
                {
                    return String.Format("TYPE {0} : {1}; END_TYPE\n",
                            _nameTextBox.Text,
                            _aliasBaseTypeTextBox.Text);
                }
                else if (_unionRadioButton.Checked)
                {
                    return String.Format("TYPE {0} :\nUNION\nEND_UNION\nEND_TYPE\n",
                            _nameTextBox.Text);
                }
                else
                {
                    return string.Empty;
                }

			}
		}

		#region IValidateableControl Members

		/// <summary>
		/// Checks the trimmed name first, then only the field of the selected kind: the extends
		/// list when structure is selected and extends is ticked, or the base type when alias is
		/// selected. Enumeration and union need only the name. On failure the message comes from
		/// resources and failedControl points at the box to fix.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			if(!DUTObject.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}

            if (_structureRadioButton.Checked)
            {
                if (_extendsCheckBox.Checked && !DUTObject.CheckIdentifierPathList(_extendsTextBox.Text.Trim()))
                {
                    stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExtendsMustBeIdentifierList");
                    failedControl = _extendsTextBox;
                    return false;
                }
            }
            else
            {
                if (_aliasRadioButton.Checked && !DUTObject.CheckType(_aliasBaseTypeTextBox.Text.Trim()))
                {
                    stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BaseTypeMustBeType");
                    failedControl = _aliasBaseTypeTextBox;
                    return false;
                }
            }

            // Reached only when all checks pass; the extends box state and raw text are saved even
            // when structure is not the selected kind.
            OptionsHelper.Extends = _extendsCheckBox.Checked;
            OptionsHelper.ExtendsTypes = _extendsTextBox.Text;

			return true;
		}

		#endregion

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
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

		/// <summary>
		/// The enabled states depend on the radio states that InitializeComponent sets, so they are
		/// applied once here before the page is shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			UpdateControlStates();
		}

		/// <summary>
		/// The extends text and browse button need both structure and the extends box; the text
		/// list box also needs SupportsTextList, which is evaluated again on each call.
		/// </summary>
		void UpdateControlStates()
		{
            _extendsCheckBox.Enabled = _structureRadioButton.Checked;
			_extendsTextBox.Enabled = _structureRadioButton.Checked && _extendsCheckBox.Checked;
            _extendsBrowseButton.Enabled = _structureRadioButton.Checked && _extendsCheckBox.Checked;
            _addTextlistCheckbox.Enabled = SupportsTextList && _enumerationRadioButton.Checked;
            _aliasBaseTypeLabel.Enabled = _aliasRadioButton.Checked;
            _aliasBaseTypeTextBox.Enabled = _aliasRadioButton.Checked;
            _aliasBaseTypeBrowseButton.Enabled = _aliasRadioButton.Checked;
		}
		
		
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DUTWizardPage));
            this._addTextlistCheckbox = new System.Windows.Forms.CheckBox();
            this._unionRadioButton = new System.Windows.Forms.RadioButton();
            this._aliasBaseTypeLabel = new System.Windows.Forms.Label();
            this._aliasBaseTypeBrowseButton = new System.Windows.Forms.Button();
            this._aliasBaseTypeTextBox = new System.Windows.Forms.TextBox();
            this._aliasRadioButton = new System.Windows.Forms.RadioButton();
            this._enumerationRadioButton = new System.Windows.Forms.RadioButton();
            this._extendsCheckBox = new System.Windows.Forms.CheckBox();
            this._extendsBrowseButton = new System.Windows.Forms.Button();
            this._extendsTextBox = new System.Windows.Forms.TextBox();
            this._structureRadioButton = new System.Windows.Forms.RadioButton();
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this._addTextlistCheckbox);
            groupBox1.Controls.Add(this._unionRadioButton);
            groupBox1.Controls.Add(this._aliasBaseTypeLabel);
            groupBox1.Controls.Add(this._aliasBaseTypeBrowseButton);
            groupBox1.Controls.Add(this._aliasBaseTypeTextBox);
            groupBox1.Controls.Add(this._aliasRadioButton);
            groupBox1.Controls.Add(this._enumerationRadioButton);
            groupBox1.Controls.Add(this._extendsCheckBox);
            groupBox1.Controls.Add(this._extendsBrowseButton);
            groupBox1.Controls.Add(this._extendsTextBox);
            groupBox1.Controls.Add(this._structureRadioButton);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _addTextlistCheckbox
            // 
            resources.ApplyResources(this._addTextlistCheckbox, "_addTextlistCheckbox");
            this._addTextlistCheckbox.Name = "_addTextlistCheckbox";
            this._addTextlistCheckbox.UseVisualStyleBackColor = true;
            this._addTextlistCheckbox.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // _unionRadioButton
            // 
            resources.ApplyResources(this._unionRadioButton, "_unionRadioButton");
            this._unionRadioButton.Name = "_unionRadioButton";
            this._unionRadioButton.UseVisualStyleBackColor = true;
            this._unionRadioButton.CheckedChanged += new System.EventHandler(this._unionRadioButton_CheckedChanged);
            // 
            // _aliasBaseTypeLabel
            // 
            resources.ApplyResources(this._aliasBaseTypeLabel, "_aliasBaseTypeLabel");
            this._aliasBaseTypeLabel.Name = "_aliasBaseTypeLabel";
            // 
            // _aliasBaseTypeBrowseButton
            // 
            resources.ApplyResources(this._aliasBaseTypeBrowseButton, "_aliasBaseTypeBrowseButton");
            this._aliasBaseTypeBrowseButton.Name = "_aliasBaseTypeBrowseButton";
            this._aliasBaseTypeBrowseButton.Click += new System.EventHandler(this._aliasBaseTypeBrowseButton_Click);
            // 
            // _aliasBaseTypeTextBox
            // 
            resources.ApplyResources(this._aliasBaseTypeTextBox, "_aliasBaseTypeTextBox");
            this._aliasBaseTypeTextBox.Name = "_aliasBaseTypeTextBox";
            // 
            // _aliasRadioButton
            // 
            resources.ApplyResources(this._aliasRadioButton, "_aliasRadioButton");
            this._aliasRadioButton.Name = "_aliasRadioButton";
            this._aliasRadioButton.TabStop = true;
            this._aliasRadioButton.UseVisualStyleBackColor = true;
            this._aliasRadioButton.CheckedChanged += new System.EventHandler(this._aliasRadioButton_CheckedChanged);
            // 
            // _enumerationRadioButton
            // 
            resources.ApplyResources(this._enumerationRadioButton, "_enumerationRadioButton");
            this._enumerationRadioButton.Name = "_enumerationRadioButton";
            this._enumerationRadioButton.TabStop = true;
            this._enumerationRadioButton.UseVisualStyleBackColor = true;
            this._enumerationRadioButton.CheckedChanged += new System.EventHandler(this._enumerationRadioButton_CheckedChanged);
            // 
            // _extendsCheckBox
            // 
            resources.ApplyResources(this._extendsCheckBox, "_extendsCheckBox");
            this._extendsCheckBox.Name = "_extendsCheckBox";
            this._extendsCheckBox.UseVisualStyleBackColor = true;
            this._extendsCheckBox.CheckedChanged += new System.EventHandler(this._extendsCheckBox_CheckedChanged);
            // 
            // _extendsBrowseButton
            // 
            resources.ApplyResources(this._extendsBrowseButton, "_extendsBrowseButton");
            this._extendsBrowseButton.Name = "_extendsBrowseButton";
            this._extendsBrowseButton.Click += new System.EventHandler(this.OnExtendsBrowseButtonClick);
            // 
            // _extendsTextBox
            // 
            resources.ApplyResources(this._extendsTextBox, "_extendsTextBox");
            this._extendsTextBox.Name = "_extendsTextBox";
            // 
            // _structureRadioButton
            // 
            resources.ApplyResources(this._structureRadioButton, "_structureRadioButton");
            this._structureRadioButton.Checked = true;
            this._structureRadioButton.Name = "_structureRadioButton";
            this._structureRadioButton.TabStop = true;
            this._structureRadioButton.UseVisualStyleBackColor = true;
            this._structureRadioButton.CheckedChanged += new System.EventHandler(this._structureRadioButton_CheckedChanged);
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // DUTWizardPage
            // 
            this.Controls.Add(groupBox1);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "DUTWizardPage";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void _extendsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Returns the primary project handle, plus the application that contains the selected
		/// node, or Guid.Empty unless exactly one node is selected. The walk goes on up to the root
		/// without stopping, so when several ancestors are applications, the one nearest the root
		/// is returned.
		/// </summary>
		void GetCallContext(out Guid applicationGuid, out int projectHandle)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			Debug.Assert(project != null);

			projectHandle = project.Handle;
			applicationGuid = Guid.Empty;

			ISVNode[] selected = project.SelectedSVNodes;
			if(selected != null && selected.Length == 1)
			{
				for(ISVNode scanNode = selected[0]; scanNode != null; scanNode = scanNode.Parent)
				{
					if(scanNode.ObjectGuid != Guid.Empty)
					{
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, scanNode.ObjectGuid);
						if(stub != null && typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
						{
							applicationGuid = stub.ObjectGuid;
						}						
					}					
				}
			}
		}
			
		/// <summary>
		/// Offers only structure declarations, without templates, in the input assistant for the
		/// current application. A null result leaves the text unchanged, and any exception is
		/// caught and ignored, so the page stays open.
		/// </summary>
		private void OnExtendsBrowseButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				IInputAssistantService service = APEnvironment.CreateInputAssistantService();
				Debug.Assert(service != null);

				IInputAssistantCategory[] categories = new IInputAssistantCategory[1];
				IStructuredTypesInputAssistantCategory category = APEnvironment.CreateStructuredTypesInputAssistantCategory();
				category.POUTypes = new Operator[]{Operator.StructDeclaration};
				category.SetFlag(CategoryFlags.Templates, false);
				category.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataUnitTypes");
				categories[0] = category;

				int projectHandle;
				Guid applicationId;
				GetCallContext(out applicationId, out projectHandle);

				string s = service.Invoke(categories, null, null, null, null, null, projectHandle, applicationId, this);
				if(s != null)
				{
					_extendsTextBox.Text = s;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Opens a menu one pixel below the button's bottom edge with the input assistant and the
		/// array wizard, both of which fill the alias base type box.
		/// </summary>
		private void _aliasBaseTypeBrowseButton_Click(object sender, System.EventArgs e)
		{
            ContextMenu menu = new ContextMenu();
            menu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant"), new EventHandler(OnInputAssistant));
            menu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ArrayWizard"), new EventHandler(OnArrayWizard));
            menu.Show(_aliasBaseTypeBrowseButton, new Point(0, _aliasBaseTypeBrowseButton.Height + 1));
		}

        /// <summary>
        /// Unlike the extends browser, this one offers both standard and structured types.
        /// </summary>
        private void OnInputAssistant(Object sender, System.EventArgs e)
        {
            try
            {
                IInputAssistantService service = APEnvironment.CreateInputAssistantService();
                Debug.Assert(service != null);

                IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
                categories[0] = APEnvironment.CreateStandardTypesInputAssistantCategory();
                categories[1] = APEnvironment.CreateStructuredTypesInputAssistantCategory();

                int projectHandle;
                Guid applicationId;
                GetCallContext(out applicationId, out projectHandle);

                string s = service.Invoke(categories, null, null, null, null, null, projectHandle, applicationId, this);
                if (s != null)
                {
                    _aliasBaseTypeTextBox.Text = s;
                }
            }
            catch
            {
            }
        }

        private void OnArrayWizard(Object sender, System.EventArgs e)
        {
            try
            {
                IArrayTypeDialogService service = APEnvironment.CreateArrayTypeDialogService();
                Debug.Assert(service != null);

                // The current base type text is passed in as the starting value, and a null result
                // keeps it.
                string st = service.Invoke(this, _aliasBaseTypeTextBox.Text);
                if (st != null)
                {
                    _aliasBaseTypeTextBox.Text = st;
                } 
            }
            catch
            {
            }
        }

		/// <summary>
		/// Parses declaration text only to restore the extends setting: a base expression ticks
		/// extends and copies its text, and otherwise extends is cleared. Name, kind and base type
		/// stay untouched. If the parser is not an IParser3 or the result is not an ISignature2,
		/// nothing changes.
		/// </summary>
		public void FillFromInterfaceText(string stItf)
		{
            if (stItf == null)
            {
                throw new ArgumentNullException("stItf");
            }

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
            if (parser != null)
            {
                ISignature2 sig = parser.ParseInterface() as ISignature2;
                if (sig != null)
                {
                    if (sig.BaseExpression != null)
                    {
                        _extendsCheckBox.Checked = true;
                        _extendsTextBox.Text = sig.BaseExpression.ToString();
                    }
                    else
                    {
                        _extendsCheckBox.Checked = false;
                    }
                }
            }
		}

        /// <summary>
        /// Each kind radio button and the text list box route to UpdateControlStates, so all
        /// enabling rules live in one method.
        /// </summary>
        private void _structureRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _enumerationRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _aliasRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _unionRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// True when a text list enumeration factory can be created and the create-object text-list
        /// feature setting is on. A missing settings manager counts as enabled, and the setting
        /// defaults to true.
        /// </summary>
        private static bool SupportsTextList
        {
            get
            {
                IFeatureSettingsManager mgr = APEnvironment.FeatureSettingsMgrOrNull;
                return APEnvironment.TryCreateTextListEnumerationFactory() != null
                    && (mgr == null || mgr.GetFeatureSettingValue("create-object", "text-list", true));
            }
        }
	}

    /// <summary>
    /// Serves as the type argument for every resource string lookup on the page.
    /// </summary>
    class Strings
    {
    }
}

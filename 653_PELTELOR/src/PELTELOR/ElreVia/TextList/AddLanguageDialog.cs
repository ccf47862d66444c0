using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// This dialog is used to add a new language to a TextList object.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_language.htm")]
	[AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Add_language.htm")]
	public class AddLanguageDialog : Form
	{
		#region Fields
		private Label _label;
		private TextBox _textBox;
		private Button _okButton;
		private Button _cancelButton;

		/// <summary>
		/// Points to components.
		/// </summary>
		private IContainer components;
		private ErrorProvider _errProviderLanguage;
        private ITextListObject _CurrentTextList = null;

        /// <summary>
        /// When true, the name passed as stOldLanguage counts as valid even though it already
        /// exists in the list, so a rename can be confirmed without changing the name.
        /// </summary>
        private bool _bDialogIsUsedForRenamingAction;
        private string _stLanguageForRename;

        #endregion

        #region Initialization

        public AddLanguageDialog(ITextListObject CurrentTextList)
        {
            Initialize(CurrentTextList);
        }

        /// <summary>
        /// The rename fields are set before Initialize, so validation sees them as soon as the text
        /// box raises TextChanged.
        /// </summary>
        public AddLanguageDialog(ITextListObject CurrentTextList, bool bUsedForRenaming, string stOldLanguage)
        {
            _bDialogIsUsedForRenamingAction = bUsedForRenaming;
            _stLanguageForRename = stOldLanguage;
            Initialize(CurrentTextList);
        }
        /// <summary>
        /// Initializes a new instance of AddLanguageDialog.
        /// </summary>
        /// 
        private void Initialize(ITextListObject CurrentTextList)
        {
            _CurrentTextList = CurrentTextList;

            InitializeComponent();

            // The OK button state is computed once here and recomputed whenever the text changes.
            // The dialog opens with no error mark.
            OnTextBoxTextChanged(this, EventArgs.Empty);
            _errProviderLanguage.SetError(_textBox, "");
        }

        #endregion

        #region Properties
        /// <summary>
        /// The LanguageName.
        /// </summary>
        public string LanguageName
		{
			get
			{
				return this._textBox.Text;
			}
			set
			{
				this._textBox.Text = value;
			}
		}
		#endregion

		#region Window Controls Generates

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the ErrorProvider, so disposing it also releases the provider.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support ? do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddLanguageDialog));
            this._label = new Label();
            this._textBox = new TextBox();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._errProviderLanguage = new ErrorProvider(this.components);
            ((ISupportInitialize)(this._errProviderLanguage)).BeginInit();
            this.SuspendLayout();
            // 
            // label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // textBox
            // 
            resources.ApplyResources(this._textBox, "_textBox");
            this._textBox.Name = "_textBox";
            this._textBox.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
            // 
            // okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            // 
            // cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // errProviderLanguage
            // 
            this._errProviderLanguage.ContainerControl = this;
            // 
            // AddLanguageDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._textBox);
            this.Controls.Add(this._label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddLanguageDialog";
            this.ShowInTaskbar = false;
            ((ISupportInitialize)(this._errProviderLanguage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion

		#endregion

        #region Event-Handling
        /// <summary>
        /// Occurs everytime when the text in the text box is changed. 
        /// Only enables the OK button if the text in the text box is not empty and the language to add does not exist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            // Validation works on the trimmed text, so "  en " is checked as "en".
            string stLanguage = _textBox.Text.Trim();
            bool bIsNewLanguageCorrect = false;
            bool txtBoxIsFilledOut = (_textBox.Text.Trim().Length > 0);

            //checks if there already exists a language with this name.
            //"Id" or "Default" are not allowed, independent of case.
            if ((String.Compare(stLanguage, "Default", StringComparison.OrdinalIgnoreCase) != 0
                 && String.Compare(stLanguage, "Id", StringComparison.OrdinalIgnoreCase) != 0
                 && String.Compare(stLanguage, Strings.ID, StringComparison.OrdinalIgnoreCase) != 0
                 && String.Compare(stLanguage, Strings.Default, StringComparison.OrdinalIgnoreCase) != 0))
            {
                if (!_CurrentTextList.Languages.Contains(stLanguage))
                {
                    bIsNewLanguageCorrect = true;
                }
                else if (_bDialogIsUsedForRenamingAction && String.Compare(stLanguage, _stLanguageForRename, false) == 0)
                {
                    //We have a special case: The dialog is used for renaming a language and the entry
                    //equals the language to rename.
                    //In this case the entry is valid since we simply want to rename this language.
                    bIsNewLanguageCorrect = true;
                }
            }

            if (bIsNewLanguageCorrect)
            {
                _errProviderLanguage.SetError(_textBox, "");
            }
            else
            {
                //show the error and disable ok button because the user tries to add an existing language
                _errProviderLanguage.SetError(_textBox, Strings.AddLanguage_AlreadyExistsError);
            }
            //We only allow the OK-Button to be enabled if the textbox was not left empty and has a valid entry in it.
            _okButton.Enabled = txtBoxIsFilledOut && bIsNewLanguageCorrect;
        }
        #endregion
    }
}

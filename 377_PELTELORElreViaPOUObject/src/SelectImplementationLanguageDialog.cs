/*
 * Modal dialog that asks for the implementation language of new objects. OnLoad fills the sorted
 * list with the languages from POUWizardController and preselects the language stored in
 * MethodOptionsHelper. OK keeps the chosen factory in Factory and saves its type guid back as the
 * default. Callers read Factory after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_obj_pou.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/object_pou.htm")]
	public class SelectImplementationLanguageDialog : Form
	{
		private IImplementationObjectFactory _factory;
		private IContainer components;
		private Button _btnCancel;
		private Button _btnOK;
		private ComboBox _methodLanguageComboBox;
		private Label _methodLanguageLabel;
		
		public SelectImplementationLanguageDialog(bool bCopyPaste)
		{
			InitializeComponent();
			
			// Copy-paste use only changes the title.
			if (bCopyPaste)
				Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Dialog_Title_CopyPaste");
		}
		
		public IImplementationObjectFactory Factory
		{
			get
			{
				return _factory;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ImplObjectFactoryEntry[] entries = POUWizardController.DetermineImplementationLanguages(true);
			POUWizardPage.FillLanguages(_methodLanguageComboBox, entries);
			// Preselects the language last confirmed with OK, which is saved in _btnOK_Click.
			POUWizardPage.SelectLanguage(_methodLanguageComboBox, MethodOptionsHelper.Language);
			_methodLanguageComboBox.Focus();
		}

		private void _btnOK_Click(object sender, EventArgs e)
		{
			if (_methodLanguageComboBox.SelectedItem != null)
			{
				_factory = ((ImplObjectFactoryEntry)_methodLanguageComboBox.SelectedItem).Factory;
				MethodOptionsHelper.Language = ((ImplObjectFactoryEntry)_methodLanguageComboBox.SelectedItem).TypeGuidString;
			}
			else
			{
				_factory = null;
			}
			// This overrides the OK button's designer result: with no selection the dialog closes
			// as Cancel and Factory is null.
			DialogResult = _factory != null ? DialogResult.OK : DialogResult.Cancel;
			Close();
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectImplementationLanguageDialog));
			_btnCancel = new Button();
			_btnOK = new Button();
			_methodLanguageComboBox = new ComboBox();
			_methodLanguageLabel = new Label();
			SuspendLayout();
			// 
			// _btnCancel
			// 
			resources.ApplyResources(_btnCancel, "_btnCancel");
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.Name = "_btnCancel";
			// 
			// _btnOK
			// 
			resources.ApplyResources(_btnOK, "_btnOK");
			_btnOK.DialogResult = DialogResult.OK;
			_btnOK.Name = "_btnOK";
			_btnOK.Click += new EventHandler(_btnOK_Click);
			// 
			// _methodLanguageComboBox
			// 
			_methodLanguageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(_methodLanguageComboBox, "_methodLanguageComboBox");
			_methodLanguageComboBox.Name = "_methodLanguageComboBox";
			_methodLanguageComboBox.Sorted = true;
			// 
			// _methodLanguageLabel
			// 
			resources.ApplyResources(_methodLanguageLabel, "_methodLanguageLabel");
			_methodLanguageLabel.Name = "_methodLanguageLabel";
			// 
			// SelectImplementationLanguageDialog
			// 
			AcceptButton = _btnOK;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _btnCancel;
			Controls.Add(_methodLanguageComboBox);
			Controls.Add(_methodLanguageLabel);
			Controls.Add(_btnCancel);
			Controls.Add(_btnOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SelectImplementationLanguageDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

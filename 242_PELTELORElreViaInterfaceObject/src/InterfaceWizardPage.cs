/*
 * Windows Forms page that collects an interface name and an optional EXTENDS list and builds the
 * declaration header the factory stores. OnLoad restores the last extends choice from user options
 * through OptionsHelper, and Validate writes it back only after both checks pass. The browse
 * button opens the input assistant restricted to interfaces. The assistant is scoped to the
 * application found by walking up from the selected tree node. FillFromInterfaceText parses an
 * existing header back into the extends controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.InterfaceObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core.LanguageModel;

	[AssociatedOnlineHelpTopic ("elrevia.chm::/_fenvavel_obj_interface.htm")]
	[AssociatedOnlineHelpTopic ("core.frame.overview.chm::/Object_Interface.htm")]
	public class InterfaceWizardPage : System.Windows.Forms.UserControl, IValidateableControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.CheckBox _extendsCheckBox;
		private System.Windows.Forms.TextBox _extendsTextBox;
		private System.Windows.Forms.Button _extendsBrowseButton;
		private System.Windows.Forms.GroupBox _inheritanceGroupBox;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InterfaceWizardPage()
		{
			// Erforderlich für die Windows Form-Designerunterstützung
			InitializeComponent();
		}

		public Control ObjectNameControl
		{
			get {return this._nameTextBox;}
		}

		/// <summary>
		/// Texts are used untrimmed, unlike in Validate. E.g. name "IA" with the box checked and
		/// "IB, IC" gives "INTERFACE IA EXTENDS IB, IC\n"; unchecked it gives "INTERFACE IA\n".
		/// </summary>
		internal string InterfaceText
		{
			get
			{
				if (this._extendsCheckBox.Checked)
					return String.Format ("INTERFACE {0} EXTENDS {1}\n",
										  this._nameTextBox.Text, this._extendsTextBox.Text);
				else
					return String.Format ("INTERFACE {0}\n",
										  this._nameTextBox.Text);
			}
		}

		/// <summary>
		/// The name is checked first. The first failure sets the message and the offending control
		/// and returns false.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			#region Name
			if (!InterfaceObject.CheckIdentifier (this._nameTextBox.Text.Trim ()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "NameMustBeIdentifier");
				failedControl = this._nameTextBox;
				return false;
			}
			#endregion
			
			#region Extends
			// The extends list is only checked when the box is ticked.
			if (this._extendsCheckBox.Checked && !InterfaceObject.CheckIdentifierPathList (this._extendsTextBox.Text.Trim ()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "ExtendsMustBeIdentifierList");
				failedControl = this._extendsTextBox;
				return false;
			}
			#endregion

			// Reached only after both checks pass. The extends text is stored even when the box is
			// unchecked.
			OptionsHelper.Extends = this._extendsCheckBox.Checked;
			OptionsHelper.ExtendsTypes = this._extendsTextBox.Text;

			return true;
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

		protected override void
		OnLoad (EventArgs e)
		{
			base.OnLoad (e);

			// Assigning Checked raises CheckedChanged when the value changes, and that enables or
			// disables the extends text box and browse button.
			this._extendsCheckBox.Checked = OptionsHelper.Extends;
			this._extendsTextBox.Text = OptionsHelper.ExtendsTypes;
		}

		#region Helpers

		/// <summary>
		/// Keeps the extends text box and browse button enabled exactly when the checkbox is
		/// ticked.
		/// </summary>
		private void UpdateControlStates ()
		{
			this._extendsTextBox.Enabled = this._extendsCheckBox.Checked;
			this._extendsBrowseButton.Enabled = this._extendsCheckBox.Checked;
		}
		
		#endregion
		
		#region Generated Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf nicht 
		/// mit einem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InterfaceWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._extendsCheckBox = new System.Windows.Forms.CheckBox();
			this._extendsTextBox = new System.Windows.Forms.TextBox();
			this._extendsBrowseButton = new System.Windows.Forms.Button();
			this._inheritanceGroupBox = new System.Windows.Forms.GroupBox();
			this._inheritanceGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			this._nameLabel.AccessibleDescription = null;
			this._nameLabel.AccessibleName = null;
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Font = null;
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			this._nameTextBox.AccessibleDescription = null;
			this._nameTextBox.AccessibleName = null;
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.BackgroundImage = null;
			this._nameTextBox.Font = null;
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// _extendsCheckBox
			// 
			this._extendsCheckBox.AccessibleDescription = null;
			this._extendsCheckBox.AccessibleName = null;
			resources.ApplyResources(this._extendsCheckBox, "_extendsCheckBox");
			this._extendsCheckBox.BackgroundImage = null;
			this._extendsCheckBox.Font = null;
			this._extendsCheckBox.Name = "_extendsCheckBox";
			this._extendsCheckBox.CheckedChanged += new System.EventHandler(this._extendsCheckBox_CheckedChanged);
			// 
			// _extendsTextBox
			// 
			this._extendsTextBox.AccessibleDescription = null;
			this._extendsTextBox.AccessibleName = null;
			resources.ApplyResources(this._extendsTextBox, "_extendsTextBox");
			this._extendsTextBox.BackgroundImage = null;
			this._extendsTextBox.Font = null;
			this._extendsTextBox.Name = "_extendsTextBox";
			// 
			// _extendsBrowseButton
			// 
			this._extendsBrowseButton.AccessibleDescription = null;
			this._extendsBrowseButton.AccessibleName = null;
			resources.ApplyResources(this._extendsBrowseButton, "_extendsBrowseButton");
			this._extendsBrowseButton.BackgroundImage = null;
			this._extendsBrowseButton.Font = null;
			this._extendsBrowseButton.Name = "_extendsBrowseButton";
			this._extendsBrowseButton.Click += new System.EventHandler(this.OnExtendsBrowseButtonClick);
			// 
			// _inheritanceGroupBox
			// 
			this._inheritanceGroupBox.AccessibleDescription = null;
			this._inheritanceGroupBox.AccessibleName = null;
			resources.ApplyResources(this._inheritanceGroupBox, "_inheritanceGroupBox");
			this._inheritanceGroupBox.BackgroundImage = null;
			this._inheritanceGroupBox.Controls.Add(this._extendsCheckBox);
			this._inheritanceGroupBox.Controls.Add(this._extendsTextBox);
			this._inheritanceGroupBox.Controls.Add(this._extendsBrowseButton);
			this._inheritanceGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._inheritanceGroupBox.Font = null;
			this._inheritanceGroupBox.Name = "_inheritanceGroupBox";
			this._inheritanceGroupBox.TabStop = false;
			// 
			// InterfaceWizardPage
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this._inheritanceGroupBox);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			this.Name = "InterfaceWizardPage";
			this._inheritanceGroupBox.ResumeLayout(false);
			this._inheritanceGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void _extendsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates ();
		}

		/// <summary>
		/// Returns Guid.Empty unless exactly one node is selected and that node or one of its
		/// ancestors is an application object.
		/// </summary>
		private Guid ApplicationGuid
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert (project != null);
				
				ISVNode[] svNodes = project.SelectedSVNodes;
				if (svNodes != null && svNodes.Length == 1)
				{
					// Walks up through parents and stops at the first node whose stub's object
					// type is assignable to IApplicationObject; nodes with an empty object Guid
					// are skipped.
					for (ISVNode node = svNodes[0]; node != null; node = node.Parent)
					{
						if (node.ObjectGuid != Guid.Empty)
						{
							IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub (project.Handle, node.ObjectGuid);
							if (stub != null && typeof (IApplicationObject).IsAssignableFrom (stub.ObjectType))
								return stub.ObjectGuid;
						}
					}
				}
				
				return Guid.Empty;
			}
		}
		private void OnExtendsBrowseButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				InputAssistant.IInputAssistantService service = APEnvironment.CreateInputAssistantService ();
				Debug.Assert (service != null);

				// A one-element array whose only category lists interface POUs.
				InputAssistant.IInputAssistantCategory[] categories = new InputAssistant.IInputAssistantCategory[1]{null};

				InputAssistant.IStructuredTypesInputAssistantCategory stypeCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory ();
				stypeCategory.POUTypes = new Operator[]{Operator.Interface};
				stypeCategory.Name = APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "Interfaces");
				categories[0] = stypeCategory;

				// With no application found, a handle of -1 is passed along with the empty Guid.
				int nProjectHandle = -1;
				Guid guidApplication = this.ApplicationGuid;
				if (guidApplication != Guid.Empty)
					nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				string stResult = service.Invoke (
					categories,
					null, // argumentsFormatter
					null, // columnsProvider
					null, // columnsInfo
					null, // rowSectionFormatter
					null, // argumentSectionFormatter
					nProjectHandle,
					guidApplication,
					this);
			
				// A null result leaves the current extends text untouched.
				if (stResult != null)
					this._extendsTextBox.Text = stResult;
			}
			catch
			{
				// Any exception from the assistant is swallowed, so the click leaves the page as
				// it was.
				;
			}
		}

		internal void
		FillFromInterfaceText
		(
			string stItf
		)
		{
			// Only the extends controls are updated; the name box is left unchanged.
			if (stItf == null)
				throw new ArgumentNullException ("stItf");

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner (stItf, false, false, false, false);
			IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser (scanner) as IParser3;
			// If the parser or the parse result lacks the extended interface, nothing on the page
			// changes.
			if (parser != null)
			{
				ISignature2 signature = parser.ParseInterface () as ISignature2;
				if (signature != null)
				{
					if (signature.BaseExpression != null)
					{
						this._extendsCheckBox.Checked = true;
						// The base expression's text becomes the extends list, e.g. "INTERFACE IA
						// EXTENDS IB\n" checks the box and fills in "IB".
						this._extendsTextBox.Text = signature.BaseExpression.ToString ();
					}
					else
						this._extendsCheckBox.Checked = false;
				}
			}
		}
	}
}

/*
 * Modal form that creates one object from a single given object factory, hosting the factory's
 * wizard page without offering a list of factories. The caller must call Initialize before showing
 * it; OnLoad then sets the title, description and icon, resolves the parent object, embeds and
 * sizes the wizard page, and proposes a unique name. Clicking Open runs DoAddObject, which checks
 * the name, its uniqueness and the wizard page, then creates and inserts the object inside one
 * compound undo action. A failed check sets DialogResult to None so the form stays open, and the
 * caller reads the outcome from ObjectGuid and CompletelyInitialized.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ObjectCommands
{
	//=////////////////////////////////////////////////////////////////////////
	// class AddObjectNoListDialog

	public class AddObjectNoListDialog : Form, IHasAssociatedOnlineHelpTopic
	{

		//=////////////////////////////////////////////////////////////////////////
		// fields

		private ISVNode _selectedSVNode;
		/// <summary>
		/// Set in OnLoad by DeriveParentObjectGuid; Guid.Empty when no non-folder ancestor exists.
		/// It scopes the unique-name checks and is passed to IObjectFactory3 wizard pages.
		/// </summary>
		private Guid _selectedNonFolderParentObjectGuid;
		// the object factory of the object that has been selected or null in case of an error:
		private IObjectFactory _objectFactory;
		// the object guid of the newly created object or guid.Empty in case of an error:
		private Guid _objectGuid;

		/// <summary>
		/// Becomes true only when the hosted page is an ICompletingWizardPage reporting full
		/// configuration, and is never reset to false afterwards.
		/// </summary>
		private bool _bCompletelyInitialized;

		private IContainer components;
		private Panel _wizardPanel;
		private Button _cancelButton;
		private Button _openButton;
		private PictureBox _pictureBox;
		private Label _descriptionLabel;
		private Label _divider;
		private Label label1;


		//=////////////////////////////////////////////////////////////////////////
		// constructor

		public AddObjectNoListDialog()
		{
			InitializeComponent();
		}


		//=////////////////////////////////////////////////////////////////////////
		// initialization and properties

		public void Initialize(ISVNode selectedSVNode, IObjectFactory objectFactory)
		{
			_selectedSVNode = selectedSVNode;
			_objectFactory = objectFactory;
		}

		public Guid ObjectGuid
		{
			get 
			{ 
				return _objectGuid; 
			}
		}

		public bool CompletelyInitialized
		{
			get
			{
				return _bCompletelyInitialized;
			}
		}


		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// If the hosted wizard page provides its own context help, that help is shown right away
		/// and null is returned; otherwise the dialog's default topic is returned.
		/// </summary>
		public string GetOnlineHelpUrl()
		{
			IOnlineHelpService onlineHelpService = APEnvironment.CreateOnlineHelpService();
			Debug.Assert(onlineHelpService != null);
			
			// Look for the matching help context of the wizard page.
			if (_wizardPanel.Controls.Count > 0 && onlineHelpService.HasContextSensitiveHelp(_wizardPanel.Controls[0], true))
			{
				onlineHelpService.ShowContextSensitiveHelp(_wizardPanel.Controls[0]);
				return null;
			}
			return "elrevia.chm::/_fenvavel_cmd_add_object.htm";
		}

		//=////////////////////////////////////////////////////////////////////////
		// overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Initialize must run before the form is shown; the factory is needed for every step
			// below.
			if (_objectFactory == null)
			{
				throw new InvalidOperationException("This control has not been initialized yet.");
			}

			this.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddXXX"), _objectFactory.Name);
			_descriptionLabel.Text = _objectFactory.Description;

			// Both icon getters may throw, and their exceptions are swallowed; the large icon is
			// preferred, then the small one, and the picture stays empty if neither is available.
			Icon smallIcon = null;
			Icon largeIcon = null;
			try
			{
				largeIcon = _objectFactory.LargeIcon;
			}
			catch
			{
			}
			try
			{
				smallIcon = _objectFactory.SmallIcon;
			}
			catch
			{
			}
			_pictureBox.Image = (Image)((largeIcon != null) ? largeIcon.ToBitmap() : ((smallIcon != null) ? smallIcon.ToBitmap() : null));

			// Must run before GetWizardPage and the unique-name call, both of which read
			// _selectedNonFolderParentObjectGuid.
			DeriveParentObjectGuid();

			Control wizardPage = GetWizardPage();
			_wizardPanel.Controls.Add(wizardPage);
			
			// Example: with a panel 200 high and a page default size 260 high, diff is 60, so the
			// page is set to 260 and the form grows by 60; a default smaller than the panel never
			// shrinks anything.
			Size wizardPageDefaultSize = (wizardPage as IWizardPageHasDefaultSize) != null ? (wizardPage as IWizardPageHasDefaultSize).DefaultSize : Size.Empty;
			APEnvironment.DpiAdapter.AdaptControl(wizardPage, ref wizardPageDefaultSize);
			int diff;
			if (wizardPageDefaultSize.IsEmpty)
			{
				// Don't use DefaultSize:
				diff = wizardPage.Height - _wizardPanel.Height;
				if (diff > 0)
				{
					// Enlarge form if possible.
					Height += diff;
				}
			}
			else
			{
				// Use DefaultSize and Enlarge form if possible.
				diff = wizardPageDefaultSize.Height - _wizardPanel.Height;
				if (diff > 0)
				{
					wizardPage.Height = wizardPageDefaultSize.Height;
					Height += diff;
				}
				diff = wizardPageDefaultSize.Width - _wizardPanel.Width;
				if (diff > 0)
				{
					wizardPage.Width = wizardPageDefaultSize.Width;
					Width += diff;
				}
			}
			
			CheckResizeBehavior(wizardPage);

			// The proposed name is built from ObjectBaseName, or from the factory name if that is
			// null, and made unique under the resolved parent and the factory's namespace; the
			// returned guid is not used.
			string baseName = _objectFactory.ObjectBaseName != null ? _objectFactory.ObjectBaseName : _objectFactory.Name;
			Guid dummy;
			_objectFactory.ObjectNameControl.Text = APEnvironment.ObjectMgr.GetUniqueName(APEnvironment.Engine.Projects.PrimaryProject.Handle, _selectedNonFolderParentObjectGuid, _objectFactory.Namespace, baseName, out dummy);
		}

		private void CheckResizeBehavior(Control wizardPage)
		{
			// Resizing is allowed only when the page asks for it. The minimum size is fixed at the
			// form's size after the enlargement above, and a maximum is applied only when it
			// exceeds that minimum in both directions; for example, a maximum of 800x400 against a
			// minimum of 500x450 is ignored.
			IWizardPageCanAllowResize wizardPage2 = wizardPage as IWizardPageCanAllowResize;
			if (wizardPage2 != null && wizardPage2.AllowResize)
			{
				// set some parent dimensions
				wizardPage.Dock = DockStyle.Fill;
				_wizardPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				AutoSizeMode = AutoSizeMode.GrowAndShrink;

				this.FormBorderStyle = FormBorderStyle.Sizable;
				this.MinimumSize = new Size(this.Width, this.Height);
				if (wizardPage2.AllowedMaximumSize != Size.Empty)
				{
					if (wizardPage2.AllowedMaximumSize.Height > this.MinimumSize.Height && wizardPage2.AllowedMaximumSize.Width > this.MinimumSize.Width)
					{
						this.MaximumSize = wizardPage2.AllowedMaximumSize;
					}
				}

			}
			else
			{
				// restore form different form dimensions
				_wizardPanel.AutoSizeMode = AutoSizeMode.GrowOnly;
				AutoSizeMode = AutoSizeMode.GrowOnly;

				FormBorderStyle = FormBorderStyle.FixedDialog;
				this.MinimumSize = Size.Empty;
				this.MaximumSize = Size.Empty;
			}
		}

		//=################################################################
		// private implementation

		private Control GetWizardPage()
		{
			IObjectFactory3 objectFactory3 = _objectFactory as IObjectFactory3;
			if (objectFactory3 != null)
			{
				return objectFactory3.GetWizardPage(APEnvironment.Engine.Projects.PrimaryProject.Handle, _selectedNonFolderParentObjectGuid);
			}
			else
			{
				return _objectFactory.WizardPage;
			}
		}

		/// <summary>
		/// Walks up past folder nodes to the nearest non-folder ancestor; for example, with folder
		/// G selected inside folder F under object A, A's guid is taken. For object types
		/// implementing IObjectWithStructureExtension, a throwaway instance from the factory may
		/// replace that guid.
		/// </summary>
		private void DeriveParentObjectGuid()
		{
			_selectedNonFolderParentObjectGuid = Guid.Empty;
			ISVNode node = _selectedSVNode;
			while (node != null && node.IsFolder)
			{
				node = node.Parent;
			}
			if (node != null)
			{
				_selectedNonFolderParentObjectGuid = node.ObjectGuid;
			}

			if (typeof(IObjectWithStructureExtension).IsAssignableFrom(_objectFactory.ObjectType))
			{
				IObjectWithStructureExtension objectWithStructureExtension = ((IObjectWithStructureExtension)_objectFactory.Create());
				_selectedNonFolderParentObjectGuid = objectWithStructureExtension.GetDifferingParentGuid(_selectedNonFolderParentObjectGuid);
			}
		}


		private void _openButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Both buttons are disabled while the object is added, and the finally block
				// re-enables them and restores the cursor whatever the outcome.
				_openButton.Enabled = _cancelButton.Enabled = false;
				DoAddObject();
			}
			finally
			{
				_openButton.Enabled = _cancelButton.Enabled = true;
				this.Cursor = Cursors.Default;
			}
		}

		private void DoAddObject()
		{
			try
			{
				// A null name counts as empty, and surrounding white space is trimmed before every
				// check and before the name is stored.
				string objName = _objectFactory.ObjectNameControl.Text;
				if (objName == null)
				{
					objName = string.Empty;
				}
				else
				{
					objName = objName.Trim();
				}
				if (objName.Length == 0)
				{
					string lsText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EmptyObjectName");
					APEnvironment.Engine.MessageService.Error(lsText);
					// The Open button has already set DialogResult to OK before Click runs;
					// resetting it to None keeps the dialog open so the user can correct the
					// input.
					DialogResult = DialogResult.None;
					_objectFactory.ObjectNameControl.Focus();
					return;
				}
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(project != null);
				{
					Guid dummy;
					// Any unique name that differs from the requested one, ignoring case, means
					// the name is already taken under this parent and namespace.
					string unique = APEnvironment.ObjectMgr.GetUniqueName(project.Handle, _selectedNonFolderParentObjectGuid, _objectFactory.Namespace, objName, out dummy);
					if (string.Compare(objName, unique, StringComparison.OrdinalIgnoreCase) != 0)
					{
						string lsText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectAlreadyExists");
						APEnvironment.Engine.MessageService.Error(lsText);
						DialogResult = DialogResult.None;
						_objectFactory.ObjectNameControl.Focus();
						return;
					}
				}

				// The wizard page is validated only when it is the single control in the panel;
				// focus goes to the control the page names, or to the panel.
				if (_wizardPanel.Controls.Count == 1)
				{
					IValidateableControl validateable = _wizardPanel.Controls[0] as IValidateableControl;
					string errMsg = null;
					Control focus = null;

					if (validateable != null && !validateable.Validate(ref errMsg, ref focus))
					{
						APEnvironment.Engine.MessageService.Error(errMsg);
						DialogResult = DialogResult.None;
						if (focus != null)
						{
							focus.Focus();
						}
						else
						{
							_wizardPanel.Focus();
						}
						return;
					}

					if (_wizardPanel.Controls[0] is ICompletingWizardPage && ((ICompletingWizardPage)_wizardPanel.Controls[0]).IsCompletelyConfigured())
					{
						_bCompletelyInitialized = true;
					}
				}

				// A fresh instance is created for insertion, and CheckName is asked on that
				// instance whether it accepts the name.
				IObject obj = _objectFactory.Create();
				if (obj == null)
				{
					string lsText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectCreationFailed");
					APEnvironment.Engine.MessageService.Error(lsText);
					DialogResult = DialogResult.None;
					_wizardPanel.Focus();
					return;
				}
				if (!obj.CheckName(objName))
				{
					string lsText = string.Format(
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidObjectName"),
						objName);
					APEnvironment.Engine.MessageService.Error(lsText);
					DialogResult = DialogResult.None;
					_objectFactory.ObjectNameControl.Focus();
					return;
				}

				IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
				Debug.Assert(undoMgr != null);
				{
					try
					{
						// The insertion and ObjectCreated form a single undo step, and
						// EndCompoundAction runs in finally so the group is closed even when
						// adding throws.
						undoMgr.BeginCompoundAction(string.Empty);
						// Without a selected node the object goes to the top level with Guid.Empty
						// as parent and AddObject returns the guid; otherwise the guid is
						// generated here and the node performs the insertion.
						if (_selectedSVNode == null)
						{
							_objectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), obj, objName, -1);
						}
						else
						{
							_objectGuid = Guid.NewGuid();
							_selectedSVNode.AddObject(_objectGuid, obj, objName, -1);
							
						}

						_objectFactory.ObjectCreated(project.Handle, _objectGuid);
					}
					finally
					{
						undoMgr.EndCompoundAction();
					}
				}
			}
			catch (SilentOperationCancelledException)
			{
				_objectGuid = Guid.Empty;
			}
			catch (Exception ex)
			{
				_objectGuid = Guid.Empty;
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		//=////////////////////////////////////////////////////////////////////////
		// designer code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Open is the AcceptButton and returns OK, so pressing Enter also runs the checks in
		/// _openButton_Click; Cancel closes without creating anything.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AddObjectNoListDialog));
			this._wizardPanel = new Panel();
			this._cancelButton = new Button();
			this._openButton = new Button();
			this._pictureBox = new PictureBox();
			this._descriptionLabel = new Label();
			this._divider = new Label();
			this.label1 = new Label();
			Panel panel1 = new Panel();
			((ISupportInitialize)this._pictureBox).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(panel1, "panel1");
			panel1.BackColor = Color.White;
			panel1.Name = "panel1";
			// 
			// _wizardPanel
			// 
			resources.ApplyResources(this._wizardPanel, "_wizardPanel");
			this._wizardPanel.Name = "_wizardPanel";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _openButton
			// 
			resources.ApplyResources(this._openButton, "_openButton");
			this._openButton.DialogResult = DialogResult.OK;
			this._openButton.Name = "_openButton";
			this._openButton.UseVisualStyleBackColor = true;
			this._openButton.Click += new EventHandler(this._openButton_Click);
			// 
			// _pictureBox
			// 
			this._pictureBox.BackColor = Color.White;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.BackColor = Color.White;
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BorderStyle = BorderStyle.Fixed3D;
			this.label1.Name = "label1";
			// 
			// AddObjectNoListDialog
			// 
			this.AcceptButton = this._openButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._descriptionLabel);
			this.Controls.Add(this._pictureBox);
			this.Controls.Add(this._openButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._wizardPanel);
			this.Controls.Add(panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddObjectNoListDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((ISupportInitialize)this._pictureBox).EndInit();
			this.ResumeLayout(false);
		}
	}
}

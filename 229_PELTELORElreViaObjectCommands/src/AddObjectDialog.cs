/*
 * A modal form that lists the object types that may be created under the current project
 * selection, shows the chosen type's wizard page, and creates the object when OK is pressed.
 * Callers pick one Initialize overload before showing it. OnLoad then resolves the parent object
 * from the given or selected node, walking past folders. It keeps each factory that passes
 * CheckObjectRelationships and the optional filter, and tags its list item with an ObjectTypeItem
 * holding the node to insert under. Selecting an item swaps that factory's wizard page into the
 * panel and proposes a unique name. The OK click validates the name and page, creates the object
 * inside one undo compound action, and publishes its Guid through ObjectGuid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public class AddObjectDialog : Form, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// True disables the OnLoad fallback that retries a rejected type at ancestor folders and
		/// then at the root; the node-based Initialize overload always sets it.
		/// </summary>
		private bool _bInvokedFromContextMenu = false;
		/// <summary>
		/// Set only when the wizard page reports itself completely configured during an OK click;
		/// read through CompletelyInitialized.
		/// </summary>
		private bool _bCompletelyInitialized = false;

		/// <summary>
		/// Guid of the created object; it stays Guid.Empty when nothing was created or creation
		/// threw.
		/// </summary>
		private Guid _objectGuid = Guid.Empty;

		/// <summary>
		/// Optional extra predicate on factory.ObjectType; when null, every type that passes the
		/// relationship check is admitted.
		/// </summary>
		private ValidObjectTypeDelegate _filter = null;
		/// <summary>
		/// When null or empty, the proposed name falls back to the factory's ObjectBaseName, or to
		/// its Name.
		/// </summary>
		private string _stDefaultName = null;
		/// <summary>
		/// When set, replaces the project's selection as the node OnLoad takes the parent from.
		/// </summary>
		private ISVNode _selectedNode = null;

		private System.Windows.Forms.ListView _listView;
		private System.Windows.Forms.Panel _wizardPanel;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.TextBox _descriptionTextBox;
		private System.Windows.Forms.Button _openButton;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.Label _pleaseSelectLabel;
		private System.Windows.Forms.ColumnHeader _header;
		private System.ComponentModel.IContainer components;

		#region Construction and Destruction

		public AddObjectDialog ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Forces context-menu mode, so types the node rejects are left out rather than placed at
		/// an ancestor folder or at the root; a null title keeps the designer title.
		/// </summary>
		public void Initialize(string stDialogTitle, ISVNode selectedNode, string stDefaultName, ValidObjectTypeDelegate filter)
		{
			_selectedNode = selectedNode;
			_filter = filter;
			_stDefaultName = stDefaultName; 

			if (stDialogTitle != null)
				Text = stDialogTitle;

			_bInvokedFromContextMenu = true;
		}

		/// <summary>
		/// Clears node, filter and default name, so OnLoad uses the project selection and factory
		/// names.
		/// </summary>
		public void Initialize(bool bInvokedFromContextMenu)
		{
			_bInvokedFromContextMenu = bInvokedFromContextMenu;
			_selectedNode = null;
			_filter = null;
			_stDefaultName = null;
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public bool CompletelyInitialized
		{
			get { return _bCompletelyInitialized; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region OnLoad

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				base.OnLoad (e);

				Cursor = Cursors.WaitCursor;

				// Find parent node
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(project != null);

				ISVNode parentSVNode = null;
				IMetaObject parentMetaObject = null;

				ISVNode[] selectedNodes = null;

				// An explicit node takes precedence over the selection; with zero or several
				// selected nodes no parent is resolved and every type is checked against the root
				// only.
				if (_selectedNode != null)
				{
					selectedNodes = new ISVNode[1] {_selectedNode};
				}
				else
				{
					selectedNodes = project.SelectedSVNodes;
				}

				if (selectedNodes != null && selectedNodes.Length == 1)
				{
					parentSVNode = selectedNodes[0];
					ISVNode realParentSVNode = parentSVNode;
					// Folders are skipped to reach the nearest real object: selecting folder F
					// under object P checks types against P, yet parentSVNode stays F, so the
					// object still lands in the folder.
					while (realParentSVNode != null && realParentSVNode.IsFolder)
					{
						realParentSVNode = realParentSVNode.Parent;
					}
					if (realParentSVNode != null)
					{
						parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(realParentSVNode.ProjectHandle, 
							realParentSVNode.ObjectGuid);
					}
				}
				
				IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.Factories;

				// add all object types we support
				ListViewItem selectedItem = null;
				// For each factory, bAdd decides listing and svNode is the node the new object
				// goes under; a null svNode means the project root.
				foreach (IObjectFactory factory in factories)
				{
					bool bAdd = false;
					ISVNode svNode = null;
					// A TypeLoadException from a check is swallowed, so a factory whose type
					// cannot load is left out when it fails before bAdd is set.
					try
					{
						if (parentMetaObject != null)
						{
							// Check valid child type
							if (CheckObjectRelationships(project.Handle, parentMetaObject, factory))
							{
								if (_filter == null || _filter(factory.ObjectType))
								{
									bAdd = true;
									svNode = parentSVNode;
								}
							}
							else if (_bInvokedFromContextMenu == false)
							{
								// Maybe we can insert it without it's parent object (if it's parent object is a folder)
								//	Search first upper parent folder
								Guid objectGuid = parentMetaObject.ParentObjectGuid;
								// Walks ParentObjectGuid upward until Guid.Empty and takes the
								// first ancestor that accepts the type; CheckObjectRelationships
								// passes any folder parent, so the first folder ancestor found
								// always qualifies.
								while (objectGuid != Guid.Empty)
								{
									IMetaObject parentFolderMetaObject = 
										APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid);
									Debug.Assert(parentFolderMetaObject != null);

									if (CheckObjectRelationships(project.Handle, parentFolderMetaObject, factory))
									{
										bAdd = true;
										// Set node: Object will be inserted at upper folder
										svNode = parentSVNode.StructuredView.GetNode(parentFolderMetaObject.ObjectGuid);
										break;
									}
									else
									{
										objectGuid = parentFolderMetaObject.ParentObjectGuid;
									}
								}

								// If no ancestor accepts the type, the root is tried with a null
								// parent and the item is then inserted at the root.
								if (bAdd == false)
								{
									// Still no valid object relationship -
									//	pass parent object null to check if we can insert the object into the root folder
									if (CheckObjectRelationships(project.Handle, null, factory))
									{
										bAdd = true;
										svNode = null;
									}
								}
							}
						}
						else
						{
							// With no resolved parent the root check decides, but svNode keeps
							// parentSVNode, which is set when only folders lie between the
							// selection and the root.
							if (CheckObjectRelationships(project.Handle, null, factory))
							{
								bAdd = true;
								svNode = parentSVNode;
							}
						}
					}
					catch (TypeLoadException)
					{}

					// Types without a wizard page are not listed; the icon is appended first, so
					// Count - 1 is its index.
					if (bAdd == true && factory.WizardPage != null)
					{
						_imageList.Images.Add(factory.SmallIcon);

						ListViewItem item = new ListViewItem(factory.Name);
						item.Tag = new ObjectTypeItem(factory, svNode);
						item.ImageIndex = _imageList.Images.Count - 1;
						item.StateImageIndex = Math.Min(_imageList.Images.Count - 1, 14);
						_listView.Items.Add(item);

						// Preselects the type created last, which DoAddObject stores in
						// OptionsHelper.SelectedObjectFactory.
						if (TypeGuidAttribute.FromObject(factory).Guid == OptionsHelper.SelectedObjectFactory)
							selectedItem = item;
					}
				}

				// Selecting raises SelectedIndexChanged, which loads the wizard page; width -1
				// sizes the single column to its longest item.
				if (selectedItem != null)
				{
					selectedItem.Selected = true;
					_listView.Columns[0].Width = -1;
				}
				else if (_listView.Items.Count > 0)
				{
					_listView.Items[0].Selected = true;
					_listView.Columns[0].Width = -1;
				}
			}
			finally
			{
				// Restores the cursor even if a lookup or a factory throws.
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Decides whether a factory's object may go under parentMetaObject, where null means the
		/// project root. Folder types and folder parents pass at once; otherwise the parent must
		/// accept the child type and the factory must accept the parent, both checked through
		/// ObjectRelationshipChecker.
		/// </summary>
		static bool CheckObjectRelationships(int projectHandle, IMetaObject parentMetaObject, IObjectFactory factory)
		{
			Debug.Assert(factory != null);

			if (typeof(IFolderObject).IsAssignableFrom(factory.ObjectType))
				return true;

			if (parentMetaObject != null &&
				typeof(IFolderObject).IsAssignableFrom(parentMetaObject.Object.GetType()))
				return true;
			
			// only insert objects as children, that they accept
			bool bCheckOK = true;
			if (parentMetaObject != null)
				bCheckOK = bCheckOK && APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(projectHandle, 
					parentMetaObject.Object, factory.ObjectType, factory.EmbeddedObjectTypes);

			// only insert objects at places, that they accept
			bCheckOK = bCheckOK && APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(projectHandle, 
				factory, parentMetaObject != null ? parentMetaObject.Object : null);

			return bCheckOK;
		}
		#endregion OnLoad

		#endregion Construction and Destruction
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddObjectDialog));
			this._listView = new System.Windows.Forms.ListView();
			this._header = new System.Windows.Forms.ColumnHeader();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._wizardPanel = new System.Windows.Forms.Panel();
			this._pleaseSelectLabel = new System.Windows.Forms.Label();
			this._cancelButton = new System.Windows.Forms.Button();
			this._openButton = new System.Windows.Forms.Button();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._wizardPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _listView
			// 
			this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._header});
			this._listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._listView.HideSelection = false;
			resources.ApplyResources(this._listView, "_listView");
			this._listView.MultiSelect = false;
			this._listView.Name = "_listView";
			this._listView.SmallImageList = this._imageList;
			this._listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this._listView.UseCompatibleStateImageBehavior = false;
			this._listView.View = System.Windows.Forms.View.Details;
			this._listView.SelectedIndexChanged += new System.EventHandler(this.OnListViewSelectedIndexChanged);
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList, "_imageList");
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _wizardPanel
			// 
			this._wizardPanel.Controls.Add(this._pleaseSelectLabel);
			resources.ApplyResources(this._wizardPanel, "_wizardPanel");
			this._wizardPanel.Name = "_wizardPanel";
			// 
			// _pleaseSelectLabel
			// 
			resources.ApplyResources(this._pleaseSelectLabel, "_pleaseSelectLabel");
			this._pleaseSelectLabel.Name = "_pleaseSelectLabel";
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			// 
			// _openButton
			// 
			this._openButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._openButton, "_openButton");
			this._openButton.Name = "_openButton";
			this._openButton.Click += new System.EventHandler(this.OnOpenClick);
			// 
			// _descriptionTextBox
			// 
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.Name = "_descriptionTextBox";
			this._descriptionTextBox.ReadOnly = true;
			// 
			// AddObjectDialog
			// 
			this.AcceptButton = this._openButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._descriptionTextBox);
			this.Controls.Add(this._openButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._wizardPanel);
			this.Controls.Add(this._listView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddObjectDialog";
			this.ShowInTaskbar = false;
			this._wizardPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region OnListViewSelectedIndexChanged

		/// <summary>
		/// Runs on every selection change, including the one made in OnLoad. It shows either the
		/// factory's wizard page with a proposed name, or the prompt label with OK disabled.
		/// </summary>
		private void OnListViewSelectedIndexChanged(object sender, System.EventArgs e)
		{
			_wizardPanel.Controls.Clear();

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			Debug.Assert(project != null);

			if (_listView.SelectedItems.Count > 0)
			{
				ObjectTypeItem objectTypeItem = (ObjectTypeItem)_listView.SelectedItems[0].Tag;
				Debug.Assert(objectTypeItem != null);

				IObjectFactory factory = objectTypeItem.Factory;
				Debug.Assert(factory != null);

				var wizardPage = factory.WizardPage;

				_wizardPanel.Controls.Add(factory.WizardPage);

				string stName = _stDefaultName;
				if (string.IsNullOrEmpty(stName))
					stName = factory.ObjectBaseName != null ? factory.ObjectBaseName : factory.Name;
				// The name is made unique among the children of the nearest non-folder parent, or
				// at root level when there is none; the out Guid is ignored.
				factory.ObjectNameControl.Text = 
					APEnvironment.ObjectMgr.GetUniqueName(project.Handle, 
					objectTypeItem.NonFolderParentSVNode != null ? objectTypeItem.NonFolderParentSVNode.ObjectGuid : Guid.Empty, 
					factory.Namespace, stName, out Guid objectGuidNotUsed);

				_descriptionTextBox.Text = factory.Description;

				_openButton.Enabled = true;
			}
			else
			{
				_wizardPanel.Controls.Add(_pleaseSelectLabel);

				_descriptionTextBox.Text = string.Empty;

				_openButton.Enabled = false;
			}
		}
		#endregion OnListViewSelectedIndexChanged
		#region OnOpenClick

		/// <summary>
		/// Both buttons stay disabled while DoAddObject runs and are re-enabled even if it throws.
		/// </summary>
		private void OnOpenClick(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				this._openButton.Enabled = this._cancelButton.Enabled = false;
				DoAddObject();
			}
			finally
			{
				this._openButton.Enabled = this._cancelButton.Enabled = true;
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Each rejection sets DialogResult to None, overriding the OK button's result so the form
		/// stays open, and moves focus to the offending control.
		/// </summary>
		private void DoAddObject()
		{
			try
			{
				Debug.Assert(_listView.SelectedItems.Count == 1);
				ObjectTypeItem selectedItem = (ObjectTypeItem)_listView.SelectedItems[0].Tag;

				Debug.Assert(selectedItem != null);
				IObjectFactory factory = selectedItem.Factory;

				// Get object name
				string stName = factory.ObjectNameControl.Text;
				if (stName == null)
					stName = string.Empty;
				else
					stName = stName.Trim();
				
				// A whitespace-only name trims to empty and is rejected here.
				if (stName.Length == 0)
				{
					string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EmptyObjectName");
					APEnvironment.Engine.MessageService.Error(stError);
					this.DialogResult = DialogResult.None;
					factory.ObjectNameControl.Focus();
					return;
				}

				// Object must not exist already
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(project != null);

				string uniqueName = APEnvironment.ObjectMgr.GetUniqueName(
					project.Handle, 
					selectedItem.NonFolderParentSVNode != null ? selectedItem.NonFolderParentSVNode.ObjectGuid : Guid.Empty,
					factory.Namespace, 
					stName, 
					out Guid notUsed);

				// Any difference from the unique name, other than letter case, means the name is
				// already taken.
				if (string.Compare(stName, uniqueName, StringComparison.OrdinalIgnoreCase) != 0)
				{
					string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
						"ObjectAlreadyExists");

					APEnvironment.Engine.MessageService.Error(stError);

					this.DialogResult = DialogResult.None;
					factory.ObjectNameControl.Focus();
					return;
				}

				// The single panel control is the wizard page; the prompt label implements neither
				// interface, so it is not validated.
				if (_wizardPanel.Controls.Count == 1)
				{
					// validate wizard page
					IValidateableControl validateableControl = _wizardPanel.Controls[0] as IValidateableControl;
					string stValidationMessage = null;
					Control control = null;
					if (validateableControl != null && validateableControl.Validate(ref stValidationMessage, ref control) == false)
					{
						APEnvironment.Engine.MessageService.Error(stValidationMessage);

						this.DialogResult = DialogResult.None;
						if (control != null)
							control.Focus();
						else
							_wizardPanel.Focus();
						return;
					}

					// check completion of wizard page
					ICompletingWizardPage completingWizardPage = _wizardPanel.Controls[0] as ICompletingWizardPage;
					if (completingWizardPage != null && completingWizardPage.IsCompletelyConfigured())
						_bCompletelyInitialized = true;
				}

				// A null object or a name the object rejects stops here, before anything is added
				// to the project.
				IObject iObject = factory.Create();

				if (iObject == null)
				{
					string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
						"ObjectCreationFailed");

					APEnvironment.Engine.MessageService.Error(message);

					this.DialogResult = DialogResult.None;
					_wizardPanel.Focus();
					return;
				}
				else if (iObject.CheckName(stName) == false)
				{
					string stError = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
						"InvalidObjectName"), stName);

					APEnvironment.Engine.MessageService.Error(stError);

					this.DialogResult = DialogResult.None;
					factory.ObjectNameControl.Focus();
					return;
				}

				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
				Debug.Assert(undoManager != null);

				try
				{
					// Adding the object and the factory's ObjectCreated callback share one
					// compound action, so a single undo reverts both; EndCompoundAction runs even
					// if either throws.
					undoManager.BeginCompoundAction(string.Empty);

					// A null ParentSVNode means the root; otherwise the Guid is generated before
					// AddObject so ObjectCreated receives the same value.
					if (selectedItem.ParentSVNode == null)
					{
						// add to root folder
						_objectGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, Guid.Empty, 
							Guid.NewGuid(), iObject, stName, -1);
					}
					else
					{
						_objectGuid = Guid.NewGuid();
						selectedItem.ParentSVNode.AddObject(_objectGuid, iObject, stName, -1);
					}

					factory.ObjectCreated(project.Handle, _objectGuid);
				}
				finally
				{
					undoManager.EndCompoundAction();
				}
				
				// Stored so the next OnLoad preselects this type.
				OptionsHelper.SelectedObjectFactory = TypeGuidAttribute.FromObject(factory).Guid;
			}
			catch (SilentOperationCancelledException)
			{
				// A silent cancel clears the Guid without a message, and other exceptions also
				// show their message; neither resets DialogResult, so the form closes with OK and
				// callers must test ObjectGuid against Guid.Empty.
				_objectGuid = Guid.Empty;
			}
			catch (Exception e)
			{
				_objectGuid = Guid.Empty;
				APEnvironment.Engine.MessageService.Error(e.Message);
			}
		}
		#endregion OnOpenClick
		#region IHasAssociatedOnlineHelpTopic

		/// <summary>
		/// No keyword is given; help is resolved through GetOnlineHelpUrl.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// When the current panel control has context-sensitive help, it is shown directly and null
		/// is returned; otherwise the dialog's general topic is returned.
		/// </summary>
		public string GetOnlineHelpUrl()
		{
			IOnlineHelpService onlineHelpService = APEnvironment.CreateOnlineHelpService();
			Debug.Assert(onlineHelpService != null);

			if (_wizardPanel.Controls.Count > 0)
			{
				if (onlineHelpService.HasContextSensitiveHelp(_wizardPanel.Controls[0], true))
				{
					onlineHelpService.ShowContextSensitiveHelp(_wizardPanel.Controls[0]);
					return null;
				}
			}
			return "elrevia.chm::/_fenvavel_cmd_add_object.htm";
		}

		#endregion IHasAssociatedOnlineHelpTopic
	}
}

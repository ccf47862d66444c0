/*
 * Shows a dialog where the user picks a project template from a category tree, enters a project
 * name and a location, and reads the choice back through the Template, ProjectName and
 * ProjectLocation properties. On load, templates are read from the template folder and their
 * folder paths become tree nodes. The saved locations are restored and the last used template is
 * selected again. Changes to the template selection, name or location rerun UpdateControlStates,
 * which sets the error icons and enables OK only when all three checks pass. OK checks the naming
 * rules and the folder, creating it on request, then stores the location and the template's
 * relative path in the options.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.FileCommands.Properties;
using System.Diagnostics;
using System.Text;
#endregion

namespace PELTELOR.ElreVia.FileCommands
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_new_project.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/new_project.htm")]
	public class NewProjectDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Builds the character list shown in the invalid-name message, skipping control characters
		/// and putting two spaces after each entry, so for example '&lt;' and '&gt;' become "&lt;
		/// &gt;  ".
		/// </summary>
		static NewProjectDialog()
		{
			INVALID_PROJECT_NAME_CHARS = System.IO.Path.GetInvalidFileNameChars();
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach(char ch in NewProjectDialog.INVALID_PROJECT_NAME_CHARS)
			{
				if(!char.IsControl(ch))
				{
					builder.Append(ch);
					builder.Append("  ");
				}
			}
			INVALID_PROJECT_NAME_CHARS_STRING = builder.ToString();
		}

		/// <summary>
		/// Once true, UpdateControlStates stops overwriting the name box with DefaultFileName. Only
		/// OnNameTextBoxTextChanged sets it, and nothing resets it, so it stays true for this
		/// dialog instance.
		/// </summary>
		private bool _bProjectNameEditedManually = false;
		/// <summary>
		/// Filled once in OnLoad, then queried by folder when a category is selected and by path
		/// when the last template is restored.
		/// </summary>
		private ProjectTemplateCollection _ptc = new ProjectTemplateCollection();
		/// <summary>
		/// These three fields stay null until OnOkButtonClick runs. That handler assigns them
		/// before validating, so after a rejected OK they hold the values the user tried.
		/// </summary>
		private string _stTemplate;
		private string _stName;
		private string _stLocation;
		private static readonly char[] INVALID_PROJECT_NAME_CHARS;
		private static readonly string INVALID_PROJECT_NAME_CHARS_STRING;

		public NewProjectDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the filename of the selected template
		/// </summary>
		public string Template
		{
			get { return _stTemplate; }
		}

		/// <summary>
		/// Returns the project name the user entered
		/// </summary>
		public string ProjectName
		{
			get { return _stName; }
		}

		/// <summary>
		/// Returns the project location the user entered
		/// </summary>
		public string ProjectLocation
		{
			get { return _stLocation; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Overrides
		/// <summary>
		/// Called when dialog is loaded
		/// </summary>
		/// <param name="e">Standard event args</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Add templates from the template folder and all subfolders.
			string stTemplateFolder = TemplateFolder;
			// The result maps each template file to the exception raised while loading it. Only
			// entries with a non-null exception produce a warning, and loading goes on for the
			// other files.
			Hashtable loadingErrors = _ptc.AddTemplateFolder(stTemplateFolder);
			Debug.Assert(loadingErrors != null);
			foreach(System.Collections.DictionaryEntry entry in loadingErrors)
			{
				string stFile = (string)entry.Key;
				Exception e2 = (Exception)entry.Value;
				if(e2 != null)
				{
					string stFormat = Properties.Resources.LoadingTemplateFileError;
					string stMessage = String.Format(stFormat, stFile, e2.Message);
					APEnvironment.Engine.MessageService.Warning(stMessage);
				}
			}

			// Build the tree of categories.

			try
			{
				// The EndUpdate in finally lets the tree redraw again even if building a node
				// throws.
				_categoriesTreeView.BeginUpdate();
				string[] arFolders = _ptc.GetTemplateFolders();
				Debug.Assert(arFolders != null);
				// Maps each folder path to its tree node and is shared by all InsertFolderNode
				// calls, so a parent folder gets its node only once.
				Hashtable hashtable = new Hashtable();
				foreach(string stFolder in arFolders)
				{
					InsertFolderNode(stFolder, hashtable);
				}

				// Open all tree nodes.
				_categoriesTreeView.ExpandAll();

				// Select the first folder if there is one
				if(_categoriesTreeView.Nodes.Count > 0)
				{
					// Selecting a node raises AfterSelect, which fills the template list and
					// selects its first item.
					_categoriesTreeView.SelectedNode = _categoriesTreeView.Nodes[0];
				}
			}
			finally
			{
				_categoriesTreeView.EndUpdate();
			}

			// Restore the previous contents of the location combo box from options
			string[] arLocations = OptionsHelper.NewProjectLocations;
			Debug.Assert(arLocations != null);
			foreach(string stPath in arLocations)
			{
				_locationComboBox.AddToPickList(stPath);
			}


			// If there were no locations available in the options, add the standard project location
			if(arLocations.Length == 0)
			{
				// With no stored locations, the user's Personal folder is offered as the only
				// location.
				_locationComboBox.AddToPickList(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			}

			// Select first item, which is most recently used one.
			_locationComboBox.SelectedIndex = 0;

			// Initialize controls states 
			UpdateControlStates();

			// Select and display template, which was used the last time.
			string stLastTemplateFilePath = null;
			// The option holds a path relative to the template folder (see OnOkButtonClick), so it
			// is joined to the current folder: "Std\Basic.tpl" becomes "<template
			// folder>\Std\Basic.tpl".
			if(OptionsHelper.LastProjectTemplate != null)
			{
				stLastTemplateFilePath = Path.Combine(
					stTemplateFolder,
					OptionsHelper.LastProjectTemplate);
			}
			ProjectTemplate lastTemplate = null;
			if(stLastTemplateFilePath != null)
			{
				lastTemplate = _ptc.GetTemplateByPath(stLastTemplateFilePath);
			}
			if (lastTemplate != null)
			{
				// This works because FullPath joins node texts with the tree's default "\"
				// separator, which gives back the folder string that InsertFolderNode split at
				// '\'.
				TreeNode categoryNode = FindCategoryTreeNode(
					_categoriesTreeView.Nodes,
					lastTemplate.Folder);
				if(categoryNode != null)
				{
					// Activates selecting of items.
					_categoriesTreeView.SelectedNode = categoryNode;
					foreach(ListViewItem projectTemplateListViewItem in _templatesListView.Items)
						if( projectTemplateListViewItem.Tag as ProjectTemplate == lastTemplate )
					{
						projectTemplateListViewItem.Selected = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Searches depth-first, testing each node before its children, and returns the first node
		/// whose FullPath equals the folder exactly (ordinal, case-sensitive), or null.
		/// </summary>
		private TreeNode FindCategoryTreeNode(TreeNodeCollection coll, string stFolder)
		{
			Debug.Assert(coll != null);
			foreach(TreeNode node in coll)
			{
				if(node.FullPath == stFolder)
				{
					return node;
				}
				TreeNode nodeInsideChildrenOfNode = FindCategoryTreeNode(node.Nodes, stFolder);
				if(nodeInsideChildrenOfNode != null)
				{
					return nodeInsideChildrenOfNode;
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Inserts a folder in the Tree View structure 
		/// </summary>
		private void InsertFolderNode(string stFolder, Hashtable nodes)
		{
			Debug.Assert(stFolder != null);
			Debug.Assert(nodes != null);

			// Get the parent path and the
			// the path relative to the parent
			// situated above it in the tree.

			string stParentFolder, stNode;
			// Splits at the last backslash: "A\B\C" gives parent "A\B" and node text "C", while
			// "A" has no parent and goes at the root.
			int iSeparator = stFolder.LastIndexOf('\\');
			if(iSeparator >= 0)
			{
				stParentFolder = stFolder.Substring(0, iSeparator);
				stNode = stFolder.Substring(iSeparator + 1);
			}
			else // No separators, node is in the root directory.
			{
				stParentFolder = null;
				stNode = stFolder;
			}

			// Insert the parent folders recursively.

			TreeNode parentNode;
			if(stParentFolder != null)
			{
				parentNode = (TreeNode)nodes[stParentFolder];
				if(parentNode == null)
				{
					// The recursion creates the missing ancestors ("A", then "A\B") before this
					// node, and then registers them in the table, which is why the lookup is
					// repeated.
					InsertFolderNode(stParentFolder, nodes);
				}
				parentNode = (TreeNode)nodes[stParentFolder];
			}
			else
			{
				parentNode = null;
			}

			TreeNode node = null;

			// Insert this folder into its parent folder object.
			if(parentNode != null)
			{
				node = InsertFolderNode_AddChildToExistingParent (stFolder, stNode, parentNode, node);
			}
			else
			{
				node = _categoriesTreeView.Nodes.Add(stNode);
			}

			Debug.Assert(node != null);
			nodes[stFolder] = node;
		}

		/// <summary>
		/// The node argument comes in as null. A child of the parent with the same full path is
		/// reused, and only if there is none is a new child added.
		/// </summary>
		private static TreeNode InsertFolderNode_AddChildToExistingParent(string stFolder, string stNode, TreeNode parentNode, TreeNode node)
		{
			foreach(TreeNode child in parentNode.Nodes)
			{
				if(child.FullPath == stFolder)
				{
					node = child;
					break;
				}
			}

			if(node == null)
			{
				node = parentNode.Nodes.Add(stNode);
			}
			return node;
		}

		/// <summary>
		/// Returns the currently selected ProjectTemplate or null if none was selected
		/// </summary>
		private ProjectTemplate SelectedProjectTemplate
		{
			get 
			{
				// Only the first selected item counts. Its Tag holds the ProjectTemplate stored by
				// OnCategoriesTreeViewAfterSelect.
				if(_templatesListView.SelectedItems.Count > 0)
				{
					ListViewItem item = _templatesListView.SelectedItems[0];
					return (ProjectTemplate)item.Tag;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the full path to the template folder
		/// </summary>
		private string TemplateFolder
		{
			get
			{
				// An OEM customization value for the template folder takes precedence over the
				// Templates folder under the component root.
				if(APEnvironment.Engine.OEMCustomization.HasValue("FileCommands", "TemplateFolder"))
					return APEnvironment.Engine.OEMCustomization.GetStringValue("FileCommands", "TemplateFolder");
				return System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Templates");
			}
		}

		/// <summary>
		/// Returns a proposed name for a new project file in a certain location (without extension!)
		/// </summary>
		public string DefaultFileName
		{
			get 
			{
				ProjectTemplate template = SelectedProjectTemplate;
				if(template != null)
				{
					try
					{
						// Counts up from 1 until no file with that name exists in the current
						// location. For a template default "Project.x" with extension ".x", if
						// Project1.x exists the result is "Project2". Any exception, or no
						// selected template, gives an empty string.
						int i = 1;
						string stFileName;
						do
						{
							stFileName = string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(template.DefaultFileName), i++, template.Extension);
						}
						while (AuthFile.Exists(System.IO.Path.Combine(_locationComboBox.Text, stFileName)));

						return Path.GetFileNameWithoutExtension(stFileName);
					}
					catch
					{
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Returns flags specifying how to update a project when in a newer version of the ElreVia CAE
		/// </summary>
		public string VersionUpdateFlags
		{
			get 
			{
				ProjectTemplate template = SelectedProjectTemplate;
				// Null when no template is selected.
				return template == null ? null : template.VersionUpdateFlags;
			}
		}

		/// <summary>
		/// Update the states of all controls
		/// </summary>
		private void UpdateControlStates()
		{
			// Get selected template
			ProjectTemplate template = SelectedProjectTemplate;

			// Determine error messages
			string stTemplateErrorMessage = null;
			// A message left null clears that control's error icon when passed to SetError.
			string stNameErrorMessage = null;
			string stLocationErrorMessage = null;

			// If template was selected...
			if(template != null)
			{
				// Display the template's description
				_descriptionTextBox.Text = template.Description;

				// Is the mode automatic?
				if(!_bProjectNameEditedManually)
					// Display default file name
					_nameTextBox.Text = DefaultFileName;
			}
			else
			{
				_descriptionTextBox.Text = string.Empty;
				stTemplateErrorMessage = Resources.NoTemplateSelected;
			}

			// Check if a project name was specified.
			if(_nameTextBox.Text.Trim().Length == 0)
			{
				stNameErrorMessage = Resources.NoNameSpecified;
			}
			// Checked after the empty test, so an invalid character replaces the "no name"
			// message. An empty name contains no characters, so its message stays.
			if(_nameTextBox.Text.Trim().IndexOfAny(INVALID_PROJECT_NAME_CHARS)>=0)
			{
				stNameErrorMessage = string.Format(Resources.InvalidProjectName, INVALID_PROJECT_NAME_CHARS_STRING);
			}

			// Check if a location was specified
			if(_locationComboBox.Text.Trim().Length == 0)
			{
				// Only emptiness is checked here. Whether the folder exists is handled in
				// OnOkButtonClick.
				stLocationErrorMessage = Resources.NoLocationSpecified;
			}

			// Update the error providers

			_errorProvider.SetError(_templatesListView, stTemplateErrorMessage);
			_errorProvider.SetError(_nameTextBox, stNameErrorMessage);
			_errorProvider.SetError(_locationComboBox, stLocationErrorMessage);

			// Enable OK button only if no error found
			_okButton.Enabled = stTemplateErrorMessage == null && stNameErrorMessage == null && stLocationErrorMessage == null;
		}

		#region WinForms Designer
		/// <summary>
		/// Creates the controls, applies the localized resources and connects the handlers that
		/// keep the dialog's state current. The two image lists and the error provider are created
		/// inside the components container.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewProjectDialog));
			this._categoriesLabel = new System.Windows.Forms.Label();
			this._categoriesTreeView = new System.Windows.Forms.TreeView();
			this._templatesLabel = new System.Windows.Forms.Label();
			this._templatesListView = new System.Windows.Forms.ListView();
			this._nameLabel = new System.Windows.Forms.Label();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._locationLabel = new System.Windows.Forms.Label();
			this._locationButton = new System.Windows.Forms.Button();
			this._divider = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._dynamicImageList = new System.Windows.Forms.ImageList(this.components);
			this._locationComboBox = new PELTELOR.ElreVia.Controls.Controls.AutoCompleteComboBox();
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();

			//$this
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;

				//_categoriesLabel
				this._categoriesLabel.AccessibleDescription = null;
				this._categoriesLabel.AccessibleName = null;
				resources.ApplyResources(this._categoriesLabel, "_categoriesLabel");
				this._errorProvider.SetError(this._categoriesLabel, resources.GetString("_categoriesLabel.Error"));
				this._categoriesLabel.Font = null;
				this._errorProvider.SetIconAlignment(this._categoriesLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_categoriesLabel.IconAlignment"))));
				this._errorProvider.SetIconPadding(this._categoriesLabel, ((int)(resources.GetObject("_categoriesLabel.IconPadding"))));
				this._categoriesLabel.Name = "_categoriesLabel";
	
				//_categoriesTreeView
				this._categoriesTreeView.AccessibleDescription = null;
				this._categoriesTreeView.AccessibleName = null;
				resources.ApplyResources(this._categoriesTreeView, "_categoriesTreeView");
				this._categoriesTreeView.BackgroundImage = null;
				this._errorProvider.SetError(this._categoriesTreeView, resources.GetString("_categoriesTreeView.Error"));
				this._categoriesTreeView.Font = null;
				this._errorProvider.SetIconAlignment(this._categoriesTreeView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_categoriesTreeView.IconAlignment"))));
				this._errorProvider.SetIconPadding(this._categoriesTreeView, ((int)(resources.GetObject("_categoriesTreeView.IconPadding"))));
				this._categoriesTreeView.ImageList = this._imageList;
				this._categoriesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnCategoriesTreeViewAfterSelect);
			
				//_templatesLabel
				this._templatesLabel.AccessibleDescription = null;
				this._templatesLabel.AccessibleName = null;
				resources.ApplyResources(this._templatesLabel, "_templatesLabel");
				this._errorProvider.SetError(this._templatesLabel, resources.GetString("_templatesLabel.Error"));
				this._templatesLabel.Font = null;
				this._errorProvider.SetIconAlignment(this._templatesLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_templatesLabel.IconAlignment"))));
				this._errorProvider.SetIconPadding(this._templatesLabel, ((int)(resources.GetObject("_templatesLabel.IconPadding"))));
			
				//_templatesListView
				this._templatesListView.AccessibleDescription = null;
				this._templatesListView.AccessibleName = null;
				resources.ApplyResources(this._templatesListView, "_templatesListView");
				this._templatesListView.BackgroundImage = null;
				this._errorProvider.SetError(this._templatesListView, resources.GetString("_templatesListView.Error"));
				this._templatesListView.Font = null;
				this._errorProvider.SetIconAlignment(this._templatesListView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_templatesListView.IconAlignment"))));
				this._errorProvider.SetIconPadding(this._templatesListView, ((int)(resources.GetObject("_templatesListView.IconPadding"))));
				this._templatesListView.LargeImageList = this._dynamicImageList;
				this._templatesListView.SelectedIndexChanged += new System.EventHandler(this.OnTemplatesListViewSelectedIndexChanged);
				this._templatesListView.DoubleClick += new System.EventHandler(this.OnTemplatesListViewDoubleClick);

				//_imageList
				resources.ApplyResources(this._imageList, "_imageList");
				this._imageList.Images.SetKeyName(0, "");
			
				//_dynamicImageList
				resources.ApplyResources(this._dynamicImageList, "_dynamicImageList");

			//_nameLabel
			this._nameLabel.AccessibleDescription = null;
			this._nameLabel.AccessibleName = null;
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._errorProvider.SetError(this._nameLabel, resources.GetString("_nameLabel.Error"));
			this._nameLabel.Font = null;
			this._errorProvider.SetIconAlignment(this._nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nameLabel.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._nameLabel, ((int)(resources.GetObject("_nameLabel.IconPadding"))));

			//_descriptionTextBox
			this._descriptionTextBox.AccessibleDescription = null;
			this._descriptionTextBox.AccessibleName = null;
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.BackgroundImage = null;
			this._errorProvider.SetError(this._descriptionTextBox, resources.GetString("_descriptionTextBox.Error"));
			this._descriptionTextBox.Font = null;
			this._errorProvider.SetIconAlignment(this._descriptionTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_descriptionTextBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._descriptionTextBox, ((int)(resources.GetObject("_descriptionTextBox.IconPadding"))));

			//_nameTextBox
			this._nameTextBox.AccessibleDescription = null;
			this._nameTextBox.AccessibleName = null;
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.BackgroundImage = null;
			this._errorProvider.SetError(this._nameTextBox, resources.GetString("_nameTextBox.Error"));
			this._nameTextBox.Font = null;
			this._errorProvider.SetIconAlignment(this._nameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nameTextBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._nameTextBox, ((int)(resources.GetObject("_nameTextBox.IconPadding"))));
			this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);

			//_locationLabel
			this._locationLabel.AccessibleDescription = null;
			this._locationLabel.AccessibleName = null;
			resources.ApplyResources(this._locationLabel, "_locationLabel");
			this._errorProvider.SetError(this._locationLabel, resources.GetString("_locationLabel.Error"));
			this._locationLabel.Font = null;
			this._errorProvider.SetIconAlignment(this._locationLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationLabel.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._locationLabel, ((int)(resources.GetObject("_locationLabel.IconPadding"))));

			//_locationButton
			this._locationButton.AccessibleDescription = null;
			this._locationButton.AccessibleName = null;
			resources.ApplyResources(this._locationButton, "_locationButton");
			this._locationButton.BackgroundImage = null;
			this._errorProvider.SetError(this._locationButton, resources.GetString("_locationButton.Error"));
			this._locationButton.Font = null;
			this._errorProvider.SetIconAlignment(this._locationButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._locationButton, ((int)(resources.GetObject("_locationButton.IconPadding"))));
			this._locationButton.Click += new System.EventHandler(this.OnLocationButtonClick);
			
			//_divider
			this._divider.AccessibleDescription = null;
			this._divider.AccessibleName = null;
			resources.ApplyResources(this._divider, "_divider");
			this._errorProvider.SetError(this._divider, resources.GetString("_divider.Error"));
			this._divider.Font = null;
			this._errorProvider.SetIconAlignment(this._divider, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_divider.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._divider, ((int)(resources.GetObject("_divider.IconPadding"))));
			
			//_okButton
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._errorProvider.SetError(this._okButton, resources.GetString("_okButton.Error"));
			this._okButton.Font = null;
			this._errorProvider.SetIconAlignment(this._okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
			this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);

			//cancelButton
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._errorProvider.SetError(this._cancelButton, resources.GetString("_cancelButton.Error"));
			this._cancelButton.Font = null;
			this._errorProvider.SetIconAlignment(this._cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
			
			//_locationComboBox
			this._locationComboBox.AccessibleDescription = null;
			this._locationComboBox.AccessibleName = null;
			resources.ApplyResources(this._locationComboBox, "_locationComboBox");
			this._locationComboBox.BackgroundImage = null;
			this._errorProvider.SetError(this._locationComboBox, resources.GetString("_locationComboBox.Error"));
			this._locationComboBox.Font = null;
			this._errorProvider.SetIconAlignment(this._locationComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationComboBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._locationComboBox, ((int)(resources.GetObject("_locationComboBox.IconPadding"))));
			this._locationComboBox.TextChanged += new System.EventHandler(this.OnLocationComboBoxTextChanged);

			//_folderBrowserDialog
			resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");

			//_errorProvider
			resources.ApplyResources(this._errorProvider, "_errorProvider");
			this._errorProvider.ContainerControl = this;

			//NewProjectDialog
			this.AcceptButton = _okButton;
			this.CancelButton = _cancelButton;
			this.Controls.Add(this._locationComboBox);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._locationButton);
			this.Controls.Add(this._locationLabel);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._descriptionTextBox);
			this.Controls.Add(this._nameLabel);
			this.Controls.Add(this._templatesListView);
			this.Controls.Add(this._categoriesTreeView);
			this.Controls.Add(this._categoriesLabel);
			this.Controls.Add(this._templatesLabel);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void OnCategoriesTreeViewAfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Remove all items from project templates list view.
			_templatesListView.Clear();
			// Both lists are cleared together so that the icon added for the i-th template gets
			// index i, for example index 2 for the third template.
			_dynamicImageList.Images.Clear();

			// If a node has been selected...
			if(_categoriesTreeView.SelectedNode != null)
			{
				// Get folder path from selected node.
				string stFolder = _categoriesTreeView.SelectedNode.FullPath;

				// Get templates that belong to this categorie.
				ProjectTemplate[] athe = _ptc.GetTemplates(stFolder);
				Debug.Assert(athe!=null);

				for(int i=0; i<athe.Length; i++)
				{
					// Add project template icons to image list.
					_dynamicImageList.Images.Add(athe[i].Icon);

					// Create list view item
					ListViewItem item = new ListViewItem();
					item.ImageIndex = i;
					// Assign appropriate project template to it.
					item.Tag = athe[i];
					item.Text = athe[i].Name;

					// Insert ListViewItem into the collection.
					_templatesListView.Items.Add(item);
				}
			}

			// Select the first item and update referring texts.
			if(_templatesListView.Items.Count > 0)
			{
				// Selecting an item raises SelectedIndexChanged, which updates the states. An
				// empty category calls UpdateControlStates directly, which clears the description
				// and flags the missing template.
				_templatesListView.Items[0].Selected = true;
			}
			else
			{
				UpdateControlStates();
			}
		}

		private void OnTemplatesListViewSelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnLocationButtonClick(object sender, System.EventArgs e)
		{
			// Starts the browser at the current text. Only a confirmed choice is copied back, and
			// that raises TextChanged, which revalidates.
			_folderBrowserDialog.SelectedPath = _locationComboBox.Text;
			if(_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				_locationComboBox.Text = _folderBrowserDialog.SelectedPath;
			}
		}

		private void OnNameTextBoxTextChanged(object sender, System.EventArgs e)
		{
			// The name is compared with a freshly computed default. If the default is "Project1"
			// and the user types "MyProj", the name counts as edited by hand.
			if(DefaultFileName != _nameTextBox.Text)
				this._bProjectNameEditedManually = true;
			UpdateControlStates();
		}

		private void OnLocationComboBoxTextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();		
		}

		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			// OK is enabled only after UpdateControlStates has found a selected template.
			_stTemplate = SelectedProjectTemplate.Path;
			_stName = _nameTextBox.Text;
			_stLocation = _locationComboBox.Text;

			string stError = FileCommandHelper.AssertNamingConventions(_stLocation, _stName, _stTemplate);
			if (!String.IsNullOrEmpty(stError))
			{
				APEnvironment.Engine.MessageService.Error(stError);
				_nameTextBox.Focus();
				// Setting DialogResult to None keeps the modal dialog open so the user can correct
				// the entry.
				this.DialogResult = DialogResult.None;
				return;
			}
			
			if (!Directory.Exists(_stLocation))
			{
				string stFormat = Properties.Resources.LocationNotExisting2;
				string stQuestion = string.Format(stFormat, _stLocation);
				// Yes is the default answer. Declining, or failing to create the folder, keeps the
				// dialog open.
				if (APEnvironment.Engine.MessageService.Prompt(stQuestion, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
				{
					try
					{
						Directory.CreateDirectory(_stLocation);
					}
					catch(Exception ex)
					{
						APEnvironment.Engine.MessageService.Error(ex.Message);
						this.DialogResult = DialogResult.None;
						return;
					}
				}
				else
				{
					this.DialogResult = DialogResult.None;
					return;
				}
			}

			// Save pick list entry to options
			OptionsHelper.AddNewProjectLocation(_stLocation);

			// Save selected template to options
			OptionsHelper.LastProjectTemplate = _stTemplate.Substring(TemplateFolder.Length + 1);
		}

		private void OnTemplatesListViewDoubleClick(object sender, System.EventArgs e)
		{
			if(_okButton.Enabled)
			{
				// DialogResult is set to OK first so that OnOkButtonClick can turn it back to
				// None. The form closes only if it is still OK afterwards.
				this.DialogResult = DialogResult.OK;
				OnOkButtonClick(this, EventArgs.Empty);
				if(this.DialogResult == DialogResult.OK)
				{
					this.Close();
				}
			}
		}

		private System.Windows.Forms.Label _categoriesLabel;
		private System.Windows.Forms.TreeView _categoriesTreeView;
		private System.Windows.Forms.Label _templatesLabel;
		private System.Windows.Forms.ListView _templatesListView;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _descriptionTextBox;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.Label _locationLabel;
		private System.Windows.Forms.Button _locationButton;
		private System.Windows.Forms.Label _divider;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.ImageList _dynamicImageList;
		private PELTELOR.ElreVia.Controls.Controls.AutoCompleteComboBox _locationComboBox;
		private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Button _cancelButton;
		/// <summary>
		/// Owns the image lists and the error provider, and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion
	}
}

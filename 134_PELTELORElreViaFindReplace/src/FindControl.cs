/*
 * Hosts a find panel: a search-text box with a stored pick list, option check boxes, a scope list
 * of search filters, and buttons for Find Next, Find All, Replace, scope editing and regex
 * insertion. Settings flow both ways through OptionsHelper. UpdateSettings, run on load, reads the
 * stored options into the controls, and the change handlers write each edit straight back. Before
 * a search, UpdateFindReplace copies the control values into FindReplace.Singleton, which then
 * runs FindNext or FindAll. UpdateControlStates recomputes which buttons are enabled on text
 * edits, regex toggles, primary-project switches and every timer tick.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.UIControls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.FindReplace
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/find_command.htm")]
	public partial class FindControl : UserControl
	{
		#region Construction and Disposal

		/// <summary>
		/// Only builds the child controls. The hosting view is attached later through Initialize,
		/// and option values are loaded in OnLoad.
		/// </summary>
		public FindControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Stores the view that hosts this panel, which the close button later hands to the frame.
		/// A null view throws ArgumentNullException, so once this has run _view is non-null.
		/// </summary>
		public void Initialize(IView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");
			this._view = view;
		}

		/// <summary>
		/// Rebuilds the scope list and reloads every stored option into the controls. A non-null
		/// findWhat replaces the default search text after trimming. entireProjectMode forces the
		/// project filter to be selected and is remembered for the Replace button.
		/// </summary>
		public void UpdateSettings(string findWhat, bool entireProjectMode)
		{
			// The flag is raised inside try so the finally clears it even if a filter lookup
			// throws. While it is set, the selection changes caused by clearing and refilling the
			// scope list are not written back as the stored filter.
			try
			{
				// блокируем
				this._duringUpdateSettings = true;

				this._entireProjectMode = entireProjectMode;

				// get all available search filters
				this._searchComboBox.Items.Clear();
				// The six built-in filters go in first, then the user-defined ones. The combo box
				// is Sorted, so each item's position follows its display text, not the order of
				// these Add calls. Index 0 below therefore means the alphabetically first entry.
				this._searchComboBox.Items.Add(new SearchFilterItem(new EntireProjectSearchFilter()));
				this._searchComboBox.Items.Add(new SearchFilterItem(new EntireProjectAndAllSourceLibrariesSearchFilter()));
				this._searchComboBox.Items.Add(new SearchFilterItem(new AllOpenEditorsSearchFilter()));
				this._searchComboBox.Items.Add(new SearchFilterItem(new ActiveEditorSearchFilter()));
				this._searchComboBox.Items.Add(new SearchFilterItem(new SelectionOnlySearchFilter()));

				// TR5371: A technological object can have subobjects. With this feature the call "Find all" and "Replace all" should also search in the subobject
				this._searchComboBox.Items.Add(new SearchFilterItem(new SelectedObjectsRecursiveSearchFilter()));

				// Each stored name is resolved to its filter and wrapped the same way as the
				// built-ins. The Debug.Assert calls check only in debug builds.
				string[] names = OptionsHelper.UserDefinedSearchFilterNames;
				System.Diagnostics.Debug.Assert(names != null);
				foreach (string name in names)
				{
					ISearchFilter filter = OptionsHelper.GetUserDefinedSearchFilter(name);
					System.Diagnostics.Debug.Assert(filter != null);
					SearchFilterItem item = new SearchFilterItem(filter);
					_searchComboBox.Items.Add(item);
				}

				// Entire-project mode takes precedence, then the filter stored in options, and
				// otherwise nothing. For example, with entireProjectMode false and no stored
				// filter, itemToSelect stays null and the else branch selects index 0.
				SearchFilterItem itemToSelect = null;
				if (entireProjectMode)
				{
					itemToSelect = new SearchFilterItem(Common.Filter_Project);
				}
				else if (OptionsHelper.SelectedSearchFilter != null)
				{
					itemToSelect = new SearchFilterItem(OptionsHelper.SelectedSearchFilter);
				}

				// select search filter
				if (itemToSelect != null)
				{
					// IndexOf relies on Equals to match this newly built wrapper against an entry
					// already in the list.
					int index = this._searchComboBox.Items.IndexOf(itemToSelect);
					// When no entry matches, a selection-only filter is not added and the first
					// entry is shown instead. Any other filter is appended, and because the list
					// is sorted, the index returned by Add is where it landed. That index then
					// becomes the selection.
					if (index < 0)
					{
						// boxes with filter "Entire project" or "Selection only" must always exist in the
						// combo box because the local entries in the dialog for the filter doesn't match
						// because the names of the objects can be different.
						if (itemToSelect.Filter is SelectionOnlySearchFilter)
						{
							index = 0; // in this case simply display the first entry
						}
						else
						{
							index = this._searchComboBox.Items.Add(itemToSelect);
						}
					}

					this._searchComboBox.SelectedIndex = index;
				}
				else
				{
					this._searchComboBox.SelectedIndex = 0;
				}

				ComboBoxHelper.AdjustComboBoxDropDownWidth(this._searchComboBox, EventArgs.Empty);

				// Assigning Checked raises CheckedChanged whenever the value differs, and the
				// handlers write the same value back to OptionsHelper. The regex handler also
				// refreshes the button states at this point.
				this._matchCaseCheckBox.Checked = OptionsHelper.MatchCase;
				this._matchWholeWordCheckBox.Checked = OptionsHelper.MatchWholeWord;
				this._searchUpCheckBox.Checked = OptionsHelper.SearchUp;
				this._useRegularExpressionsCheckBox.Checked = OptionsHelper.UseRegularExpressions;

				string[] findWhatPickList = OptionsHelper.FindWhatPickList;
				string[] replaceWithPickList = OptionsHelper.ReplaceWithPickList;

				System.Diagnostics.Debug.Assert(findWhatPickList != null);
				System.Diagnostics.Debug.Assert(replaceWithPickList != null);

				// The first pick-list entry becomes the default search text, and an explicit
				// findWhat then overrides it. Example: a pick list of "foo" then "bar" with
				// findWhat "  baz " leaves "baz". An empty list with a null findWhat leaves the
				// text as it was.
				if (findWhatPickList.Length > 0)
				{
					this._findWhatComboBox.Text = findWhatPickList[0];
				}

				if (findWhat != null)
				{
					this._findWhatComboBox.Text = findWhat.Trim();
				}
			}
			finally
			{
				// отменяем блокировку
				this._duringUpdateSettings = false;
			}
		}

		/// <summary>
		/// Returns the text exactly as typed, untrimmed. Only the value passed into UpdateSettings
		/// is trimmed.
		/// </summary>
		public string FindWhat
		{
			get
			{
				return this._findWhatComboBox.Text;
			}
		}

		/// <summary>
		/// Detaches the project-switch handler that OnLoad attached before the designer components
		/// are disposed. Otherwise the engine-level event would still hold a reference to this
		/// control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Loads the options with no preset text and not in entire-project mode. It then subscribes
		/// to primary-project switches so the find buttons follow whether a project is open.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			UpdateSettings(null, false);

			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
		}

		/// <summary>
		/// Find Next and Find All need both non-empty search text and an open primary project. The
		/// regex helper button is enabled only while regex is on, and Search Up is disabled while
		/// regex is on. Example: text "abc" with no primary project leaves both find buttons
		/// disabled.
		/// </summary>
		private void UpdateControlStates()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			bool findWhatEmpty = (this._findWhatComboBox.Text.Length == 0);
			bool useRegEx = this._useRegularExpressionsCheckBox.Checked;

			this._findNextButton.Enabled  = ! findWhatEmpty && project != null;
			this._findAllButton.Enabled = ! findWhatEmpty && project != null;
			this._findWhatButton.Enabled  = useRegEx;
			this._searchUpCheckBox.Enabled = ! useRegEx;
		}

		/// <summary>
		/// Inserts a regex fragment over the saved selection, then selects a placeholder inside it.
		/// nCursorLeft counts back from the end of the insertion to the placeholder start, and
		/// nSelectionLength is the placeholder's length. Example: inserting "{n,m}" at position 5
		/// ends at 10; 10 - 4 = 6 with length 3 selects "n,m".
		/// </summary>
		private void InsertFindWhatRegex(string stRegex, int nCursorLeft, int nSelectionLength)
		{
			// The saved range is only written by this method, so it starts at 0 and each insertion
			// goes where the previous one ended. Setting SelectedText then replaces exactly that
			// range.
			this._findWhatComboBox.SelectionStart  = this._nFindWhatSelectionStart;
			this._findWhatComboBox.SelectionLength = this._nFindWhatSelectionLength;
			this._findWhatComboBox.SelectedText    = stRegex;

			// save new position - pasting replaces selection which could stretch over masked search text
			this._nFindWhatSelectionStart  = this._findWhatComboBox.SelectionStart;
			this._nFindWhatSelectionLength = this._findWhatComboBox.SelectionLength;

			// Focus returns to the text box after the menu closes, and the placeholder selection
			// is applied last so it is what remains selected.
			this._findWhatComboBox.Focus();
			this._findWhatComboBox.SelectionStart  = this._nFindWhatSelectionStart - nCursorLeft;
			this._findWhatComboBox.SelectionLength = nSelectionLength;
		}

		/// <summary>
		/// Transfers the settings from this dialog box to the find-replace singleton.
		/// </summary>
		private void UpdateFindReplace()
		{
			FindReplace.Singleton.FindWhat = this._findWhatComboBox.Text;
			// Replacement text is always cleared here, so a find started from this panel never
			// carries a replace string into the singleton.
			FindReplace.Singleton.ReplaceWith = string.Empty;
			FindReplace.Singleton.MatchCase = this._matchCaseCheckBox.Checked;
			FindReplace.Singleton.MatchWholeWord = this._matchWholeWordCheckBox.Checked;
			FindReplace.Singleton.SearchUp = this._searchUpCheckBox.Checked;
			FindReplace.Singleton.UseRegularExpressions = this._useRegularExpressionsCheckBox.Checked;
			FindReplace.Singleton.Filter = (_searchComboBox.SelectedItem as SearchFilterItem).Filter;
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindControl));
			this._closeButton = new System.Windows.Forms.Button();
			this._replaceButton = new System.Windows.Forms.Button();
			this._findNextButton = new System.Windows.Forms.Button();
			this._searchButton = new System.Windows.Forms.Button();
			this._findWhatButton = new System.Windows.Forms.Button();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this._searchComboBox = new System.Windows.Forms.ComboBox();
			this._findWhatComboBox = new System.Windows.Forms.ComboBox();
			this._searchLabel = new System.Windows.Forms.Label();
			this._useRegularExpressionsCheckBox = new System.Windows.Forms.CheckBox();
			this._searchUpCheckBox = new System.Windows.Forms.CheckBox();
			this._matchWholeWordCheckBox = new System.Windows.Forms.CheckBox();
			this._matchCaseCheckBox = new System.Windows.Forms.CheckBox();
			this._findWhatLabel = new System.Windows.Forms.Label();
			this._findAllButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._closeButton.Name = "_closeButton";
			this._closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// _replaceButton
			// 
			resources.ApplyResources(this._replaceButton, "_replaceButton");
			this._replaceButton.Name = "_replaceButton";
			this._replaceButton.Click += new System.EventHandler(this.OnReplaceButtonClick);
			// 
			// _findNextButton
			// 
			resources.ApplyResources(this._findNextButton, "_findNextButton");
			this._findNextButton.Name = "_findNextButton";
			this._findNextButton.Click += new System.EventHandler(this.OnFindNextButtonClick);
			// 
			// _searchButton
			// 
			resources.ApplyResources(this._searchButton, "_searchButton");
			this._searchButton.Name = "_searchButton";
			this._searchButton.Click += new System.EventHandler(this.OnSearchButtonClick);
			// 
			// _findWhatButton
			// 
			resources.ApplyResources(this._findWhatButton, "_findWhatButton");
			this._findWhatButton.Name = "_findWhatButton";
			this._findWhatButton.Click += new System.EventHandler(this.OnFindWhatButtonClick);
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// _searchComboBox
			// 
			resources.ApplyResources(this._searchComboBox, "_searchComboBox");
			this._searchComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._searchComboBox.Name = "_searchComboBox";
			this._searchComboBox.Sorted = true;
			this._searchComboBox.SelectedIndexChanged += new System.EventHandler(this.OnSearchComboBoxSelectedIndexChanged);
			this._searchComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnSearchComboBoxKeyPress);
			// 
			// _findWhatComboBox
			// 
			resources.ApplyResources(this._findWhatComboBox, "_findWhatComboBox");
			this._findWhatComboBox.Name = "_findWhatComboBox";
			this._findWhatComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnFindWhatComboBoxKeyPress);
			this._findWhatComboBox.Validated += new System.EventHandler(this.OnFindWhatComboBoxValidated);
			this._findWhatComboBox.DropDown += new System.EventHandler(this.OnFindWhatComboBoxDropDown);
			this._findWhatComboBox.TextChanged += new System.EventHandler(this.OnFindWhatComboBoxTextChanged);
			// 
			// _searchLabel
			// 
			resources.ApplyResources(this._searchLabel, "_searchLabel");
			this._searchLabel.Name = "_searchLabel";
			// 
			// _useRegularExpressionsCheckBox
			// 
			resources.ApplyResources(this._useRegularExpressionsCheckBox, "_useRegularExpressionsCheckBox");
			this._useRegularExpressionsCheckBox.Name = "_useRegularExpressionsCheckBox";
			this._useRegularExpressionsCheckBox.CheckedChanged += new System.EventHandler(this.OnUseRegularExpressionsCheckBoxCheckedChanged);
			// 
			// _searchUpCheckBox
			// 
			resources.ApplyResources(this._searchUpCheckBox, "_searchUpCheckBox");
			this._searchUpCheckBox.Name = "_searchUpCheckBox";
			this._searchUpCheckBox.CheckedChanged += new System.EventHandler(this.OnSearchUpCheckBoxCheckedChanged);
			// 
			// _matchWholeWordCheckBox
			// 
			resources.ApplyResources(this._matchWholeWordCheckBox, "_matchWholeWordCheckBox");
			this._matchWholeWordCheckBox.Name = "_matchWholeWordCheckBox";
			this._matchWholeWordCheckBox.CheckedChanged += new System.EventHandler(this.OnMatchWholeWordCheckBoxCheckedChanged);
			// 
			// _matchCaseCheckBox
			// 
			resources.ApplyResources(this._matchCaseCheckBox, "_matchCaseCheckBox");
			this._matchCaseCheckBox.Name = "_matchCaseCheckBox";
			this._matchCaseCheckBox.CheckedChanged += new System.EventHandler(this.OnMatchCaseCheckBoxCheckedChanged);
			// 
			// _findWhatLabel
			// 
			resources.ApplyResources(this._findWhatLabel, "_findWhatLabel");
			this._findWhatLabel.Name = "_findWhatLabel";
			// 
			// _findAllButton
			// 
			resources.ApplyResources(this._findAllButton, "_findAllButton");
			this._findAllButton.Name = "_findAllButton";
			this._findAllButton.Click += new System.EventHandler(this.OnFindAllButtonClick);
			// 
			// FindControl
			// 
			this.Controls.Add(this._findAllButton);
			this.Controls.Add(this._replaceButton);
			this.Controls.Add(this._findNextButton);
			this.Controls.Add(this._searchButton);
			this.Controls.Add(this._findWhatButton);
			this.Controls.Add(this._searchComboBox);
			this.Controls.Add(this._findWhatComboBox);
			this.Controls.Add(this._searchLabel);
			this.Controls.Add(this._useRegularExpressionsCheckBox);
			this.Controls.Add(this._searchUpCheckBox);
			this.Controls.Add(this._matchWholeWordCheckBox);
			this.Controls.Add(this._matchCaseCheckBox);
			this.Controls.Add(this._findWhatLabel);
			this.Controls.Add(this._closeButton);
			resources.ApplyResources(this, "$this");
			this.MinimumSize = new System.Drawing.Size(392, 112);
			this.Name = "FindControl";
			this.ResumeLayout(false);

		}
		#endregion

		#region Private methods
		#region event handler
		/// <summary>
		/// Closes the hosting view through the frame, using the view stored by Initialize.
		/// </summary>
		private void OnCloseButtonClick(object sender, System.EventArgs e)
		{
			System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
			APEnvironment.Engine.Frame.CloseView(this._view);
		}

		/// <summary>
		/// Each edit can make the text empty or non-empty, which decides whether the find buttons
		/// are enabled.
		/// </summary>
		private void OnFindWhatComboBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Refreshes the button states before persisting the setting, because the toggle also
		/// switches the helper button and Search Up.
		/// </summary>
		private void OnUseRegularExpressionsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
			OptionsHelper.UseRegularExpressions = _useRegularExpressionsCheckBox.Checked;
		}

		/// <summary>
		/// Builds a fresh context menu on each click with five categories. The labels come from
		/// resources, and each item is bound to a handler that inserts one fixed fragment. The menu
		/// is shown just below the helper button.
		/// </summary>
		private void OnFindWhatButtonClick(object sender, EventArgs e)
		{
			ContextMenu contextMenu = new ContextMenu();
			MenuItem menuItemSingleChar	   = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_0"));
			MenuItem menuItemRepetitions   = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_1"));
			MenuItem menuItemAlternation   = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_2"));
			MenuItem menuItemAlternation2  = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_3"));
			MenuItem menuItemOtherEscapes  = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_4"));

			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_00"), new EventHandler(this.OnRegExp00Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_01"), new EventHandler(this.OnRegExp01Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_02"), new EventHandler(this.OnRegExp02Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_03"), new EventHandler(this.OnRegExp03Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_04"), new EventHandler(this.OnRegExp04Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_05"), new EventHandler(this.OnRegExp05Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_06"), new EventHandler(this.OnRegExp06Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_07"), new EventHandler(this.OnRegExp07Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_08"), new EventHandler(this.OnRegExp08Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_09"), new EventHandler(this.OnRegExp09Clicked));
			menuItemSingleChar.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_0A"), new EventHandler(this.OnRegExp0AClicked));

			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_10"), new EventHandler(this.OnRegExp10Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_11"), new EventHandler(this.OnRegExp11Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_12"), new EventHandler(this.OnRegExp12Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_13"), new EventHandler(this.OnRegExp13Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_14"), new EventHandler(this.OnRegExp14Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_15"), new EventHandler(this.OnRegExp15Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_16"), new EventHandler(this.OnRegExp16Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_17"), new EventHandler(this.OnRegExp17Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_18"), new EventHandler(this.OnRegExp18Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_19"), new EventHandler(this.OnRegExp19Clicked));
			menuItemRepetitions.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_1A"), new EventHandler(this.OnRegExp1AClicked));

			menuItemAlternation.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_20"), new EventHandler(this.OnRegExp20Clicked));
			menuItemAlternation.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_21"), new EventHandler(this.OnRegExp21Clicked));
			menuItemAlternation.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_22"), new EventHandler(this.OnRegExp22Clicked));

			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_30"), new EventHandler(this.OnRegExp30Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_31"), new EventHandler(this.OnRegExp31Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_32"), new EventHandler(this.OnRegExp32Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_33"), new EventHandler(this.OnRegExp33Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_34"), new EventHandler(this.OnRegExp34Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_35"), new EventHandler(this.OnRegExp35Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_36"), new EventHandler(this.OnRegExp36Clicked));
			menuItemAlternation2.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_37"), new EventHandler(this.OnRegExp37Clicked));

			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_40"), new EventHandler(this.OnRegExp40Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_41"), new EventHandler(this.OnRegExp41Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_42"), new EventHandler(this.OnRegExp42Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_43"), new EventHandler(this.OnRegExp43Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_44"), new EventHandler(this.OnRegExp44Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_45"), new EventHandler(this.OnRegExp45Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_46"), new EventHandler(this.OnRegExp46Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_47"), new EventHandler(this.OnRegExp47Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_48"), new EventHandler(this.OnRegExp48Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_49"), new EventHandler(this.OnRegExp49Clicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_4A"), new EventHandler(this.OnRegExp4AClicked));
			menuItemOtherEscapes.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_4B"), new EventHandler(this.OnRegExp4BClicked));

			contextMenu.Show(this, new System.Drawing.Point(_findWhatButton.Left, _findWhatButton.Bottom));
		}

		/// <summary>
		/// Fragments without a placeholder pass 0 and 0, so the caret stays right after the
		/// insertion with nothing selected.
		/// </summary>
		private void OnRegExp00Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex(".",     0, 0); }
		private void OnRegExp01Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\w",   0, 0); }
		private void OnRegExp02Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\s",   0, 0); }
		private void OnRegExp03Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\d",   0, 0); }
		private void OnRegExp04Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\b",   0, 0); }
		private void OnRegExp05Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\W",   0, 0); }
		private void OnRegExp06Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\S",   0, 0); }
		private void OnRegExp07Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\D",   0, 0); }
		private void OnRegExp08Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\B",   0, 0); }
		private void OnRegExp09Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("^",     0, 0); }
		private void OnRegExp0AClicked(object sender, EventArgs e) { this.InsertFindWhatRegex("$",     0, 0); }

		private void OnRegExp10Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("*",       0, 0); }
		private void OnRegExp11Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("+",       0, 0); }
		private void OnRegExp12Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("?",       0, 0); }
		/// <summary>
		/// "{n}" ends three characters after its start; stepping back 2 lands on the n, and length
		/// 1 selects it.
		/// </summary>
		private void OnRegExp13Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("{n}",     2, 1); }
		private void OnRegExp14Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("{n,m}",   4, 3); }
		/// <summary>
		/// "{n,}" stepping back 3 from its end lands on n, and length 1 selects only that n.
		/// </summary>
		private void OnRegExp15Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("{n,}",    3, 1); }
		private void OnRegExp16Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("*?",      0, 0); }
		private void OnRegExp17Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("+?",      0, 0); }
		private void OnRegExp18Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("??",      0, 0); }
		/// <summary>
		/// "{n,m}?" stepping back 5 from its end lands on n, and length 3 selects "n,m".
		/// </summary>
		private void OnRegExp19Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("{n,m}?",  5, 3); }
		private void OnRegExp1AClicked(object sender, EventArgs e) { this.InsertFindWhatRegex("{n,}?",   4, 1); }

		/// <summary>
		/// Both bracket forms step back 6 and select 5, which selects "aeiou"; the caret ends just
		/// before the closing bracket's letters start.
		/// </summary>
		private void OnRegExp20Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("[aeiou]", 6, 5); }
		private void OnRegExp21Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("[^aeiou]", 6, 5); }
		private void OnRegExp22Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("|", 0, 0); }

		/// <summary>
		/// Stepping back 4 from the end of "(exp)" lands on e, and length 3 selects "exp". The
		/// lookaround forms below share these numbers because "exp)" is always their last four
		/// characters.
		/// </summary>
		private void OnRegExp30Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(exp)",     4, 3); }
		/// <summary>
		/// "(?&lt;name&gt;exp)" is 12 characters; 12 - 9 = 3 is the n of name, and length 4 selects
		/// "name".
		/// </summary>
		private void OnRegExp31Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?<name>exp)", 9, 4); }
		private void OnRegExp32Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?:exp)",  4, 3); }
		private void OnRegExp33Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?=exp)",   4, 3); }
		private void OnRegExp34Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?<=exp)",  4, 3); }
		private void OnRegExp35Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?!exp)",   4, 3); }
		private void OnRegExp36Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?<!exp)",  4, 3); }
		/// <summary>
		/// "(?#comment)" is 11 characters; 11 - 8 = 3 lands on c, and length 7 selects "comment".
		/// </summary>
		private void OnRegExp37Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("(?#comment)", 8, 7); }

		private void OnRegExp40Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\a", 0, 0); }
		private void OnRegExp41Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\b", 0, 0); }
		private void OnRegExp42Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\t", 0, 0); }
		private void OnRegExp43Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\r", 0, 0); }
		private void OnRegExp44Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\v", 0, 0); }
		private void OnRegExp45Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\f", 0, 0); }
		private void OnRegExp46Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\n", 0, 0); }
		private void OnRegExp47Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\e", 0, 0); }
		/// <summary>
		/// In the numeric escapes, the placeholder is the trailing run of n's: back 3 length 3
		/// selects "nnn", back 2 length 2 selects "nn", back 4 length 4 selects "nnnn".
		/// </summary>
		private void OnRegExp48Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\nnn", 3, 3); }
		private void OnRegExp49Clicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\xnn", 2, 2); }
		private void OnRegExp4AClicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\unnnn", 4, 4); }
		/// <summary>
		/// "\p{name}" is 8 characters; 8 - 5 = 3 lands on the n of name, and length 4 selects
		/// "name".
		/// </summary>
		private void OnRegExp4BClicked(object sender, EventArgs e) { this.InsertFindWhatRegex("\\p{name}", 5, 4); }

		/// <summary>
		/// Opens the scope dialog preset to the stored filter. On OK the chosen filter is stored in
		/// options and selected, and it is appended first if no equal entry exists. Setting
		/// SelectedIndex also runs the selection handler, which stores the same filter again.
		/// Cancel leaves both the list and the options unchanged.
		/// </summary>
		private void OnSearchButtonClick(object sender, EventArgs e)
		{
			SearchDialog dlg = new SearchDialog();
			dlg.Filter = OptionsHelper.SelectedSearchFilter;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				OptionsHelper.SelectedSearchFilter = dlg.Filter;
				SearchFilterItem item = new SearchFilterItem(dlg.Filter);
				int index = _searchComboBox.Items.IndexOf(item);
				if (index < 0)
				{
					index = _searchComboBox.Items.Add(item);
				}
				_searchComboBox.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Persists the user's scope choice whenever the selection changes. This is skipped during
		/// UpdateSettings, whose clearing and refilling of the list would otherwise overwrite the
		/// stored filter with temporary selections.
		/// </summary>
		private void OnSearchComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// если блокировка, то выходим
			if (this._duringUpdateSettings)
			{
				return;
			}

			SearchFilterItem item = _searchComboBox.SelectedItem as SearchFilterItem;
			System.Diagnostics.Debug.Assert(item != null);
			OptionsHelper.SelectedSearchFilter = item.Filter;
		}

		/// <summary>
		/// Each option check box writes straight through to OptionsHelper, so the stored options
		/// track the panel without a separate save step.
		/// </summary>
		private void OnMatchCaseCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			OptionsHelper.MatchCase = this._matchCaseCheckBox.Checked;
		}

		private void OnMatchWholeWordCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			OptionsHelper.MatchWholeWord = this._matchWholeWordCheckBox.Checked;
		}

		private void OnSearchUpCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			OptionsHelper.SearchUp = this._searchUpCheckBox.Checked;
		}

		/// <summary>
		/// Runs when the text box passes validation. Non-empty text is added to the stored pick
		/// list, and empty text never is.
		/// </summary>
		private void OnFindWhatComboBoxValidated(object sender, EventArgs e)
		{
			if (this._findWhatComboBox.Text.Length > 0)
			{
				OptionsHelper.AddToFindWhatPickList(this._findWhatComboBox.Text);
			}
		}

		/// <summary>
		/// The drop-down entries are rebuilt from the stored pick list each time it opens, so text
		/// added on validation appears the next time the list is opened.
		/// </summary>
		private void OnFindWhatComboBoxDropDown(object sender, System.EventArgs e)
		{
			this._findWhatComboBox.Items.Clear();
			string[] findWhatPickList = OptionsHelper.FindWhatPickList;
			System.Diagnostics.Debug.Assert(findWhatPickList != null);
			foreach (string item in findWhatPickList)
			{
				this._findWhatComboBox.Items.Add(item);
			}
		}

		/// <summary>
		/// The old and new project are not used; only the presence of a primary project matters,
		/// and UpdateControlStates reads that itself.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			UpdateControlStates();
		}

		// The timer keeps the buttons in step with states that raise no event here (e.g. a project closed elsewhere).
		private void OnTimerTick(object sender, EventArgs e)
		{
			// The designer enables this timer without setting an interval, so it ticks at the
			// Windows Forms default of 100 ms while the control exists.
			UpdateControlStates();
		}

		/// <summary>
		/// Copies the panel's settings into the singleton and runs one Find Next under a wait
		/// cursor. Any exception is reported through the message service instead of propagating.
		/// The finally restores the cursor and focus whether or not the search succeeded.
		/// </summary>
		private void OnFindNextButtonClick(object sender, EventArgs e)
		{
			// Go find the next occurrence of the search string.
			UpdateFindReplace();
			try
			{
				this.Cursor = Cursors.WaitCursor;
				FindReplace.Singleton.FindNext();
			}
			catch (Exception exc)
			{
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				this.Focus();
			}
		}

		/// <summary>
		/// Does not copy the panel settings itself; it runs a replace command as a batch with its
		/// own default arguments. The project-wide command is chosen when the panel was last loaded
		/// in entire-project mode.
		/// </summary>
		private void OnReplaceButtonClick(object sender, EventArgs e)
		{
			IStandardCommand cmd;
			if (!_entireProjectMode)
			{
				cmd = new ReplaceCommand();
			}
			else
			{
				cmd = new ReplaceProjectCommand();
			}

			cmd.ExecuteBatch(cmd.CreateBatchArguments());
		}

		/// <summary>
		/// Same sequence as Find Next: settings are copied first, errors become messages, and
		/// cursor and focus are restored. Here the singleton collects every match instead of moving
		/// to the next one.
		/// </summary>
		private void OnFindAllButtonClick(object sender, EventArgs e)
		{
			// Find all occurrences of the search string.
			UpdateFindReplace();
			try
			{
				this.Cursor = Cursors.WaitCursor;
				FindReplace.Singleton.FindAll();
			}
			catch (Exception exc)
			{
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				this.Focus();
			}
		}

		/// <summary>
		/// Only Enter ('\r') is acted on, and it takes the same path as clicking Find Next. Other
		/// keys pass through, and e.Handled is never set.
		/// </summary>
		private void HandleEnter(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				this.OnFindNextButtonClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The search text box and the scope list both route Enter to Find Next.
		/// </summary>
		private void OnFindWhatComboBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			HandleEnter(e);
		}

		private void OnSearchComboBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			this.HandleEnter(e);
		}

		#endregion
		#endregion

		#region Internal Methods
		/// <summary>
		/// Select-all applies only to the search text box while it holds focus. It does nothing
		/// before the window handle exists or after disposal.
		/// </summary>
		internal void HandleSelectAll()
		{
			if (!this.IsHandleCreated || this.IsDisposed)
			{
				return;
			}
			if (_findWhatComboBox.ContainsFocus)
			{
				_findWhatComboBox.SelectAll();
			}
		}

		/// <summary>
		/// Delete follows the same focus and handle checks as select-all, and then hands the combo
		/// box to a shared helper.
		/// </summary>
		internal void HandleDelete()
		{
			if (!this.IsHandleCreated || this.IsDisposed)
			{
				return;
			}
			if (_findWhatComboBox.ContainsFocus)
			{
				Common.HandleDeleteForComboBox(_findWhatComboBox);
			}
		}
		#endregion

		#region Members
		/// <summary>
		/// Set by Initialize and used only to close the hosting view.
		/// </summary>
		private IView _view;
		/// <summary>
		/// Start and length of the range where the next regex fragment is inserted; only
		/// InsertFindWhatRegex updates them.
		/// </summary>
		private int _nFindWhatSelectionStart;
		private int _nFindWhatSelectionLength;

		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.Button _replaceButton;
		private System.Windows.Forms.Button _findNextButton;
		private System.Windows.Forms.Button _searchButton;
		private System.Windows.Forms.Button _findWhatButton;
		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.ComboBox _searchComboBox;
		private System.Windows.Forms.ComboBox _findWhatComboBox;
		private System.Windows.Forms.Label _searchLabel;
		private System.Windows.Forms.CheckBox _useRegularExpressionsCheckBox;
		private System.Windows.Forms.CheckBox _searchUpCheckBox;
		private System.Windows.Forms.CheckBox _matchWholeWordCheckBox;
		private System.Windows.Forms.CheckBox _matchCaseCheckBox;
		private System.Windows.Forms.Label _findWhatLabel;
		private System.Windows.Forms.Button _findAllButton;

		private System.ComponentModel.IContainer components;
		private int nSparseTimer;
		/// <summary>
		/// True only while UpdateSettings runs, so that the scope selection handler skips writing
		/// to options.
		/// </summary>
		private bool _duringUpdateSettings;
		/// <summary>
		/// Set by each UpdateSettings call; the Replace button reads it to choose between the two
		/// replace commands.
		/// </summary>
		private bool _entireProjectMode; // true if we must find and replace the entire project not only selected object
		#endregion
	}
}

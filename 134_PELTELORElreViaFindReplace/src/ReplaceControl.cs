/*
 * A Windows Forms panel for find and replace, kept in step with stored options through
 * OptionsHelper. On load, UpdateSettings fills the fields from OptionsHelper. After that, each
 * check box change and scope choice is written straight back. Every Find or Replace button first
 * copies all field values onto FindReplace.Singleton through UpdateFindReplace and then calls the
 * matching action there, reporting any exception through the message service. Two pop-up menus
 * insert regular-expression snippets into the text fields at a remembered selection. A timer and
 * the primary-project event keep the button states current. Initialize must supply the view before
 * Close can work, and Dispose removes the project subscription that OnLoad added.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Common;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// User control for search & replace.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_replace.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/replace_command.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Replace.htm")]
	public partial class ReplaceControl : UserControl
	{
		#region Constructors

		/// <summary>
		/// The designer builds and wires every child control here; the view is not known yet and
		/// arrives later through Initialize.
		/// </summary>
		public ReplaceControl()
		{
			// Initialize Windows Forms Designer support
			InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Initializes the control with the associated view.
		/// </summary>
		/// <param name="view">The view to initialize with.</param>
		public void Initialize(IView view)
		{
			// The stored view is used only by the Close button, which hands it to the frame to
			// close this panel.
			_view = view ?? throw new ArgumentNullException("view");
		}

		/// <summary>
		/// Updates all settings.
		/// </summary>
		/// <param name="findWhat">The search expression to display in the "Find What" field (optional).</param>
		/// <param name="entireProjectMode"><c>true</c> to select the "Entire Project" search filter; <c>false</c> otherwise.</param>
		public void UpdateSettings(string findWhat, bool entireProjectMode)
		{
			// The try/finally makes sure the suppression flag is cleared even if filling the lists
			// throws, so later scope choices still reach OptionsHelper.
			try
			{
				// While this flag is set, OnSearchComboBoxSelectedIndexChanged returns early, so
				// clearing and refilling the scope list does not overwrite the stored filter with
				// whatever entry happens to be selected meanwhile.
				_duringUpdateSettings = true;

				// The scope list is rebuilt from scratch on every call, so calling UpdateSettings
				// again does not duplicate the five built-in scopes.
				_searchComboBox.Items.Clear();
				_searchComboBox.Items.Add(new SearchFilterItem(new EntireProjectSearchFilter()));
				_searchComboBox.Items.Add(new SearchFilterItem(new EntireProjectAndAllSourceLibrariesSearchFilter()));
				_searchComboBox.Items.Add(new SearchFilterItem(new AllOpenEditorsSearchFilter()));
				_searchComboBox.Items.Add(new SearchFilterItem(new ActiveEditorSearchFilter()));
				_searchComboBox.Items.Add(new SearchFilterItem(new SelectionOnlySearchFilter()));

				// User-defined filters come after the built-ins. Debug.Assert is dropped from
				// release builds, so a null name list or a null filter is not caught here in
				// release.
				string[] searchFilterNames = OptionsHelper.UserDefinedSearchFilterNames;
				Debug.Assert(searchFilterNames != null);

				foreach (string searchFilterName in searchFilterNames)
				{
					ISearchFilter searchFilter = OptionsHelper.GetUserDefinedSearchFilter(searchFilterName);
					Debug.Assert(searchFilter != null);
					_searchComboBox.Items.Add(new SearchFilterItem(searchFilter));
				}

				// The scope is chosen in this order: Common.Filter_Project when entireProjectMode
				// is true, else the stored selected filter, else none. With entireProjectMode
				// false and no stored filter, the list falls back to index 0.
				SearchFilterItem searchComboBoxItem = null;

				if (entireProjectMode)
					searchComboBoxItem = new SearchFilterItem(Common.Filter_Project);
				else if (OptionsHelper.SelectedSearchFilter != null)
					searchComboBoxItem = new SearchFilterItem(OptionsHelper.SelectedSearchFilter);

				if (searchComboBoxItem != null)
				{
					// IndexOf finds an existing entry only if SearchFilterItem's Equals treats two
					// separate wrappers as equal; otherwise the wrapper is appended. Because the
					// combo box is Sorted, Add returns the entry's sorted position, which is the
					// index used.
					int nIndex = _searchComboBox.Items.IndexOf(searchComboBoxItem);
					if (nIndex < 0)
						nIndex = _searchComboBox.Items.Add(searchComboBoxItem);
					_searchComboBox.SelectedIndex = nIndex;
				}
				else
					_searchComboBox.SelectedIndex = 0;

				// This runs after every item, including any added for the selection, is in the
				// list.
				ComboBoxHelper.AdjustComboBoxDropDownWidth(_searchComboBox, EventArgs.Empty);

				// Setting these check boxes raises their CheckedChanged handlers when the value
				// changes. Those handlers write the same values back to OptionsHelper, and the
				// regex box also refreshes the control states.
				_matchCaseCheckBox.Checked = OptionsHelper.MatchCase;
				_matchWholeWordCheckBox.Checked = OptionsHelper.MatchWholeWord;
				_searchUpCheckBox.Checked = OptionsHelper.SearchUp;
				_useRegularExpressionsCheckBox.Checked = OptionsHelper.UseRegularExpressions;
				_keepOpenCheckBox.Checked = OptionsHelper.KeepModifiedObjectsOpen;

				string[] findWhatPickList = OptionsHelper.FindWhatPickList;
				string[] replaceWithPickList = OptionsHelper.ReplaceWithPickList;

				Debug.Assert(findWhatPickList != null);
				Debug.Assert(replaceWithPickList != null);

				// The newest pick-list entry (index 0) becomes the initial text; an empty list
				// leaves the field as it was.
				if (findWhatPickList.Length != 0)
					_findWhatComboBox.Text = findWhatPickList[0];
				if (replaceWithPickList.Length != 0)
					_replaceWithComboBox.Text = replaceWithPickList[0];

				// An explicit search text overrides the pick-list entry and is trimmed, so " foo "
				// shows as "foo".
				if (findWhat != null)
					_findWhatComboBox.Text = findWhat.Trim();
			}
			finally
			{
				_duringUpdateSettings = false;
			}
		}

		/// <summary>
		/// Gets the search pattern in the "Find What" field.
		/// </summary>
		/// <value>The search pattern in the "Find What" field.</value>
		public string FindWhat
		{
			// This returns the raw field text, without trimming, exactly as UpdateFindReplace
			// passes it on.
			get { return _findWhatComboBox.Text; }
		}

		/// <summary>
		/// Releases the components of this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// This undoes the subscription made in OnLoad, so the project collection no longer
			// calls into a disposed control.
			if (disposing)
				APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Event Handlers

		#region Standard Events

		/// <see cref="UserControl.OnLoad"/>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The fields are loaded without a forced search text or scope, so the stored options
			// decide what is shown.
			UpdateSettings(null, false);
			// The subscription is added after the fields are filled; Dispose removes it again.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		#endregion

		#region Button Click

		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			// This relies on Initialize having stored _view; the frame is expected to exist
			// whenever the panel is shown.
			Debug.Assert(APEnvironment.Engine.Frame != null);
			APEnvironment.Engine.Frame.CloseView(_view);
		}

		private void OnFindWhatButtonClick(object sender, System.EventArgs e)
		{
			// A new menu is built on every click from localized resource strings. Each entry's
			// handler passes a fixed pattern text, plus the caret offset and selection length, to
			// InsertFindWhatRegex.
			ContextMenu contextMenu = new ContextMenu();
			MenuItem accessorsMenu = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_0")); // Accessors
			MenuItem anchorsMenu = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_1")); // Anchors
			MenuItem alternationMenu = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_2")); // Alternation
			MenuItem groupingMenu = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_3")); // Grouping
			MenuItem escapeCharactersMenu = contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExpCategory_4")); // Escape Characters

			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_00"), new EventHandler(OnRegExp00Clicked)); // Any character -> .
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_01"), new EventHandler(OnRegExp01Clicked)); // Word character
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_02"), new EventHandler(OnRegExp02Clicked)); // White-space character
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_03"), new EventHandler(OnRegExp03Clicked)); // Decimal digit character
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_04"), new EventHandler(OnRegExp04Clicked)); // Word boundary
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_05"), new EventHandler(OnRegExp05Clicked)); // Non-word character
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_06"), new EventHandler(OnRegExp06Clicked)); // Non-white-space character
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_07"), new EventHandler(OnRegExp07Clicked)); // Non-decimal digit character
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_08"), new EventHandler(OnRegExp08Clicked)); // Non-word boundary
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_09"), new EventHandler(OnRegExp09Clicked)); // First line -> ^
			accessorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_0A"), new EventHandler(OnRegExp0AClicked)); // Last line -> $

			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_10"), new EventHandler(OnRegExp10Clicked)); // Zero or more times
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_11"), new EventHandler(OnRegExp11Clicked)); // One or more times
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_12"), new EventHandler(OnRegExp12Clicked)); // Zero or one time
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_13"), new EventHandler(OnRegExp13Clicked)); // Exactly n times
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_14"), new EventHandler(OnRegExp14Clicked)); // n-m times
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_15"), new EventHandler(OnRegExp15Clicked)); // At least n times
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_16"), new EventHandler(OnRegExp16Clicked)); // Zero or more times, as few as possible
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_17"), new EventHandler(OnRegExp17Clicked)); // One or more times, as few as possible
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_18"), new EventHandler(OnRegExp18Clicked)); // Zero or one time, as few as possible
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_19"), new EventHandler(OnRegExp19Clicked)); // n-m times, as few as possible
			anchorsMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_1A"), new EventHandler(OnRegExp1AClicked)); // At least n times, as few as possible

			alternationMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_20"), new EventHandler(OnRegExp20Clicked)); // Ranges of permissible characters
			alternationMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_21"), new EventHandler(OnRegExp21Clicked)); // Ranges of excluded characters
			alternationMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_22"), new EventHandler(OnRegExp22Clicked)); // Or

			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_30"), new EventHandler(OnRegExp30Clicked)); // Capture Group
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_31"), new EventHandler(OnRegExp31Clicked)); // Named Group
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_32"), new EventHandler(OnRegExp32Clicked)); // Non-Capture Group
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_33"), new EventHandler(OnRegExp33Clicked)); // The following characters must match first
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_34"), new EventHandler(OnRegExp34Clicked)); // The previous characters must match first
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_35"), new EventHandler(OnRegExp35Clicked)); // The following characters must not match first
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_36"), new EventHandler(OnRegExp36Clicked)); // The previous characters must not match first
			groupingMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_37"), new EventHandler(OnRegExp37Clicked)); // Comment

			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_40"), new EventHandler(OnRegExp40Clicked)); // \a -> Bel
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_41"), new EventHandler(OnRegExp41Clicked)); // Backspace
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_42"), new EventHandler(OnRegExp42Clicked)); // Horz. Tabulator
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_43"), new EventHandler(OnRegExp43Clicked)); // Carriage return
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_44"), new EventHandler(OnRegExp44Clicked)); // Vert. Tabulator
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_45"), new EventHandler(OnRegExp45Clicked)); // Form feed
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_46"), new EventHandler(OnRegExp46Clicked)); // New line
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_47"), new EventHandler(OnRegExp47Clicked)); // Escape
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_48"), new EventHandler(OnRegExp48Clicked)); // Octal code of a character -> \nnn
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_49"), new EventHandler(OnRegExp49Clicked)); // Hex-code of the character -> \xnn
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_4A"), new EventHandler(OnRegExp4AClicked)); // Unicode-code of the character-> \unnnn
			escapeCharactersMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_4B"), new EventHandler(OnRegExp4BClicked)); // Access to character categories

			// The menu opens just below the left edge of the button that was clicked.
			contextMenu.Show(this, new Point(_findWhatButton.Left, _findWhatButton.Bottom));
		}

		/// <summary>
		/// Snippets without placeholders pass 0 and 0, which leaves the caret right after the
		/// inserted text with nothing selected.
		/// </summary>
		private void OnRegExp00Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex(".", 0, 0);
		}

		private void OnRegExp01Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\w", 0, 0);
		}

		private void OnRegExp02Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\s", 0, 0);
		}
		private void OnRegExp03Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\d", 0, 0);
		}

		private void OnRegExp04Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\b", 0, 0);
		}

		private void OnRegExp05Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\W", 0, 0);
		}

		private void OnRegExp06Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\S", 0, 0);
		}

		private void OnRegExp07Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\D", 0, 0);
		}

		private void OnRegExp08Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\B", 0, 0);
		}

		private void OnRegExp09Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("^", 0, 0);
		}

		private void OnRegExp0AClicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("$", 0, 0);
		}

		private void OnRegExp10Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("*", 0, 0);
		}

		private void OnRegExp11Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("+", 0, 0);
		}

		private void OnRegExp12Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("?", 0, 0);
		}

		private void OnRegExp13Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "{n}" has 3 characters. Inserted at position p, the caret ends at
			// p+3; moving back 2 gives p+1, and selecting 1 highlights "n" for the user to
			// overwrite.
			InsertFindWhatRegex("{n}", 2, 1);
		}

		private void OnRegExp14Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "{n,m}" has 5 characters. The caret ends at p+5; moving back 4 gives
			// p+1, and selecting 3 covers "n,m".
			InsertFindWhatRegex("{n,m}", 4, 3);
		}

		private void OnRegExp15Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("{n,}", 3, 1);
		}

		private void OnRegExp16Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("*?", 0, 0);
		}

		private void OnRegExp17Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("+?", 0, 0);
		}

		private void OnRegExp18Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("??", 0, 0);
		}

		private void OnRegExp19Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "{n,m}?" has 6 characters. Moving back 5 from p+6 gives p+1, and 3
			// characters select "n,m", leaving the trailing "?" untouched.
			InsertFindWhatRegex("{n,m}?", 5, 3);
		}

		private void OnRegExp1AClicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("{n,}?", 4, 1);
		}

		private void OnRegExp20Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "[aeiou]" has 7 characters. Moving back 6 from p+7 gives p+1, and 5
			// characters select "aeiou" inside the brackets.
			InsertFindWhatRegex("[aeiou]", 6, 5);
		}

		private void OnRegExp21Clicked(object sender, System.EventArgs e)
		{
			// The extra "^" makes this snippet 8 characters long. Moving back 6 from p+8 gives
			// p+2, so the same 5 characters, "aeiou", are selected after the caret sign.
			InsertFindWhatRegex("[^aeiou]", 6, 5);
		}

		private void OnRegExp22Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("|", 0, 0);
		}

		private void OnRegExp30Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("(exp)", 4, 3);
		}

		private void OnRegExp31Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "(?<name>exp)" has 12 characters. Moving back 9 from p+12 gives p+3,
			// and 4 characters select "name"; "exp" stays unselected.
			InsertFindWhatRegex("(?<name>exp)", 9, 4);
		}

		private void OnRegExp32Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("(?:exp)", 4, 3);
		}

		private void OnRegExp33Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("(?=exp)", 4, 3);
		}

		private void OnRegExp34Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "(?<=exp)" has 8 characters. Moving back 4 from p+8 gives p+4, and 3
			// characters select "exp".
			InsertFindWhatRegex("(?<=exp)", 4, 3);
		}

		private void OnRegExp35Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("(?!exp)", 4, 3);
		}

		private void OnRegExp36Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("(?<!exp)", 4, 3);
		}

		private void OnRegExp37Clicked(object sender, System.EventArgs e)
		{
			// Worked example: "(?#comment)" has 11 characters. Moving back 8 from p+11 gives p+3,
			// and 7 characters select "comment".
			InsertFindWhatRegex("(?#comment)", 8, 7);
		}

		private void OnRegExp40Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\a", 0, 0);
		}

		private void OnRegExp41Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\b", 0, 0);
		}

		private void OnRegExp42Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\t", 0, 0);
		}

		private void OnRegExp43Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\r", 0, 0);
		}

		private void OnRegExp44Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\v", 0, 0);
		}

		private void OnRegExp45Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\f", 0, 0);
		}

		private void OnRegExp46Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\n", 0, 0);
		}

		private void OnRegExp47Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\e", 0, 0);
		}

		private void OnRegExp48Clicked(object sender, System.EventArgs e)
		{
			// The C# literal holds a backslash and "nnn", 4 characters in all. Moving back 3 from
			// p+4 gives p+1, so only "nnn" is selected and the backslash stays.
			InsertFindWhatRegex("\\nnn", 3, 3);
		}

		private void OnRegExp49Clicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\xnn", 2, 2);
		}

		private void OnRegExp4AClicked(object sender, System.EventArgs e)
		{
			InsertFindWhatRegex("\\unnnn", 4, 4);
		}

		private void OnRegExp4BClicked(object sender, System.EventArgs e)
		{
			// Worked example: the literal holds 8 characters. Moving back 5 from p+8 gives p+3,
			// and 4 characters select "name" between the braces.
			InsertFindWhatRegex("\\p{name}", 5, 4);
		}

		private void OnSearchButtonClick(object sender, System.EventArgs e)
		{
			// The dialog starts from the stored filter. Only when the user confirms is the result
			// stored and selected in the scope list.
			SearchDialog searchDialog = new SearchDialog();
			searchDialog.Filter = OptionsHelper.SelectedSearchFilter;
			if (searchDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The filter is stored first. Setting SelectedIndex below raises
				// SelectedIndexChanged outside UpdateSettings, which writes the same filter to
				// OptionsHelper again.
				OptionsHelper.SelectedSearchFilter = searchDialog.Filter;
				SearchFilterItem comboBoxItem = new SearchFilterItem(searchDialog.Filter);
				// As in UpdateSettings, a filter that is not found as an equal entry is added, and
				// the sorted position that Add returns is selected.
				int nIndex = _searchComboBox.Items.IndexOf(comboBoxItem);
				if (nIndex < 0)
					nIndex = _searchComboBox.Items.Add(comboBoxItem);
				_searchComboBox.SelectedIndex = nIndex;
			}
		}

		private void OnReplaceWithButtonClick(object sender, System.EventArgs e)
		{
			// These entries insert .NET substitution tokens: "$0" stands for the whole match and
			// "$1" to "$9" for numbered capture groups of the Find What pattern.
			ContextMenu contextMenu = new ContextMenu();

			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl0"), new EventHandler(OnRegExpRepl0Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl1"), new EventHandler(OnRegExpRepl1Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl2"), new EventHandler(OnRegExpRepl2Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl3"), new EventHandler(OnRegExpRepl3Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl4"), new EventHandler(OnRegExpRepl4Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl5"), new EventHandler(OnRegExpRepl5Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl6"), new EventHandler(OnRegExpRepl6Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl7"), new EventHandler(OnRegExpRepl7Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl8"), new EventHandler(OnRegExpRepl8Clicked));
			contextMenu.MenuItems.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RegExp_Repl9"), new EventHandler(OnRegExpRepl9Clicked));

			contextMenu.Show(this, new Point(_replaceWithButton.Left, _replaceWithButton.Bottom));
		}

		private void OnRegExpRepl0Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$0");
		}

		private void OnRegExpRepl1Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$1");
		}

		private void OnRegExpRepl2Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$2");
		}

		private void OnRegExpRepl3Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$3");
		}

		private void OnRegExpRepl4Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$4");
		}

		private void OnRegExpRepl5Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$5");
		}

		private void OnRegExpRepl6Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$6");
		}

		private void OnRegExpRepl7Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$7");
		}

		private void OnRegExpRepl8Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$8");
		}

		private void OnRegExpRepl9Clicked(object sender, EventArgs e)
		{
			InsertReplaceWithRegex("$9");
		}

		private void OnFindAllButtonClick(object sender, EventArgs e)
		{
			// The engine receives the field values before every action. This call runs outside the
			// try, so anything it throws is not passed through the message service below.
			UpdateFindReplace();
			try
			{
				Cursor = Cursors.WaitCursor;
				// Any exception from the search is shown as an error message instead of escaping
				// the click handler. The finally block restores the cursor and gives focus back to
				// this control whether or not the search failed.
				FindReplace.Singleton.FindAll();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
				Focus();
			}
		}

		private void OnFindNextButtonClick(object sender, EventArgs e)
		{
			UpdateFindReplace();
			try
			{
				Cursor = Cursors.WaitCursor;
				FindReplace.Singleton.FindNext();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
				Focus();
			}
		}

		private void OnReplaceAllButtonClick(object sender, EventArgs e)
		{
			UpdateFindReplace();
			// Replace All stops silently, with no message, when the active filter is an
			// EntireProjectSearchFilter (or a subclass) and the OEM customization both defines
			// "CancelFindReplaceAll" and sets it to true. HasValue is checked first so
			// GetBoolValue is read only when the key exists.
			if (FindReplace.Singleton.Filter is EntireProjectSearchFilter && APEnvironment.Engine.OEMCustomization.HasValue("FindReplace", "CancelFindReplaceAll") && APEnvironment.Engine.OEMCustomization.GetBoolValue("FindReplace", "CancelFindReplaceAll"))
			{
				return;
			}
			try
			{
				Cursor = Cursors.WaitCursor;
				// The same error handling, cursor handling and focus return as Find All apply to
				// replacing.
				FindReplace.Singleton.ReplaceAll();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
				Focus();
			}
		}

		private void OnReplaceButtonClick(object sender, EventArgs e)
		{
			UpdateFindReplace();
			try
			{
				Cursor = Cursors.WaitCursor;
				FindReplace.Singleton.Replace();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
				Focus();
			}
		}

		#endregion

		#region Check Box Events

		private void OnMatchCaseCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// Each check box writes through to OptionsHelper at once, so the stored options follow
			// the panel even before any button is pressed.
			OptionsHelper.MatchCase = _matchCaseCheckBox.Checked;
		}

		private void OnMatchWholeWordCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			OptionsHelper.MatchWholeWord = _matchWholeWordCheckBox.Checked;
		}

		private void OnSearchUpCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			OptionsHelper.SearchUp = _searchUpCheckBox.Checked;
		}

		private void OnUseRegularExpressionsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// Toggling regular expressions enables or disables the two snippet buttons and the
			// Search Up box before the option is stored.
			UpdateControlStates();
			OptionsHelper.UseRegularExpressions = _useRegularExpressionsCheckBox.Checked;
		}

		private void OnKeepOpenCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			OptionsHelper.KeepModifiedObjectsOpen = _keepOpenCheckBox.Checked;
		}

		#endregion

		#region ComboBox & TextBox Events

		private void OnReplaceWithComboBoxValidated(object sender, EventArgs e)
		{
			// Only non-empty text is recorded when the field loses focus after validation, so
			// blank entries never reach the history.
			if (_replaceWithComboBox.Text.Length > 0)
				OptionsHelper.AddToReplaceWithPickList(_replaceWithComboBox.Text);
		}

		private void OnFindWhatComboBoxValidated(object sender, EventArgs e)
		{
			if (_findWhatComboBox.Text.Length > 0)
				OptionsHelper.AddToFindWhatPickList(_findWhatComboBox.Text);
		}

		private void OnFindWhatComboBoxDropDown(object sender, EventArgs e)
		{
			// The drop-down items are rebuilt from OptionsHelper each time the list opens, so
			// entries recorded on validation appear on the next open.
			_findWhatComboBox.Items.Clear();
			string[] itemList = OptionsHelper.FindWhatPickList;
			Debug.Assert(itemList != null);
			foreach (string item in itemList)
				_findWhatComboBox.Items.Add(item);
		}

		private void OnReplaceWithComboBoxDropDown(object sender, EventArgs e)
		{
			_replaceWithComboBox.Items.Clear();
			string[] itemList = OptionsHelper.ReplaceWithPickList;
			Debug.Assert(itemList != null);
			foreach (string item in itemList)
				_replaceWithComboBox.Items.Add(item);
		}

		private void OnFindWhatComboBoxTextChanged(object sender, EventArgs e)
		{
			// Typing into or clearing the search field re-evaluates the button states at once
			// rather than waiting for the timer.
			UpdateControlStates();
		}

		private void OnReplaceWithComboBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnSearchComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// UpdateSettings rebuilds this list and sets it to a wanted entry itself, so changes
			// made during that rebuild must not be stored.
			if (_duringUpdateSettings)
				return;

			// The as-cast yields null for an item that is not a SearchFilterItem; the assert only
			// reports that in debug builds before Filter is read.
			SearchFilterItem item = _searchComboBox.SelectedItem as SearchFilterItem;
			Debug.Assert(item != null);
			OptionsHelper.SelectedSearchFilter = item.Filter;
		}

		#endregion

		#region Miscellaneous Events

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// A primary project appearing or disappearing changes whether the four action buttons
			// may be enabled.
			UpdateControlStates();
		}

		// The timer keeps the buttons in step with states that raise no event here (e.g. a project closed elsewhere).
		private void OnTimerTick(object sender, EventArgs e)
		{
			// InitializeComponent enables the timer without setting an interval, so it ticks at
			// the Windows Forms default of 100 ms.
			UpdateControlStates();
		}

		#endregion

		#region Handling of Enter key

		/// <summary>
		/// Pressing Enter in any of the three combo boxes produces the KeyChar '\r' and runs Find
		/// Next, the same path as clicking that button. The key press is not marked as handled.
		/// </summary>
		private void HandleEnter(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				OnFindNextButtonClick(this, EventArgs.Empty);
		}

		private void OnFindWhatComboBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			HandleEnter(e);
		}

		private void OnReplaceWithComboBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			HandleEnter(e);
		}

		private void OnSearchComboBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			HandleEnter(e);
		}

		#endregion

		#region Methods to handle Someting Else

		internal void HandleSelectAll()
		{
			// The guard skips the call when the native window does not exist yet or the control is
			// already disposed.
			if (!IsHandleCreated || IsDisposed)
				return;

			// Only the text field holding the focus is affected. If neither field has focus, the
			// command does nothing.
			if (_findWhatComboBox.ContainsFocus)
				_findWhatComboBox.SelectAll();
			else if (_replaceWithComboBox.ContainsFocus)
				_replaceWithComboBox.SelectAll();
		}

		internal void HandleDelete()
		{
			if (!IsHandleCreated || IsDisposed)
				return;

			// Deletion is left to Common.HandleDeleteForComboBox for whichever text field
			// currently contains the focus.
			if (_findWhatComboBox.ContainsFocus)
				Common.HandleDeleteForComboBox(_findWhatComboBox);
			else if (_replaceWithComboBox.ContainsFocus)
				Common.HandleDeleteForComboBox(_replaceWithComboBox);
		}

		#endregion

		#region Private Methods

		private void UpdateControlStates()
		{
			// Worked example: with Find What "abc" and a primary project open, all four action
			// buttons are enabled. With Find What empty, or with no primary project, all four are
			// disabled.
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			bool bFindWhatNotEmpty = _findWhatComboBox.Text.Length > 0;
			bool bUseRegularExpressions = _useRegularExpressionsCheckBox.Checked;

			_findNextButton.Enabled = bFindWhatNotEmpty && primaryProject != null;
			_findAllButton.Enabled = bFindWhatNotEmpty && primaryProject != null;
			_replaceButton.Enabled = bFindWhatNotEmpty && primaryProject != null;
			_replaceAllButton.Enabled = bFindWhatNotEmpty && primaryProject != null;
			// The snippet menus are offered only in regex mode, and Search Up is disabled while
			// regex mode is on.
			_findWhatButton.Enabled = bUseRegularExpressions;
			_replaceWithButton.Enabled = bUseRegularExpressions;
			_searchUpCheckBox.Enabled = !bUseRegularExpressions;
		}

		/// <summary>
		/// The field's selection is first set to the remembered start and length, and SelectedText
		/// then replaces that range with the snippet. The resulting caret position is read back and
		/// stored as the next insertion point. Finally the caret is moved back nCursorLeft
		/// characters and nSelectionLength characters are selected, so a placeholder inside the
		/// snippet is highlighted. The remembered values change only here, starting at 0 and 0
		/// before the first insertion.
		/// </summary>
		private void InsertFindWhatRegex(string stRegex, int nCursorLeft, int nSelectionLength)
		{
			_findWhatComboBox.SelectionStart = _nFindWhatSelectionStart;
			_findWhatComboBox.SelectionLength = _nFindWhatSelectionLength;
			_findWhatComboBox.SelectedText = stRegex;
			_nFindWhatSelectionStart = _findWhatComboBox.SelectionStart;
			_nFindWhatSelectionLength = _findWhatComboBox.SelectionLength;
			_findWhatComboBox.Focus();
			_findWhatComboBox.SelectionStart = _nFindWhatSelectionStart - nCursorLeft;
			_findWhatComboBox.SelectionLength = nSelectionLength;
		}

		/// <summary>
		/// This works the same way as InsertFindWhatRegex, but without a placeholder. After
		/// focusing, the selection is set back to the read-back values, which puts the caret just
		/// after the inserted "$n".
		/// </summary>
		private void InsertReplaceWithRegex(string stRegex)
		{
			_replaceWithComboBox.SelectionStart = _nReplaceWithSelectionStart;
			_replaceWithComboBox.SelectionLength = _nReplaceWithSelectionLength;
			_replaceWithComboBox.SelectedText = stRegex;
			_nReplaceWithSelectionStart = _replaceWithComboBox.SelectionStart;
			_nReplaceWithSelectionLength = _replaceWithComboBox.SelectionLength;
			_replaceWithComboBox.Focus();
			_replaceWithComboBox.SelectionStart = _nReplaceWithSelectionStart;
			_replaceWithComboBox.SelectionLength = _nReplaceWithSelectionLength;
		}

		private void UpdateFindReplace()
		{
			// Every field goes to the shared engine on each action. The engine does not read
			// OptionsHelper here, so the panel's current values always win.
			FindReplace.Singleton.FindWhat = _findWhatComboBox.Text;
			FindReplace.Singleton.ReplaceWith = _replaceWithComboBox.Text;
			FindReplace.Singleton.MatchCase = _matchCaseCheckBox.Checked;
			FindReplace.Singleton.MatchWholeWord = _matchWholeWordCheckBox.Checked;
			FindReplace.Singleton.SearchUp = _searchUpCheckBox.Checked;
			FindReplace.Singleton.UseRegularExpressions = _useRegularExpressionsCheckBox.Checked;
			FindReplace.Singleton.KeepModifiedObjectsOpen = _keepOpenCheckBox.Checked;
			// The scope is taken from the selected combo entry, not from
			// OptionsHelper.SelectedSearchFilter.
			FindReplace.Singleton.Filter = (_searchComboBox.SelectedItem as SearchFilterItem).Filter;
		}

		#endregion
		#endregion

		#region Components

		private Label _findWhatLabel;
		private Label _replaceWithLabel;
		private CheckBox _matchCaseCheckBox;
		private CheckBox _matchWholeWordCheckBox;
		private CheckBox _searchUpCheckBox;
		private CheckBox _useRegularExpressionsCheckBox;
		private Label _searchLabel;
		private ComboBox _findWhatComboBox;
		private ComboBox _replaceWithComboBox;
		private ComboBox _searchComboBox;
		private Button _findWhatButton;
		private Button _replaceWithButton;
		private Button _searchButton;
		private CheckBox _keepOpenCheckBox;
		private Button _findNextButton;
		private Button _findAllButton;
		private Button _replaceButton;
		private Button _replaceAllButton;
		private Button _closeButton;
		private System.Windows.Forms.Timer _timer;

		private System.ComponentModel.IContainer components;

		#endregion

		#region Fields

		/// <summary>
		/// This is set once by Initialize and passed to the frame's CloseView when Close is
		/// clicked.
		/// </summary>
		private IView		_view;

		// The current selection in the Find What and Replace With fields.
		// Important: We cannot retrieve the selection reliably when the dropdown has been opened.
		// The second index is the number of selected characters.
		private int			_nFindWhatSelectionStart;
		private int			_nFindWhatSelectionLength;
		private int			_nReplaceWithSelectionStart;
		private int			_nReplaceWithSelectionLength;

		// Track if we were invoked by UpdateSettings().
		private bool _duringUpdateSettings;

		private int nSparseTimer;
        #endregion

        #region Code generated by the Windows Form Designer

        /// <summary>
        /// The designer creates all controls and applies text and layout from the resources. It
        /// wires every event handler used above, makes the scope list a sorted drop-down list,
        /// gives Close the Cancel dialog result, starts the state timer, and sets a minimum size of
        /// 392 by 160 pixels.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code.")]
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceControl));
			this._findWhatLabel = new System.Windows.Forms.Label();
			this._replaceWithLabel = new System.Windows.Forms.Label();
			this._matchCaseCheckBox = new System.Windows.Forms.CheckBox();
			this._matchWholeWordCheckBox = new System.Windows.Forms.CheckBox();
			this._searchUpCheckBox = new System.Windows.Forms.CheckBox();
			this._useRegularExpressionsCheckBox = new System.Windows.Forms.CheckBox();
			this._searchLabel = new System.Windows.Forms.Label();
			this._findWhatComboBox = new System.Windows.Forms.ComboBox();
			this._replaceWithComboBox = new System.Windows.Forms.ComboBox();
			this._searchComboBox = new System.Windows.Forms.ComboBox();
			this._findWhatButton = new System.Windows.Forms.Button();
			this._replaceWithButton = new System.Windows.Forms.Button();
			this._searchButton = new System.Windows.Forms.Button();
			this._keepOpenCheckBox = new System.Windows.Forms.CheckBox();
			this._findNextButton = new System.Windows.Forms.Button();
			this._findAllButton = new System.Windows.Forms.Button();
			this._replaceButton = new System.Windows.Forms.Button();
			this._replaceAllButton = new System.Windows.Forms.Button();
			this._closeButton = new System.Windows.Forms.Button();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			resources.ApplyResources(this._findWhatLabel, "_findWhatLabel");
			this._findWhatLabel.Name = "_findWhatLabel";
			resources.ApplyResources(this._replaceWithLabel, "_replaceWithLabel");
			this._replaceWithLabel.Name = "_replaceWithLabel";
			resources.ApplyResources(this._matchCaseCheckBox, "_matchCaseCheckBox");
			this._matchCaseCheckBox.Name = "_matchCaseCheckBox";
			this._matchCaseCheckBox.CheckedChanged += new System.EventHandler(this.OnMatchCaseCheckBoxCheckedChanged);
			resources.ApplyResources(this._matchWholeWordCheckBox, "_matchWholeWordCheckBox");
			this._matchWholeWordCheckBox.Name = "_matchWholeWordCheckBox";
			this._matchWholeWordCheckBox.CheckedChanged += new System.EventHandler(this.OnMatchWholeWordCheckBoxCheckedChanged);
			resources.ApplyResources(this._searchUpCheckBox, "_searchUpCheckBox");
			this._searchUpCheckBox.Name = "_searchUpCheckBox";
			this._searchUpCheckBox.CheckedChanged += new System.EventHandler(this.OnSearchUpCheckBoxCheckedChanged);
			resources.ApplyResources(this._useRegularExpressionsCheckBox, "_useRegularExpressionsCheckBox");
			this._useRegularExpressionsCheckBox.Name = "_useRegularExpressionsCheckBox";
			this._useRegularExpressionsCheckBox.CheckedChanged += new System.EventHandler(this.OnUseRegularExpressionsCheckBoxCheckedChanged);
			resources.ApplyResources(this._searchLabel, "_searchLabel");
			this._searchLabel.Name = "_searchLabel";
			resources.ApplyResources(this._findWhatComboBox, "_findWhatComboBox");
			this._findWhatComboBox.Name = "_findWhatComboBox";
			this._findWhatComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnFindWhatComboBoxKeyPress);
			this._findWhatComboBox.Validated += new System.EventHandler(this.OnFindWhatComboBoxValidated);
			this._findWhatComboBox.DropDown += new System.EventHandler(this.OnFindWhatComboBoxDropDown);
			this._findWhatComboBox.TextChanged += new System.EventHandler(this.OnFindWhatComboBoxTextChanged);
			resources.ApplyResources(this._replaceWithComboBox, "_replaceWithComboBox");
			this._replaceWithComboBox.Name = "_replaceWithComboBox";
			this._replaceWithComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnReplaceWithComboBoxKeyPress);
			this._replaceWithComboBox.Validated += new System.EventHandler(this.OnReplaceWithComboBoxValidated);
			this._replaceWithComboBox.DropDown += new System.EventHandler(this.OnReplaceWithComboBoxDropDown);
			this._replaceWithComboBox.TextChanged += new System.EventHandler(this.OnReplaceWithComboBoxTextChanged);
			resources.ApplyResources(this._searchComboBox, "_searchComboBox");
			this._searchComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._searchComboBox.Name = "_searchComboBox";
			this._searchComboBox.Sorted = true;
			this._searchComboBox.SelectedIndexChanged += new System.EventHandler(this.OnSearchComboBoxSelectedIndexChanged);
			this._searchComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnSearchComboBoxKeyPress);
			resources.ApplyResources(this._findWhatButton, "_findWhatButton");
			this._findWhatButton.Name = "_findWhatButton";
			this._findWhatButton.Click += new System.EventHandler(this.OnFindWhatButtonClick);
			resources.ApplyResources(this._replaceWithButton, "_replaceWithButton");
			this._replaceWithButton.Name = "_replaceWithButton";
			this._replaceWithButton.Click += new System.EventHandler(this.OnReplaceWithButtonClick);
			resources.ApplyResources(this._searchButton, "_searchButton");
			this._searchButton.Name = "_searchButton";
			this._searchButton.Click += new System.EventHandler(this.OnSearchButtonClick);
			resources.ApplyResources(this._keepOpenCheckBox, "_keepOpenCheckBox");
			this._keepOpenCheckBox.Name = "_keepOpenCheckBox";
			this._keepOpenCheckBox.CheckedChanged += new System.EventHandler(this.OnKeepOpenCheckBoxCheckedChanged);
			resources.ApplyResources(this._findNextButton, "_findNextButton");
			this._findNextButton.Name = "_findNextButton";
			this._findNextButton.Click += new System.EventHandler(this.OnFindNextButtonClick);
			resources.ApplyResources(this._findAllButton, "_findAllButton");
			this._findAllButton.Name = "_findAllButton";
			this._findAllButton.Click += new System.EventHandler(this.OnFindAllButtonClick);
			resources.ApplyResources(this._replaceButton, "_replaceButton");
			this._replaceButton.Name = "_replaceButton";
			this._replaceButton.Click += new System.EventHandler(this.OnReplaceButtonClick);
			resources.ApplyResources(this._replaceAllButton, "_replaceAllButton");
			this._replaceAllButton.Name = "_replaceAllButton";
			this._replaceAllButton.Click += new System.EventHandler(this.OnReplaceAllButtonClick);
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._closeButton.Name = "_closeButton";
			this._closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
			this._timer.Enabled = true;
			this._timer.Tick += new System.EventHandler(this.OnTimerTick);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._replaceAllButton);
			this.Controls.Add(this._replaceButton);
			this.Controls.Add(this._findAllButton);
			this.Controls.Add(this._findNextButton);
			this.Controls.Add(this._keepOpenCheckBox);
			this.Controls.Add(this._searchButton);
			this.Controls.Add(this._replaceWithButton);
			this.Controls.Add(this._findWhatButton);
			this.Controls.Add(this._searchComboBox);
			this.Controls.Add(this._replaceWithComboBox);
			this.Controls.Add(this._findWhatComboBox);
			this.Controls.Add(this._searchLabel);
			this.Controls.Add(this._useRegularExpressionsCheckBox);
			this.Controls.Add(this._searchUpCheckBox);
			this.Controls.Add(this._matchWholeWordCheckBox);
			this.Controls.Add(this._matchCaseCheckBox);
			this.Controls.Add(this._replaceWithLabel);
			this.Controls.Add(this._findWhatLabel);
			resources.ApplyResources(this, "$this");
			this.MinimumSize = new System.Drawing.Size(392, 160);
			this.Name = "ReplaceControl";
			this.ResumeLayout(false);
		}

		#endregion
	}
}

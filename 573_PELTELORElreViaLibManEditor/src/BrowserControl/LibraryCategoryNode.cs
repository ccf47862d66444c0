using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
	#region class LibraryCategoryNode

	/// <summary>
	/// A category node containing <see cref="LibraryVersionNode"/>s, <see cref="LibraryTitleCompanyNode"/>s and <see cref="LibraryCategoryNode"/>s as children.
	/// </summary>
	internal class LibraryCategoryNode : AbstractLibraryNode
	{
		//an ITreeTableNode's child node shouldn't appear more than once in the Children LList. Assure this using hash tables sorted by name
		private readonly LDictionary<string, LibraryCategoryNode> _childCategoryNodes = new LDictionary<string, LibraryCategoryNode>();
		private readonly LDictionary<string, LibraryTitleCompanyNode> _childTitleCompanyNodes = new LDictionary<string, LibraryTitleCompanyNode>();
		private readonly LDictionary<string, LibraryTitleVersionCompanyNode> _childTitleVersionCompanyNodes = new LDictionary<string, LibraryTitleVersionCompanyNode>();

		private static readonly Icon ICON_CATEGORY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserTreeTableViewRenderer), "PELTELOR.ElreVia.LibManEditor.Resources.Category.ico");

		//so that using "Miscellaneous" in category display will be translated now:
		private static readonly string MISCELLANEOUS = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Miscellaneous");

		public LibraryCategoryNode(LibraryBrowserModel model, LibraryCategoryNode parent, string stCategory)
			: base(model, parent)
		{
			// A null or empty category is shown under the translated "Miscellaneous" text; the
			// dictionary in the parent is still keyed by the raw name, so "" and null map to
			// different entries than that text.
			Category = string.IsNullOrEmpty(stCategory) ? MISCELLANEOUS : stCategory;
		}

		public string Category { get; }

		/// <summary>
		/// Adds a child category node, if there is not already one with the same name.
		/// Fires the "Inserted"-Event when a category node was added.
		/// </summary>
		/// <param name="stCategory">Name of the category node to be added</param>
		/// <returns>The already existing or newly created category node.</returns>
		public LibraryCategoryNode AddCategory(string stCategory)
		{
			LibraryCategoryNode node;
			if (!_childCategoryNodes.TryGetValue(stCategory, out node))
			{
				node = new LibraryCategoryNode(_model, this, stCategory);
				_childCategoryNodes[stCategory] = node;
				_childNodes.Add(node);

				// The node was just appended, so Count - 1 is its index in the parent's child
				// list, which the Inserted event must report.
				_model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, node));
			}
			return node;
		}

		/// <summary>
		/// Adds a child title company node, if there is not already one with the same title and company strings.
		/// Fires the "Inserted"-Event when a title company node was added.
		/// </summary>
		/// <param name="stTitle">Title of the title company node to be added</param>
		/// <param name="stCompany">Company of the title company node to be added</param>
		/// <returns>The already existing or newly created title company node.</returns>
		public LibraryTitleCompanyNode AddTitleCompany(string stTitle, string stCompany)
		{
			// This key format must match the one rebuilt in Remove; if either changes alone, the
			// dictionary entry is never removed and a later add reuses a detached node.
			string key = stTitle + " (" + stCompany + ")";
			LibraryTitleCompanyNode node;
			if (!_childTitleCompanyNodes.TryGetValue(key, out node))
			{
				node = new LibraryTitleCompanyNode(_model, this, stTitle, stCompany);
				_childTitleCompanyNodes[key] = node;
				_childNodes.Add(node);

				_model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, node));
			}
			return node;
		}

		/// <summary>
		/// Adds a child title version company node, if there is not already one with the same title, version and company strings.
		/// Fires the "Inserted"-Event when a title version company node was added.
		/// </summary>
		/// <param name="stTitle">Title of the title version company node to be added</param>
		/// <param name="stVersion">Version of the title version company node to be added</param>
		/// <param name="stCompany">Company of the title version company node to be added</param>
		/// <param name="library">Library behind the version of the title version company node to be added</param>
		/// <param name="repos">Repository behind the version of the title version company node to be added</param>
		/// <returns>The already existing or newly created title version company node.</returns>
		public LibraryTitleVersionCompanyNode AddTitleVersionCompany(string stTitle, string stVersion, string stCompany,
			IManagedLibrary library, IManagedLibraryRepository repos)
		{
			// The key looks like "Title, Version (Company)", the same text GetValue shows, and it
			// must be built the same way in Remove.
			string key = stTitle + ", " + stVersion + " (" + stCompany + ")";
			LibraryTitleVersionCompanyNode node;
			if (!_childTitleVersionCompanyNodes.TryGetValue(key, out node))
			{
				node = new LibraryTitleVersionCompanyNode(_model, this, stTitle, stVersion, stCompany, library, repos);
				_childTitleVersionCompanyNodes[key] = node;
				_childNodes.Add(node);

				_model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, node));
			}
			return node;
		}

		/// <summary>
		/// Remove the specified title version company or title company node from this category node.
		/// If the category node is empty then afterwards, removal causes recursively remove up to root node.
		/// This leads the Removed-Event to be fired when a title company or a category node was removed.
		/// </summary>
		/// <param name="ttn">The title version company or title company node to be removed</param>
		public void Remove(ITreeTableNode ttn)
		{
			//ensure removing the reference:
			for (int n = _childNodes.Count - 1; n >= 0; n--)
			{
				// Reference equality is used, and the loop runs backwards with a break after the
				// first match, so only one occurrence is removed and the indexes still to be
				// visited stay valid.
				if (_childNodes[n] == ttn)
				{
					_childNodes.RemoveAt(n);

					if (ttn is LibraryTitleCompanyNode)
					{
						string key = ((LibraryTitleCompanyNode)ttn).Title + " (" + ((LibraryTitleCompanyNode)ttn).Company + ")";
						_childTitleCompanyNodes.Remove(key);
					}
					else if (ttn is LibraryCategoryNode)
					{
						foreach (KeyValuePair<string, LibraryCategoryNode> kvp in _childCategoryNodes)
						{
							if (kvp.Value == ttn)
							{
								_childCategoryNodes.Remove(kvp.Key);
								break;
							}
						}
					}
					else if (ttn is LibraryTitleVersionCompanyNode)
					{
						LibraryTitleVersionCompanyNode tvcNode = (LibraryTitleVersionCompanyNode)ttn;
						string key = tvcNode.Title + ", " + tvcNode.Version + " (" + tvcNode.Company + ")";
						_childTitleVersionCompanyNodes.Remove(key);
					}

					// The event carries the index the node had before removal, which the view
					// needs in order to drop the matching row.
					_model.RaiseRemoved(new TreeTableModelEventArgs(this, n, ttn));
					break;
				}
			}
			//if there is no child node left, also remove this one (recursively):
			if (_childNodes.Count == 0)
			{
				// A parent that is not a category node is left alone, so the cascade stops there
				// and this empty node stays in place; only a root-level node is handed to the
				// model for removal.
				if (_parent != null)
				{
					if (_parent is LibraryCategoryNode)
					{
						((LibraryCategoryNode)_parent).Remove(this);
					}
				}
				else
				{
					_model.Remove(this);
				}
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return Category;
			}
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		//LibraryCategoryNode can never represent a library, because it doesn't know any specific one
		internal override bool Represents(IManagedLibrary library)
		{
			return false;
		}

		internal override bool Represents(string stTitle, string stVersion)
		{
			return false;
		}

		//LibraryCategoryNode can never represent such a version, because it doesn't know any specific one
		internal override bool Uses(X509Certificate2 cert)
		{
			return false;
		}

		internal override int Compare(object y)
		{
			// Any non-category node sorts after a category node, which keeps categories at the top
			// of a list.
			if (!(y is LibraryCategoryNode))
			{ //Not same Type -> Category child nodes are listed first
				return 1;
			}
			else
			{ //Category node children sorted by name
				// Ordinal case-insensitive comparison, so "abc" and "ABC" compare equal and the
				// order does not depend on the current culture.
				return string.Compare(Category, ((LibraryCategoryNode)y).Category, StringComparison.OrdinalIgnoreCase);
			}
		}

		internal override Icon Icon => ICON_CATEGORY;

		internal void DrawCell(TreeTableView view, Graphics g, Rectangle bounds, StringFormat stringFormat)
		{
			// The bold font is disposed right after drawing, because a new one is made for every
			// cell drawn.
			using (var boldFont = new Font(view.Font, FontStyle.Bold))
			{
				g.DrawString(Category, boldFont, Brushes.Black, bounds, stringFormat);
			}
		}

		internal override void InvalidateIcon()
		{
			//We don't need to do anything here as a category node doesn't even get the library.
		}
	}

	#endregion

	#region class LibraryTitleCompanyNode

	/// <summary>
	/// A library node which is grouped by another library node based on the title and company strings.
	/// The children are LibraryVersionNode then.
	/// </summary>
	internal class LibraryTitleCompanyNode : AbstractLibraryNode
	{
		//an ITreeTableNode's child node shouldn't appear more than once in the Children LList. Assure this using a hash table sorted by version strings
		private readonly LDictionary<string, LibraryVersionNode> _childVersionNodes = new LDictionary<string, LibraryVersionNode>();

		private static readonly Icon ICON_TITLECOMPANY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserTreeTableViewRenderer), "PELTELOR.ElreVia.LibManEditor.Resources.DependentLibrary.ico");

		public LibraryTitleCompanyNode(LibraryBrowserModel model, ITreeTableNode parent, string stTitle, string stCompany)
			: base(model, parent)
		{
			Title = stTitle;
			Company = stCompany;
		}

		public string Title { get; }
		public string Company { get; }

		/// <summary>
		/// Adds a child version node, if there is not already one with the same version string.
		/// Fires the "Inserted"-Event when a version node was added.
		/// </summary>
		/// <param name="stVersion">Version of the version node to be added</param>
		/// <param name="library">Library corresponding to the Version</param>
		/// <param name="repos">Repository containing the version</param>
		/// <returns>The already existing or newly created version node.</returns>
		public LibraryVersionNode AddVersion(string stVersion, IManagedLibrary library, IManagedLibraryRepository repos)
		{
			LibraryVersionNode node;
			if (!_childVersionNodes.TryGetValue(stVersion, out node))
			{
				node = new LibraryVersionNode(_model, this, stVersion, library, repos);
				_childVersionNodes[stVersion] = node;
				_childNodes.Add(node);

				_model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, node));
			}
			return node;
		}

		/// <summary>
		/// Remove the specified version node from this title company node.
		/// If no child nodes are left, removal should (afterwards) cause recursively remove up to root node.
		/// This leads the Removed-Event to be fired when a title company or a category node was removed.
		/// </summary>
		/// <param name="lvn">The version node to be removed</param>
		public void Remove(LibraryVersionNode lvn)
		{
			for (int n = _childNodes.Count - 1; n >= 0; n--)
			{
				if (_childNodes[n] == lvn)
				{
					_childNodes.RemoveAt(n);
					_childVersionNodes.Remove(lvn.Version);
					_model.RaiseRemoved(new TreeTableModelEventArgs(this, n, lvn));
					break;
				}
			}
			bool removeEmptyNodes = false;
			if (_childNodes.Count == 0)
			{
				removeEmptyNodes = true;
			}
			else if (_childNodes.Count == 1)
			{ //check if the last child is a version dummy node:
				// A title node whose only remaining child is the "*" version node counts as empty,
				// so the group is dropped instead of showing just that entry.
				if (_childNodes[0] is LibraryVersionNode v && v.Version == "*")
				{
					removeEmptyNodes = true;
				}
			}
			//if there is no child node left, also remove this one (recursively):
			if (removeEmptyNodes)
			{
				if (_parent != null)
				{
					if (_parent is LibraryCategoryNode)
					{
						((LibraryCategoryNode)_parent).Remove(this);
					}
				}
				else
				{
					_model.Remove(this);
				}
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return Title + " (" + Company + ")";
			}
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		//LibraryTitleCompanyNode can never represent a library, because it doesn't know any specific one
		internal override bool Represents(IManagedLibrary library)
		{
			return false;
		}

		internal override bool Represents(string stTitle, string stVersion)
		{
			return false;
		}

		//LibraryTitleCompanyNode can never represent such a version, because it doesn't know any specific one
		internal override bool Uses(X509Certificate2 cert)
		{
			return false;
		}

		internal override int Compare(object y)
		{
			// This returns -1 against a category node, while the category node returns 1 against
			// this one, so the two answers agree and categories come first.
			if (y is LibraryCategoryNode)
			{ //Other Type: LibraryTitleCompanyNode is always greater than LibraryCategoryNode
				return -1;
			}
			else if (!(y is LibraryTitleCompanyNode))
			{ //Other Type: LibraryTitleCompanyNode is always smaller if other is not a LibraryTitleCompanyNode
				return 1;
			}
			else
			{ //Both are LibraryTitleCompanyNodes so compare them with each other
				// Title and company are joined with no separator, so "AB"+"C" and "A"+"BC" compare
				// as equal.
				return string.Compare(Title + Company, ((LibraryTitleCompanyNode)y).Title + ((LibraryTitleCompanyNode)y).Company, StringComparison.OrdinalIgnoreCase);
			}
		}

		internal override Icon Icon => ICON_TITLECOMPANY;

		internal void DrawCell(TreeTableView view, Graphics g, Rectangle bounds, StringFormat stringFormat)
		{
			// Ten pixels of gap follow the measured title width, and the company text gets what
			// remains of the cell, which can be zero or less for a long title.
			int colwidth = g.MeasureString(Title, view.Font).ToSize().Width;
			colwidth += 10;
			Rectangle titleRect = new Rectangle(bounds.X, bounds.Y, colwidth, bounds.Height);
			Rectangle companyRect = new Rectangle(bounds.X + colwidth, bounds.Y, bounds.Width - colwidth, bounds.Height);
			g.DrawString(Title, view.Font, Brushes.Black, titleRect, stringFormat);
			using (var grayItalicFont = new Font(view.Font, FontStyle.Italic))
			{
				g.DrawString(Company, grayItalicFont, Brushes.Gray, companyRect, stringFormat);
			}
		}

		internal override void InvalidateIcon()
		{
			//We don't need to do anything here as a title node doesn't even get the library.
		}
	}

	#endregion

	#region class LibraryTitleVersionCompanyNode

	/// <summary>
	/// A library node that provides all information that are needed by the tree node: title, version, company as well as library and repository.
	/// </summary>
	internal class LibraryTitleVersionCompanyNode : AbstractLibraryNode
	{
		private Icon _displayIcon;

		public LibraryTitleVersionCompanyNode(LibraryBrowserModel model, ITreeTableNode parent, string stTitle, string stVersion, string stCompany, IManagedLibrary library, IManagedLibraryRepository repos)
			: base(model, parent)
		{
			Title = stTitle;
			Version = stVersion;
			Company = stCompany;
			Library = library;
			Repository = repos;
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return Title + ", " + Version + " (" + Company + ")";
			}
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public string Title { get; }
		public string Version { get; }
		public string Company { get; }

		public IManagedLibrary Library { get; }
		public IManagedLibraryRepository Repository { get; }

		/// <summary>
		/// should only be removed from parent category node.
		/// doesn't remove up to root, because the parent category node does this
		/// </summary>
		public void Remove()
		{
			// A node with no parent sits at root level and is removed through the model; a parent
			// of any other type is left as it is.
			if (Parent == null)
			{
				_model.Remove(this);
			}
			else if (Parent is LibraryCategoryNode)
			{
				((LibraryCategoryNode)Parent).Remove(this);
			}
		}

		//LibraryTitleVersionCompanyNode can never represent a library or a Title/Version pair, because it is already a representation of a single library
		internal override bool Represents(IManagedLibrary library)
		{
			return false;
		}
		internal override bool Represents(string stTitle, string stVersion)
		{
			return false;
		}

		//LibraryTitleVersionCompanyNode can never represent such a version, because it is already a representation of a single version
		internal override bool Uses(X509Certificate2 cert)
		{
			return false;
		}

		internal override int Compare(object y)
		{
			// Any other node type sorts after this one, so these leaf entries come first among
			// siblings of mixed types.
			if (!(y is LibraryTitleVersionCompanyNode))
			{ //Other Type: LibraryTitleVersionCompanyNode is always greater if other is not a LibraryTitleVersionCompanyNode
				return -1;
			}
			else
			{ //Both are LibraryTitleVersionCompanyNodes so compare them with each other
				// The three strings are joined with no separator, the same as in the title/company
				// comparison, so different splits of the same text compare equal.
				return string.Compare(Title + Version + Company, ((LibraryTitleVersionCompanyNode)y).Title + ((LibraryTitleVersionCompanyNode)y).Version + ((LibraryTitleVersionCompanyNode)y).Company, StringComparison.OrdinalIgnoreCase);
			}
		}
		/// <summary>
		/// The icon is worked out once and kept until InvalidateIcon clears it.
		/// </summary>
		internal override Icon Icon => _displayIcon ?? (_displayIcon = LibraryIconProvider.DetermineLibraryIcon(Library));

		/// <summary>
		/// Forces the icon to be determined again lazily.
		/// </summary>
		internal override void InvalidateIcon()
		{
			// Clearing the cache alone would not redraw the row; the Changed event makes the view
			// ask for the icon again.
			_displayIcon = null;

			// Fire an event through the child-parent model.
			RaiseChanged(this);
		}

		internal void DrawCell(TreeTableView view, Graphics g, Rectangle bounds, StringFormat stringFormat)
		{
			string title = Title;
			string company = Company;
			string version = Version;
			// Title and version each get their measured width plus ten pixels, for example 80 + 10
			// and 30 + 10, so the company text starts 130 pixels in.
			int tcolwidth = g.MeasureString(title, view.Font).ToSize().Width + 10;
			int vcolwidth = g.MeasureString(version, view.Font).ToSize().Width + 10;
			Rectangle titleRect = new Rectangle(bounds.X, bounds.Y, tcolwidth, bounds.Height);
			Rectangle versionRect = new Rectangle(bounds.X + tcolwidth, bounds.Y, vcolwidth, bounds.Height);
			Rectangle companyRect = new Rectangle(bounds.X + tcolwidth + vcolwidth, bounds.Y, bounds.Width - tcolwidth - vcolwidth, bounds.Height);

			g.DrawString(title, view.Font, Brushes.Black, titleRect, stringFormat);
			g.DrawString(version, view.Font, Brushes.Gray, versionRect, stringFormat);
			using (var grayItalicFont = new Font(view.Font, FontStyle.Italic))
			{
				g.DrawString(company, grayItalicFont, Brushes.Gray, companyRect, stringFormat);
			}
		}
	}
	#endregion

	#region LibraryTreeStructureTraverser

	/// <summary>
	/// Traverses the structure of the library tree.
	/// </summary>
	internal class LibraryTreeStructureTraverser
	{
		private readonly TreeTableView _libraryView;

		private string[] _selectedDisplayNames;
		private IManagedLibrary[] _selectedLibraries;
		private IManagedLibraryRepository[] _selectedRepositories;

		/// <summary>
		/// Instantiates a new instance of <see cref="LibraryTreeStructureTraverser"/>.
		/// </summary>
		/// <param name="libraryView">The underlying library tree view.</param>
		internal LibraryTreeStructureTraverser(TreeTableView libraryView)
		{
			this._libraryView = libraryView;
		}

		/// <summary>
		/// Retrieves the selected display names of the libray tree and puts them into the supplied list.
		/// </summary>
		/// <param name="selectedDisplayNames">Reference to the list that is being fed.</param>
		private void GetSelectedDisplayNamesAddDisplayName(TreeTableViewNode viewNode, LList<string> selectedDisplayNames)
		{
			LibraryVersionNode versionNode = this._libraryView.GetModelNode(viewNode) as LibraryVersionNode;
			if (versionNode != null)
			{
				// A version node counts only under a title/company node; one under any other
				// parent falls through to the check below, which it also fails, so it is skipped.
				LibraryTitleCompanyNode titleNode = versionNode.Parent as LibraryTitleCompanyNode;
				if (titleNode != null)
				{
					string title = titleNode.Title;
					string company = titleNode.Company;
					string version = versionNode.Version;
					// The name has the form "Title, Version (Company)", the same as a library's
					// DisplayName, which SetSelectedLibraries matches against.
					string displayName = string.Format("{0}, {1} ({2})", title, version, company);
					selectedDisplayNames.Add(displayName);
					return;
				}
			}
			LibraryTitleVersionCompanyNode titleVersionNode = this._libraryView.GetModelNode(viewNode) as LibraryTitleVersionCompanyNode;
			if (titleVersionNode != null)
			{
				string title = titleVersionNode.Title;
				string company = titleVersionNode.Company;
				string version = titleVersionNode.Version;
				string displayName = string.Format("{0}, {1} ({2})", title, version, company);
				selectedDisplayNames.Add(displayName);
			}
		}

		/// <summary>
		/// Gets the display names of the selected libraries (internally cached).
		/// </summary>
		/// <param name="fulltextSearchControl">Fulltext search control which may overwrite the current library selection.</param>
		/// <returns>The display names of the selected libraries.</returns>
		internal string[] GetSelectedDisplayNames(FulltextSearchControl fulltextSearchControl)
		{
			// A cached array is returned as is, even if it is empty, and the search control is not
			// consulted again until Reset() is called.
			if (this._selectedDisplayNames != null)
			{
				return this._selectedDisplayNames;
			}

			if (fulltextSearchControl != null)
			{
				string displayName = fulltextSearchControl.SelectedDisplayName;
				// When the search control is present it replaces the tree selection entirely; a
				// null selected name yields an empty array, not a null one.
				this._selectedDisplayNames = displayName == null ? new string[0] : new string[] { displayName };
			}
			else
			{
				var selectedDisplayNames = new LList<string>();
				foreach (TreeTableViewNode viewNode in this._libraryView.SelectedNodes)
				{
					this.GetSelectedDisplayNamesAddDisplayName(viewNode, selectedDisplayNames);
				}
				this._selectedDisplayNames = selectedDisplayNames.ToArray();
			}
			return this._selectedDisplayNames;
		}

		/// <summary>
		/// Gets the selected libraries (model objects are internally cached).
		/// </summary>
		internal void GetSelectedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories,
			bool bInsertMode)
		{
			if (bInsertMode)
			{
				// In insert mode this method always throws, so callers must check the mode first.
				throw new InvalidOperationException("This method only works if InsertMode is switched off");
			}

			// Both arrays are filled together, so a null in either one means the cache is stale;
			// Reset() clears all three fields at once, and callers must call it whenever the
			// selection changes or stale arrays are returned.
			if (this._selectedLibraries == null || this._selectedRepositories == null)
			{
				var lib = new LList<IManagedLibrary>();
				var repos = new LList<IManagedLibraryRepository>();

				foreach (TreeTableViewNode viewNode in this._libraryView.SelectedNodes)
				{
					LibraryVersionNode versionNode = this._libraryView.GetModelNode(viewNode) as LibraryVersionNode;
					if (versionNode != null)
					{
						System.Diagnostics.Debug.Assert(versionNode.Library != null);
						System.Diagnostics.Debug.Assert(versionNode.Repository != null);
						lib.Add(versionNode.Library);
						repos.Add(versionNode.Repository);
					}
					else
					{
						LibraryTitleVersionCompanyNode titleVersionNode = this._libraryView.GetModelNode(viewNode) as LibraryTitleVersionCompanyNode;
						if (titleVersionNode != null)
						{
							System.Diagnostics.Debug.Assert(titleVersionNode.Library != null);
							System.Diagnostics.Debug.Assert(titleVersionNode.Repository != null);
							lib.Add(titleVersionNode.Library);
							repos.Add(titleVersionNode.Repository);
						}
					}
				}

				this._selectedLibraries = lib.ToArray();
				this._selectedRepositories = repos.ToArray();
			}

			libraries = this._selectedLibraries;
			repositories = this._selectedRepositories;
		}

		/// <summary>
		/// Sets the selected libraries (and optionally also sets focus to the contained view).
		/// </summary>
		internal void SetSelectedLibraries(IManagedLibrary[] libraries, bool bFocus, bool bExpertMode)
		{
			try
			{
				// BeginUpdate is paired with EndUpdate in finally, so the view is never left
				// frozen if selecting throws.
				this._libraryView.BeginUpdate();
				this._libraryView.DeselectAll();

				// Matching is done on display names, so every tree node with the same DisplayName
				// is selected, not just one library object.
				var displayNamesToSelect = new LHashSet<string>();
				foreach (IManagedLibrary library in libraries)
				{
					displayNamesToSelect.Add(library.DisplayName);
				}

				// Unfortunately we have to maintain the collection manually, as the view does not have a "FindNode(modelnode)" method
				if (bExpertMode)
				{
					var libraryVersionNodes = new LDictionary<TreeTableViewNode, LibraryVersionNode>();
					this.CollectLibraryVersionNodes(this._libraryView.Nodes, libraryVersionNodes);

					SelectNodesAndEnsureVisible(displayNamesToSelect, libraryVersionNodes);
				}
				else
				{
					var libraryTitleCompanyVersionNodes = new LDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode>();
					this.CollectLibraryTitleCompanyVersionNodes(this._libraryView.Nodes, libraryTitleCompanyVersionNodes);

					foreach (KeyValuePair<TreeTableViewNode, LibraryTitleVersionCompanyNode> kvp in libraryTitleCompanyVersionNodes)
					{
						if (kvp.Value.Library != null && displayNamesToSelect.Contains(kvp.Value.Library.DisplayName))
						{
							// Each match takes focus and is scrolled into view in turn, so the
							// last match in dictionary order ends up focused.
							kvp.Key.Selected = true;
							kvp.Key.Focus(0);
							kvp.Key.EnsureVisible(0);
						}
					}
				}
			}
			finally
			{
				this._libraryView.EndUpdate();
			}

			// Focus is given only after EndUpdate, once the view has been repainted.
			if (bFocus)
			{
				this._libraryView.Focus();
			}
		}

		private static void SelectNodesAndEnsureVisible(LHashSet<string> displayNamesToSelect, LDictionary<TreeTableViewNode, LibraryVersionNode> libraryVersionNodes)
		{
			foreach (KeyValuePair<TreeTableViewNode, LibraryVersionNode> kvp in libraryVersionNodes)
			{
				if (kvp.Value.Library != null && displayNamesToSelect.Contains(kvp.Value.Library.DisplayName))
				{
					kvp.Key.Selected = true;
					kvp.Key.Focus(0);
					kvp.Key.EnsureVisible(0);
				}
			}
		}

		/// <summary>
		/// Gets the displayed libraries.
		/// </summary>
		/// <remarks>This method internally collapses and expands the treeview and thus may be slow.</remarks>
		internal void GetDisplayedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories,
			bool bExpertMode)
		{
			try
			{
				this._libraryView.BeginUpdate();

				var lib = new LList<IManagedLibrary>();
				var repos = new LList<IManagedLibraryRepository>();

				// Unfortunately we have to maintain the collection manually, as the view does not have a "FindNode(modelnode)" method
				if (bExpertMode)
				{
					// Method causes collapse-expand-reset of nodes.
					var libraryVersionNodes = new LDictionary<TreeTableViewNode, LibraryVersionNode>();
					this.CollectLibraryVersionNodes(this._libraryView.Nodes, libraryVersionNodes);
					foreach (LibraryVersionNode versionNode in libraryVersionNodes.Values)
					{
						// Nodes missing a library or a repository are skipped, so the two output
						// arrays always have the same length and matching indexes.
						if (versionNode.Library != null && versionNode.Repository != null)
						{
							lib.Add(versionNode.Library);
							repos.Add(versionNode.Repository);
						}
					}
				}
				else
				{
					var libraryTitleCompanyVersionNodes = new LDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode>();
					this.CollectLibraryTitleCompanyVersionNodes(this._libraryView.Nodes, libraryTitleCompanyVersionNodes);
					foreach (LibraryTitleVersionCompanyNode titleNode in libraryTitleCompanyVersionNodes.Values)
					{
						if (titleNode.Library != null && titleNode.Repository != null)
						{
							lib.Add(titleNode.Library);
							repos.Add(titleNode.Repository);
						}
					}
				}

				// The out parameters are set only if collection succeeds; on an exception they are
				// left unassigned and the exception propagates.
				libraries = lib.ToArray();
				repositories = repos.ToArray();
			}
			finally
			{
				this._libraryView.EndUpdate();
			}
		}

		private void CollectLibraryVersionNodes(TreeTableViewNodeCollection coll, IDictionary<TreeTableViewNode, LibraryVersionNode> dictToFill)
		{
			System.Diagnostics.Debug.Assert(coll != null);
			System.Diagnostics.Debug.Assert(dictToFill != null);

			foreach (TreeTableViewNode viewNode in coll)
			{
				bool wasExpanded = viewNode.Expanded;
				try
				{
					// Cause the lazy loading of the treeview upon first collapse-expand (SUPER important here)!
					viewNode.Expand();

					// The expanded state is read before Expand() and restored in finally, so the
					// user's expand/collapse layout survives the walk even if the recursion
					// throws.
					ITreeTableNode modelNode = this._libraryView.GetModelNode(viewNode) as LibraryVersionNode;
					if (modelNode != null)
					{
						dictToFill[viewNode] = (LibraryVersionNode)modelNode;
					}

					this.CollectLibraryVersionNodes(viewNode.Nodes, dictToFill);
				}
				finally
				{
					if (!wasExpanded)
					{
						viewNode.Collapse();
					}
				}
			}
		}

		private void CollectLibraryTitleCompanyVersionNodes(TreeTableViewNodeCollection coll, IDictionary<TreeTableViewNode, LibraryTitleVersionCompanyNode> dictToFill)
		{
			System.Diagnostics.Debug.Assert(coll != null);
			System.Diagnostics.Debug.Assert(dictToFill != null);

			foreach (TreeTableViewNode viewNode in coll)
			{
				bool wasExpanded = viewNode.Expanded;
				try
				{
					// Cause the lazy loading of the treeview upon first collapse-expand (SUPER important here)!
					viewNode.Expand();

					ITreeTableNode modelNode = this._libraryView.GetModelNode(viewNode) as LibraryTitleVersionCompanyNode;
					if (modelNode != null)
					{
						dictToFill[viewNode] = (LibraryTitleVersionCompanyNode)modelNode;
					}

					this.CollectLibraryTitleCompanyVersionNodes(viewNode.Nodes, dictToFill);
				}
				finally
				{
					if (!wasExpanded)
					{
						viewNode.Collapse();
					}
				}
			}
		}

		/// <summary>
		/// Resets the internal cache.
		/// </summary>
		internal void Reset()
		{
			this._selectedDisplayNames = null;
			this._selectedLibraries = null;
			this._selectedRepositories = null;
		}
	}
	#endregion
}

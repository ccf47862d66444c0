/*
 * Represents one placeholder row in the tree table. It holds the redirection the row started with,
 * the redirection currently chosen and the resolution the placeholder has without any redirection.
 * The model reads the three column values from it, and PlaceholderNode2Comparer and
 * PlaceholderNode2Renderer sort and style the row from the same state. ContextMenuBuilder gets its
 * menu data from GetActions and changes the row through SetRedirection or ResetRedirection, which
 * raise a model change. Changed then tells PlaceholderController which rows to write back. The
 * icon for the redirection column is looked up once, cached, and recomputed only after
 * SetRedirection clears the cache.
 */
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
    using PELTELOR.ElreVia.LibManObject;

    using Bitmap = System.Drawing.Bitmap;
    using Image = System.Drawing.Image;
    using Icon = System.Drawing.Icon;
    using Icons = PELTELOR.ElreVia.LibManEditor.Icons;
    using Strings = PELTELOR.ElreVia.LibManEditor.Strings;

    internal class PlaceholderNode2 : ITreeTableNode2
    {
        /// <summary>
        /// These column indexes match the cases in PlaceholderNode2Comparer and the column 1 check
        /// in ContextMenuBuilder.
        /// </summary>
        internal const int COL_PLACEHOLDER = 0;
        internal const int COL_REDIRECTION = 1;
        internal const int COL_RESOLUTIONINFO = 2;

        private PlaceholderModel2 Model { get; set; }

        public string Name { get; private set; }

        private string InitialRedirection { get; set; }

        public string CurrentRedirection { get; private set; }

        private string ResolutionWithoutRedirection { get; set; }

        internal string ResolutionInfo { get; set; }

        private bool Optional { get; set; }

        internal bool IsUnresolvedUnboundPlaceholder { get; private set; }

        private bool IsFromPoolLibMan { get; set; }

        private Image _image = null;

        private string _stTooltipTextFor2ndColumn = String.Empty;

        public PlaceholderNode2(PlaceholderModel2 model, string name, string redirection, string resolutionWithoutRedirection, string resolutionInfo)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (name == null) throw new ArgumentNullException("name");

            Model = model;
            Name = name;

            // Both start equal, so a new node reports Changed as false until a redirection is set
            // or reset.
            InitialRedirection = redirection;
            CurrentRedirection = redirection;
            ResolutionWithoutRedirection = resolutionWithoutRedirection;
            // A null resolution info is stored as an empty string, so GetResolutionInfoText never
            // returns null for an unredirected row.
            ResolutionInfo = resolutionInfo ?? string.Empty;
        }

        internal void SetFlags(bool bOptional, bool bUnresolvedUnboundPlaceholder, bool bIsFromPoolLibMan)
        {
            Optional = bOptional;
            IsUnresolvedUnboundPlaceholder = bUnresolvedUnboundPlaceholder;
            IsFromPoolLibMan = bIsFromPoolLibMan;
        }

        /// <summary>
        /// Provides true if current redirection data has been changed.
        /// </summary>
        public bool Changed => CurrentRedirection != InitialRedirection;

        /// <summary>
        /// Requires an empty string, not null, as the unredirected resolution. A null there means
        /// no resolution is known, which is a different case.
        /// </summary>
        public bool NotRequired => (CurrentRedirection == null) && ResolutionWithoutRedirection == string.Empty;

        /// <summary>
        /// Results: with no redirection and an empty resolution, the not-required text. With no
        /// redirection and a null resolution, an empty string. Otherwise the redirection, falling
        /// back to the unredirected resolution.
        /// </summary>
        internal string GetRedirection()
        {
            if (NotRequired) return Strings.NotRequired;

            // resolve redirection
            return CurrentRedirection ?? ResolutionWithoutRedirection ?? string.Empty;
        }

        #region ITreeTableNode Implementation

        public int ChildCount => 0;

        public ITreeTableNode GetChild(int nIndex)
        {
            // leaf
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COL_PLACEHOLDER:
                    return Name;

                case COL_REDIRECTION:
                    {
                        // Fills the icon cache before the cell data is built; this can query the
                        // managed library manager the first time.
                        DetermineIcon();
                        string redirectedDisplayName = GetRedirection();
                        return new IconLabelTreeTableViewCellData(_image, redirectedDisplayName);
                    }
                case COL_RESOLUTIONINFO:
                    return GetResolutionInfoText();

                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren => false;

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == COL_REDIRECTION;
        }

        public ITreeTableNode Parent => null;

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex1));
        }
        #endregion ITreeTableNode Implementation
        /// <summary>
        /// Provides reseting, current version, available versions and candidates when right-clicking a node; these information is based on the assigned library for the node.
        /// </summary>
        /// <returns>Provides <see cref="PlaceholderNode2Actions"/> filled with <see cref="PlaceholderNode2Actions.Reset"/>,<see cref="PlaceholderNode2Actions.OtherVersions"/> or <see cref="PlaceholderNode2Actions.Candidates"/>.</returns>
        public PlaceholderNode2Actions GetActions()
        {
            // Reset is filled in by two independent checks, and the second one, when it applies,
            // replaces the value set by the first.
            var actions = new PlaceholderNode2Actions();

            // set the default resolution text as reset text in case user would usually have to choose one
            if (CurrentRedirection != null && Optional)
            {
                // An optional placeholder that has been redirected can be reset to none.
                actions.Reset = Strings.None;
            }

            if (CurrentRedirection != null &&
                !string.IsNullOrWhiteSpace(ResolutionWithoutRedirection) && !IsFromPoolLibMan)
            {
                // Not offered when the unredirected resolution is blank or the row is flagged
                // IsFromPoolLibMan.
                actions.Reset = ResolutionWithoutRedirection;
            }

            // GetValue always returns cell data for this column, so the label is the text
            // GetRedirection returns.
            if (GetValue(COL_REDIRECTION) is IconLabelTreeTableViewCellData data)
            {
                var label = data.Label.ToString();
                // Any non-blank label is treated as a library display name, including the
                // not-required text. Only an empty label leads to a search for candidates by
                // placeholder name.
                if (!string.IsNullOrWhiteSpace(label))
                    CollectAllVersionsOfCurrentResolution(actions, label);
                else
                    actions.Candidates = APEnvironment.UnboundPlaceholderService.FindNewestCandidatesForPlaceholderUsingNameOnly(Name).ToArray();
            }

            return actions;
        }

        /// <summary>
        /// Provides which other versions of the current library are available in the repositories.
        /// </summary>
        private static void CollectAllVersionsOfCurrentResolution(PlaceholderNode2Actions result, string displayName)
        {
            // The set removes versions that appear in more than one repository entry.
            var versions = new HashSet<Version>();

            if (Common.ParseDisplayName(displayName, out string title, out ILibraryVersion redirVersion, out string company))
            {
                foreach (IManagedLibrary lib in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
                {
                    try
                    {
                        // A library that throws while being parsed or compared is skipped, so one
                        // bad entry does not empty the list.
                        if (Common.ParseDisplayName(lib.DisplayName, out string title2, out ILibraryVersion libVersion, out string company2))
                        {
                            if (string.Equals(title, title2, StringComparison.OrdinalIgnoreCase) && string.Equals(company, company2, StringComparison.OrdinalIgnoreCase))
                            {
                                // Only exact versions are collected, and the version currently in
                                // use is left out.
                                if (libVersion is IExactVersion exactVersion && !AreVersionsEqual(redirVersion, libVersion))
                                {
                                    versions.Add(exactVersion.ToVersion());
                                }
                            }
                        }
                    }
                    catch { /* just skip over */ }
                }
            }

            // Title and Company are stored even when the display name did not parse; in that case
            // OtherVersions stays empty.
            result.Title = title;
            result.Company = company;
            result.OtherVersions = versions.ToArray();
            // Sorting and then reversing gives newest first; for example, 1.0, 3.0 and 2.5 become
            // 3.0, 2.5, 1.0.
            Array.Sort(result.OtherVersions);
            Array.Reverse(result.OtherVersions);
        }

        /// <summary>
        /// Resets the redirection to the initial value and updates view.
        /// </summary>
        public void ResetRedirection()
        {
            // Null makes GetRedirection and the icon fall back to the unredirected resolution.
            // Changed is false again if the row started without a redirection.
            CurrentRedirection = null;
            Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        /// <summary>
        /// Sets the redirection to a new value and updates view.
        /// </summary>
        /// <param name="displayName">must be in ExternalType format, such as "Title, 3.2.5.12 (Example Vendor GmbH)".</param>
        public void SetRedirection(string displayName, bool bResort = true)
        {
            // Null is rejected here; clearing a redirection goes through ResetRedirection.
            if (displayName == null) throw new ArgumentNullException("displayName");

            CurrentRedirection = displayName;
            // Clears the cached icon so the next read of column 1 looks up the icon for the new
            // library.
            _image = null;
            Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
            // Callers that update many rows pass false and resort once themselves.
            if (bResort)
                Model.ReSort();
        }

        /// <summary>
        /// Provides the type of redirection in a nicely formatted textual way.
        /// </summary>
        ///<returns>string typing the redirection type</returns>
        public string GetResolutionInfoText()
        {
            // With no redirection, the info given at construction is shown. A redirection over a
            // null unredirected resolution counts as a user choice; any other redirection counts
            // as a redirection.
            if (CurrentRedirection == null)
            {
                return ResolutionInfo;
            }
            if (ResolutionWithoutRedirection == null)
            {
                return Strings.ResolutionInfoUser;
            }
            return Strings.ResolutionInfoRedirection;
        }

        /// <summary>
        /// Compares both instances based on their type and exact version
        /// </summary>
        private static bool AreVersionsEqual(ILibraryVersion v1, ILibraryVersion v2)
        {
            // Two nulls are equal, and a null never equals a non-null version.
            if (v1 == null)
                return (v2 == null);

            if (v2 == null)
                return false;

            // Versions of different types never count as equal, so such a library stays in the
            // other-versions list.
            if (v1.GetType() != v2.GetType()) return false;

            if (v1 is IExactVersion exactVersion1)
            {
                if (v2 is IExactVersion exactVersion2)
                {
                    return exactVersion1.ToVersion() == exactVersion2.ToVersion();
                }
            }

            // Two versions of the same type that are not exact versions are treated as equal.
            return true;
        }

        /// <summary>
        /// Retrieves the icon for the currently assigned library display name
        /// </summary>
        private void DetermineIcon()
        {
            // A cached icon is kept until SetRedirection clears it.
            if (_image != null) return;

            if (NotRequired) //this cell may not be empty; rather put an icon even when the underlying value is empty (not required)
            {
                _image = Bitmap.FromHicon(Icons.Empty.Handle);
                return;
            }

            var displayName = CurrentRedirection ?? ResolutionWithoutRedirection ?? string.Empty;
            if (string.IsNullOrEmpty(displayName))
            {
                _image = Bitmap.FromHicon(Icons.Empty.Handle);
                return;
            }

            // try managed library manager
            var libManItem = APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out IManagedLibraryRepository _);
            // A name the managed library manager cannot find gets the error icon.
            if (libManItem == null)
            {
                AssignErrorIcon();
                return;
            }
            // A library for which no icon is determined also gets the error icon.
            if (LibraryIconProvider.DetermineLibraryIcon(libManItem) is Icon icon)
            {
                _image = Bitmap.FromHicon(icon.Handle);
                return;
            }

            AssignErrorIcon();
        }

        /// <summary>
        /// The tooltip text is kept for column 1 until the next call to this method.
        /// </summary>
        internal void AssignErrorIcon(string stTooltipTextFor2ndColumn = "")
        {
            _image = Bitmap.FromHicon(Icons.Error.Handle);
            _stTooltipTextFor2ndColumn = stTooltipTextFor2ndColumn;
            // An event is raised only when a message is given. DetermineIcon passes none, so no
            // change event fires while a cell value is being read.
            if (!string.IsNullOrEmpty(stTooltipTextFor2ndColumn))
                Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        public string GetToolTipText(int nColumnIndex)
        {
            if (PlaceholderNode2.COL_REDIRECTION == nColumnIndex)
                return _stTooltipTextFor2ndColumn;
            return String.Empty;
        }
    }
}

/*
 * Leaf row of a tree table that offers an update choice for one rebranded library. The constructor
 * derives the display texts from the update information once. GetValue then serves five columns,
 * and only column 4, a fixed-choice cell, can be edited. SetValue and SetNewestVersion write
 * SelectedUpdateItem on the RebrandedUpdateInformation passed in and raise a changed event on the
 * model for this node.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class RebrandedPromptUpdateNode : AbstractLibraryVersionNode, ITreeTableNode
    {
        // ----------------------------- private fields -----------------------------

        private readonly RebrandedPromptUpdateModel _model;
        /// <summary>
        /// The same instance the caller passed in; choices made in this row are written into its
        /// SelectedUpdateItem.
        /// </summary>
        private readonly RebrandedUpdateInformation _updateInformation;

        /// <summary>
        /// Name of the rebranded library.
        /// </summary>
        private readonly string _stRebrandedLibrary;

        // ----------------------------- constructor -----------------------------

        internal RebrandedPromptUpdateNode(
            RebrandedPromptUpdateModel model,
            RebrandedUpdateInformation updateInformation)
        {
            if (null == model)
                throw new ArgumentNullException(nameof(model));
            _model = model;

            if (null == updateInformation)
                throw new ArgumentNullException(nameof(updateInformation));
            _updateInformation = updateInformation;

            string stCompany;
            string stVersion;
            // A display name starting with '#' has no parsable version: the version is parsed from
            // "*", shown as "?", and the rest of the name is the company, so "#Lib" becomes "Lib
            // (?)".
            if (updateInformation.DisplayName.StartsWith("#"))
            {
                APEnvironment.VersionParser.TryParse("*", out _currentVersion);
                stVersion = "?";
                stCompany = updateInformation.DisplayName.Substring(1);
            }
            else
            {
                Common.ParseDisplayName(updateInformation.DisplayName, out stCompany, out _currentVersion, out stVersion);
            }
            // Column 0 text, built as company followed by the version text in parentheses.
            _stTitleAndCompany = stCompany + " (" + stVersion + ")"; 

            // With no update items, column 2 stays empty and the parse of the first item below is
            // skipped.
            if (_updateInformation.AvailableUpdateItems.Length == 0)
            {
                _stRebrandedLibrary = string.Empty;
                return;
            }

            ILibraryVersion versionNotUsed;
            // Only the company and version text of the first update item are kept; its parsed
            // version object is discarded.
            Common.ParseDisplayName(
                _updateInformation.AvailableUpdateItems[0].DisplayName,
                out stCompany,
                out versionNotUsed,
                out stVersion);
            _stRebrandedLibrary = stCompany + " (" + stVersion + ")";
        }

        // ----------------------------- interface ITreeTableNode -----------------------------

        public int ChildCount
        { 
            // A leaf: no children and no parent, so GetChild and SwapChildren throw and GetIndex
            // returns -1.
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public bool HasChildren
        { 
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only the update-choice column is editable, matching the check in SetValue.
            return 4 == nColumnIndex;
        }

        public ITreeTableNode Parent
        { 
            get { return null; }
        }

        public object GetValue(int nColumnIndex)
        {
            // Columns: 0 is title and company, 1 is the current version, 2 is the first update
            // item's name, 3 is that item's version or empty, and 4 is the choice cell; any other
            // index throws.
            switch (nColumnIndex)
            {
                case 0:
                    return _stTitleAndCompany;

                case 1: 
                    return _currentVersion;

                case 2:
                    return _stRebrandedLibrary;

                case 3:
                {
                    // Guarded because the array may be empty, in which case an empty string is
                    // shown.
                    return (_updateInformation.AvailableUpdateItems.Length > 0) ? _updateInformation.AvailableUpdateItems[0].Version : string.Empty;
                }

                case 4:
                    return GetValueUpdateAction();

                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Any other column is rejected, which keeps this method consistent with IsEditable.
            if (4 != nColumnIndex)
                throw new InvalidOperationException("This cell is not editable.");

            FixedChoiceCellTreeTableViewCellData cell = value as FixedChoiceCellTreeTableViewCellData;
            if (null == cell)
                throw new ArgumentException(nameof(value));

            // Selection 0 is the do-not-update entry and clears the choice, as does a value above
            // the cell's item count; any other selection k maps to AvailableUpdateItems[k - 1], so
            // selection 2 picks the second item.
            if (0 == cell.Selection || cell.Selection > cell.Items.Count)
            {
                _updateInformation.SelectedUpdateItem = null;
            }
            else
            {
                _updateInformation.SelectedUpdateItem = _updateInformation.AvailableUpdateItems[cell.Selection - 1];
            }

            // The node might have changed, notify the model
            _model.RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, -1, this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex1));
        }

        public bool SetNewestVersion()
        {
            // Does nothing when there are no update items or the first item is already selected.
            if (_updateInformation.AvailableUpdateItems.Length > 0 && _updateInformation.SelectedUpdateItem != _updateInformation.AvailableUpdateItems[0])
            {
                _updateInformation.SelectedUpdateItem = _updateInformation.AvailableUpdateItems[0];

                // The node might have changed, notify the model
                _model.RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, -1, this));
                // Returns true only when the selection actually changed, so callers can tell
                // whether anything was updated.
                return true;
            }
            return false;
        }

        // ----------------------------- local helper functions -----------------------------

        private FixedChoiceCellTreeTableViewCellData GetValueUpdateAction()
        {
            LList<string> items = new LList<string>();
            int nSelectedItemIndex = 0;
            // Entry 0 is the do-not-update choice, with trailing spaces appended to its text;
            // update item i becomes entry i + 1, the offset that SetValue subtracts again.
            items.Add(Strings.DoNotUpdate + "                                                                           ");
            for (int i = 0; i < _updateInformation.AvailableUpdateItems.Length; ++i)
            {
                System.Version v = _updateInformation.AvailableUpdateItems[i].Version;
                items.Add(string.Format(Strings.UpdateToVersion, v));
                // Matched by Version value, not by reference; if several items share that version,
                // the last one wins, and with no selection the index stays 0.
                if (null != _updateInformation.SelectedUpdateItem && v == _updateInformation.SelectedUpdateItem.Version)
                    nSelectedItemIndex = i + 1;
            }

            return new FixedChoiceCellTreeTableViewCellData(nSelectedItemIndex, items);
        }
    }
}

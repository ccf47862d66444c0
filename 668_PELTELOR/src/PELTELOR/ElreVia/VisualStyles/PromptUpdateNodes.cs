using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary><c>ITreeTableNode</c> implementation that holds update information about a visualization 
    /// set. It supports choosing a version when multiple versions of the style are available.</summary>
    class PromptUpdateNode : ITreeTableNode
    {
        PromptUpdateModel _model;
        UpdateInformation _updateInformation;
        string _stTitleAndCompany;

        internal PromptUpdateNode(PromptUpdateModel model, UpdateInformation updateInformation)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            _model = model;

            if (updateInformation == null)
                throw new ArgumentNullException("updateInformation");
            _updateInformation = updateInformation;

            // Cached once, e.g. name "Pump" and company "Acme" give "Pump (Acme)"; later changes
            // to StyleIdent do not update it.
            _stTitleAndCompany = string.Format("{0} ({1})", updateInformation.StyleIdent.Name, updateInformation.StyleIdent.Company);
        }

        #region ITreeTableNode Members

        /// <summary>Number of child nodes.</summary>
        public int ChildCount { get { return 0; } }

        /// <summary>Returns a child node.</summary>
        /// <param name="nIndex">Child index.</param>
        /// <returns>Child node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // A leaf node with no children, so every index is out of range.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>Returns the index of a child node.</summary>
        /// <param name="node">Child node.</param>
        /// <returns>Child index or -1 if <paramref name="node"/> is not a child of this node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>Gets the value for a data cell.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns>Cell value.</returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: // VisualizationStyle
                    return _stTitleAndCompany;
                case 1: // CurrentVersion
                    return _updateInformation.StyleIdent.Version;
                case 2: // RecommendedVersion
                    // The first available version counts as the recommended one; SetNewestVersion
                    // picks the same entry.
                    if (_updateInformation.AvailableUpdateVersions.Length > 0)
                        return _updateInformation.AvailableUpdateVersions[0];
                    else
                        return string.Empty;
                case 3: // UpdateAction
                    // Index 0 is always "do not update", so version i sits at index i + 1;
                    // SetValue maps back with Selection - 1.
                    List<string> items = new List<string>();
                    int selectedIndex = 0;
                    items.Add(Strings.DoNotUpdate + "            ");
                    for (int i = 0; i < _updateInformation.AvailableUpdateVersions.Length; ++i)
                    {
                        Version version = _updateInformation.AvailableUpdateVersions[i];
                        items.Add(string.Format(Strings.UpdateToVersion, version));
                        // System.Version compares by value here. A null SelectedUpdateVersion
                        // matches nothing, so selection stays on index 0.
                        if (version == _updateInformation.SelectedUpdateVersion)
                            selectedIndex = i + 1;
                    }
                    return new FixedChoiceCellTreeTableViewCellData(selectedIndex, items);
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>Gets wether the node has child nodes.</summary>
        public bool HasChildren { get { return false; } }

        /// <summary>Gets whether the cell is editable.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns><c>true</c> if the cell is editable, <c>false</c> otherwise.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Only the update action column can be edited; SetValue rejects every other column.
            return nColumnIndex == 3;
        }

        /// <summary>The parent node.</summary>
        public ITreeTableNode Parent { get { return null; } }

        /// <summary>Sets the value for a data cell.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <param name="value">New cell value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != 3)
                throw new InvalidOperationException("This cell is not editable.");

            FixedChoiceCellTreeTableViewCellData itemData = value as FixedChoiceCellTreeTableViewCellData;
            if (itemData == null)
                throw new ArgumentException("value");

            // Selection 0, or anything past the item count, clears the chosen version, which means
            // no update.
            if (itemData.Selection == 0 || itemData.Selection > itemData.Items.Count)
                _updateInformation.SelectedUpdateVersion = null;
            else
                _updateInformation.SelectedUpdateVersion = _updateInformation.AvailableUpdateVersions[itemData.Selection - 1];

            // Every accepted edit is reported to the model, passing this node with no parent and
            // index -1.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        /// <summary>Swaps two child nodes.</summary>
        /// <param name="nIndex1">First child index.</param>
        /// <param name="nIndex2">Second child index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        #endregion

        /// <summary>
        /// Selects the first available version. Returns true and raises Changed only when the
        /// selection actually changes, so repeated calls fire no extra events.
        /// </summary>
        public bool SetNewestVersion()
        {
            if (_updateInformation.AvailableUpdateVersions.Length > 0 && 
                _updateInformation.SelectedUpdateVersion != _updateInformation.AvailableUpdateVersions[0])
            {
                _updateInformation.SelectedUpdateVersion = _updateInformation.AvailableUpdateVersions[0];
                _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                return true;
            }
            return false;
        }
    }

    /// <summary>A tree cell item displayed if no updates available at all.</summary>
    class PromptUpdateDummyNode : ITreeTableNode
    {
        #region ITreeTableNode Members

        /// <summary>Number of child nodes.</summary>
        public int ChildCount { get { return 0; } }

        /// <summary>Returns a child node.</summary>
        /// <param name="nIndex">Child index.</param>
        /// <returns>Child node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>Returns the index of a child node.</summary>
        /// <param name="node">Child node.</param>
        /// <returns>Child index or -1 if <paramref name="node"/> is not a child of this node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>Gets the value for a data cell.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns>Cell value.</returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: // VisualizationStyle
                    return Strings.AllStylesAreUpToDate;
                case 1: // CurrentVersion
                    return string.Empty;
                case 2: // RecommendedVersion
                    return string.Empty;
                case 3: // UpdateAction
                    // Selection -1 with an empty list, so no choice is shown or possible.
                    return new FixedChoiceCellTreeTableViewCellData(-1, new List<string>());
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>Gets wether the node has child nodes.</summary>
        public bool HasChildren { get { return false; } }

        /// <summary>Gets whether the cell is editable.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns><c>true</c> if the cell is editable, <c>false</c> otherwise.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Never editable, so SetValue always throws for this node.
            return false;
        }

        /// <summary>The parent node.</summary>
        public ITreeTableNode Parent { get { return null; } }

        /// <summary>Sets the value for a data cell.</summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <param name="value">New cell value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>Swaps two child nodes.</summary>
        /// <param name="nIndex1">First child index.</param>
        /// <param name="nIndex2">Second child index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Single row shown when there is nothing to update, because the table is never left empty.
    /// </summary>
    internal class AllItemsAlreadyUptodateNode : ITreeTableNode
    {
        private readonly int _iColUpdateAction;

        internal AllItemsAlreadyUptodateNode(int iColUpdateAction)
        {
            _iColUpdateAction = iColUpdateAction;
        }

        /// <summary>
        /// Gets the number of child nodes.
        /// </summary>
        public int ChildCount => 0;

        /// <summary>
        /// Gets the child node at the specified index.
        /// </summary>
        /// <param name="nIndex">The index.</param>
        /// <returns>The child node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // This row has no children, so every index is out of range.
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        /// <summary>
        /// Gets the index of the child node.
        /// </summary>
        /// <param name="node">The child node.</param>
        /// <returns>The index.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Column 0 carries the message. The update-action column gets an empty choice cell with
        /// selection -1, so the prompt editor always has data. Other columns stay empty.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return Strings.AllLibrariesAreUpToDate;
            }
            else if (_iColUpdateAction == nColumnIndex)
                return new FixedChoiceCellTreeTableViewCellData(-1, new LList<string>()); //empty item to fill otherwise clicking on *All Libraries are already up to Date* will lead to a crash

            return string.Empty;
        }

        /// <summary>
        /// Gets a value indicating whether this node has children.
        /// </summary>
        public bool HasChildren => false;

        /// <summary>
        /// Gets a value indicating whether a specific column cell is editable.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>True, if this cell is editable, else false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public ITreeTableNode Parent => null;

        /// <summary>
        /// The row is read-only, so any write throws.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps 2 child nodes.
        /// </summary>
        /// <param name="nIndex1">The node1 index.</param>
        /// <param name="nIndex2">The node2 index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex1));
        }
    }

    /// <summary>
    /// Four-column table of libraries. The column constants below must follow the order of the
    /// AddColumn calls in the constructor.
    /// </summary>
    internal class PromptUpdateModel : AbstractLibraryVersionModel
    {
        internal const int COLIDX_LIBRARY = 0;
        internal const int COLIDX_CURRENTVERSION = 1;
        internal const int COLIDX_RECOMMENDED_VERSION = 2;
        internal const int COLIDX_UPDATEACTION = 3;

        internal PromptUpdateModel(ICollection<UpdateInformation> updateList)
        {
            UnderlyingModel.AddColumn(Strings.Library, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.CurrentVersion, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.RecommendedVersion, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // Only the update-action column is editable.
            UnderlyingModel.AddColumn(Strings.UpdateAction, HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Prompt, true);

            if (updateList != null && updateList.Count > 0)
            {
                foreach (var info in updateList)
                {
                    UnderlyingModel.AddRootNode(new PromptUpdateNode(this, info));
                }
            }
            else //unlikely case..no empty tree table allowed
            {
                // A null or empty list yields one AllItemsAlreadyUptodateNode.
                UnderlyingModel.AddRootNode(new AllItemsAlreadyUptodateNode(COLIDX_UPDATEACTION));
            }
        }
    }

    /// <summary>
    /// One row per UpdateInformation; the user's choice is written back into that object.
    /// </summary>
    internal class PromptUpdateNode : AbstractLibraryVersionNode, ITreeTableNode
    {
        private readonly PromptUpdateModel _model;
        private readonly UpdateInformation _updateInformation;

        internal PromptUpdateNode(PromptUpdateModel model, UpdateInformation updateInformation)
        {
            _model = model ?? throw new ArgumentNullException(nameof(model));
            _updateInformation = updateInformation ?? throw new ArgumentNullException(nameof(updateInformation));
            string stTitle;
            string stCompany;
            // Names starting with "#" are not parsed. The title is the text after "#", the company
            // is "?", and the current version is parsed from "*". Example: "#Foo" shows as "Foo
            // (?)".
            if (!updateInformation.DisplayName.StartsWith("#"))
                Common.ParseDisplayName(updateInformation.DisplayName, out stTitle, out _currentVersion, out stCompany);
            else
            {
                APEnvironment.VersionParser.TryParse("*", out _currentVersion);
                stCompany = "?";
                stTitle = updateInformation.DisplayName.Substring(1);
            }
            _stTitleAndCompany = string.Format("{0} ({1})", stTitle, stCompany);
        }

        /// <summary>
        /// Gets the number of child nodes.
        /// </summary>
        public int ChildCount => 0;

        /// <summary>
        /// Gets the child node at the specified index.
        /// </summary>
        /// <param name="nIndex">The index.</param>
        /// <returns>The child node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        /// <summary>
        /// Gets the index of the child node.
        /// </summary>
        /// <param name="node">The child node.</param>
        /// <returns>The index.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Gets the requested value.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>The value.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">nColumnIndex</exception>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PromptUpdateModel.COLIDX_LIBRARY:
                    return _stTitleAndCompany;
                case PromptUpdateModel.COLIDX_CURRENTVERSION:
                    return _currentVersion;
                case PromptUpdateModel.COLIDX_RECOMMENDED_VERSION:
                    // Replacement rows show the replacement's name. Other rows show index 0, which
                    // is the newest version after the reversal in UpdateInformation. With no
                    // versions the cell is empty.
                    if (_updateInformation.AvailableUpdateVersions.Length > 0)
                    {
                        if (_updateInformation.HardCodedLibDisplayName != string.Empty)
                            return _updateInformation.HardCodedLibDisplayName;
                        else
                            return _updateInformation.AvailableUpdateVersions[0];
                    }
                    return string.Empty;
                case PromptUpdateModel.COLIDX_UPDATEACTION:
                    return GetValueUpdateAction();
                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this node has children.
        /// </summary>
        public bool HasChildren => false;

        /// <summary>
        /// Gets a value indicating whether a specific column cell is editable.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>True, if this cell is editable, else false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PromptUpdateModel.COLIDX_UPDATEACTION:
                    return true; //only the update action column is writeable
                default:
                    return false; //readonly
            }
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public ITreeTableNode Parent => null;

        /// <summary>
        /// Sets the new value.
        /// </summary>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.InvalidOperationException">This cell is not editable.</exception>
        /// <exception cref="System.ArgumentException">value</exception>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != PromptUpdateModel.COLIDX_UPDATEACTION)
                throw new InvalidOperationException("This cell is not editable.");

            // Choice 0 means "do not update" and clears the selection. Choice n maps to
            // AvailableUpdateVersions[n - 1], the same offset GetValueUpdateAction uses.
            if (!(value is FixedChoiceCellTreeTableViewCellData fixChoice))
                throw new ArgumentException(nameof(value));


            //Check the selected choice
            if (fixChoice.Selection == 0 || fixChoice.Selection > fixChoice.Items.Count)
            {
                _updateInformation.SelectedUpdateVersion = null;
            }
            else
            {
                // For a replacement row, choice 1 picks AvailableUpdateVersions[0], which is
                // NEWEST_VERSION.
                _updateInformation.SelectedUpdateVersion = _updateInformation.AvailableUpdateVersions[fixChoice.Selection - 1];
            }

            // Tells the view to re-read this row.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }


        /// <summary>
        /// Swaps 2 child nodes.
        /// </summary>
        /// <param name="nIndex1">The node1 index.</param>
        /// <param name="nIndex2">The node2 index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException(nameof(nIndex1));
        }

        /// <summary>
        /// Selects the newest entry. It returns true only if the selection changed, and false when
        /// no versions exist; the controller reports only changed rows.
        /// </summary>
        public bool SetNewestVersion()
        {
            if (_updateInformation.AvailableUpdateVersions.Length > 0)
            {
                // Version overloads != to compare by value, not by reference.
                if (_updateInformation.SelectedUpdateVersion != _updateInformation.AvailableUpdateVersions[0])
                {
                    _updateInformation.SelectedUpdateVersion = _updateInformation.AvailableUpdateVersions[0];
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The list starts with "do not update" at index 0. It is followed either by one
        /// replacement entry or by one entry per version, newest first. The selection stays 0 when
        /// no entry matches.
        /// </summary>
        private FixedChoiceCellTreeTableViewCellData GetValueUpdateAction()
        {
            var items = new LList<string>();
            int selection = 0;
            items.Add($"{Strings.DoNotUpdate}                                                                           ");
            if (_updateInformation.HardCodedLibDisplayName != string.Empty)
            {
                items.Add(string.Format(Strings.UpdateToVersion, _updateInformation.HardCodedLibDisplayName));
                // The replacement entry shows as chosen only when the selected version is the
                // sentinel.
                if (_updateInformation.SelectedUpdateVersion == LibVersionSelectionController.NEWEST_VERSION)
                    selection = 1;
            }
            else
            {
                for (int i = 0; i < _updateInformation.AvailableUpdateVersions.Length; i++)
                {
                    Version version = _updateInformation.AvailableUpdateVersions[i];
                    items.Add(string.Format(Strings.UpdateToVersion, version));
                    if (version == _updateInformation.SelectedUpdateVersion)
                        selection = i + 1;
                }
            }

            return new FixedChoiceCellTreeTableViewCellData(selection, items);
        }
    }
}

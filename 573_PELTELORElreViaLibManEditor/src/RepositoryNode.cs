/*
 * Adapts one library repository to a row of the repository tree table. Each row is a leaf with no
 * children, and its three columns show the Enabled flag, the normalized root folder and the name.
 * Only the Enabled column can be edited, and only for editable repositories. An edit is written
 * straight to the repository and reported to the owning RepositoryModel, which also records
 * whether anything actually changed.
 */
using System;
using PELTELOR.ElreVia.Core;
using Controls = PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class RepositoryNode : Controls.Controls.ITreeTableNode
    {
        public RepositoryNode(IManagedLibraryRepository6 repository, RepositoryModel model)
        {
            // Only the repository is checked for null; the model reference is stored as given.
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            this.Repository = repository;
            this.Model = model;
        }

        public IManagedLibraryRepository6 Repository { get; }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Column 0 returns a bool and the others strings; a null root folder shows as an empty
        /// string, as does any unknown column index.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return this.Repository.Enabled;
                case 1:
                    if (this.Repository.RootFolder == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return Common.NormalizePath(this.Repository.RootFolder);
                    }
                case 2:
                    return this.Repository.Name;
                default:
                    return string.Empty;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                // The |= keeps an earlier change flag set and raises it only when the new value
                // differs, so enabling an already enabled repository leaves WasChanged as it was.
                // The value must be a bool or the cast throws.
                this.Model.WasChanged |= (this.Repository.Enabled != (bool)value);
                this.Repository.Enabled = (bool)value;
                // Model listeners are notified with this node only after the repository has been
                // updated.
                this.Model.RaiseChanged(new Controls.Controls.TreeTableModelEventArgs(null, -1, this));
            }
            else
            {
                throw new InvalidOperationException("This node is read-only.");
            }
        }

        /// <summary>
        /// As a leaf, no child has an index here and any child lookup throws.
        /// </summary>
        public int GetIndex(Controls.Controls.ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Matches SetValue: only column 0, and only when the repository allows editing.
            return ((nColumnIndex == 0) && this.Repository.Editable);
        }

        public Controls.Controls.ITreeTableNode Parent
        {
            get { return null; }
        }

        private RepositoryModel Model { get; }
    }
}

/*
 * Leaf tree node for one placeholder, showing its name and holding its resolution. The resolution
 * given at construction is kept as the original, so Changed reports whether the dialog has altered
 * it. A null resolution means no redirection, so the default applies. Setting Resolution notifies
 * the model so the view redraws.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class PlaceholderNode : ITreeTableNode
    {
        /// <summary>
        /// model and name are required; parent is null for a root placeholder, and a null info
        /// string becomes empty.
        /// </summary>
        internal PlaceholderNode(PlaceholderModel model, PlaceholderGroupNode parent, string stName, string stResolution, string stDefaultResolution, string stResolutionInfo)
        {
            if (model == null)
            {
                throw new System.ArgumentNullException("model");
            }
            if (stName == null)
            {
                throw new System.ArgumentNullException("stName");
            }

            if (stResolutionInfo == null)
            {
                stResolutionInfo = string.Empty;
            }

            _model = model;
            _parent = parent;
            _stName = stName;
            _stOriginalResolution = stResolution;
            _stResolution = stResolution;
            _stDefaultResolution = stDefaultResolution;
            _stResolutionInfo = stResolutionInfo;
        }

        internal string Name
        {
            get
            {
                return _stName;
            }
        }

        /// <summary>
        /// Raises the model's change event only on a real change; the event names the parent group
        /// because a group's font depends on its children's resolutions (see
        /// PlaceholderNodeRenderer).
        /// </summary>
        internal string Resolution
        {
            get
            {
                return _stResolution;
            }
            set
            {
                if (value != _stResolution)
                {
                    _stResolution = value;

                    // The parent is the value that's displayed in the node which is supposed to redraw in response to the event
                    _model.RaiseChanged(new TreeTableModelEventArgs(_parent, -1, this));
                }
            }
        }

        /// <summary>
        /// Compares against the construction value with string equality, so changing a resolution
        /// and setting it back clears the flag. Example: original null, set to X gives true; set
        /// back to null gives false.
        /// </summary>
        internal bool Changed
        {
            get
            {
                return _stOriginalResolution != _stResolution;
            }
        }

        internal string DefaultResolution
        {
            get
            {
                return _stDefaultResolution;
            }
        }

        internal string ResolutionInfo
        {
            get
            {
                return _stResolutionInfo;
            }
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Always a leaf: no children, and child access or swapping throws.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return _stName;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        #endregion

        private PlaceholderModel _model;
        private PlaceholderGroupNode _parent;
        private string _stName;
        private string _stOriginalResolution;
        private string _stResolution;
        private string _stDefaultResolution;
        private string _stResolutionInfo;
    }
}

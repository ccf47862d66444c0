/*
 * Read-only leaf row for the instances table that holds a name and a type string. It has no
 * children and no parent, and IsEditable is false for every column, so the view never edits it.
 * Column 0 maps to the name and column 1 to the type in both GetValue and SetValue. Tree
 * operations that need children throw.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class InstancesNode : GenericObject2, ITreeTableNode
    {

        #region Members

        InstancesModel _model = null;
        string _stName = string.Empty;
        string _stType = string.Empty;

        #endregion


        #region Methods

        public InstancesNode(string stName, string stType)
        {
            _stName = stName;
            _stType = stType;
        }


        #endregion

        #region Properties

        public InstancesModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public string Type
        {
            get { return _stType; }
            set { _stType = value; }
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }
        #endregion



        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new NotSupportedException(StringsSafety.InternalErrorOccured);
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Any column other than 0 or 1 yields null instead of throwing.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _stName;
                case 1:
                    return _stType;
                default:
                    return null;
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <summary>
        /// The value must be a string or null; any other type throws InvalidCastException. Columns
        /// other than 0 and 1 throw ArgumentException.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    _stName = (string)value;
                    break;
                case 1:
                    _stType = (string)value;
                    break;
                default:
                    throw new ArgumentException("nColumnIndex");
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException(StringsSafety.InternalErrorOccured);
        }

        #endregion
    }
}

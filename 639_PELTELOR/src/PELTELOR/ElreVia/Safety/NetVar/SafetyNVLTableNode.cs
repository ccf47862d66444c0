/*
 * Represents one row of the network-variable-list table as a leaf that holds a name and a path.
 * The tree members report no children and no parent, and the child operations throw, which keeps
 * the table flat. GetValue maps column indexes to the name, the path or both joined together.
 * CompareTo compares those same values, so sorting follows what the cells show.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLTableNode: ITreeTableNode
	{
		SafetyNVLTableModel _model = null;
        string _stName = string.Empty;
        string _stPath = string.Empty;

		
		public SafetyNVLTableNode(string stName, string stPath)
		{
            _stName = stName;
            _stPath = stPath;
		} // SafetyNVLTableNode


        public SafetyNVLTableModel Model
		{
			get
			{
				return _model;
			}
			set
			{
				_model = value;
			}
        }

        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }
        public string Path
        {
            get
            {
                return _stPath;
            }
            set
            {
                _stPath = value;
            }
        }
		public int ChildCount
		{
            get
            {
                return 0;
            }
		}


		/// <summary>
		/// Throws because ChildCount is always 0, so no index is valid.
		/// </summary>
		public ITreeTableNode GetChild ( int nIndex )
		{
            throw new NotSupportedException(StringsSafety.InternalErrorOccured);
		}


		public int GetIndex ( ITreeTableNode node )

		{
			return -1;
        }


		public object GetValue ( int nColumnIndex )
		{
            switch ((NVLShowRecTableCol)nColumnIndex)
			{
                case NVLShowRecTableCol.ReceicerObjName:
                    return _stName;
                case NVLShowRecTableCol.ReceicerPath:
                    return _stPath;
                case NVLShowRecTableCol.ReceicerPathAndName:
					// Joined with no separator, so Path "App/" and Name "Rx" show as "App/Rx".
					return _stPath + _stName;
                default:
					return null;
			}
		}


		public bool HasChildren
		{
			get
			{
                return false;
            }
		}


		public bool IsEditable ( int nColumnIndex )
		{
			return false;
		}


        public ITreeTableNode Parent
		{
			get
			{
                ITreeTableNode parent = null;
                return parent;
			}
		}


        /// <summary>
        /// Only the name and path can be written. Any other column, including the combined one,
        /// throws ArgumentException, and a value that is not a string fails the cast.
        /// </summary>
        public void SetValue ( int nColumnIndex, object value)
		{
			switch((NVLShowRecTableCol)nColumnIndex)
			{
                case NVLShowRecTableCol.ReceicerObjName:
                    _stName = (string)value;
					break;
                case NVLShowRecTableCol.ReceicerPath:
					_stPath = (string)value;
					break;
                default:
					throw new ArgumentException(StringsSafety.InternalErrorOccured);
			}
		}


		public void SwapChildren ( int nIndex1, int nIndex2 )
		{
            throw new NotSupportedException(StringsSafety.InternalErrorOccured);
        }


        internal int CompareTo(SafetyNVLTableNode otherNode,   NVLShowRecTableCol sortColumn)
        {
			if (otherNode == null)
                throw new ArgumentNullException("otherNode");

            // Compares case-insensitively, so "rx" and "RX" give 0. The column must be one that
            // GetValue maps, because ToString is called on its result.
            return string.Compare(GetValue((int)sortColumn).ToString(), otherNode.GetValue((int)sortColumn).ToString(), true);
        }
    } // SafetyNVLTableNode
}

/*
 * One row of the network settings table: a pair of list identifiers, an IP address and a port, all
 * held as strings. Edits update the fields and raise change events on the owning model. Changing
 * the first list identifier also rewrites the second one as that number plus one.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLNetworkTableNode : ITreeTableNode
	{
		#region Public constructor

		/// <summary>
		/// The constructor's parameter order (identifiers first) differs from the field order; no
		/// value is checked.
		/// </summary>
		public SafetyNVLNetworkTableNode(string stListIdentFrom, string stListIdentTo,
			string stIPAddress, string stPort)
		{
			_stIPAddress = stIPAddress;
			_stPort = stPort;
			_stListIdentFrom = stListIdentFrom;
			_stListIdentTo = stListIdentTo;
		}
		#endregion

		#region Private Fields
		/// <summary>
		/// Assigned by SafetyNVLNetworkTableModel.Refill; stays null until then.
		/// </summary>
		private SafetyNVLNetworkTableModel _model = null;
		private string _stIPAddress = String.Empty;
		private string _stPort = String.Empty;
		private string _stListIdentFrom = String.Empty;
		private string _stListIdentTo = String.Empty;
		#endregion

		#region Properties from ISafetyTableNode
		public SafetyNVLNetworkTableModel Model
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

		public object GetValue(int nColumnIndex)
		{
			switch ((NVLShowNetworkTableCol)nColumnIndex)
			{
				case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
					return _stListIdentFrom;
				case NVLShowNetworkTableCol.NVLNetworkListIdentTo:
					return _stListIdentTo;
				case NVLShowNetworkTableCol.NVLNetworkTableIP:
					return _stIPAddress;
				case NVLShowNetworkTableCol.NVLNetworkTablePort:
					return _stPort;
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

		/// <summary>
		/// The second list identifier is read-only because SetValue derives it from the first.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			switch ((NVLShowNetworkTableCol)nColumnIndex)
			{
				case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
					return true;
				case NVLShowNetworkTableCol.NVLNetworkTableIP:
					return true;
				case NVLShowNetworkTableCol.NVLNetworkTablePort:
					return true;
				default:
					return false;
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Throws ArgumentException for any column other than the three editable ones.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			int i;
			switch ((NVLShowNetworkTableCol)nColumnIndex)
			{
				case NVLShowNetworkTableCol.NVLNetworkListIdentFrom:
					_stListIdentFrom = (string)value;
					i = -1;
					// Example: "7" gives a second identifier of "8"; text that does not parse,
					// such as "", clears it.
					if (Int32.TryParse(_stListIdentFrom, out i))
						{ _stListIdentTo = (i + 1).ToString(); }
					else
						{ _stListIdentTo = String.Empty; }
					_model.RaiseChanged(new TreeTableModelEventArgs(null, nColumnIndex, this));
					// Raises a second event because the derived column changed as well.
					_model.RaiseChanged(new TreeTableModelEventArgs(null, (int)NVLShowNetworkTableCol.NVLNetworkListIdentTo, this));
					break;
				case NVLShowNetworkTableCol.NVLNetworkTableIP:
					_stIPAddress = (string)value;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, nColumnIndex, this));
					break;
				case NVLShowNetworkTableCol.NVLNetworkTablePort:
					_stPort = (string)value;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, nColumnIndex, this));
					break;
				default:
					throw new ArgumentException(StringsSafety.InternalErrorOccured);
			}			
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException(StringsSafety.InternalErrorOccured);
		}


		#endregion		
	}
}

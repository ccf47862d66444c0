/*
 * One license server row whose URL and active flag are edited in place. Each edit stores the value
 * and raises a change event on the owning model with this row's index under the sentinel. A URL
 * edit also lets the model append a fresh blank row.
 */
using System;

namespace LicenseManager
{
	using PELTELOR.ElreVia.Controls.Controls;

	class LicenseServerNode : ITreeTableNode
	{
		string _serverUrl;
		bool _active;
		LicenseServerModel _model;

		public string ServerUrl { get { return _serverUrl; } }
		public bool Active { get { return _active; } }

		public LicenseServerNode(string serverUrl, bool active, LicenseServerModel model)
		{
			_serverUrl = serverUrl;
			_model = model;
			_active = active;
		}

		#region ITreeTableNode members



		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return true;
			// The Active check box becomes editable only once the URL contains non-white-space
			// text, so the blank input row cannot be switched on.
			if (nColumnIndex == 1)
				return !String.IsNullOrWhiteSpace(this.ServerUrl);
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _serverUrl;
				case 1:
					return _active;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case 0:
					// A non-string value becomes null, which SaveServers then skips as an empty
					// URL.
					_serverUrl = value as string;
					_model.RaiseChanged(new TreeTableModelEventArgs(_model.Sentinel, _model.Sentinel.GetIndex(this), this));
					_model.EnsureEmptyNode();
					break;
				case 1:
					// Any value that is not a bool clears the flag.
					_active = value is bool ? (bool)value : false;
					_model.RaiseChanged(new TreeTableModelEventArgs(_model.Sentinel, _model.Sentinel.GetIndex(this), this));
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion
	}
}

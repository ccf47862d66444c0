using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// Hands out ids that are unique among those it generated or was told are used; the objects that
	/// own line ids (declarations, texts) derive their generators from it and store its state as a string.
	/// </summary>
	public class DefaultUniqueIdGenerator
	{
		private readonly HashSet<long> _used = new HashSet<long>();
		private long _nNext = 1;

		public void Reset()
		{
			_used.Clear();
			_nNext = 1;
		}

		public long GetNext(bool bMarkAsUsed)
		{
			while (_used.Contains(_nNext))
				_nNext++;
			long nId = _nNext++;
			if (bMarkAsUsed)
				_used.Add(nId);
			return nId;
		}

		public void Use(long nId)
		{
			_used.Add(nId);
		}

		public bool IsUsed(long nId)
		{
			return _used.Contains(nId);
		}

		public void RestoreFromString(string st)
		{
			Reset();
			foreach (string stId in (st ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				_used.Add(long.Parse(stId, CultureInfo.InvariantCulture));
		}

		public string StoreToString()
		{
			return string.Join(",", _used.OrderBy(n => n).Select(n => n.ToString(CultureInfo.InvariantCulture)));
		}
	}
}

/*
 * Holds a cell's current and maximal browse access and computes the value a click moves to.
 * NextAccess returns a new instance and does not change the current one. An instance made by the
 * one-argument constructor is readonly and never advances.
 */
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	public class BrowseAccessRightsData
	{
		private BrowseAccess _sa;
		private BrowseAccess _saMax;
		internal readonly bool Readonly = false;

		public BrowseAccessRightsData NextAccess()
		{
			if (Readonly)
				return this;
			// Example with maximum ReadWrite: Read gives ReadWrite, and ReadWrite gives Read.
			// Write, None and any other value give None.
			switch(_sa)
			{
				case BrowseAccess.Read:
					if (_saMax.HasFlag(BrowseAccess.Write))
						return new BrowseAccessRightsData(BrowseAccess.ReadWrite, _saMax);
					else
						return new BrowseAccessRightsData(BrowseAccess.Read, _saMax);
						
				case BrowseAccess.ReadWrite:
					if (_saMax.HasFlag(BrowseAccess.Read))
						return new BrowseAccessRightsData(BrowseAccess.Read, _saMax);
					else
						return new BrowseAccessRightsData(_saMax, _saMax);

				case BrowseAccess.Write:
				default:
					return new BrowseAccessRightsData(BrowseAccess.None, _saMax);
			}
		}
		
		public BrowseAccessRightsData(BrowseAccess acc, BrowseAccess accMax)
		{
			_sa = acc;
			_saMax = accMax;
			Readonly = false;
		}

		public BrowseAccessRightsData(BrowseAccess acc)
		{
			_sa = acc;
			_saMax = BrowseAccess.None;
			Readonly = true;
		}

		public BrowseAccess Access
		{
			get { return _sa; }
			set { _sa = value; }
		}

		public BrowseAccess MaximalAccess
		{
			get { return _saMax; }
			set { _saMax = value; }
		}
	}
}

/*
 * Supplies two small helpers: a shared comparer that orders meta object stubs by name, and an id
 * generator that offers DefaultUniqueIdGenerator's behavior through IUniqueIdGenerator. Each
 * explicit interface member forwards straight to the matching base method, so calls made through
 * either view act on the same generator state.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Compares PELTELOR.ElreVia.Core.Objects.IMetaObjectStub (sorted by name, ascending).
	/// </summary>
	internal class ChildObjectComparer : IComparer<IMetaObjectStub>
	{
		/// <summary>
		/// The comparer keeps no state, so one shared instance serves every sort.
		/// </summary>
		public static readonly ChildObjectComparer	Singleton			= new ChildObjectComparer();
		
		#region IComparer<IMetaObjectStub> Members

		public int Compare(IMetaObjectStub x, IMetaObjectStub y)
		{
			// The comparison is ordinal and ignores case, so "Main" and "MAIN" compare as 0. Both
			// stubs must be non-null because Name is read from each.
			return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}

	internal class LocalUniqueIdGenerator : PELTELOR.ElreVia.Utilities.DefaultUniqueIdGenerator, PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator
	{
		#region IUniqueIdGenerator Member

		void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

		#endregion
	}
}

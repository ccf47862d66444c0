/*
 * Exposes DefaultUniqueIdGenerator through IUniqueIdGenerator by explicit interface members that
 * each forward to the same-named base method with the same arguments. Callers using the interface
 * and callers using the base class therefore share one set of used ids and stored state.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using PELTELOR.ElreVia.Core.Objects;

	class LocalUniqueIdGenerator : PELTELOR.ElreVia.Utilities.DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		public LocalUniqueIdGenerator()
			: base()
		{
		}

		#region IUniqueIdGenerator Members

		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

		#endregion
	}
}

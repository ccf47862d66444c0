/*
 * Exposes DefaultUniqueIdGenerator through IUniqueIdGenerator by explicit interface members that
 * forward each call to the matching base method.
 */
using _3CS = PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	internal class LocalUniqueIdGenerator : _3CS.Utilities.DefaultUniqueIdGenerator, _3CS.Core.Objects.IUniqueIdGenerator
	{
		public LocalUniqueIdGenerator()
			: base()
		{
		}

		/// <summary>
		/// The explicit interface members can only be reached through an IUniqueIdGenerator
		/// reference; each one calls into the base class.
		/// </summary>
		void _3CS.Core.Objects.IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long _3CS.Core.Objects.IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void _3CS.Core.Objects.IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool _3CS.Core.Objects.IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void _3CS.Core.Objects.IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string _3CS.Core.Objects.IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}
	}
}

/*
 * Exposes DefaultUniqueIdGenerator through explicit IUniqueIdGenerator members, each forwarding
 * unchanged to the matching base method, so callers using the interface get the base class's id
 * allocation and string persistence.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	//
	// Class LocalUniqueIdGenerator
	//
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{

		public LocalUniqueIdGenerator() : base()
		{
		}

		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		/// <summary>
		/// bMarkAsUsed is passed through as is; the base decides whether the id is reserved.
		/// </summary>
		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(Int64 nId)
		{
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(String st)
		{
			base.RestoreFromString(st);
		}

		String IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

	}//class LocalUniqueIdGenerator
}//ns

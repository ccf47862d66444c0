/*
 * Implements IUniqueIdGenerator explicitly by forwarding each member to the
 * DefaultUniqueIdGenerator method of the same name. The base prefix sends each call to the
 * inherited implementation rather than back into these explicit members.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ActionObject
{
	/////////////////////////////////////////////////////////////////////
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region IUniqueIdGenerator Members

		/////////////////////////////////////////////////////////////////////
		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		/////////////////////////////////////////////////////////////////////
		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			// The bMarkAsUsed flag is passed through unchanged, so the base class decides whether
			// the returned ID is reserved.
			return base.GetNext(bMarkAsUsed);
		}

		/////////////////////////////////////////////////////////////////////
		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		/////////////////////////////////////////////////////////////////////
		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		/////////////////////////////////////////////////////////////////////
		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			// This is the counterpart of StoreToString and restores the state that the base class
			// serialized.
			base.RestoreFromString(st);
		}

		/////////////////////////////////////////////////////////////////////
		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

		#endregion
	}

}

/*
 * Id generator whose explicit IUniqueIdGenerator members each forward to the identically named
 * DefaultUniqueIdGenerator method, so callers using the interface get the base class's behaviour
 * unchanged.
 */
namespace PELTELOR.ElreVia.InterfaceObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Visualization;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// used for generating unique ids for InterfaceObject embedded objects
	/// </summary>
	internal class LocalUniqueIdGenerator
		: DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region Construction

		public LocalUniqueIdGenerator ()
		{}

		#endregion

		#region IUniqueIdGenerator

		void IUniqueIdGenerator.Reset ()
		{
			base.Reset ();
		}

		/// <summary>
		/// The flag is passed through as is, and the base class decides whether the returned id is
		/// reserved.
		/// </summary>
		long IUniqueIdGenerator.GetNext (
			bool bMarkAsUsed)
		{
			return base.GetNext (bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use (
			long nId)
		{
			base.Use (nId);
		}

		bool IUniqueIdGenerator.IsUsed ( 
			long nId)
		{
			return base.IsUsed (nId);
		}
		
		void IUniqueIdGenerator.RestoreFromString (
			string st)
		{
			base.RestoreFromString (st);
		}

		string IUniqueIdGenerator.StoreToString ()
		{
			return base.StoreToString ();
		}
		#endregion
	}
}

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Resources;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Helper class to get the next Text Id that is not used yet..
	/// Everytime we need a new Id for tooltips we call GetNext, that gives us the next free Id
	/// If we have a reset of our text list save then all unknown Ids get removed and all used IDs have to
	/// registered by calling "Use".
	/// </summary>
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region IUniqueIdGenerator Members

		/// <summary>
		/// Each member only forwards to the base generator, exposing it through the interface.
		/// </summary>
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

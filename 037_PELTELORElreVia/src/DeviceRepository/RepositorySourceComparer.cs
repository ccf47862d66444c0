using System;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	#region RepositorySourceComparer

	/// <summary>
	/// Mixed sorter for repository source objects of types IRepositorySource and AllRepositorySource.
	/// </summary>
	internal class RepositorySourceComparer : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// Compare two objects of types IRepositorySource or AllRepositorySource:
		/// * Names of repositories from IRepositorySource.RepositoryName is compared,
		/// * Repository "(All Locations)" (type AllRepositorySource) is always lower than
		///    other repositories!
		/// </summary>
		/// <param name="x">object 1 to compare (IRepositorySource or AllRepositorySource)</param>
		/// <param name="y">object 2 to compare (IRepositorySource or AllRepositorySource)</param>
		/// <returns>Compare result. Refer IComparer interface for details.</returns>
		public int Compare(object x, object y)
		{
			// An argument that is not an IRepositorySource throws InvalidCastException here.
			IRepositorySource src1 = (IRepositorySource)x;
			IRepositorySource src2 = (IRepositorySource)y;

			// == on interface types compares references and does not call Equals.
			if (src1 == src2)
			{
				return 0;
			}

			if (src1 is AllRepositorySource)
			{
				// A positive result places AllRepositorySource after the other source in an
				// ascending sort.
				return int.MaxValue;
			}

			if (src2 is AllRepositorySource)
			{
				// Not int.MinValue, because negating it overflows back to int.MinValue, so a
				// caller that reverses the order by negation would keep the wrong sign.
				return int.MinValue + 1; // Don't use int.MinValue ... see: http://msdn2.microsoft.com/en-us/library/system.collections.icomparer.compareto.aspx
			}

			return string.Compare(src1.ToString(), src2.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}

	#endregion
}

using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.Instantiation
{
	internal abstract class Common
	{
		#region CheckRelationships
		/// <summary>
		/// Options:
		/// 
		///    0: if parentObject accepted by abstract Visus, and childObjects null or empty
		///   -1: if parentObject rejected by abstract Visus
		///    1: if parentObject accepted by abstract Visus, but childObjects not empty
		///       (doesn't make any sense because objects neither "eat" nor "parent" any object)
		/// </summary>
		public static int CheckRelationships (IObject parentObject, IObject[] childObjects)
		{
			// Null, and any object that is not an IApplicationObject, is rejected before the
			// children are looked at, so -1 wins over 1.
			if (parentObject == null || !(parentObject is IApplicationObject))
				return -1;
			// A null children array and an empty one both count as "no children" and give 0.
			if (childObjects != null && childObjects.Length > 0)
				return 1;
			return 0;
		}
		#endregion CheckRelationships

		#region Accepts child or parents
		/// <summary>
		/// Never accepts any child type, matching the "neither eats nor parents" rule above.
		/// </summary>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// Same acceptance test as CheckRelationships, but returned as a bool with no child check.
		/// </summary>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject != null && parentObject is IApplicationObject)
				return true;
			return false;
		}
		#endregion Accepts child or parents
	}
}

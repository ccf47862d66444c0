/*
 * Exposes GenericObjectComparer through IGenericObjectComparer. Each method creates a new comparer
 * per call and forwards both objects and the three ignore flags, so no state carries over between
 * calls. The first method takes IObject values; the second takes any object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{29B63106-4A6C-47FC-B174-DD58FAE37383}")]
	public class GenericObjectComparerWrapper : IGenericObjectComparer
	{
		public bool CheckEqualityGeneric(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			GenericObjectComparer comp = new GenericObjectComparer();
			return comp.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}
	    
	    public bool CheckSingleEqualityGeneric(object leftObject, object rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
	    {
	        GenericObjectComparer comp = new GenericObjectComparer();
	        return comp.CheckSingleEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
	    }
	}
}

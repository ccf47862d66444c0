using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	public class LeafChecker
	{
		public LeafChecker()
		{
		}

		// true, if the given tokenized path  isLeaf in the sense of the optimization strategy
		internal bool IsLeaf(IDataSourceObject dso, string[] tokens, out bool bFound)
		{
			bool isLeaf = false;
			bFound = false;

			IMappingTypeBase mtb = Utilities.FindMappingTypeFromPath(dso, tokens, false);
			if (mtb != null)
			{
				bFound = true;
				// Scalar and enumeration mapping types count as leaves; every other mapping type,
				// structured ones included, does not.
				isLeaf = mtb is IMappingTypeScalar || mtb is IMappingTypeEnumeration;
			}
			return isLeaf;
		}
	}
}

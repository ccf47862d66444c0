/*
 * Value key made of a Guid, a Version and an integer id. Instances are equal only when all three
 * match, and the hash XORs the hashes of the three parts.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	
	internal class GuidAndVersionAndId
	{
		internal GuidAndVersionAndId(Guid guid, Version version, int nId)
		{
			GUID = guid;
			ID = nId;
			VERSION = version;
		}
		internal Version VERSION { get; private set; }
		
		internal Guid GUID { get; private set; }
		
		internal int ID { get; private set; }
		
		public override int GetHashCode()
		{
			int iHashCode = GUID.GetHashCode();
			iHashCode ^= ID.GetHashCode();
			// VERSION is used without a null check here and in Equals, so it must be set.
			iHashCode ^= VERSION.GetHashCode();
			return iHashCode;
		}
		
		public override bool Equals(object obj)
		{
			if (!(obj is GuidAndVersionAndId))
				return false;
			if (GUID.Equals((obj as GuidAndVersionAndId).GUID) && ID.Equals((obj as GuidAndVersionAndId).ID) && VERSION.Equals((obj as GuidAndVersionAndId).VERSION))
				return true;
			return false;
		}
	}
}

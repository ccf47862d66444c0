/*
 * Value key pairing a Guid with a Version. Two instances are equal when the Guids match and the
 * Versions are equal or both null, and the hash follows the same rule.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	
	internal class GuidAndVersion
	{
		internal GuidAndVersion(Guid guid, Version version)
		{
			GUID = guid;
			VERSION = version;
		}
		internal Guid GUID { get; private set; }
		
		internal Version VERSION { get; private set; }
		
		public override int GetHashCode()
		{
			int iHashCode = GUID.GetHashCode();
			// A null VERSION adds nothing to the hash, matching Equals.
			if (VERSION != null)
				iHashCode ^= VERSION.GetHashCode();
			return iHashCode;
		}
		
		public override bool Equals(object obj)
		{
			if (!(obj is GuidAndVersion))
				return false;
			if (GUID.Equals((obj as GuidAndVersion).GUID)
			    && ((VERSION == null) ? VERSION == (obj as GuidAndVersion).VERSION : VERSION.Equals((obj as GuidAndVersion).VERSION)))
				return true;
			return false;
		}
	}
}

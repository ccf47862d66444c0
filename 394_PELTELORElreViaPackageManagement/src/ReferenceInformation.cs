/*
 * Immutable reference to a component by id, with a version constraint and an optional flag,
 * compared by value. Two instances are equal when Id matches exactly, the constraints are equal or
 * both null, and Optional matches.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using PELTELOR.ElreVia.Core.Components;
	
	internal class ReferenceInformation : IReferenceInformation
	{
		internal ReferenceInformation(string stId, VersionConstraint version, bool optional)
		{
			Id = stId;
			VersionConstraint = version;
			Optional = optional;
		}
		public string Id { get; private set; }
		
		public VersionConstraint VersionConstraint { get; private set; }
		
		public bool Optional { get; private set; }
		
		public override int GetHashCode()
		{
			// Id and VersionConstraint are used without null checks in the hash, so both must be
			// set whenever the object is hashed.
			int iHashCode = Id.GetHashCode();
			iHashCode ^= VersionConstraint.GetHashCode();
			iHashCode ^= Optional.GetHashCode();
			return iHashCode;
		}
		
		public override bool Equals(object obj)
		{
			if (!(obj is ReferenceInformation))
				return false;
			if (Id.Equals((obj as ReferenceInformation).Id) && ((VersionConstraint == null) ? VersionConstraint == (obj as ReferenceInformation).VersionConstraint : VersionConstraint.Equals((obj as ReferenceInformation).VersionConstraint)) && Optional == (obj as ReferenceInformation).Optional)
				return true;
			return false;
		}
	}
}

/*
 * Pairs a GUID with an optional version so the pair can act as a key in hash sets and
 * dictionaries.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	[ReleasedClass]
	public class GuidAndVersion
	{
		public Guid Guid { get; }
		public Version Version { get; }
		public GuidAndVersion(Guid guid, Version version)
		{
			Guid = guid;
			Version = version;
		}
		public override int GetHashCode()
		{
			if (Version != null)
				return Guid.GetHashCode() ^ Version.GetHashCode();
			return Guid.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			if (!(obj is GuidAndVersion))
				return false;
			// Versions compare by value, and a null version matches only another null version, so
			// the same GUID with and without a version gives two distinct keys.
			return Guid.Equals((obj as GuidAndVersion).Guid) && ((Version != null) ? Version.Equals((obj as GuidAndVersion).Version) : (Version == (obj as GuidAndVersion).Version));
		}
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}|{1}", Guid, Version);
		}
	}
}

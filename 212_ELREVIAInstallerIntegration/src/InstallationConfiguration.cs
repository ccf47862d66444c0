/*
 * Describes an installation for serialization: a version string and its packages, each named by a
 * key made of a GUID and a string Id2, together with a version.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	[Serializable][ReleasedClass]
	public class InstallationConfiguration
	{
		public string Version { get; set; }
		public IEnumerable<PackageId> Packages { get; set; }
	}
	
	[Serializable][ReleasedClass]
	public class PackageId
	{
		public PackageKey Key { get; set; }
		public Version Version { get; set; }
	}
	
	[Serializable][ReleasedClass]
	public class PackageKey
	{
		public string Id2 { get; set; }
		public Guid Id { get; set; }
	}
}

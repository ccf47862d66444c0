/*
 * Describes, for XML serialization, what a project needs: a profile name and version, plus
 * mandatory and optional detail arrays. Each entry ties a type GUID to the plugin and package that
 * own it, with their names and versions. VersionXml wraps System.Version so a version is written
 * as plain element text.
 */
using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration.Data
{
	[Serializable]
	[ReleasedClass]
	public class ProjectInspectionData
	{
		public ProjectInspectionData() { }
		
		public string ProfileName { get; set; }
		public VersionXml ProfileVersion { get; set; }
		public ProjectInspectionDetail[] MandatoryTypes { get; set; }
		public ProjectInspectionDetail[] OptionalPackages { get; set; }
	}

	[Serializable][ReleasedClass]
	public class ProjectInspectionDetail
	{
		public ProjectInspectionDetail() { }
		public Guid TypeGuid { get; set; }
		public Guid OwningPluginGuid { get; set; }
		public VersionXml OwningPluginVersion { get; set; }
		public string OwningPluginName { get; set; }
		public Guid OwningPackageID { get; set; }
		public VersionXml OwningPackageVersion { get; set; }
		public string OwningPackageName { get; set; }
		public VersionXml OwningPackageLanguageModelVersion { get; set; }
	}

	[Serializable][ReleasedClass]
	[XmlType("Version")]
	public class VersionXml
	{
		public VersionXml()
		{
			Version = null;
		}
		public VersionXml(Version Version)
		{
			this.Version = Version;
		}

		[XmlIgnore]
		public Version Version { get; set; }
		/// <summary>
		/// Reading gives Version.ToString(), or an empty string when Version is null. Writing
		/// parses the text, and text the Version constructor rejects, such as "" or "abc", leaves
		/// Version null instead of throwing.
		/// </summary>
		[XmlText]
		public string Value
		{
			get
			{
				if (Version != null)
					return Version.ToString();
				return string.Empty;
			}
			set
			{
				Version v = null;
				try
				{
					v = new Version(value);
				}
				catch { }
				this.Version = v;
			}
		}
		public static implicit operator Version(VersionXml VersionXml)
		{
			return VersionXml.Version;
		}
		public static implicit operator VersionXml(Version Version)
		{
			return new VersionXml(Version);
		}
		public override string ToString()
		{
			return Value;
		}
	}
}

/*
 * Immutable record of one object-list item whose equality compares every stored field except
 * Domain.
 */
using System;
using PELTELOR.ElreVia;
 
namespace PELTELOR.ElreVia.Safety.Application
{
	internal sealed class ObjectListEntry : IObjectListEntry
	{
		public ObjectListEntry(string name, string domain, string type, string version, uint contentCrc)
		{
			_name = name;
			_domain = domain;
			_type = type;
			_version = version;
			_contentCrc = contentCrc;
		}

		public string Name { get { return _name; } }
		public string Domain { get { return _domain; } }
		public string Type { get { return _type; } }
		public string Version { get { return _version; } }
		public uint ContentCrc { get { return _contentCrc; } }

		/// <summary>
		/// Entries with the same CRC, name, version and type are equal even when their domains
		/// differ; null or another type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			ObjectListEntry other = obj as ObjectListEntry;
			return other != null
				&& other.ContentCrc == this.ContentCrc
				&& other.Name == this.Name
				&& other.Version == this.Version
				&& other.Type == this.Type;
		}

		/// <summary>
		/// Combines the same four fields Equals compares, with null strings contributing 0, so
		/// equal entries hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return ContentCrc.GetHashCode()
				^ (Name == null ? 0 : Name.GetHashCode())
				^ (Version == null ? 0 : Version.GetHashCode())
				^ (Type == null ? 0 : Type.GetHashCode());
		}

		private readonly uint _contentCrc;
		private readonly string _domain;
		private readonly string _name;
		private readonly string _type;
		private readonly string _version;
	}
}

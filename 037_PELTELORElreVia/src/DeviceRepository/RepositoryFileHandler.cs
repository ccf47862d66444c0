/*
 * Wraps one File element of a file table. It keeps the element's identifier and, for fileref
 * "local", a LocalFile that knows the file name and opens the file.
 */
using System;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Verweis auf eine Datei im Repository.
	/// </summary>
	internal class RepositoryFileHandler
	{
		private readonly IRepositoryFile _file;
		private readonly string _stIdentifier;

		public RepositoryFileHandler(XmlElement node, LocalizedFileTable fileTable)
		{
			_stIdentifier = node.GetAttribute("identifier");
			string stFileRef = node.GetAttribute("fileref");
			// XmlElement.GetAttribute gives an empty string, not null, for a missing attribute, so
			// a node without fileref gets a null file here instead of this exception.
			if (stFileRef == null)
				throw new ArgumentException("Not a file reference node.", "node");

			if (stFileRef == "local")
				_file = new LocalFile(node, fileTable);
			else
				_file = null;
		}

		public RepositoryFileHandler(XmlReader reader, LocalizedFileTable fileTable)
		{
			// DecodeName turns escaped characters back, so "a_x0020_b" becomes "a b".
			_stIdentifier = XmlConvert.DecodeName(reader.GetAttribute("identifier"));
			string stFileRef = reader.GetAttribute("fileref");
			if (stFileRef == null)
				throw new ArgumentException("Not a file reference node.", "node");

			if (stFileRef == "local")
				_file = new LocalFile(reader, fileTable);
			else
				_file = null;

			// Skips any children LocalFile did not read, and the final Read steps past the File
			// end tag so the caller's loop resumes on the next sibling.
			while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
			{
				reader.Skip();
			}
			reader.Read();
		}

		public Stream OpenFileStream()
		{
			if (_file == null)
				throw new IOException("Invalid file reference");
			return _file.OpenFileStream();
		}

		public string Identifier
		{
			get
			{
				return _stIdentifier;
			}
		}

		internal IRepositoryFile GetFile
		{
			get
			{
				return _file;
			}
		}
	}
}

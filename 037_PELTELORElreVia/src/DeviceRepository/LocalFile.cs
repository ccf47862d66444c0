/*
 * Holds the name of a file in a file-system repository and opens or locates it through
 * FileSystemRepository. The repository source and the device identification come from the shared
 * LocalizedFileTable at the moment of the call.
 */
using System;
using System.Xml;
using System.IO;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// File located on the local file system
	/// </summary>
	internal class LocalFile : IRepositoryFile
	{
		private readonly string  _stFileName;
		private readonly LocalizedFileTable _fileTable;

		/// <summary>
		/// Takes the trimmed text of the LocalFile child element; without that child the name stays
		/// null.
		/// </summary>
		public LocalFile(XmlNode node, LocalizedFileTable fileTable) 
		{ 
			_fileTable = fileTable;
			XmlNode localFile = node["LocalFile"];
			if( localFile != null )
				_stFileName = localFile.InnerText.Trim();
		}
		
		public LocalFile(XmlReader reader, LocalizedFileTable fileTable) 
		{ 
			_fileTable = fileTable;
			if (!reader.IsEmptyElement)
			{
				reader.Read();

				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "LocalFile")
					{
						if(reader.IsEmptyElement)
							break;
						// ReadString leaves the reader on the LocalFile end tag, which ends the
						// loop. The final Read steps past it, and RepositoryFileHandler skips
						// whatever remains of the enclosing File element.
						_stFileName = reader.ReadString().Trim();
					}
					else
					{
						reader.Skip();
					}
				}
			}
			reader.Read();
		}

		public Stream OpenFileStream()
		{
			Uri url = new Uri(_fileTable.RepositorySource.LocationUrl);
			if (url.Scheme == "file")
			{
				// A missing or empty name yields null rather than an exception, so callers must
				// check the result.
				if (_stFileName == null || _stFileName == string.Empty)
					return null;
				return FileSystemRepository.OpenLocalFile(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stFileName);
			}
			else
				throw new IOException(string.Format("Unknown repository type '{0}'", url.Scheme));
		}

		internal string  FileName
		{
			get
			{
				return _stFileName;
			}
		}
		
		internal string GetFilePath
		{
			get
			{
				Uri url = new Uri(_fileTable.RepositorySource.LocationUrl);
				if (url.Scheme == "file")
				{
					if (_stFileName == null || _stFileName == string.Empty)
						return null;
					return FileSystemRepository.GetFilePath(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stFileName);
				}
				else
					throw new IOException(string.Format("Unknown repository type '{0}'", url.Scheme));
			}
		}
	}
}

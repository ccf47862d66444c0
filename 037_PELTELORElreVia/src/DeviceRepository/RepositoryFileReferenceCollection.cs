/*
 * Reads the File child elements of a device description into a keyed collection of file
 * references, each with a name and a default relative path. To open a reference, it first asks the
 * localized file table for a handler by name. Only when none exists does it fall back to the
 * default path inside a repository whose location URL has the "file" scheme. Any other scheme
 * throws an IOException.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryFileReference : IRepositoryFileReference2
	{
		#region Construction

		public RepositoryFileReference(XmlElement node, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;
			_stName = node.GetAttribute("name");
			_stDefault = node.InnerText;
		}

		/// <summary>
		/// ReadString takes the element's text as the default path, and Skip moves past the rest of
		/// the element. This leaves the reader on the next sibling for the collection's loop.
		/// </summary>
		public RepositoryFileReference(XmlReader reader, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;
			_stName = XmlConvert.DecodeName(reader.GetAttribute("name"));

			_stDefault = reader.ReadString();
			reader.Skip();
		}

		#endregion

		#region Public interface

		public string Name
		{
			get { return _stName; }
		}

		public string Default
		{
			get { return _stDefault; }
		}

		public Stream OpenFileStream()
		{
			if (_stName == null)
			{
				throw new IOException("Invalid file reference");
			}

			RepositoryFileHandler handler = _fileTable.GetFile(_stName);
			if (handler != null)
			{
				return handler.OpenFileStream();
			}

			Uri uri = new Uri(_fileTable.RepositorySource.LocationUrl);
			if (uri.Scheme == "file")
			{
				// With no handler and no default path, there is nothing to open and null is
				// returned rather than an exception.
				if (_stDefault == null || _stDefault == string.Empty)
				{
					return null;
				}
				else
				{
					return FileSystemRepository.OpenLocalFile(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stDefault);
				}
			}
			else
			{
				throw new IOException(string.Format("Unknown repository type '{0}'", uri.Scheme));
			}
		}

		public string GetFilePath
		{
			get
			{
				if (_stName == null)
				{
					throw new IOException("Invalid file reference");
				}

				RepositoryFileHandler handler = _fileTable.GetFile(_stName);
				// Only a handler whose file is a LocalFile gives a path directly. Other handlers
				// fall through to the default-path lookup.
				if (handler != null && handler.GetFile is LocalFile)
				{
					return (handler.GetFile as LocalFile).GetFilePath;
				}

				Uri uri = new Uri(_fileTable.RepositorySource.LocationUrl);
				if (uri.Scheme == "file")
				{
					if (_stDefault == null || _stDefault == string.Empty)
					{
						return string.Empty;
					}
					else
					{
						return FileSystemRepository.GetFilePath(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stDefault);
					}
				}
				else
				{
					throw new IOException(string.Format("Unknown repository type '{0}'", uri.Scheme));
				}
			}
		}

		internal LocalizedFileTable GetFileName
		{
			get { return _fileTable; }
		}

		#endregion

		#region Data

		private readonly LocalizedFileTable _fileTable;
		private readonly string _stName;
		private readonly string _stDefault;

		#endregion
	}

	internal class RepositoryFileReferenceCollection : IRepositoryFileReferenceCollection
	{
		#region Construction

		public RepositoryFileReferenceCollection()
		{
		}

		/// <summary>
		/// Expects the reader on the collection's start element. Only File children with a
		/// non-empty key are kept, and a later duplicate key replaces an earlier one. An element
		/// whose reading throws is left out. The final Read moves past the end tag, or past the
		/// element itself if it is empty.
		/// </summary>
		public RepositoryFileReferenceCollection(XmlReader reader, LocalizedFileTable fileTable)
		{
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "File")
					{
						try
						{
							string stKey = reader.GetAttribute("key");
							if (stKey != null && stKey != string.Empty)
							{
								_htFileRefs[stKey] = new RepositoryFileReference(reader, fileTable);
							}
							else
							{
								reader.Skip();
							}
						}
						catch
						{
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			reader.Read();
		}

		#endregion

		#region Public interface

		/// <summary>
		/// A reference is returned only if its stream actually opens. It is closed at once, and a
		/// null stream or any exception yields null. Unlike GetFileRef, this proves the file
		/// exists. A missing key also gives null.
		/// </summary>
		public IRepositoryFileReference this[string stKey]
		{
			get
			{
				IRepositoryFileReference fileRef = null;
				_htFileRefs.TryGetValue(stKey, out fileRef);

				if (fileRef != null)
				{
					try
					{
						Stream stream = fileRef.OpenFileStream();
						if (stream != null)
						{
							stream.Close();
							stream.Dispose();
							return fileRef;
						}
					}
					catch
					{
					}
					return null;
				}

				return fileRef;
			}
		}

		public IRepositoryFileReference GetFileRef(string stKey)
		{
			IRepositoryFileReference fileRef = null;
			_htFileRefs.TryGetValue(stKey, out fileRef);
			return fileRef;
		}

		/// <summary>
		/// Returns a new array of the keys, so callers can change it without touching the
		/// collection.
		/// </summary>
		public string[] FileRefKeys
		{
			get
			{
				string[] arrStFileRefKeys = new string[_htFileRefs.Count];
				_htFileRefs.Keys.CopyTo(arrStFileRefKeys, 0);
				return arrStFileRefKeys;
			}
		}

		#endregion

		#region Data

		private readonly LDictionary<string, IRepositoryFileReference> _htFileRefs = new LDictionary<string, IRepositoryFileReference>();

		#endregion
	}
}

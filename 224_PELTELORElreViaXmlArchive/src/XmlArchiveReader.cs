/*
 * Reads an archived object graph from XML, either from a file opened by path or from a stream the
 * caller supplies. Initialize must be called before Load or Fill. It builds an XmlTextReader with
 * external resolution disabled and records whether the reader is owned. Load hands the XML to an
 * ObjectReader, which is compact or not depending on the subclass, and closes only readers it
 * opened from a file. Fill loads a fresh object and copies each named serializable value into an
 * existing one.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.XmlArchive
{
	public abstract class AbstractXmlArchiveReader : IArchiveReader 
	{
		private XmlTextReader _xmlReader;
		private ObjectReader _reader;
		private bool _bInitialized;
		private bool _closeReader;
		private bool _bThrowIfTypeIsMissing = true;

		protected AbstractXmlArchiveReader(bool bCompact)
		{
			_reader = new ObjectReader(bCompact);
		}
		#region IArchiveReader Members

		public void Initialize(string stFileName)
		{
			_xmlReader = new XmlTextReader(AuthFile.OpenRead(stFileName));
			_xmlReader.XmlResolver = null;
			_bInitialized = true;
			_closeReader = true;
		}

		public void Initialize(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			_xmlReader = new XmlTextReader(stream);
			_xmlReader.XmlResolver = null;
			_bInitialized = true;
			_closeReader = false;
		}

		public IArchivable Load()
		{
			if (!_bInitialized)
			{
				throw new InvalidOperationException("The reader has not been initialized yet.");
			}
			string _s; bool _b;
			IArchivable _archivable = (IArchivable)_reader.Read(_xmlReader, null, null, _bThrowIfTypeIsMissing, out _s, out _b);
			// A stream passed in by the caller is left open, and closing it is up to the caller.
			if (_closeReader)
			{
				_xmlReader.Close();
			}
			return _archivable;
		}

		public void Fill(IArchivable obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			if (!_bInitialized)
			{
				throw new InvalidOperationException("The reader has not been initialized yet.");
			}
			IArchivable newObj = Load();
			// If Load returns null, obj is left unchanged.
			if (newObj != null)
			{
				foreach (string _name in newObj.SerializableValueNames)
				{
					obj.SetSerializableValue(_name, newObj.GetSerializableValue(_name));
				}
			}
		}

		public bool ThrowIfTypeIsMissing { get { return _bThrowIfTypeIsMissing; } set { _bThrowIfTypeIsMissing = value; } }

		#endregion

	}

	[TypeGuid("{0062BBB3-1CC2-4e64-B515-CAB76C9F7EBB}")]
	public class XmlArchiveReader : AbstractXmlArchiveReader
	{
		public XmlArchiveReader()
			: base(false)
		{
		}
	}

	[TypeGuid("{6F129F88-6420-403f-B776-7752427BD61F}")]
	public class CompactXmlArchiveReader : AbstractXmlArchiveReader
	{
		public CompactXmlArchiveReader()
			: base(true)
		{
		}
	}
}

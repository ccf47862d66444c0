/*
 * Writes an archived object graph as indented XML to a file or to a stream the caller supplies. An
 * Initialize overload must run first. It creates an XmlWriter with the given encoding and an
 * optional XML declaration, and records whether the stream is owned. Save writes the document
 * start, lets the ObjectWriter emit the root object, then ends and flushes the document. The
 * ObjectWriter is compact or not depending on the subclass. Owned streams are then closed. The
 * profile overload also passes version info and a reporter, and the shared-storage overloads
 * ignore the storage and delegate.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.XmlArchive
{
	public abstract class AbstractXmlArchiveWriter : IArchiveWriter, IArchiveWriter2, IArchiveWriter3, IArchiveWriter4
	{
		private Stream _stream;
		private XmlWriter _xmlWriter;
		private ObjectWriter _objectWriter;
		private bool _bInitialized;
		private bool _bCanonicalRep;
		private bool _bCloseStream;

		protected AbstractXmlArchiveWriter(bool bCompact)
		{
			_objectWriter = new ObjectWriter(bCompact);
		}

		public void Initialize(string stFileName, System.Text.Encoding encoding)
		{
			Initialize(stFileName, encoding, false);
		}

		public void Initialize(System.IO.Stream stream, System.Text.Encoding encoding)
		{
			Initialize(stream, encoding, false);
		}

		public void Initialize(string stFileName, System.Text.Encoding encoding, bool bOmitXMLDeclaration)
		{
			_stream = AuthFile.OpenWrite(stFileName);
			XmlWriterSettings _settings = new XmlWriterSettings();
			_settings.Encoding = encoding;
			_settings.OmitXmlDeclaration = bOmitXMLDeclaration;
			_settings.Indent = true;
			_settings.CheckCharacters = false;	// disable character checks, else could not read files from handsome editor (with Copyright-Symbol in strings)
			_xmlWriter = XmlWriter.Create(_stream, _settings);
			// The file stream is marked as owned, so Save closes it after writing.
			_bCloseStream = true;
			_bInitialized = true;
		}

		public void Initialize(System.IO.Stream stream, System.Text.Encoding encoding, bool bOmitXMLDeclaration)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			_stream = stream;
			XmlWriterSettings _settings = new XmlWriterSettings();
			_settings.Encoding = encoding;
			_settings.OmitXmlDeclaration = bOmitXMLDeclaration;
			_settings.Indent = true;
			_settings.CheckCharacters = false;	// disable character checks, else could not read files from handsome editor (with Copyright-Symbol in strings)
			_xmlWriter = XmlWriter.Create(_stream, _settings);
			// A caller's stream is flushed by Save but left open.
			_bCloseStream = false;
			_bInitialized = true;
		}

		public void Save(IArchivable rootObject)
		{
			if (!_bInitialized)
			{
				throw new InvalidOperationException("The writer has not been initialized yet.");
			}
			_xmlWriter.WriteStartDocument();
			_objectWriter.Write(
				_xmlWriter,
				null,
				rootObject,
				null,
				false,
				true,
				null,
				null);
			_xmlWriter.WriteEndDocument();
			// Flushing is needed even when the stream stays open, because XmlWriter buffers output
			// and the caller's stream would otherwise miss the end of the document.
			_xmlWriter.Flush();
			if (_bCloseStream)
			{
				// The writer is closed before the stream so that whatever it still holds reaches
				// the stream first.
				_xmlWriter.Close();
				_stream.Close();
			}
		}

		public void Save(IArchivable2 rootObject, Core.Components.Profile profile, IArchiveReporter reporter)
		{
			if (!_bInitialized)
			{
				throw new InvalidOperationException("The writer has not been initialized yet.");
			}
			// Version info built from the profile goes to the ObjectWriter together with the
			// reporter, whereas the plain Save passes null for both.
			ArchiveVersionInfo _avInfo = new ArchiveVersionInfo(profile);
			_xmlWriter.WriteStartDocument();
			_objectWriter.Write(
				_xmlWriter,
				null,
				rootObject,
				null,
				false,
				true,
				_avInfo,
				reporter);
			_xmlWriter.WriteEndDocument();
			_xmlWriter.Flush();
			if (_bCloseStream)
			{
				_xmlWriter.Close();
				_stream.Close();
			}
		}

		#region IArchiveWriter3 Members

		public bool ForceNonGenericCollectionSerialization { get { return _objectWriter.ForceNonGenericCollectionSerialization; } set { _objectWriter.ForceNonGenericCollectionSerialization = value; } }

		#endregion

		#region IArchiveWriter2 Members

		/// <summary>
		/// No shared storage is kept. The Save overloads below accept the returned empty singleton
		/// and ignore it.
		/// </summary>
		public ISharedDataStorage CreateSharedDataStorage()
		{
			return EmptySharedDataStorage.Singleton;
		}

		public void Save(IArchivable obj, ISharedDataStorage sds)
		{
			Save(obj);
		}

		public void Save(IArchivable2 obj, ISharedDataStorage sds, Core.Components.Profile profile, IArchiveReporter reporter)
		{
			Save(obj, profile, reporter);
		}
		#endregion

		#region IArchiveWriter4 Members

		public bool SupportsCanonicalRepresentation { get { return true; } }
		/// <summary>
		/// Stores the flag and forwards it to the ObjectWriter, which is what changes the output.
		/// The getter returns the stored copy.
		/// </summary>
		public bool WriteCanonicalRepresentation { get { return _bCanonicalRep; } set { _bCanonicalRep = value; _objectWriter.CanonicalRepresentation = value; } }

		#endregion
	}

	[TypeGuid("{FAF50513-65D5-400a-9C60-0F93D2FE68A2}")]
	public class XmlArchiveWriter : AbstractXmlArchiveWriter
	{
		public XmlArchiveWriter()
			: base(false)
		{
		}
	}

	[TypeGuid("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}")]
	public class CompactXmlArchiveWriter : AbstractXmlArchiveWriter
	{
		public CompactXmlArchiveWriter()
			: base(true)
		{
		}
	}
}

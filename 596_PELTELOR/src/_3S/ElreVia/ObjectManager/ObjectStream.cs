/*
 * Holds an ordered list of stream entries plus an optional profile and its name, and writes itself
 * to or fills itself from a stream through archive writers and readers that APEnvironment creates
 * from a GUID. Each entry records a meta object, the object it held when the entry was made, a
 * parent node GUID, a path, a root flag and a child index. The archive machinery persists the
 * fields marked DefaultSerialization. The profile is not one of them and travels through the
 * ProfileByteArray property as a binary-serialized blob.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectCommands;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace PELTELOR.ElreVia.ObjectManager
{
	[TypeGuid ("{3DAAC5E4-660E-42e4-9CEA-3711B98BFB63}")]
	[StorageVersion ("3.3.0.0")]
	public class ObjectStream : GenericObject2, ISVObjectStream, IPSObjectStream3, IPSObjectStream2, IPSObjectStream
	{
		#region Construction

		public ObjectStream()
		{
		}

		/// <summary>
		/// Supplies the profile and name up front, so Write can take the profile-aware save path.
		/// </summary>
		public ObjectStream(PELTELOR.ElreVia.Core.Components.Profile profile, string stProfileName)
		{
			_profile = profile;
			_stProfileName = stProfileName;
		}

		#endregion

		#region Properties

		public int EntryCount
		{
			get { return _entryList.Count; }
		}

		#endregion

		#region ISVObjectStream Members

		ISVObjectStreamEntry ISVObjectStream.GetEntry(int nIndex)
		{
			return _entryList[nIndex];
		}

		/// <summary>
		/// The `as` cast yields null for a stored entry that does not implement
		/// IPSObjectStreamEntry.
		/// </summary>
		IPSObjectStreamEntry IPSObjectStream.GetEntry(int index)
		{
			return _entryList[index] as IPSObjectStreamEntry;
		}

		/// <summary>
		/// Yields null for entries that are not ObjectStreamEntry, which the IPSObjectStream
		/// AddEntry path can store.
		/// </summary>
		internal ObjectStreamEntry _GetEntry(int index)
		{
			return _entryList[index] as ObjectStreamEntry;
		}

		/// <summary>
		/// Only ObjectStreamEntry instances are accepted, which is the type both CreateEntry
		/// implementations return.
		/// </summary>
		void ISVObjectStream.AddEntry(ISVObjectStreamEntry entry)
		{
			if (!(entry is ObjectStreamEntry))
				throw new ArgumentException("You must provide an entry that has been created using CreateEntry.");
			_entryList.Add(entry);
		}

		/// <summary>
		/// This check only requires ISVObjectStreamEntry, the element type of _entryList; it does
		/// not require ObjectStreamEntry.
		/// </summary>
		void IPSObjectStream.AddEntry(IPSObjectStreamEntry entry)
		{
			if (!(entry is ISVObjectStreamEntry))
				throw new ArgumentException("You must provide an entry that has been created using CreateEntry.");
			_entryList.Add((ISVObjectStreamEntry)entry);
		}

		/// <summary>
		/// A null entry is reported as ArgumentException, not ArgumentNullException.
		/// </summary>
		internal void _AddEntry(ObjectStreamEntry entry)
		{
			if (entry == null)
				throw new ArgumentException("You must provide an entry that has been created using CreateEntry.");
			_entryList.Add(entry);
		}

		/// <summary>
		/// The reporter is used only when the writer implements IArchiveWriter2 and a profile is
		/// set; every other path calls the plain Save(this).
		/// </summary>
		public void Write(Stream stream, Guid archiveWriterGuid, IArchiveReporter reporter)
		{
			IArchiveWriter archiveWriter = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			Debug.Assert(archiveWriter != null);

			if (archiveWriter is IArchiveWriter2)
			{
				((IArchiveWriter2) archiveWriter).Initialize(stream, System.Text.Encoding.UTF8, true);

				if (_profile != null)
				{
					((IArchiveWriter2) archiveWriter).Save(this, _profile, reporter);
				}
				else
				{
					archiveWriter.Save(this);
				}
			}
			else
			{
				archiveWriter.Initialize(stream, System.Text.Encoding.UTF8);
				archiveWriter.Save(this);
			}
		}

		/// <summary>
		/// Returns true for any stream and reader GUID.
		/// </summary>
		public static bool CanRead(Stream stream, Guid archiveReaderGuid)
		{
			return true;
		}
		
		/// <summary>
		/// ThrowIfTypeIsMissing is set before Initialize and Fill so it applies to the whole read;
		/// an exception thrown by Fill surfaces as a FormatException, while one from Initialize
		/// passes through unchanged.
		/// </summary>
		public void Read(Stream stream, Guid archiveReaderGuid, bool throwIfTypeIsMissing)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			
			IArchiveReader archiveReader = APEnvironment.CreateArchiveReader(archiveReaderGuid);
			archiveReader.ThrowIfTypeIsMissing = throwIfTypeIsMissing;
			Debug.Assert(archiveReader != null);
			archiveReader.Initialize(stream);
			try
			{
				archiveReader.Fill(this);
			}
			catch
			{
				throw new FormatException();
			}
		}

		/// <summary>
		/// Defaults to throwing when a stored type cannot be resolved.
		/// </summary>
		public void Read(Stream stream, Guid archiveReaderGuid)
		{
			Read(stream, archiveReaderGuid, true);
		}

		/// <summary>
		/// Stands in for _profile during storage under the name "Profile": the getter serializes
		/// the profile to bytes, and the setter rebuilds it when the archive is read.
		/// </summary>
		[DefaultSerialization ("Profile")]
		[StorageVersion ("3.3.0.0")]
		private byte[] ProfileByteArray
		{
			get
			{
				if (_profile == null)
					return null;

				using (ChunkedMemoryStream ms = new ChunkedMemoryStream())
				{
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Binder = new LegacyELREVIASerializationBinder();
					formatter.Serialize(ms, _profile);
					return ms.ToArray();
				}
			}
			set
			{
				// A null blob means the stream was saved without a profile.
				if (value == null)
				{
					_profile = null;
					return;
				}

				try
				{
					using (ChunkedMemoryStream ms = new ChunkedMemoryStream(value))
					{
						BinaryProfileFormatter formatter = new BinaryProfileFormatter();
						// The `as` cast leaves _profile null when the blob deserializes to
						// something other than a Profile.
						_profile = ((SecureBinaryFormatterBase)formatter).Deserialize(ms) as PELTELOR.ElreVia.Core.Components.Profile;
					}
				}
				catch
				{
				}
			}
		}

		public void GetProfile(out PELTELOR.ElreVia.Core.Components.Profile profile, out string stProfileName)
		{
			profile = _profile;
			stProfileName = _stProfileName;
		}

		public void SetProfile(PELTELOR.ElreVia.Core.Components.Profile profile, string stProfileName)
		{
			_profile = profile;
			_stProfileName = stProfileName;
		}
		#endregion

		#region Fields

		/// <summary>
		/// Carries no storage attribute; it is saved and restored only through ProfileByteArray.
		/// </summary>
		private PELTELOR.ElreVia.Core.Components.Profile _profile;

		[DefaultSerialization ("ProfileName")]
		[StorageVersion ("3.3.0.0")]
		private string _stProfileName;

		/// <summary>
		/// Entries stay in the order they were added, and GetEntry indexes into this order.
		/// </summary>
		[DefaultSerialization ("EntryList")]
		[StorageVersion ("3.3.0.0")]
		[StorageSaveAsNonGenericCollection ("3.3.0.0-3.5.0.255")]
		private LList<ISVObjectStreamEntry> _entryList = new LList<ISVObjectStreamEntry>();

		#endregion


		// ***** CreateEntry Members *****
		ISVObjectStreamEntry ISVObjectStream.CreateEntry (bool bIsRoot, IMetaObject metaObject, Guid parentSVNodeGuid, string[] path)
		{
			// Both CreateEntry implementations build the same ObjectStreamEntry, the form that
			// ISVObjectStream.AddEntry accepts.
			return new ObjectStreamEntry(bIsRoot, metaObject, parentSVNodeGuid, path);
		}

		IPSObjectStreamEntry IPSObjectStream3.CreateEntry (bool isRoot, IMetaObject metaObject, Guid parentPSNodeGuid, string[] path)
		{
			return new ObjectStreamEntry(isRoot, metaObject, parentPSNodeGuid, path);
		}
	}

	#region class ObjectStreamEntry

	[TypeGuid ("{6198AD31-4B98-445c-927F-3258A0E82FE3}")]
	[StorageVersion ("3.3.0.0")]
	public partial class ObjectStreamEntry : GenericObject2, ISVObjectStreamEntry2, ISVObjectStreamEntry, IPSObjectStreamEntry, IHasConflictResolution
	{
		#region Construction

		public ObjectStreamEntry()
		{
		}

		/// <summary>
		/// metaObject must be non-null; its Object and Index are read once here, so later changes
		/// to the meta object do not reach this entry.
		/// </summary>
		public ObjectStreamEntry(bool bIsRoot, IMetaObject metaObject, Guid parentSVNodeGuid, string[] path)
		{
			_bIsRoot = bIsRoot;
			_metaObject = metaObject;
			_object = _metaObject.Object;
			_parentSVNodeGuid = parentSVNodeGuid;
			_path = path;
			_iChildIndex = metaObject.Index;
		}

		#endregion

		#region ISVObjectStreamEntry Members

		public bool IsRoot { get { return _bIsRoot; } }
		public IMetaObject MetaObject { get { return _metaObject; } }
		public IObject Object { get { return _object; } }
		public Guid ParentSVNodeGuid { get { return _parentSVNodeGuid; } }
		public string[] Path { get { return _path; } }
		public int ChildIndex { get { return _iChildIndex; } }

		#endregion

		#region IHasConflictResolution Members

		/// <summary>
		/// Has no storage attribute, so it is not written with the entry's fields.
		/// </summary>
		public ConflictResolve? ConflictResolution { get; set; }

		#endregion

		#region Fields

		[DefaultSerialization ("IsRoot")]
		[StorageVersion ("3.3.0.0")]
		private bool _bIsRoot;

		[DefaultSerialization ("MetaObject")]
		[StorageVersion ("3.3.0.0")]
		private IMetaObject _metaObject;

		[DefaultSerialization ("Object")]
		[StorageVersion ("3.3.0.0")]
		private IObject _object;

		[DefaultSerialization ("ParentSVNodeGuid")]
		[StorageVersion ("3.3.0.0")]
		private Guid _parentSVNodeGuid;

		[DefaultSerialization ("Path")]
		[StorageVersion ("3.3.0.0")]
		private string[] _path;

		/// <summary>
		/// Stays -1 unless the constructor copies the meta object's index.
		/// </summary>
		[DefaultSerialization("Index")]
		[StorageVersion("3.5.0.0")]
		[StorageIgnorable]
		private int _iChildIndex = -1;
		#endregion
	}

	#endregion
}

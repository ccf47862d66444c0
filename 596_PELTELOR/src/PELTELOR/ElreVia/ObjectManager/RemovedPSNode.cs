/*
 * Stands in for a node after its removal: the constructor takes a snapshot of an existing node's
 * type, names, position, level, folder flag, parent and child guids and object, and the read
 * members return that snapshot. Operations that would change, export, rename, move or paste into
 * the node throw InvalidObjectGuidException, while the paste checks answer false. A pending flag,
 * which the owner may change later, tells whether removal is still under way, and IsRemoved
 * reports its inverse.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class RemovedPSNode : AbstractPSNode
	{

		/// <summary>
		/// These fields are set once from the source node at construction; only the pending flag
		/// can change afterwards.
		/// </summary>
		private readonly Type _objectType;
		private readonly Type[] _embeddedObjectTypes;
		private readonly string _stLocalizedDisplayName;
		private readonly string _stName;
		private readonly string[] _namePath;
		private readonly string _stFullName;
		private readonly string _stDottedFullName;
		private readonly bool _bOrderedSubObjects;
		private readonly int _nIndex;
		private readonly int _nLevel;
		private readonly bool _bIsFolder;
		private readonly Guid _parentObjectGuid;
		private readonly Guid[] _childObjectGuids;
		private readonly IObject _object;
		private bool _bRemovalIsPending;

		/// <summary>
		/// Both name forms are read now, the localized one with true and the plain one with false,
		/// so GetName can answer either without the live node; the object is fetched in its read
		/// form (false).
		/// </summary>
		internal RemovedPSNode(ProjectStructure projectStructure, ExistingPSNode node, bool bRemovalIsPending)
			: base(projectStructure, node.ObjectGuid)
		{
			_objectType             = node.ObjectType;
			_embeddedObjectTypes    = node.EmbeddedObjectTypes;
			_stLocalizedDisplayName = node.GetName(true);
			_stName                 = node.GetName(false);
			_namePath               = node.GetNamePath();
			_stFullName             = node.GetFullName();
			_stDottedFullName       = node.GetDottedFullName();
			_bOrderedSubObjects     = node.OrderedSubObjects;
			_nIndex                 = node.Index;
			_nLevel                 = node.GetLevel();
			_bIsFolder              = node.IsFolder;
			_parentObjectGuid       = node.ParentObjectGuid;
			_childObjectGuids       = node.ChildObjectGuids;
			_object                 = node.GetObject(false);
			_bRemovalIsPending      = bRemovalIsPending;
		}

		public override Type ObjectType
		{
			get
			{
				return _objectType;
			}
		}

		public override Type[] EmbeddedObjectTypes
		{
			get
			{
				return _embeddedObjectTypes;
			}
		}

		/// <summary>
		/// Returns the localized display name when asked to resolve it and the plain name
		/// otherwise, both as captured at construction.
		/// </summary>
		public override string GetName(bool bResolveLocalizedDisplayName)
		{
			if (!bResolveLocalizedDisplayName)
			{
				return _stName;
			}
			return _stLocalizedDisplayName;
		}

		public override string[] GetNamePath()
		{
			return _namePath;
		}

		public override string GetFullName()
		{
			return _stFullName;
		}

		public override string GetDottedFullName()
		{
			return _stDottedFullName;
		}

		/// <summary>
		/// A removed node cannot be renamed; the exception carries the project handle and this
		/// node's guid.
		/// </summary>
		public override void Rename(string stNewName)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override bool OrderedSubObjects
		{
			get { return _bOrderedSubObjects; }
		}

		public override int Index
		{
			get
			{
				return _nIndex;
			}
		}

		public override int GetLevel()
		{
			return _nLevel;
		}

		public override bool IsFolder
		{
			get { return _bIsFolder; }
		}

		internal override Guid ParentObjectGuid
		{
			get { return _parentObjectGuid; }
		}

		internal override Guid[] ChildObjectGuids
		{
			get { return _childObjectGuids; }
		}

		/// <summary>
		/// Adding children under a removed node is refused the same way, whether checked or
		/// unchecked.
		/// </summary>
		public override IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override IPSNode AddNodeUnchecked(Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		/// <summary>
		/// Reading the captured object is allowed, but asking for it in order to modify throws.
		/// </summary>
		public override IObject GetObject(bool bToModify)
		{
			if (bToModify)
			{
				throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
			}
			return _object;
		}

		/// <summary>
		/// Export in either form throws for a removed node.
		/// </summary>
		public override void Export(out byte[] metaObjectData, out byte[] objectData)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void Export(Stream metaObjectStream, Stream objectStream, Guid archiveWriterGuid)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		/// <summary>
		/// Removing again, with or without the parent check, throws.
		/// </summary>
		public override void Remove()
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void RemoveWithoutParentCheck()
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		/// <summary>
		/// Unique-name lookup and moving are refused like the other changing operations.
		/// </summary>
		public override string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void Move(IPSNode newParentNode, int nNewIndex)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		/// <summary>
		/// The paste checks answer false instead of throwing, so callers can probe a removed node
		/// without catching; the PasteFromStream overloads below still throw.
		/// </summary>
		public override bool CanPasteFromStream(Stream stream)
		{
			return false;
		}

		public override bool CanPasteFromStream(Stream stream, Guid archiveReaderGuid)
		{
			return false;
		}

		public override bool CanPasteFromStream(IPSObjectStream objectStream)
		{
			return false;
		}

		public override void PasteFromStream(Stream stream,
			EventHandler<PSPasteEventArgs> progressHandler,
			EventHandler<PSPasteConflictEventArgs> conflictHandler)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void PasteFromStream(Stream stream,
			Guid archiveReaderGuid,
			EventHandler<PSPasteEventArgs> progressHandler,
			EventHandler<PSPasteConflictEventArgs> conflictHandler,
			EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void PasteFromStream(IPSObjectStream objectStream,
			EventHandler<PSPasteEventArgs> progressHandler,
			EventHandler<PSPasteConflictEventArgs> conflictHandler,
			EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void PasteFromStream(IPSObjectStream objectStream,
			EventHandler<PSPasteEventArgs> progressHandler,
			EventHandler<PSPasteConflictEventArgs> conflictHandler,
			EventHandler<PSPasteSkipEventArgs> skipHandler,
			PasteFolderHandling pasteFolderHandling)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		public override void PasteFromStream(Stream stream,
			Guid archiveReaderGuid,
			EventHandler<PSPasteEventArgs> progressHandler,
			EventHandler<PSPasteConflictEventArgs> conflictHandler,
			EventHandler<PSPasteSkipEventArgs> skipHandler,
			PasteFolderHandling pasteFolderHandling)
		{
			throw new InvalidObjectGuidException(ProjectHandle, ObjectGuid);
		}

		/// <summary>
		/// Removal counts as done only once the pending flag is cleared: while _bRemovalIsPending
		/// is true, IsRemoved is false.
		/// </summary>
		internal override bool IsRemoved
		{
			get { return !_bRemovalIsPending; }
		}

		/// <summary>
		/// The setter lets the owner mark removal finished (false) or pending (true), and IsRemoved
		/// follows.
		/// </summary>
		internal bool RemovalIsPending
		{
			get { return _bRemovalIsPending; }
			set { _bRemovalIsPending = value; }
		}
	}
}

using System;
using System.Collections;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace AlleTro
{
	/// <summary>
	/// This is a class representing an object, which will be coppied
	/// </summary>
	[StorageVersion("2.6.0.6")]
	[TypeGuid("{AC88C649-7E61-4F91-9BB8-2F3161231917}")]
	public class CopyObject : GenericObject2
	{
		/// <summary>
		/// Base object for copying.
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("BaseObjectGuid"), DefaultDuplication(DuplicationMethod.Shallow)]
			private Guid _baseObjectGuid;

		/// <summary>
		/// New object object for copying.
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("NewObjectGuid"), DefaultDuplication(DuplicationMethod.Shallow)]
			private Guid _newObjectGuid;

		/// <summary>
		/// Path to the object
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("Path"), DefaultDuplication(DuplicationMethod.Shallow)]
			private string _stName;
		
		/// <summary>
		/// The meta data of the object.
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("MetaObjectData"), DefaultDuplication(DuplicationMethod.Deep)]
			private byte[] _metaObjectData;

		/// <summary>
		/// The object data.
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("Data"), DefaultDuplication(DuplicationMethod.Deep)]
			private byte[] _objectData;

		/// <summary>
		/// The ElreVia type of the object
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("ItfType"), DefaultDuplication(DuplicationMethod.Deep)]
			private string _itfType;

		/// <summary>
		/// The constructed object: If it is selected for copying this property is <code>true</code> else <code>false</code>
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("Insert"), DefaultDuplication(DuplicationMethod.Shallow)]
			private bool _bInsert = true;
		
		/// <summary>
		/// Defines wether the object was created as a folder or not.
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("IsFolder"), DefaultDuplication(DuplicationMethod.Shallow)]
			private bool _bIsFolder;

		/// <summary>
		/// The guid of the parent object
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("Parent"), DefaultDuplication(DuplicationMethod.Deep)]
			private Guid _parentObject;

		/// <summary>
		/// project handle
		/// </summary>
		int _nProjectHandle;

		/// <summary>
		/// list of children
		/// </summary>
		[StorageVersion("2.6.0.6"), DefaultSerialization("Children"), DefaultDuplication(DuplicationMethod.Deep)]
			private ArrayList _children = new ArrayList();

		/// <summary>
		/// Default constructor for Serialization
		/// </summary>
		public CopyObject() : base()
		{
		}

		/// <summary>
		/// Constructs a new CopyObject.
		/// </summary>
		/// <param name="guid">this parameter is optional and should only be used by the constructor</param>
		public CopyObject(Guid guid) : base()
		{
			_baseObjectGuid = guid;
			InitByteStreams();
		}

		/// <summary>
		/// Constructs a new CopyObject.
		/// </summary>
		/// <param name="guid">the parameter is optional and should only be used by the constructor</param>
		public CopyObject(Guid guid, int nProjectHandle, string stName, Guid parentObject, string stObjectType) : base()
		{
			_baseObjectGuid = guid;
			_stName = stName;
			_itfType = stObjectType;
			_parentObject = parentObject;
			_nProjectHandle = nProjectHandle;
			InitByteStreams();
		}

        /// <summary>
        /// Exports the base object once at construction, so the stored byte arrays are a snapshot
        /// of the object at that moment; later edits to the project object are not reflected in
        /// them.
        /// </summary>
        private void InitByteStreams()
        {
            MemoryStream metaDataStream = new MemoryStream();
            MemoryStream objectDataStream = new MemoryStream();

            // ProjectHandle is read from the field, so the single-Guid constructor exports with
            // handle zero because it never sets it.
            GetObjectByteData(this.BaseObjectGuid, this.ProjectHandle, metaDataStream, objectDataStream);
            // ToArray still returns the buffered bytes after Close, so closing first is harmless
            // here and the streams need no further disposal.
            objectDataStream.Close(); metaDataStream.Close();

            _objectData = objectDataStream.ToArray(); _metaObjectData = metaDataStream.ToArray();
        }

		/// <summary>
		/// Retrieves the ElreVia type of the object
		/// </summary>
		public string ItfType
		{
			get { return _itfType; }
		}

		/// <summary>
		/// Retrieves wether this object is root in its selection or not
		/// </summary>
		/// <remarks>The root is at the upper most level of the selection. Another representation of the same condition could be <code>objectToCopy.GetParent(selectedEntries) == null</code></remarks>
		public bool Root
		{
			// A parent of Guid.Empty marks the top of the selection, not necessarily the top of
			// the project tree.
			get { return _parentObject == Guid.Empty; }
		}

		/// <summary>
		/// Defines wether the object should be copied or not: if <code>true</code> the object will be copied
		/// </summary>
		public bool Insert
		{
			get { return _bInsert; }
			set { _bInsert = value; }
		}

		/// <summary>
		/// Retrieves the handle to the project
		/// </summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Retrieves the GUID of the base-object
		/// </summary>
		public Guid BaseObjectGuid
		{
			get { return _baseObjectGuid; }
		}

		/// <summary>
		/// Retrieves the path of the object
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
		/// Retrieves or sets the meta data byte stream
		/// </summary>
		public byte[] MetaObjectData
		{
			get { return _metaObjectData; }
			set { _metaObjectData = value; }
		}

		/// <summary>
		/// Retrieves or sets the object data byte stream
		/// </summary>
		public byte[] ObjectData
		{
			get { return _objectData; }
			set { _objectData = value; }
		}

		/// <summary>
		/// Updates path of an object to a new path. The placeholder string will be replaced by the parameter value.
		/// </summary>
		/// <param name="stNewSubName">New path</param>
		public void UpdatePath(string stNewSubName)
		{
			if (String.IsNullOrEmpty(stNewSubName)) throw new ArgumentException("stNewSubName");
			
			// Replaces every occurrence of the placeholder in the whole path, including parent
			// segments, so a path holding the placeholder twice gets both replaced.
			_stName = _stName.Replace(RefactoringConstants.TEMPLATE_SUB_STRING, stNewSubName);
		}

		/// <summary>
		/// Updates path of an object to a new path. The placeholder string will be replaced by the parameter value.
		/// The difference to the UpdatePath(string stNewSubName) is that here first is replaced only the <code>stOldSubName</code> by <code>stNewSubName</code>. This
		/// reason of this method is to allow that  changing <code>Folder_1.__SUB__Method</code> it becomes <code>Folder_1.newMethod</code> instead of 
		/// <code>Folder_1.__SUBMethod</code> which was the previous output. This method must promote a better method working when the <code>Folder_1Example</code>
		/// also exist in the tree. Without this method, the <code>Folder_1Example.__SUB__Method</code> will be updated too. 
		/// </summary>
		/// <param name="stNewSubName">New path</param>
		/// <param name="stOldSubName">Old path</param>
		public void UpdatePath(string stNewSubName, string stOldSubName)
		{
			if (String.IsNullOrEmpty(stNewSubName)) throw new ArgumentException("stNewSubName");

			// stOldSubName is not checked; a null value makes String.Replace throw, and an empty
			// one throws ArgumentException from Replace rather than from this guard.
			_stName = _stName.Replace(stOldSubName, stNewSubName);
		}

		/// <summary>
		/// Allows adding new child for this object
		/// </summary>
		/// <param name="child">new child</param>
		public void AddChild(CopyObject child)
		{
			if (null == child) throw new ArgumentNullException("child == null");

			// Contains uses reference equality for CopyObject here, so adding the same instance
			// twice keeps one entry, but two distinct objects for the same Guid are both kept.
			if (!_children.Contains(child)) _children.Add(child);
		}		

		/// <summary>
		/// Retrieves an array of all direct children of this object
		/// </summary>
		public CopyObject[] Items
		{
			get
			{
				// Returns a fresh array on each call, so callers can reorder or clear it without
				// touching the internal child list; the children themselves are shared.
				CopyObject[] items = new CopyObject[_children.Count];
				_children.CopyTo(items);

				return items;
			}
		}

		/// <summary>
		/// Retrieves the byte streams with the help of the IObjectManager2
		/// </summary>
		/// <param name="guid">Guid of the object to export</param>
		/// <param name="metaObjectData">Metadata of the exported object</param>
		/// <param name="objectData">Binary data of the exported object</param>
		private static void GetObjectByteData(Guid guid, int nProjectHandle, MemoryStream metaObjectData, MemoryStream objectData)
		{
            // The binary archive writer Guid selects the export format, and the import side must
            // read these streams with a matching reader.
            AlleTroHelper.GetObjectManager2().ExportObject(nProjectHandle, guid, metaObjectData, objectData, RefactoringConstants.GUID_BINARYARCHIVEWRITER);
		}

		/// <summary>
		/// Retrieves Guid of the parent of the object
		/// </summary>
		public Guid Parent
		{
			get { return _parentObject; }
		}

		/// <summary>
		/// Retrieves the new GUID generated for the object
		/// </summary>
		public Guid AddObjectGuid
		{
			get { return _newObjectGuid; }
		}

		/// <summary>
		/// Is used to mark wether the object was created via folder creator or not. If the folder was used to create folder object, this should be set to 
		/// <code>true</code>
		/// </summary>
		public bool IsFolder
		{
			set { _bIsFolder = value; }
			get { return _bIsFolder; }
		}

		/// <summary>
		/// Generates new GUID for the object
		/// </summary>
		public void GenerateNewObjectGuid()
		{
			// Only the first call assigns a Guid; repeated calls keep it, so every reference to
			// AddObjectGuid across a copy pass points to the same new object.
			if (_newObjectGuid == Guid.Empty)
			{
				_newObjectGuid = Guid.NewGuid();
			}
		}

		/// <summary>
		/// Searches in selectedEntries tree for the parent of an object
		/// </summary>
		/// <param name="selectedEntries">Array of all selected objects which could possibly be parents of selected object</param>
		/// <returns>returns null if no entry is found in the selection tree</returns>
		internal CopyObject GetParent(CopyObject[] selectedEntries)
		{
			if (null == selectedEntries) throw new ArgumentNullException("selectedEntries == null");

			//If this object's parent is the Guid.Empty than this object is at the highest level, so no parent could be found -> null
			if (Parent.Equals(Guid.Empty)) return null;

			// Linear search over the selection; the first entry whose base Guid matches wins, and
			// a parent outside the selection gives null just like a root.
			foreach (CopyObject searchParent in selectedEntries)
			{
				// Entries in selectedEntries must be non-null, since a null entry throws here.
				if (searchParent.BaseObjectGuid == this.Parent)
				{
					//we have found the object's parent
					return searchParent;
				}
			}

			return null;
		}
	}
}

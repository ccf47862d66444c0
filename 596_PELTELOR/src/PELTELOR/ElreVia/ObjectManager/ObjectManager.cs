using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.ProjectContext;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Value-returning callback declared in this namespace, separate from System.Func.
    /// </summary>
    internal delegate T Func<T>();

	[TypeGuid("{272446BD-C077-44ca-B391-13E193FB515C}"), SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
	public partial class ObjectManager : IObjectManager22, IObjectManager21, IObjectManager20, IObjectManager19, IObjectManager18,
		IObjectManager17, IObjectManager16, IObjectManager15, IObjectManager14, IObjectManager13, IObjectManager12,
		IObjectManager11, IObjectManager10, IObjectManager9, IObjectManager8, IObjectManager7, IObjectManager6,
		IObjectManager5, IObjectManager4, IObjectManager3, IObjectManager2, IObjectManager, ISVInterceptionProvider5,
		ISVInterceptionProvider4, ISVInterceptionProvider3, ISVInterceptionProvider2, ISVInterceptionProvider,
		IEarlyObjectManagerEvents, IObjectManagerSupportsContext
	{
		#region IObjectManager Members

		public bool ExistsObject(int nProjectHandle, Guid objectGuid)
		{
			if (!_projects.ContainsKey(nProjectHandle))
				return false;

			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.ExistsObject(objectGuid);
		}
		public bool ExistsProject(int nProjectHandle)
		{
			return _projects.ContainsKey(nProjectHandle);
		}
		public Guid[] GetAllObjects(int nProjectHandle, string[] namePath)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.GetAllObjects(namePath);
		}
		public Guid[] GetAllObjects(int nProjectHandle, string stName)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.GetAllObjects(stName);
		}
		public Guid[] GetAllObjects(int nProjectHandle)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.GetAllObjects();
		}
		public string[] GetObjectNamePath(int nProjectHandle, Guid objectGuid)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.GetObjectNamePath(objectGuid);
		}
		private void PerformUndoAction(int nProjectHandle, IUndoableAction action)
		{
			Debug.Assert(action != null);

			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			int nModCountBefore = proj.GetModCount();
			try
			{
				GetUndoManager(nProjectHandle).BeginCompoundAction(string.Empty);
				GetUndoManager(nProjectHandle).AddAction(action);
				action.Redo();
			}
			catch
			{
				try
				{
					if (proj.GetModCount() != nModCountBefore)
						action.Undo();
				}
				catch
				{ // undo failed
				}
		
				IUndoManager3 um3 = GetUndoManager(nProjectHandle) as IUndoManager3;
				if (um3 != null)
					um3.RemoveLastAction();

				throw;
			}
			finally
			{
				GetUndoManager(nProjectHandle).EndCompoundAction();
			}
		}
		public void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex)
		{
			using (SaveCritical.Xaction())
			{
				MoveObjectAction action = new MoveObjectAction(this, nProjectHandle, objectGuid, newParentObjectGuid, nNewIndex);
				PerformUndoAction(nProjectHandle, action);
			}
		}
		internal void DoMoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex, bool bNoCheckRelationships, bool bAddingObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			IMetaObject metaObject = project.GetObjectToRead(objectGuid);
			Debug.Assert(metaObject != null);
			Guid oldParentObjectGuid = metaObject.ParentObjectGuid;
			int nOldIndex = metaObject.Index;

			// Raise 'ObjectMoving' event
			ObjectMovingEventArgs e1 = new ObjectMovingEventArgs(nProjectHandle, objectGuid, oldParentObjectGuid, newParentObjectGuid, nOldIndex, nNewIndex);
			OnObjectMoving(e1);
			if (null != e1.Exception) // perform action vetoed by user
				throw e1.Exception;

			project.MoveObject(objectGuid, newParentObjectGuid, nNewIndex, bNoCheckRelationships, bAddingObject, out mergeTarget, out mergeTargetOriginal);

			// Raise 'ObjectMoved' event
			ObjectMovedEventArgs e2 = new ObjectMovedEventArgs(nProjectHandle, objectGuid, oldParentObjectGuid, newParentObjectGuid, nOldIndex, nNewIndex);
			OnObjectMoved(e2);
		}
		public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			using (SaveCritical.Xaction())
			{
				ParentInfo parentInfo = new ParentInfo(parentObjectGuid);
				AddObjectAction action = new AddObjectAction(this, nProjectHandle, parentInfo, objectGuid, obj, stName, nIndex, false, null);
				PerformUndoAction(nProjectHandle, action);
				return action.MergeTarget != Guid.Empty ? action.MergeTarget : objectGuid;
			}
		}
		internal Guid AddObject(int nProjectHandle, ParentInfo parentInfo, Guid objectGuid, IObject obj, string stName, int nIndex, IPastedObject pastedObject)
		{
			AddObjectAction action = new AddObjectAction(this, nProjectHandle, parentInfo, objectGuid, obj, stName, nIndex, false, pastedObject);
			PerformUndoAction(nProjectHandle, action);
			return action.MergeTarget != Guid.Empty ? action.MergeTarget : objectGuid;
		}
		public Guid AddObjectUnchecked(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			using (SaveCritical.Xaction())
			{
				ParentInfo parentInfo = new ParentInfo(parentObjectGuid);
				AddObjectAction action = new AddObjectAction(this, nProjectHandle, parentInfo, objectGuid, obj, stName, nIndex, true, null);
				PerformUndoAction(nProjectHandle, action);
				return action.MergeTarget != Guid.Empty ? action.MergeTarget : objectGuid;
			}
		}
		internal Guid AddObjectUnchecked(int projectHandle, ParentInfo parentInfo, Guid objectGuid, IObject obj, string name, int index)
		{
			AddObjectAction action = new AddObjectAction(this, projectHandle, parentInfo, objectGuid, obj, name, index, true, pastedObject: null);
			PerformUndoAction(projectHandle, action);
			return action.MergeTarget != Guid.Empty ? action.MergeTarget : objectGuid;
		}

		internal void AddMultipleObjects<TMultipleAdditionData>(int nProjectHandle, ICollection<TMultipleAdditionData> data)
			where TMultipleAdditionData : IMultipleAdditionData
		{
			AddMultipleObjectsAction<TMultipleAdditionData> action = new AddMultipleObjectsAction<TMultipleAdditionData>(this, nProjectHandle, data);
			PerformUndoAction(nProjectHandle, action);
		}

		internal Guid DoAddObject(Utilities.AddObjectParameter p, IObject obj, IObjectProperty[] properties, IPastedObject pastedObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			if (p.ParentInfo == null)
				throw new ArgumentNullException("parentInfo");

			Project project = GetProject(p.ProjectHandle);
			Debug.Assert(project != null);

			IOrderedSubObjects2 oso = obj as IOrderedSubObjects2;

			if (oso != null)
				oso.ClearChildren();

			ObjectAddingEventArgs4 e = new ObjectAddingEventArgs4(p.ProjectHandle, p.ParentInfo.ObjectGuid, obj, p.Name, p.Index, pastedObject, p.ObjectGuid);
			OnObjectAdding(e, p.ParentInfo);

			if (null != e.Exception)
			{
				if (!p.NoChecks || e.ForcedCancellation)
					throw e.Exception; // perform action vetoed by user
			}
			Guid newObjectGuid = Guid.Empty;

            (newObjectGuid, mergeTarget, mergeTargetOriginal) = project.AddObject(
                p.ParentInfo.ObjectGuid, p.ObjectGuid, obj, p.Name, p.Index, p.NoChecks, properties);

			if (Guid.Empty != newObjectGuid && Guid.Empty == mergeTarget)
			{
				bool cameWithProperties = (null != properties && properties.Any());
				ObjectAddedEventArgs2 e2 = new ObjectAddedEventArgs2(p.ProjectHandle, newObjectGuid, p.Index, pastedObject, cameWithProperties);
				OnObjectAdded(e2);
			}

			return newObjectGuid;
		}

		internal Guid DoAddObjectWithoutOnObjectAdded(int nProjectHandle, ParentInfo parentInfo, Guid newObjectGuid, IObject obj,
			string stName, int nIndex, bool bNoChecks, IObjectProperty[] properties, IPastedObject pastedObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			if (parentInfo == null)
				throw new ArgumentNullException("parentInfo");

			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);

			IOrderedSubObjects2 oso = obj as IOrderedSubObjects2;

			if (oso != null)
				oso.ClearChildren();

			ObjectAddingEventArgs4 e = new ObjectAddingEventArgs4(nProjectHandle, parentInfo.ObjectGuid, obj, stName, nIndex, pastedObject, newObjectGuid);
			OnObjectAdding(e, parentInfo);

			if (null != e.Exception)
			{
				if (!bNoChecks || e.ForcedCancellation)
					throw e.Exception; // perform action vetoed by user
			}

            (Guid newObjectGuid1, mergeTarget, mergeTargetOriginal) = project.AddObject(
                parentInfo.ObjectGuid, newObjectGuid, obj, stName, nIndex, bNoChecks, properties);

            return newObjectGuid1;
        }

		internal ObjectAddedEventArgs DoAddObjectHandleChildAttition(int nProjectHandle, int nIndex, IPastedObject pastedObject, Guid mergeTarget, Guid objectGuid, bool cameWithProperties, out int nEventIndex)
		{
			if (Guid.Empty != objectGuid && Guid.Empty == mergeTarget)
			{
				ObjectAddedEventArgs2 e = new ObjectAddedEventArgs2(nProjectHandle, objectGuid, nIndex, pastedObject, cameWithProperties);
				nEventIndex = OnObjectAddedHandleChildAddition(e);
				return e;
			}
			nEventIndex = -1;
			return null;
		}

		internal void DoAddObjectCallOnObjectAdded(ObjectAddedEventArgs e, int nEventIndex)
		{
			OnObjectAddedRaiseEvents(e, nEventIndex);
		}


		/// <summary>
		/// Given a meta object stream and an object byte stream, the method returns
		/// all the values in the streams.
		/// </summary>
		/// <param name="metaObjectStream">the stream to the meta object to retrieve. It holds tha parent guid, the object guid, the stName, properties.</param>
		/// <param name="objectStream">the stream to the object to retrieve</param>
		/// <param name="parentObjectGuid">the parent guid of the retrieved object</param>
		/// <param name="objectGuid">the guid of the retrieved object</param>
		/// <param name="obj">the retrieved object</param>
		/// <param name="stName">the name of the retrieved object</param>
		/// <param name="properties">the properties of the retrieved object</param>
		[SuppressMessage("SonarLint", "S107", Justification = "Required by interface")]
		public void ImportObject(Stream metaObjectStream, Stream objectStream, Guid archiveReaderGuid, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties)
		{
			if (metaObjectStream == null)
				throw new ArgumentNullException("metaObjectStream");
			if (objectStream == null)
				throw new ArgumentNullException("objectStream");

			try
			{
				IArchiveReader reader_object = APEnvironment.CreateArchiveReader(archiveReaderGuid);
				Debug.Assert(reader_object != null);
				reader_object.Initialize(objectStream);
				obj = (IObject)reader_object.Load();
				objectStream.Close();
			}
			catch (Exception e)
			{
				obj = new UnknownObject(e);
			}

			IArchiveReader reader = APEnvironment.CreateArchiveReader(archiveReaderGuid);
			Debug.Assert(reader != null);
			reader.Initialize(metaObjectStream);
			MetaObject metaObject = new MetaObject();
			reader.Fill(metaObject);
			metaObjectStream.Close();

			parentObjectGuid = metaObject.ParentObjectGuid;
			objectGuid = metaObject.ObjectGuid;
			stName = metaObject.Name;
			properties = metaObject.Properties;
		}

		[SuppressMessage("SonarLint", "S107", Justification="Required by interface")]
		public void ImportObject(Stream stream, Guid archiveReaderGuid, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties, out Profile profile, out string stProfileName)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			IArchiveReader reader = APEnvironment.CreateArchiveReader(archiveReaderGuid);
			Debug.Assert(reader != null);
			reader.Initialize(stream);
			VersionedExportObject veo = (VersionedExportObject)reader.Load();
			stream.Close();

			parentObjectGuid = veo.MetaObject.ParentObjectGuid;
			objectGuid = veo.MetaObject.ObjectGuid;
			obj = veo.Object;
			stName = veo.MetaObject.Name;
			properties = veo.MetaObject.Properties;
			profile = veo.Profile.Profile;
			stProfileName = veo.Profile.Name;
		}

		/// <summary>
		/// Given two byte arrays, one with the meta data of the object,
		/// one with the data of the object it returns all the values.
		/// </summary>
		/// <param name="metaObjectData">the byte array with the meta data of the object (parent guid, object guid, stName, properties)</param>
		/// <param name="objectData">the byte array with the data of the object to retrieve</param>
		/// <param name="parentObjectGuid">the parent guid of the retrieved object</param>
		/// <param name="objectGuid">the guid of the retrieved object</param>
		/// <param name="obj">the retrieved object</param>
		/// <param name="stName">the name of the retrieved object</param>
		/// <param name="properties">the properties of the retrieved object</param>
		public void ImportObject(byte[] metaObjectData, byte[] objectData, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties)
		{
			if (metaObjectData == null)
				throw new ArgumentNullException("metaObjectData");
			if (objectData == null)
				throw new ArgumentNullException("objectData");

			using (ChunkedMemoryStream _stream = new ChunkedMemoryStream(objectData))
			using (ChunkedMemoryStream _metaStream = new ChunkedMemoryStream(metaObjectData))
			{
				bool bIsXml = Common.CheckStreamForXml(_stream);
				_stream.Position = 0;
				ImportObject(_metaStream, _stream, bIsXml ? APEnvironment.XmlArchiveReaderTypeGuid : APEnvironment.BinaryArchiveReaderTypeGuid, 
					out parentObjectGuid, out objectGuid, out obj, out stName, out properties);
			}
		}

		public void ExportObject(int nProjectHandle, Guid objectGuid, Stream metaObjectStream, Stream objectStream, Guid archiveWriterGuid)
		{
			ObjectCancelEventArgs escape = new ObjectCancelEventArgs(nProjectHandle, objectGuid, -1);
			RaiseObjectExporting(this, escape);
			if (null != escape.Exception)
				throw escape.Exception;
	
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			project.ExportObject(objectGuid, metaObjectStream, objectStream, archiveWriterGuid);

			RaiseObjectExported(this, new ObjectEventArgs(nProjectHandle, objectGuid, -1));
		}

		public void ExportObject(int nProjectHandle, Guid objectGuid, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, IArchiveReporter reporter)
		{
			ObjectCancelEventArgs escape = new ObjectCancelEventArgs(nProjectHandle, objectGuid, -1);
			RaiseObjectExporting(this, escape);
			if (null != escape.Exception)
				throw escape.Exception;
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			project.ExportObject(objectGuid, stream, archiveWriterGuid, profile, stProfileName, reporter);
			RaiseObjectExported(this, new ObjectEventArgs(nProjectHandle, objectGuid, -1));
		}

		public void ExportObject(int nProjectHandle, Guid objectGuid, out byte[] metaObjectData, out byte[] objectData)
		{
			ObjectCancelEventArgs escape = new ObjectCancelEventArgs(nProjectHandle, objectGuid, -1);
			RaiseObjectExporting(this, escape);
			if (null != escape.Exception)
				throw escape.Exception;

			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			project.ExportObject(objectGuid, out metaObjectData, out objectData);
			RaiseObjectExported(this, new ObjectEventArgs(nProjectHandle, objectGuid, -1));
		}

		public IObjectFactoryManager ObjectFactoryManager
		{
			get
			{
				if (null == _objectFactoryMgr)
					_objectFactoryMgr = new ObjectFactoryManager();
				Debug.Assert(null != _objectFactoryMgr);
				return _objectFactoryMgr;
			}
		}

		public IProjectConverterFactoryManager ProjectConverterFactoryManager
		{
			get
			{
				if (null == _projectConverterFactoryMgr)
					_projectConverterFactoryMgr = new ProjectConverterFactoryManager();
				Debug.Assert(null != _projectConverterFactoryMgr);
				return _projectConverterFactoryMgr;
			}
		}

		public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetObjectToRead(objectGuid);
		}
		public IMetaObject GetObjectToRead(int nProjectHandle, int nIndex)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetObjectToRead(nIndex);
		}

		public bool IsObjectLoaded(int nProjectHandle, Guid objectGuid)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.IsObjectLoaded(objectGuid);
		}
		public IObjectRelationshipChecker ObjectRelationshipChecker
		{
			get
			{
				if (null == _objectRelationshipChecker)
					_objectRelationshipChecker = new ObjectRelationshipChecker();
				return _objectRelationshipChecker;
			}
		}
		public void CloseProject(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);

			// Raise 'ProjectClosing' event
			ProjectClosingEventArgs e1 = new ProjectClosingEventArgs(nProjectHandle);
			OnProjectClosing(e1);
			if (null != e1.Exception) // cancel project closing
				throw e1.Exception;

			project.Close();

			// remove project from the project list
			_projects.Remove(nProjectHandle);

			// Raise 'ProjectClosed' event
			ProjectClosedEventArgs e2 = new ProjectClosedEventArgs(nProjectHandle);
			OnProjectClosed(e2);
		
		}

		public int CreateProject(string stWorkingFolder)
		{
			return CreateProject(stWorkingFolder,
				APEnvironment.ProfileName,
				APEnvironment.Profile);
		}

		public int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile)
		{
			if (stStorageProfileName == null)
				throw new ArgumentNullException("stStorageProfileName");
			if (null == storageProfile)
				throw new ArgumentNullException("storageProfile");

			// Raise 'ProjectCreating' event
			ProjectCreatingEventArgs e = new ProjectCreatingEventArgs(stWorkingFolder);
			OnProjectCreating(e);
			if (null != e.Exception) // cancel project creation
				throw e.Exception;

			V3ProjectFormat.V3ProjectFormat format = new V3ProjectFormat.V3ProjectFormat(
					new V3ProjectFormat.CmpMgrProfileInformation(stStorageProfileName, storageProfile), 
					projectRecovery: null,
					storageCreationMode: true);
			Project proj = new Project(format, _nNextProjectHandle++, stWorkingFolder, new ProfileInformation(stStorageProfileName, storageProfile));
			format.Initialize(proj);
			_projects[proj.Handle] = proj;

			// Raise 'ProjectCreated' event
			ProjectCreatedEventArgs e2 = new ProjectCreatedEventArgs(proj.Handle, proj.WorkingFolder);
			OnProjectCreated(e2);

			return proj.Handle;
		}

		public int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile, IProjectSource projectSource)
		{
			return CreateProject(stWorkingFolder, stStorageProfileName, storageProfile, projectSource, stRecoveryFolder: null);
		}

		public int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile, IProjectSource projectSource, string stRecoveryFolder)
		{
			if (stStorageProfileName == null)
				throw new ArgumentNullException("stStorageProfileName");
			if (storageProfile == null)
				throw new ArgumentNullException("storageProfile");

			if (projectSource.Flags.HasFlag(ProjectSourceFlags.OpensEmbeddedProject))
			{
				ProjectLoadingEventArgs eLoading = new ProjectLoadingEventArgs(Stream.Null, string.Empty, stWorkingFolder);
				OnProjectLoading(eLoading);
			}
			else
			{
				// Raise 'ProjectCreating' event
				ProjectCreatingEventArgs e = new ProjectCreatingEventArgs(stWorkingFolder);
				OnProjectCreating(e);
				if (null != e.Exception) // cancel project creation
					throw e.Exception;
			}

			IProjectRecovery recovery = null;
	
			if (!string.IsNullOrEmpty(stRecoveryFolder))
			{
				ProjectRecovery.CopyDirectory(APEnvironment.ProjectRecoveryService.GetPath(stRecoveryFolder, ELREVIA.Objects.Project.ProjectRecoveryFiles.ProjectFileStorage), stWorkingFolder, true);
				recovery = new ProjectRecovery(stRecoveryFolder, stWorkingFolder);
			}

			V3ProjectFormat.V3ProjectFormat format = new V3ProjectFormat.V3ProjectFormat(
					new V3ProjectFormat.CmpMgrProfileInformation(stStorageProfileName, storageProfile), recovery, true);
			Project proj = new Project(format, _nNextProjectHandle++, stWorkingFolder, new ProfileInformation(stStorageProfileName, storageProfile), projectSource);
			format.Initialize(proj);
			_projects[proj.Handle] = proj;
			proj.LoadFromProjectSource();
		
			if (projectSource.Flags.HasFlag(ProjectSourceFlags.OpensEmbeddedProject))
			{
				ProjectLoadedEventArgs eLoaded = new ProjectLoadedEventArgs(proj.Handle, Stream.Null, string.Empty, proj.WorkingFolder);
				OnProjectLoaded(eLoaded);
			}
			else
			{
				// Raise 'ProjectCreated' event
				ProjectCreatedEventArgs e2 = new ProjectCreatedEventArgs(proj.Handle, proj.WorkingFolder);
				OnProjectCreated(e2);
			}

			return proj.Handle;
		}

		public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream writableStream)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			proj.GetAuxiliaryFileEntry(stName, writableStream);
		}

		public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream readableStream)
		{
			using (SaveCritical.Xaction())
			{
				Project proj = GetProject(nProjectHandle);
				Debug.Assert(proj != null);
				proj.PutAuxiliaryFileEntry(stName, readableStream);
			}
		}
	
		public string[] GetAuxiliaryFileEntries(int nProjectHandle)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.GetAuxiliaryFileEntries();
		}

		public bool IsObjectToModify(IMetaObject metaObject)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");

			Project project = GetProject(metaObject.ProjectHandle);
			Debug.Assert(project != null);
			return project.IsObjectToModify(metaObject);
		}
		public int GetObjectCount(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.ObjectCount;
		}

		/// <summary>
		/// Load a project into memory.
		/// </summary>
		/// <param name="stream">a stream with the project</param>
		/// <param name="stStreamName">the file name or the device ip or any other relevant
		/// and unique information about the specific stream</param>
		/// <param name="stWorkingFolder">working folder where external files e.g. for log info are stored</param>
		/// <returns>ProjectHandle for new project</returns>
		/// <seealso cref="Project"/>
		public int LoadProject(Stream stream, string stStreamName, string stWorkingFolder)
		{
			return LoadProject(stream, stStreamName, stWorkingFolder, null);
		}

		public int LoadProject(Stream stream, string stStreamName, string stWorkingFolder, string stRecoveryFolder)
		{
			// Raise 'ProjectLoading' event
			ProjectLoadingEventArgs e1 = new ProjectLoadingEventArgs(stream, stStreamName, stWorkingFolder);
			OnProjectLoading(e1);
			if (null != e1.Exception) // cancel project loading
				throw e1.Exception;

			IProjectRecovery recovery = null;
	
			if (!string.IsNullOrEmpty(stRecoveryFolder))
			{
				ProjectRecovery.CopyDirectory(APEnvironment.ProjectRecoveryService.GetPath(stRecoveryFolder, ELREVIA.Objects.Project.ProjectRecoveryFiles.ProjectFileStorage), stWorkingFolder, true);
				recovery = new ProjectRecovery(stRecoveryFolder, stWorkingFolder);
			}

			V3ProjectFormat.V3ProjectFormat format = CreateV3ProjectForLoad(stream, stStreamName, stWorkingFolder, recovery, out Project proj);

			try
			{
				format.Load();
			}
			catch
			{
				proj.Close();
				throw;
			}

			_projects[proj.Handle] = proj;

			ProjectLoadedEventArgs e2 = new ProjectLoadedEventArgs(proj.Handle, stream, stStreamName, proj.WorkingFolder);
			OnProjectLoaded(e2);

			return proj.Handle;
		}

		private V3ProjectFormat.V3ProjectFormat CreateV3ProjectForLoad(Stream stream, string stStreamName, string stWorkingFolder, IProjectRecovery projectRecovery, out Project project)
		{
			V3ProjectFormat.V3ProjectContext context = new V3ProjectFormat.V3ProjectContext(stStreamName, stream, stStreamName, APEnvironment.Profile, APEnvironment.ProfileName);
			IStorage storage = APEnvironment.CreateStorageService().GetStorage(stStreamName);
			V3ProjectFormat.V3ProjectFormat format = new V3ProjectFormat.V3ProjectFormat(context, projectRecovery, storage);
			project = new Project(format, _nNextProjectHandle++, stWorkingFolder);
			format.Initialize(project);
			return format;
		}

		/// <summary>
		/// Takes as input an already converted representation of the project from another ELREVIA version
		/// and transforms it to the V3 format to generate a new project.
		/// </summary>
		/// <param name="converter">converter to convert from one project to another</param>
		/// <param name="stream">the stream to import.</param>
		/// <param name="stStreamName">the file name or the device ip or any other relevant
		/// and unique information about the specific stream</param>
		/// <param name="stWorkingFolder">working folder where external files e.g. for log info are stored</param>
		/// <returns>ProjectHandle for new project</returns>
		public int ImportProject(IProjectConverter converter, Stream stream, string stStreamName, string stWorkingFolder)
		{
			// Raise 'ProjectLoading' event
			ProjectLoadingEventArgs e1 = new ProjectLoadingEventArgs(stream, stStreamName, stWorkingFolder);
			OnProjectLoading(e1);
			if (null != e1.Exception) // cancel project loading
				throw e1.Exception;

			V3ProjectFormat.V3ProjectFormat format = new V3ProjectFormat.V3ProjectFormat(
				new V3ProjectFormat.CmpMgrProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile),
				projectRecovery: null, storageCreationMode: true);
			Project proj = new Project(format, _nNextProjectHandle++, stWorkingFolder);
			format.Initialize(proj);
			_projects[proj.Handle] = proj;

			Exception exProblem = null;
			try
			{
				RaiseBeginImport(converter, proj.Handle);
				proj.Import(converter, stream, stStreamName);
			}
			catch (ProjectConversionFailedException x)
			{
				exProblem = x;
				if (!x.Partially)
				{
					proj.Close();
					_projects.Remove(proj.Handle);
					throw;
				}
			}
			catch (Exception x)
			{
				exProblem = x;
				proj.Close();
				_projects.Remove(proj.Handle);
				throw;
			}
			finally
			{
				RaiseEndImport(converter, proj.Handle, exProblem);
			}

			ProjectLoadedEventArgs e2 = new ProjectLoadedEventArgs(proj.Handle, stream, stStreamName, proj.WorkingFolder);
			OnProjectLoaded(e2);

			return proj.Handle;
		}

		public void FinishLoadProject(int nProjectHandle)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			proj.FinishLoad();
		}
		public bool IsLoadProjectFinished(int nProjectHandle, out int nObjectsRemaining)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			return proj.IsLoadFinished(out nObjectsRemaining);
		}

		public IUndoManager GetUndoManager(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.UndoManager;
		}
		public string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetUniqueName(parentObjectGuid, namespaceGuid, stBaseName, out conflictingObjectGuid);
		}

		public string GetFullName(int nProjectHandle, Guid objectGuid)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			IMetaObjectStub metaObjectStub = proj.GetMetaObjectStub(objectGuid) as IMetaObjectStub;
			System.Diagnostics.Debug.Assert(metaObjectStub != null);
			string stFullName = GetLocalizedName(metaObjectStub);
			string stResult = string.Empty;
			while (metaObjectStub.ParentObjectGuid != Guid.Empty)
			{
				metaObjectStub = proj.GetMetaObjectStub(metaObjectStub.ParentObjectGuid) as IMetaObjectStub;
				Debug.Assert(metaObjectStub != null);
				if (stResult.Length == 0)
					stResult = GetLocalizedName(metaObjectStub);
				else
					stResult = string.Format("{0}: {1}", GetLocalizedName(metaObjectStub), stResult);
			}
			if (stResult.Length > 0)
				return string.Format("{0} [{1}]", stFullName, stResult);
			else
				return stFullName;
		}

		private string GetLocalizedName(IMetaObjectStub mos)
		{
			Debug.Assert(null != mos);
			if (
				Typeof.IHasLocalizedDisplayName.IsAssignableFrom(mos.ObjectType)
				&& IsObjectLoaded(mos.ProjectHandle, mos.ObjectGuid)
				)
			{
				IMetaObject metaObject = GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				Debug.Assert(null != metaObject);
				return ((IHasLocalizedDisplayName)(metaObject.Object)).LocalizedDisplayName;
			}
			return mos.Name;
		}

		public string GetDottedFullName(int nProjectHandle, Guid objectGuid)
		{
			Project proj = GetProject(nProjectHandle);
			Debug.Assert(proj != null);
			IMetaObjectStub mos = proj.GetMetaObjectStub(objectGuid);
			Debug.Assert(mos != null);
			string stName = mos.Name;
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = proj.GetMetaObjectStub(mos.ParentObjectGuid);
				Debug.Assert(mos != null);
				stName = string.Format("{0}.{1}", mos.Name, stName);
			}
			return stName;
		}

		public void RemoveObject(int nProjectHandle, Guid objectGuid)
		{
			using (SaveCritical.Xaction())
			{
				_RemoveObject(nProjectHandle, objectGuid, true);
			}
		}
		public void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid)
		{
			using (SaveCritical.Xaction())
			{
				_RemoveObject(nProjectHandle, objectGuid, false);
			}
		}
		private void _RemoveObject(int projectHandle, Guid objectGuid, bool checkParentRelationships)
		{
			IUndoableAction action;
			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("ObjectManager", "FastRemoveNoUndo") &&
				((IEngine3)APEnvironment.Engine).OEMCustomization.GetBoolValue("ObjectManager", "FastRemoveNoUndo"))
				action = new FastRemoveObjectAction(this, projectHandle, objectGuid, checkParentRelationships);
			else
				action = new RemoveObjectAction(this, projectHandle, objectGuid, checkParentRelationships);
			PerformUndoAction(projectHandle, action);
		}

		internal void RemoveSVNode(ISVNode node)
		{
			if (null == node)
				throw new ArgumentNullException("node");

			RemoveSVNodeAction action = new RemoveSVNodeAction(this, node);
			PerformUndoAction(node.ProjectHandle, action);
		}

		internal void DoRemoveObject(int nRootProjectHandle, Guid rootObjectGuid,
			int nProjectHandle, Guid objectGuid, bool bCheck, bool bSimulate)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);

			// Raise 'ObjectRemoving' event
			ObjectCancelEventArgs e1 = new ObjectCancelEventArgs(nProjectHandle, objectGuid, -1);
			OnObjectRemoving(e1);
			if (null != e1.Exception && bCheck) // cancel object removing
				throw e1.Exception;

			// Raise 'ObjectRemoving2' event
			ObjectRemovingEventArgs e2 = new ObjectRemovingEventArgs(nRootProjectHandle, rootObjectGuid, nProjectHandle, objectGuid);
			OnObjectRemoving2(e2);
			if (null != e2.Exception && bCheck) // cancel object removing
				throw e2.Exception;

			IMetaObject metaObject = GetObjectToRead(nProjectHandle, objectGuid);
			Debug.Assert(metaObject != null);

			// remove object from project
			project.RemoveObject(objectGuid, bCheck, bSimulate);

			// Raise 'ObjectRemoved' event
			if (!bSimulate)
			{
				ObjectRemovedEventArgs2 e4 = new ObjectRemovedEventArgs2(nRootProjectHandle, rootObjectGuid, metaObject);
				OnObjectRemoved(e4);
			}
		}

		internal void RaiseObjectRemoving(ObjectCancelEventArgs e)
		{
			OnObjectRemoving(e);
			if (null != e.Exception)
				throw e.Exception;
		}

		public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
		{
			using (SaveCritical.Xaction())
			{
				RenameObjectAction action = new RenameObjectAction(this, nProjectHandle, objectGuid, stNewName);
				PerformUndoAction(nProjectHandle, action);
			}
		}
		internal void DoRenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);

			IMetaObjectStub metaObjectStub = project.GetMetaObjectStub(objectGuid);
			Debug.Assert(metaObjectStub != null);
			string stOldName = metaObjectStub.Name;

			// Raise 'ObjectRenaming' event
			ObjectRenamingEventArgs e1 = new ObjectRenamingEventArgs(nProjectHandle, objectGuid, stOldName, stNewName);
			OnObjectRenaming(e1);
			if (null != e1.Exception) // perform action vetoed by user
				throw e1.Exception;

			// rename object
			project.RenameObject(objectGuid, stNewName);

			// Raise 'ObjectRenamed' event
			ObjectRenamedEventArgs e2 = new ObjectRenamedEventArgs(nProjectHandle, objectGuid, stOldName, stNewName);
			OnObjectRenamed(e2);
		}
		public void MergeObject(IObjectMerger merger, IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid)
		{
			using (SaveCritical.Xaction())
			{
				MergeObjectAction action = new MergeObjectAction(this, merger, sourceObject, nTargetProjectHandle, targetObjectGuid);
				PerformUndoAction(nTargetProjectHandle, action);
			}
		}

		public void SetObject(IMetaObject metaObject, bool bCommit, object editor)
		{
			using (SaveCritical.Xaction())
			{
				SetObjectAndTweakTimestamp(metaObject, bCommit, -1, editor);
			}
		}
		public void SetObjectAndTweakTimestamp(IMetaObject metaObject, bool bCommit, long nNewTimestamp, object editor)
		{
			using (SaveCritical.Xaction())
			{
				if (metaObject == null)
					throw new ArgumentNullException("metaObject");

				Project project = GetProject(metaObject.ProjectHandle);
				Debug.Assert(project != null);
				if (project.ObjectModificationRecording)
				{
					project.PrepareSetObject(metaObject);
					if (bCommit)
					{
						int nProjectHandle = metaObject.ProjectHandle;
						Guid objectGuid = metaObject.ObjectGuid;
						IObject obj = metaObject.Object;
						IUndoableAction action = new SetObjectAction(this, nProjectHandle, objectGuid, obj, project.UndoSetObjectNotificationHandler);
						PerformUndoAction(nProjectHandle, action);
					}
				}
				else
				{
					DoSetObject(metaObject, bCommit, nNewTimestamp, editor);
				}
			}
		}
		internal void DoSetObject(IMetaObject metaObject, bool bCommit, long nNewTimestamp, object editor)
		{
			if (metaObject == null)
				throw new ArgumentNullException("metaObject");

			Project project = GetProject(metaObject.ProjectHandle);
			Debug.Assert(project != null);

			bool bTargetIsNowDirty;
			project.SetObject(metaObject, bCommit, nNewTimestamp, out bTargetIsNowDirty);
			if (null != _ehObjectSet)
				OnObjectSet(new ObjectSetEventArgs(metaObject, bCommit, nNewTimestamp, bTargetIsNowDirty, editor));
			if (bCommit && !bTargetIsNowDirty)
			{
				ObjectModifiedEventArgs e = new ObjectModifiedEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, editor);
				OnObjectModified(e);
			}
			else if (bTargetIsNowDirty)
			{
				foreach (IEditor editor1 in APEnvironment.Engine.EditorManager.GetEditors())
					editor1.Reload();
			}
		}
		internal void RaiseObjectLoaded(int nProjectHandle, Guid objectGuid)
		{
			ObjectEventArgs e = new ObjectEventArgs(nProjectHandle, objectGuid, -1);
			OnObjectLoaded(e);
		}
		internal void RaiseProjectDirtyChanged(int nProjectHandle)
		{
			ProjectDirtyChangedEventArgs e = new ProjectDirtyChangedEventArgs(nProjectHandle);
			OnProjectDirtyChanged(e);
		}
		internal void RaiseProjectLoadFinished(int nProjectHandle)
		{
			ProjectLoadFinishedEventArgs e = new ProjectLoadFinishedEventArgs(nProjectHandle);
			OnProjectLoadFinished(e);
		}
		internal Exception RaiseObjectPropertyModifying(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			ObjectPropertyModifyingEventArgs e = new ObjectPropertyModifyingEventArgs(nProjectHandle, objectGuid, oldProperty, newProperty);
			OnObjectPropertyModifying(e);
			return e.Exception;
		}
		internal void RaiseObjectPropertyModified(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			ObjectPropertyModifiedEventArgs e = new ObjectPropertyModifiedEventArgs(nProjectHandle, objectGuid, oldProperty, newProperty);
			OnObjectPropertyModified(e);
		}
		
		internal string RaisePromptEncryptionPassword(Stream stream, string stStreamName, string stWorkingFolder)
		{
			// Raise 'ProvideEncryptionPassword' event
			PromptEncryptionPasswordEventArgs e = new PromptEncryptionPasswordEventArgs(stream, stStreamName, stWorkingFolder);
			OnProvideEncryptionPassword(e);
			if (null != e.Exception) // cancel project loading
				return null;
			if (e.Password != null) // hand over password
				return e.Password;

			// Raise 'PromptEncryptionPassword' event
			OnPromptEncryptionPassword(e);
			return e.Password;
		}

		private void RaiseBeginImport(IProjectConverter converter, int nProjectHandle)
		{
			Debug.Assert(converter != null);
			ProjectConverterFactoryManager pcfm = ProjectConverterFactoryManager as ProjectConverterFactoryManager;
			if (null != pcfm)
				pcfm.RaiseBeginProjectConversion(converter, nProjectHandle);
		}

		private void RaiseEndImport(IProjectConverter converter, int nProjectHandle, Exception exProblem)
		{
			Debug.Assert(converter != null);
			ProjectConverterFactoryManager pcfm = ProjectConverterFactoryManager as ProjectConverterFactoryManager;
			if (null != pcfm)
				pcfm.RaiseEndProjectConversion(converter, nProjectHandle, exProblem);
		}


		public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetMetaObjectStub(objectGuid);
		}
		public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, int nIndex)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetMetaObjectStub(nIndex);
		}
		public IMetaObject GetObjectToModify(IMetaObject metaObject)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");

			Project project = GetProject(metaObject.ProjectHandle);
			Debug.Assert(project != null);

			// This line is what makes sure that the object is loaded.
			// It is really important and must not be removed
			project.GetObjectToRead(metaObject.ObjectGuid);

			// Raise 'ObjectModificationRequested' event
			ObjectCancelEventArgs e1 = new ObjectCancelEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, -1);
			OnObjectModificationRequested(e1);
			if (null != e1.Exception) // object modification is not granted by user, because project is locked
				throw e1.Exception;

			IMetaObject result = project.GetObjectToModify(metaObject);

			// Raise 'ObjectModifying' event
			ObjectEventArgs e2 = new ObjectEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, -1);
			OnObjectModifying(e2);

			return result;
		}

		public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);

			// This line is what makes sure that the object is loaded.
			// It is really important and must not be removed
			project.GetObjectToRead(objectGuid);

			// Raise 'ObjectModificationRequested' event
			ObjectCancelEventArgs e1 = new ObjectCancelEventArgs(nProjectHandle, objectGuid, -1);
			OnObjectModificationRequested(e1);
			if (null != e1.Exception) // object modification is not granted by user, because project is locked
				throw e1.Exception;

			IMetaObject result = project.GetObjectToModify(objectGuid);

			// Raise 'ObjectModifying' event
			ObjectEventArgs e2 = new ObjectEventArgs(nProjectHandle, objectGuid, -1);
			OnObjectModifying(e2);

			return result;
		}

		public IMetaObject GetObjectToModify(int nProjectHandle, int nIndex)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			IMetaObjectStub metaObjectStub = project.GetMetaObjectStub(nIndex);
			Debug.Assert(metaObjectStub != null);
			return GetObjectToModify(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
		}

		public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.ExistsAuxiliaryFileEntry(stName);
		}

		/// <summary>
		/// save a project with the given handle to a stream.
		/// external files, if any, are written using the external files loaded in the project.
		/// </summary>
		/// <param name="nProjectHandle">handle to a project in the repository</param>
		/// <param name="stream">a stream</param>
		public void SaveProject(int nProjectHandle, Stream stream, string stStreamName)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			SaveProject(nProjectHandle, stream, stStreamName, null, null, project.WorkingFolder);
		}

		public void SaveProject(int projectHandle)
		{
			Project project = GetProject(projectHandle);
			Debug.Assert(project != null);

			// Raise 'ProjectSaving' event
			ProjectSavingEventArgs e1 = new ProjectSavingEventArgs2(projectHandle, Stream.Null, string.Empty, project.WorkingFolder, null, null);
			OnProjectSaving(e1);
			if (null != e1.Exception) // cancel project saving
				throw e1.Exception;

			project.Format.Save(new SaveArchiveReporter(new LDictionary<Guid, object>()));

			// Raise 'ProjectSaved' event
			ProjectSavedEventArgs e2 = new ProjectSavedEventArgs2(projectHandle, Stream.Null, string.Empty, project.WorkingFolder, null, null);
			OnProjectSaved(e2);
		}

		/// <summary>
		/// save a project with the given handle to a stream with a given profile.
		/// external files, if any, are written using the external files loaded in the project.
		/// </summary>
		/// <param name="nProjectHandle">handle to a project in the repository</param>
		/// <param name="stream">a stream</param>
		/// <param name="profile">profile to be used for seralization</param>
		/// <param name="stProfileName">name of the profile</param>
		/// <param name="stWorkingFolder">working folder where all external files that belongs to this project are stored</param>
		public void SaveProject(int nProjectHandle, Stream stream, string stStreamName, Profile profile, string stProfileName, string stWorkingFolder)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);

			// Raise 'ProjectSaving' event
			ProjectSavingEventArgs e1 = new ProjectSavingEventArgs2(nProjectHandle, stream, stStreamName, stWorkingFolder, profile, stProfileName);
			OnProjectSaving(e1);
			if (null != e1.Exception) // cancel project saving
				throw e1.Exception;


			V3ProjectFormat.V3ProjectContext context = new V3ProjectFormat.V3ProjectContext(stStreamName, stream, stStreamName, profile, stProfileName);
			project.Format.Save(context, new SaveArchiveReporter(new LDictionary<Guid, object>()));

			// Raise 'ProjectSaved' event
			ProjectSavedEventArgs e2 = new ProjectSavedEventArgs2(nProjectHandle, stream, stStreamName, stWorkingFolder, profile, stProfileName);
			OnProjectSaved(e2);
		}
		public IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetUnserializableTypes(profile);
		}
		public string GetWorkingFolder(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.WorkingFolder;
		}

		public DateTime GetLastChange(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetLastChange();
		}

		public IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetStructuredView(structuredViewGuid);
		}

		private IV3ProjectFormat GetV3FormatForHandle(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.V3Format;
		}

		private V3ProjectFormat.V3ProjectFormat GetV3FormatImplForHandle(int nProjectHandle)
		{
			return GetV3FormatForHandle(nProjectHandle) as V3ProjectFormat.V3ProjectFormat;
		}

		public void EnableEncryption(int nProjectHandle, string stPassword)
		{
			using (SaveCritical.Xaction())
			{
				V3ProjectFormat.V3ProjectFormat format = GetV3FormatImplForHandle(nProjectHandle);
				if (format == null)
					return;
				format.EnableEncryption(stPassword);
			}
		}

		public void DisableEncryption(int nProjectHandle)
		{
			using (SaveCritical.Xaction())
			{
				IV3ProjectFormat format = GetV3FormatForHandle(nProjectHandle);
				if (format == null)
					return;
				format.DisableEncryption();
			}
		}

		public string GetEncryptionPassword(int nProjectHandle)
		{
			Encryption.PasswordEncryptionStrategy encryptionStrategy = GetV3FormatForHandle(nProjectHandle)?.EncryptionStrategy as Encryption.PasswordEncryptionStrategy;
			if (encryptionStrategy == null)
				return null;
			return encryptionStrategy.Password;
		}

		protected void AddChildToParentObject(int nProjectHandle, Guid objectGuid, int nIndex)
		{
			IMetaObjectStub metaObjectStub = GetMetaObjectStub(nProjectHandle, objectGuid);
			if (metaObjectStub.ParentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub parentMetaObjectStub = GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
				if (typeof(IOrderedSubObjects).IsAssignableFrom(parentMetaObjectStub.ObjectType))
				{
					if (nIndex >= 0 && typeof(IKnowMyOrderedSubObjectsInAdvance).IsAssignableFrom(parentMetaObjectStub.ObjectType))
					{
						IKnowMyOrderedSubObjectsInAdvance km = GetObjectToRead(nProjectHandle, metaObjectStub.ParentObjectGuid).Object as IKnowMyOrderedSubObjectsInAdvance;
						if (km != null)
						{
							if (km.GetEnvisionedIndexOf(nProjectHandle, objectGuid) == nIndex)
								return;
						}
					}
					IMetaObject metaObject = GetObjectToModify(nProjectHandle, metaObjectStub.ParentObjectGuid);
					try
					{
						((IOrderedSubObjects)metaObject.Object).AddChild(objectGuid, nIndex);
						SetObject(metaObject, true, null);
					}
					catch
					{
						SetObject(metaObject, false, null);
						throw;
					}
				}
			}
		}
		protected void RemoveChildFromParentObject(IMetaObject metaObject, Guid parentObjectGuid)
		{
			// if there is a deletion happening, these parent objects are already deleted, so skip handle
			if (null != _objectsToBeDeleted && _objectsToBeDeleted.ContainsKey(parentObjectGuid))
				return;
			if (parentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub parentMetaObjectStub = GetMetaObjectStub(metaObject.ProjectHandle, parentObjectGuid);
				if (typeof(IOrderedSubObjects).IsAssignableFrom(parentMetaObjectStub.ObjectType))
				{
					IMetaObject metaObject1 = GetObjectToModify(metaObject.ProjectHandle, parentObjectGuid);
					try
					{
						((IOrderedSubObjects)metaObject1.Object).RemoveChild(metaObject);
						SetObject(metaObject1, true, null);
					}
					catch
					{
						SetObject(metaObject1, false, null);
						throw;
					}
				}
			}
		}

		protected virtual void OnProjectCreating(ProjectCreatingEventArgs e)
		{
			if (null != _ehProjectCreating)
				_ehProjectCreating.Invoke(this, e);
		}
		protected virtual void OnProjectCreated(ProjectCreatedEventArgs e)
		{
			OnEProjectCreated(e);
			if (null != _ehProjectCreated)
				_ehProjectCreated.Invoke(this, e);
		}
		protected virtual void OnProjectLoading(ProjectLoadingEventArgs e)
		{
			if (null != _ehProjectLoading)
				_ehProjectLoading.Invoke(this, e);
		}
		protected virtual void OnProjectLoaded(ProjectLoadedEventArgs e)
		{
			OnEProjectLoaded(e);
			if (null != _ehProjectLoaded)
				_ehProjectLoaded.Invoke(this, e);
		}
		protected virtual void OnProjectLoadFinished(ProjectLoadFinishedEventArgs e)
		{
			OnEProjectLoadFinished(e);
			if (null != _ehProjectLoadFinished)
				_ehProjectLoadFinished.Invoke(this, e);
		}
		protected virtual void OnProjectSaving(ProjectSavingEventArgs e)
		{
			if (null != _ehProjectSaving)
				_ehProjectSaving.Invoke(this, e);
		}
		protected virtual void OnProjectSaved(ProjectSavedEventArgs e)
		{
			OnEProjectSaved(e);
			if (null != _ehProjectSaved)
				_ehProjectSaved.Invoke(this, e);
		}
		protected virtual void OnProjectClosing(ProjectClosingEventArgs e)
		{
			if (null != _ehProjectClosing)
				_ehProjectClosing.Invoke(this, e);
		}
		protected virtual void OnProjectClosed(ProjectClosedEventArgs e)
		{
			OnEProjectClosed(e);
			if (null != _ehProjectClosed)
				_ehProjectClosed.Invoke(this, e);
		}
		protected virtual void OnProjectDirtyChanged(ProjectDirtyChangedEventArgs e)
		{
			OnEProjectDirtyChanged(e);
			if (null != _ehProjectDirtyChanged)
				_ehProjectDirtyChanged.Invoke(this, e);
		}
		protected virtual void OnObjectMoving(ObjectMovingEventArgs e)
		{
			if (null != _ehObjectMoving)
				_ehObjectMoving.Invoke(this, e);
		}

		protected virtual void OnObjectMoved(ObjectMovedEventArgs e)
		{
			int index = _nNextProjectStructureEvent++;

			IMetaObject metaObject = GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
			RemoveChildFromParentObject(metaObject, e.OldParentObjectGuid);
			AddChildToParentObject(e.ProjectHandle, e.ObjectGuid, e.NewIndex);

			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectMoved(e);
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectMoved(e, index);

			OnEObjectMoved(e);
			if (null != _ehObjectMoved)
				_ehObjectMoved.Invoke(this, e);
		}
		protected virtual void OnObjectAdding(ObjectAddingEventArgs e, IParentInfo parentInfo)
		{
			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectAdding(e, parentInfo);
			if (null != _ehObjectAdding)
				_ehObjectAdding.Invoke(this, e);
		}

		protected virtual void OnObjectAdded(ObjectAddedEventArgs e)
		{
			int nEventIndex = OnObjectAddedHandleChildAddition(e);
			OnObjectAddedRaiseEvents(e, nEventIndex);
		}
		protected virtual void OnObjectAddedRaiseEvents(ObjectAddedEventArgs e, int nEventIndex)
		{
			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectAdded(e);
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectAdded(e, nEventIndex);

			OnEObjectAdded(e);
			if (null != _ehObjectAdded)
				_ehObjectAdded.Invoke(this, e);
		}
		protected virtual int OnObjectAddedHandleChildAddition(ObjectAddedEventArgs e)
		{
			int nIndex = _nNextProjectStructureEvent++;
			AddChildToParentObject(e.ProjectHandle, e.ObjectGuid, e.Index);
			return nIndex;
		}

		protected virtual void OnObjectLoaded(ObjectEventArgs e)
		{
			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectLoaded(e);
			OnEObjectLoaded(e);
			if (null != _ehObjectLoaded)
				_ehObjectLoaded.Invoke(this, e);
		}
		protected virtual void OnObjectRemoving(ObjectCancelEventArgs e)
		{
			if (null != _ehObjectRemoving)
				_ehObjectRemoving.Invoke(this, e);
		}
		protected virtual void OnObjectRemoving2(ObjectRemovingEventArgs e)
		{
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectRemoving2(e, _nNextProjectStructureEvent++);
			if (null != _ehObjectRemoving2)
				_ehObjectRemoving2.Invoke(this, e);
		}
		protected virtual void OnObjectRemoved(ObjectRemovedEventArgs e)
		{
			int index = _nNextProjectStructureEvent++;
			RemoveChildFromParentObject(e.MetaObject, e.MetaObject.ParentObjectGuid);
			GetProject(e.MetaObject.ProjectHandle).ProjectStructure.HandleObjectRemoved(e, index);

			GetProject(e.MetaObject.ProjectHandle).ForeachStructuredViewRaiseObjectRemoved(e);
			OnEObjectRemoved(e);
			if (null != _ehObjectRemoved)
				_ehObjectRemoved.Invoke(this, e);
		}
		protected virtual void OnObjectRenaming(ObjectRenamingEventArgs e)
		{
			if (null != _ehObjectRenaming)
				_ehObjectRenaming.Invoke(this, e);
		}
		protected virtual void OnObjectRenamed(ObjectRenamedEventArgs e)
		{
			int nNextProjectStructureEventIndex = _nNextProjectStructureEvent++;
			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectRenamed(e);
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectRenamed(e, nNextProjectStructureEventIndex);

			OnEObjectRenamed(e);
			if (null != _ehObjectRenamed)
				_ehObjectRenamed.Invoke(this, e);
		}
		protected virtual void OnObjectModificationRequested(ObjectCancelEventArgs e)
		{
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectModificationRequested(e);
			if (null != _ehObjectModificationRequested)
				_ehObjectModificationRequested.Invoke(this, e);
		}
		protected virtual void OnObjectModifying(ObjectEventArgs e)
		{
			if (null != _ehObjectModifying)
				_ehObjectModifying.Invoke(this, e);
		}
		protected virtual void OnObjectModified(ObjectModifiedEventArgs e)
		{
			int index = _nNextProjectStructureEvent++;
			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectModified(e);
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectModified(e, index);

			OnEObjectModified(e);
			if (null != _ehObjectModified)
				_ehObjectModified.Invoke(this, e);
		}
		protected virtual void OnObjectSet(ObjectSetEventArgs e)
		{
			if (null != _ehObjectSet)
				_ehObjectSet.Invoke(this, e);
		}
		protected virtual void OnObjectPropertyModifying(ObjectPropertyModifyingEventArgs e)
		{
			if (null != _ehObjectPropertyModifying)
				_ehObjectPropertyModifying.Invoke(this, e);
		}
		protected virtual void OnObjectPropertyModified(ObjectPropertyModifiedEventArgs e)
		{
			int index = _nNextProjectStructureEvent++;
			GetProject(e.ProjectHandle).ForeachStructuredViewRaiseObjectPropertyModified(e);
			GetProject(e.ProjectHandle).ProjectStructure.HandleObjectPropertyModified(e, index);

			OnEObjectPropertyModified(e);
			if (null != _ehObjectPropertyModified)
				_ehObjectPropertyModified.Invoke(this, e);
		}
		protected virtual void OnPromptEncryptionPassword(PromptEncryptionPasswordEventArgs e)
		{
			OnEPromptEncryptionPassword(e);
			if (null != _ehPromptEncryptionPassword)
				_ehPromptEncryptionPassword.Invoke(this, e);
		}
		protected virtual void OnProvideEncryptionPassword(PromptEncryptionPasswordEventArgs e)
		{
			OnEProvideEncryptionPassword(e);
			if (null != _ehProvideEncryptionPassword)
				_ehProvideEncryptionPassword.Invoke(this, e);
		}
		protected virtual void OnUnknownDataWarning(UnknownDataWarningEventArgs e)
		{
			OnEUnknownDataWarning(e);
			if (null != _ehUnknownDataWarning)
				_ehUnknownDataWarning.Invoke(this, e);
		}

		protected virtual void OnObjectExporting(object sender, ObjectCancelEventArgs e)
		{
			if (null != _ehObjectExporting)
				_ehObjectExporting.Invoke(sender, e);
		}
		protected virtual void OnObjectExported(object sender, ObjectEventArgs e)
		{
			OnEObjectExported(e);
			if (null != _ehObjectExported)
				_ehObjectExported.Invoke(sender, e);
		}	

		protected virtual void OnLossOfDataWarning(LossOfDataWarningEventArgs e)
		{
			OnELossOfDataWarning(e);
			if (null != _ehLossOfDataWarning)
				_ehLossOfDataWarning.Invoke(this, e);
		}
		protected virtual void OnUnserializableDataError(UnserializableDataErrorEventArgs e)
		{
			OnEUnserializableDataError(e);
			if (null != _ehUnserializableDataError)
				_ehUnserializableDataError.Invoke(this, e);
		}
		public void RaiseObjectExporting(object sender, ObjectCancelEventArgs e)
		{
			OnObjectExporting(sender, e);
		}
		public void RaiseObjectExported(object sender, ObjectEventArgs e)
		{
			OnObjectExported(sender, e);
		}
		internal void RaiseLossOfDataWarning(LossOfDataWarningEventArgs e)
		{
			OnLossOfDataWarning(e);
		}
		internal void RaiseUnserializableDataError(UnserializableDataErrorEventArgs e)
		{
			OnUnserializableDataError(e);
		}
		internal void RaiseUnknownDataWarning(UnknownDataWarningEventArgs e)
		{
			OnUnknownDataWarning(e);
		}
		internal void RaiseObjectSet(ObjectSetEventArgs e)
		{
			OnObjectSet(e);
		}
		internal void RaiseObjectModified(ObjectModifiedEventArgs e)
		{
			OnObjectModified(e);
		}

		internal Project GetProject(int nProjectHandle)
		{
			Project retProject;
			if (_projects.TryGetValue(nProjectHandle, out retProject) == false)
				throw new InvalidProjectHandleException(nProjectHandle);

			return retProject;
		}


		#endregion

		#region Dump
#if DEBUG
		public override string ToString()
		{
			LStringBuilder sb = new LStringBuilder();
			foreach (int nProjectHandle in _projects.Keys)
			{
				DumpProject(sb, nProjectHandle);
				sb.Append(Environment.NewLine);
			}
			return sb.ToString();
		}
		private void DumpProject(LStringBuilder sb, int nProjectHandle)
		{
			Debug.Assert(sb != null);
			sb.Append("================================================================================" + Environment.NewLine);
			sb.AppendFormat("  Project: {0}" + Environment.NewLine, nProjectHandle);
			sb.Append("================================================================================" + Environment.NewLine);
			sb.Append("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" + Environment.NewLine);
			sb.Append("Object Manager:" + Environment.NewLine);
			sb.Append("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" + Environment.NewLine);
			DumpObjectManagerProject(sb, nProjectHandle);
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			Guid[] aguidStructuredViews = project.StructuredViews;
			Debug.Assert(aguidStructuredViews != null);
			foreach (Guid structuredViewGuid in aguidStructuredViews)
			{
				sb.Append("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" + Environment.NewLine);
				sb.AppendFormat("Structured View: {0}" + Environment.NewLine, structuredViewGuid.ToString("B"));
				sb.Append("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -" + Environment.NewLine);
				IStructuredView structuredView = project.GetStructuredView(structuredViewGuid);
				DumpStructuredView(sb, structuredView);
			}
		}
		private void DumpObjectManagerProject(LStringBuilder sb, int nProjectHandle) 
		{
			Guid[] aguidObjects = this.GetAllObjects(nProjectHandle);
			Debug.Assert(aguidObjects != null);
			foreach (Guid objectGuid in aguidObjects)
			{
				IMetaObjectStub metaObjectStub = GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(metaObjectStub != null);
				if (metaObjectStub.ParentObjectGuid == Guid.Empty)
					DumpMetaObject(sb, metaObjectStub, 0);
			}
		}
		private void DumpMetaObject(LStringBuilder sb, IMetaObjectStub mos, int nIndent)
		{
			Debug.Assert(sb != null);
			Debug.Assert(mos != null);

			sb.Append(' ', 2 * nIndent);
			sb.AppendFormat("{0} - {1} - {2}", mos.Name, mos.ObjectType.FullName, mos.ObjectGuid.ToString("B"));
			sb.Append(Environment.NewLine);
			Guid[] aguidSubObjects = mos.SubObjectGuids;
			Debug.Assert(aguidSubObjects != null);
			foreach (Guid subObjectGuid in aguidSubObjects)
			{
				IMetaObjectStub mos_sub = GetMetaObjectStub(mos.ProjectHandle, subObjectGuid);
				DumpMetaObject(sb, mos_sub, nIndent + 1);
			}
		}
		private void DumpStructuredView(LStringBuilder sb, IStructuredView structuredView)
		{
			Debug.Assert(sb != null);
			Debug.Assert(structuredView != null);
			ISVNode[] aChildren = structuredView.Children;
			Debug.Assert(aChildren != null);
			foreach (ISVNode child in aChildren)
				DumpSVNode(sb, child, 0);
		}
		private void DumpSVNode(LStringBuilder sb, ISVNode svNode, int nIndent)
		{
			Debug.Assert(sb != null);
			Debug.Assert(svNode != null);
			sb.Append(' ', 2 * nIndent);
			sb.AppendFormat("{0} - {1}", svNode.GetFullName(), svNode.ObjectGuid.ToString("B"));
			sb.Append(Environment.NewLine);
			ISVNode[] aChildren = svNode.Children;
			Debug.Assert(aChildren != null);
			foreach (ISVNode child in aChildren)
				DumpSVNode(sb, child, nIndent + 1);
		}
#endif
		#endregion

		#region IObjectManager2 Members

		public event ProjectCreatingEventHandler ProjectCreating
		{
			add { _ehProjectCreating = WeakMulticastDelegate.CombineUnique(_ehProjectCreating, value); }
			remove { _ehProjectCreating = WeakMulticastDelegate.Remove(_ehProjectCreating, value); }
		}
		public event ProjectCreatedEventHandler ProjectCreated
		{
			add { _ehProjectCreated = WeakMulticastDelegate.CombineUnique(_ehProjectCreated, value); }
			remove { _ehProjectCreated = WeakMulticastDelegate.Remove(_ehProjectCreated, value); }
		}
		public event ProjectLoadingEventHandler ProjectLoading
		{
			add { _ehProjectLoading = WeakMulticastDelegate.CombineUnique(_ehProjectLoading, value); }
			remove { _ehProjectLoading = WeakMulticastDelegate.Remove(_ehProjectLoading, value); }
		}
		public event ProjectLoadedEventHandler ProjectLoaded
		{
			add { _ehProjectLoaded = WeakMulticastDelegate.CombineUnique(_ehProjectLoaded, value); }
			remove { _ehProjectLoaded = WeakMulticastDelegate.Remove(_ehProjectLoaded, value); }
		}
		public event ProjectLoadFinishedEventHandler ProjectLoadFinished
		{
			add { _ehProjectLoadFinished = WeakMulticastDelegate.CombineUnique(_ehProjectLoadFinished, value); }
			remove { _ehProjectLoadFinished = WeakMulticastDelegate.Remove(_ehProjectLoadFinished, value); }
		}
		public event ProjectSavingEventHandler ProjectSaving
		{
			add { _ehProjectSaving = WeakMulticastDelegate.CombineUnique(_ehProjectSaving, value); }
			remove { _ehProjectSaving = WeakMulticastDelegate.Remove(_ehProjectSaving, value); }
		}
		public event ProjectSavedEventHandler ProjectSaved
		{
			add { _ehProjectSaved = WeakMulticastDelegate.CombineUnique(_ehProjectSaved, value); }
			remove { _ehProjectSaved = WeakMulticastDelegate.Remove(_ehProjectSaved, value); }
		}
		public event ProjectClosingEventHandler ProjectClosing
		{
			add { _ehProjectClosing = WeakMulticastDelegate.CombineUnique(_ehProjectClosing, value); }
			remove { _ehProjectClosing = WeakMulticastDelegate.Remove(_ehProjectClosing, value); }
		}
		public event ProjectClosedEventHandler ProjectClosed
		{
			add { _ehProjectClosed = WeakMulticastDelegate.CombineUnique(_ehProjectClosed, value); }
			remove { _ehProjectClosed = WeakMulticastDelegate.Remove(_ehProjectClosed, value); }
		}
		public event ProjectDirtyChangedEventHandler ProjectDirtyChanged
		{
			add { _ehProjectDirtyChanged = WeakMulticastDelegate.CombineUnique(_ehProjectDirtyChanged, value); }
			remove { _ehProjectDirtyChanged = WeakMulticastDelegate.Remove(_ehProjectDirtyChanged, value); }
		}
		public event ObjectAddingEventHandler ObjectAdding
		{
			add { _ehObjectAdding = WeakMulticastDelegate.CombineUnique(_ehObjectAdding, value); }
			remove { _ehObjectAdding = WeakMulticastDelegate.Remove(_ehObjectAdding, value); }
		}
		public event ObjectEventHandler ObjectAdded
		{
			add { _ehObjectAdded = WeakMulticastDelegate.CombineUnique(_ehObjectAdded, value); }
			remove { _ehObjectAdded = WeakMulticastDelegate.Remove(_ehObjectAdded, value); }
		}

		public event ObjectEventHandler ObjectLoaded
		{
			add { _ehObjectLoaded = WeakMulticastDelegate.CombineUnique(_ehObjectLoaded, value); }
			remove { _ehObjectLoaded = WeakMulticastDelegate.Remove(_ehObjectLoaded, value); }
		}
		public event ObjectCancelEventHandler ObjectRemoving
		{
			add { _ehObjectRemoving = WeakMulticastDelegate.CombineUnique(_ehObjectRemoving, value); }
			remove { _ehObjectRemoving = WeakMulticastDelegate.Remove(_ehObjectRemoving, value); }
		}
		public event ObjectRemovingEventHandler ObjectRemoving2
		{
			add { _ehObjectRemoving2 = WeakMulticastDelegate.CombineUnique(_ehObjectRemoving2, value); }
			remove { _ehObjectRemoving2 = WeakMulticastDelegate.Remove(_ehObjectRemoving2, value); }
		}

		public event ObjectRemovedEventHandler ObjectRemoved
		{
			add { _ehObjectRemoved = WeakMulticastDelegate.CombineUnique(_ehObjectRemoved, value); }
			remove { _ehObjectRemoved = WeakMulticastDelegate.Remove(_ehObjectRemoved, value); }
		}
		public event ObjectCancelEventHandler ObjectModificationRequested
		{
			add { _ehObjectModificationRequested = WeakMulticastDelegate.CombineUnique(_ehObjectModificationRequested, value); }
			remove { _ehObjectModificationRequested = WeakMulticastDelegate.Remove(_ehObjectModificationRequested, value); }
		}
		public event ObjectEventHandler ObjectModifying
		{
			add { _ehObjectModifying = WeakMulticastDelegate.CombineUnique(_ehObjectModifying, value); }
			remove { _ehObjectModifying = WeakMulticastDelegate.Remove(_ehObjectModifying, value); }
		}
		public event ObjectModifiedEventHandler ObjectModified
		{
			add { _ehObjectModified = WeakMulticastDelegate.CombineUnique(_ehObjectModified, value); }
			remove { _ehObjectModified = WeakMulticastDelegate.Remove(_ehObjectModified, value); }
		}
		public event ObjectSetEventHandler ObjectSet
		{
			add { _ehObjectSet = WeakMulticastDelegate.CombineUnique(_ehObjectSet, value); }
			remove { _ehObjectSet = WeakMulticastDelegate.Remove(_ehObjectSet, value); }
		}
		public event ObjectMovingEventHandler ObjectMoving
		{
			add { _ehObjectMoving = WeakMulticastDelegate.CombineUnique(_ehObjectMoving, value); }
			remove { _ehObjectMoving = WeakMulticastDelegate.Remove(_ehObjectMoving, value); }
		}
		public event ObjectMovedEventHandler ObjectMoved
		{
			add { _ehObjectMoved = WeakMulticastDelegate.CombineUnique(_ehObjectMoved, value); }
			remove { _ehObjectMoved = WeakMulticastDelegate.Remove(_ehObjectMoved, value); }
		}
		public event ObjectRenamingEventHandler ObjectRenaming
		{
			add { _ehObjectRenaming = WeakMulticastDelegate.CombineUnique(_ehObjectRenaming, value); }
			remove { _ehObjectRenaming = WeakMulticastDelegate.Remove(_ehObjectRenaming, value); }
		}
		public event ObjectRenamedEventHandler ObjectRenamed
		{
			add { _ehObjectRenamed = WeakMulticastDelegate.CombineUnique(_ehObjectRenamed, value); }
			remove { _ehObjectRenamed = WeakMulticastDelegate.Remove(_ehObjectRenamed, value); }
		}
		public event ObjectPropertyModifyingEventHandler ObjectPropertyModifying
		{
			add { _ehObjectPropertyModifying = WeakMulticastDelegate.CombineUnique(_ehObjectPropertyModifying, value); }
			remove { _ehObjectPropertyModifying = WeakMulticastDelegate.Remove(_ehObjectPropertyModifying, value); }
		}
		public event ObjectPropertyModifiedEventHandler ObjectPropertyModified
		{
			add { _ehObjectPropertyModified = WeakMulticastDelegate.CombineUnique(_ehObjectPropertyModified, value); }
			remove { _ehObjectPropertyModified = WeakMulticastDelegate.Remove(_ehObjectPropertyModified, value); }
		}
		public event PromptEncryptionPasswordEventHandler PromptEncryptionPassword
		{
			add { _ehPromptEncryptionPassword = WeakMulticastDelegate.CombineUnique(_ehPromptEncryptionPassword, value); }
			remove { _ehPromptEncryptionPassword = WeakMulticastDelegate.Remove(_ehPromptEncryptionPassword, value); }
		}
		public event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword
		{
			add { _ehProvideEncryptionPassword = WeakMulticastDelegate.CombineUnique(_ehProvideEncryptionPassword, value); }
			remove { _ehProvideEncryptionPassword = WeakMulticastDelegate.Remove(_ehProvideEncryptionPassword, value); }
		}
		public event ObjectCancelEventHandler ObjectExporting
		{
			add { _ehObjectExporting = WeakMulticastDelegate.CombineUnique(_ehObjectExporting, value); }
			remove { _ehObjectExporting = WeakMulticastDelegate.Remove(_ehObjectExporting, value); }
		}
		public event ObjectEventHandler ObjectExported
		{
			add { _ehObjectExported = WeakMulticastDelegate.CombineUnique(_ehObjectExported, value); }
			remove { _ehObjectExported = WeakMulticastDelegate.Remove(_ehObjectExported, value); }
		}

		public event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning
		{
			add { _ehLossOfDataWarning = WeakMulticastDelegate.CombineUnique(_ehLossOfDataWarning, value); }
			remove { _ehLossOfDataWarning = WeakMulticastDelegate.Remove(_ehLossOfDataWarning, value); }
		}
		public event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError
		{
			add { _ehUnserializableDataError = WeakMulticastDelegate.CombineUnique(_ehUnserializableDataError, value); }
			remove { _ehUnserializableDataError = WeakMulticastDelegate.Remove(_ehUnserializableDataError, value); }
		}

		public event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning
		{
			add { _ehUnknownDataWarning = WeakMulticastDelegate.CombineUnique(_ehUnknownDataWarning, value); }
			remove { _ehUnknownDataWarning = WeakMulticastDelegate.Remove(_ehUnknownDataWarning, value); }
		}

		void ISVInterceptionProvider.RaiseNodesRemoving(IStructuredView sender, SVNodesRemovingEventArgs e)
		{
            _ehSVNodesRemovingInterception?.Invoke(sender, e);
        }
		void ISVInterceptionProvider.RaiseNodesPasting(IStructuredView sender, SVNodesPastingEventArgs e)
		{
            _ehSVNodesPastingInterception?.Invoke(sender, e);
        }
		void ISVInterceptionProvider2.RaiseNodesCopying(IStructuredView sender, SVNodesCopyingEventArgs e)
		{
            _ehSVNodesCopyingInterception?.Invoke(sender, e);
        }
		void ISVInterceptionProvider3.RaiseNodesDragDrop(IStructuredView sender, SVNodesDragDropEventArgs e)
		{
            _ehSVNodesDragDropInterception?.Invoke(sender, e);
        }
		void ISVInterceptionProvider4.RaiseNodesDragOver(IStructuredView sender, SVNodesDragOverEventArgs e)
		{
            _ehSVNodesDragOverInterception?.Invoke(sender, e);
        }
		void ISVInterceptionProvider5.RaiseDragDropNoProject(object sender, SVDragDropNoProjectEventArgs e)
		{
			_ehSVDragDropNoProjectInterception?.Invoke(sender, e);
		}
		void ISVInterceptionProvider5.RaiseDragOverNoProject(object sender, SVDragOverNoProjectEventArgs e)
		{
			_ehSVDragOverNoProjectInterception?.Invoke(sender, e);
		}

		public event SVNodesRemovingInterceptionHandler SVNodesRemovingInterception
		{
			add { _ehSVNodesRemovingInterception = WeakMulticastDelegate.CombineUnique(_ehSVNodesRemovingInterception, value); }
			remove { _ehSVNodesRemovingInterception = WeakMulticastDelegate.Remove(_ehSVNodesRemovingInterception, value); }
		}
		public event SVNodesPastingInterceptionHandler SVNodesPastingInterception
		{
			add { _ehSVNodesPastingInterception = WeakMulticastDelegate.CombineUnique(_ehSVNodesPastingInterception, value); }
			remove { _ehSVNodesPastingInterception = WeakMulticastDelegate.Remove(_ehSVNodesPastingInterception, value); }
		}
		public event EventHandler<SVNodesCopyingEventArgs> SVNodesCopyingInterception
		{
			add { _ehSVNodesCopyingInterception = WeakMulticastDelegate.CombineUnique(_ehSVNodesCopyingInterception, value); }
			remove { _ehSVNodesCopyingInterception = WeakMulticastDelegate.Remove(_ehSVNodesCopyingInterception, value); }
		}
		public event SVNodesDragDropInterceptionHandler SVNodesDragDropInterception
		{
			add { _ehSVNodesDragDropInterception = WeakMulticastDelegate.CombineUnique(_ehSVNodesDragDropInterception, value); }
			remove { _ehSVNodesDragDropInterception = WeakMulticastDelegate.Remove(_ehSVNodesDragDropInterception, value); }
		}
		public event EventHandler<SVNodesDragOverEventArgs> SVNodesDragOverInterception
		{
			add { _ehSVNodesDragOverInterception = WeakMulticastDelegate.CombineUnique(_ehSVNodesDragOverInterception, value); }
			remove { _ehSVNodesDragOverInterception = WeakMulticastDelegate.Remove(_ehSVNodesDragOverInterception, value); }
		}
		public event EventHandler<SVDragDropNoProjectEventArgs> SVDragDropNoProjectInterception
		{
			add { _ehSVDragDropNoProjectInterception = WeakMulticastDelegate.CombineUnique(_ehSVDragDropNoProjectInterception, value); }
			remove { _ehSVDragDropNoProjectInterception = WeakMulticastDelegate.Remove(_ehSVDragDropNoProjectInterception, value); }
		}
		public event EventHandler<SVDragOverNoProjectEventArgs> SVDragOverNoProjectInterception
		{
			add { _ehSVDragOverNoProjectInterception = WeakMulticastDelegate.CombineUnique(_ehSVDragOverNoProjectInterception, value); }
			remove { _ehSVDragOverNoProjectInterception = WeakMulticastDelegate.Remove(_ehSVDragOverNoProjectInterception, value); }
		}

		#endregion

		#region IObjectManager3 Members

		public bool GetObjectModificationRecording(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.ObjectModificationRecording;
		}
		public void SetObjectModificationRecording(int nProjectHandle, bool bRecord, UndoSetObjectNotificationHandler undoNotificationHandler)
		{
			using (SaveCritical.Xaction())
			{
				Project project = GetProject(nProjectHandle);
				Debug.Assert(project != null);
				project.SetObjectModificationRecording(bRecord, undoNotificationHandler);
			}
		}

		#endregion

		#region IObjectManager4 Members

		public ProjectCompressionLevel GetProjectCompressionLevel(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.V3Format?.CompressionLevel ?? default(ProjectCompressionLevel);
		}
		public void SetProjectCompressionLevel(int nProjectHandle, ProjectCompressionLevel level)
		{
			using (SaveCritical.Xaction())
			{
				Project project = GetProject(nProjectHandle);
				Debug.Assert(project != null);
				if (project.V3Format != null)
				{
					project.V3Format.CompressionLevel = level;
				}
			}
		}
		public PELTELOR.ElreVia.Core.Objects.ISharedDataStorage GetSharedDataStorage(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.SharedDataStorage;
		}

		internal void SetObjectsToBeDeleted(LDictionary<Guid, object> objectsToBeDeleted)
		{
			_objectsToBeDeleted = objectsToBeDeleted;
		}

		public bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.GetProfile(out profile, out stProfileName);
		}

		public IProjectStructure GetProjectStructure(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			Debug.Assert(project != null);
			return project.ProjectStructure;
		}

		#endregion

		#region IObjectManager5 Members

		public void EnableDongleEncryption(int nProjectHandle, IDongleEncryption dongleEncryption)
		{
			using (SaveCritical.Xaction())
			{
				V3ProjectFormat.V3ProjectFormat format = GetV3FormatImplForHandle(nProjectHandle);
				if (format == null)
					return;
				format.EnableDongleEncryption(dongleEncryption);
			}
		}
		public IDongleEncryption CreateDongleEncryption()
		{
			return new DongleEncryption();
		}
		public IDongleEncryption GetDongleEncryption(int nProjectHandle)
		{
			Encryption.DongleEncryptionStrategy encryptionStrategy = GetV3FormatForHandle(nProjectHandle)?.EncryptionStrategy as Encryption.DongleEncryptionStrategy;
			if (encryptionStrategy == null)
				return null;
			return encryptionStrategy.CloneDongle();
		}

		#endregion

		#region IObjectManager6 Members

		public event ProjectLoadedEventHandler EProjectLoaded;
		public event ProjectSavedEventHandler EProjectSaved;
		public event ProjectCreatedEventHandler EProjectCreated;
		public event ProjectClosedEventHandler EProjectClosed;
		public event ProjectDirtyChangedEventHandler EProjectDirtyChanged;
		public event ObjectEventHandler EObjectAdded;
		public event ObjectEventHandler EObjectLoaded;
		public event ObjectRemovedEventHandler EObjectRemoved;
		public event ObjectModifiedEventHandler EObjectModified;
		public event ObjectRenamedEventHandler EObjectRenamed;
		public event ObjectMovedEventHandler EObjectMoved;
		public event ObjectPropertyModifiedEventHandler EObjectPropertyModified;
		public event PromptEncryptionPasswordEventHandler EPromptEncryptionPassword;
		public event ObjectEventHandler EObjectExported;
		public event ProjectLoadFinishedEventHandler EProjectLoadFinished;
		protected virtual void OnEProjectLoaded(ProjectLoadedEventArgs e)
		{
			EProjectLoaded?.Invoke(this, e);
		}
		protected virtual void OnEProjectSaved(ProjectSavedEventArgs e)
		{
			EProjectSaved?.Invoke(this, e);
		}
		protected virtual void OnEProjectCreated(ProjectCreatedEventArgs e)
		{
			EProjectCreated?.Invoke(this, e);
		}
		protected virtual void OnEProjectClosed(ProjectClosedEventArgs e)
		{
			EProjectClosed?.Invoke(this, e);
		}
		protected virtual void OnEProjectDirtyChanged(ProjectDirtyChangedEventArgs e)
		{
			EProjectDirtyChanged?.Invoke(this, e);
		}
		protected virtual void OnEObjectAdded(ObjectAddedEventArgs e)
		{
            EObjectAdded?.Invoke(this, e);
        }
		protected virtual void OnEObjectLoaded(ObjectEventArgs e)
		{
            EObjectLoaded?.Invoke(this, e);
        }
		protected virtual void OnEObjectRemoved(ObjectRemovedEventArgs e)
		{
            EObjectRemoved?.Invoke(this, e);
        }
		protected virtual void OnEObjectModified(ObjectModifiedEventArgs e)
		{
            EObjectModified?.Invoke(this, e);
        }
		protected virtual void OnEObjectRenamed(ObjectRenamedEventArgs e)
		{
            EObjectRenamed?.Invoke(this, e);
        }
		protected virtual void OnEObjectMoved(ObjectMovedEventArgs e)
		{
            EObjectMoved?.Invoke(this, e);
        }
		protected virtual void OnEObjectPropertyModified(ObjectPropertyModifiedEventArgs e)
		{
            EObjectPropertyModified?.Invoke(this, e);
        }
		protected virtual void OnEPromptEncryptionPassword(PromptEncryptionPasswordEventArgs e)
		{
            EPromptEncryptionPassword?.Invoke(this, e);
        }
		protected virtual void OnEObjectExported(ObjectEventArgs e)
		{
            EObjectExported?.Invoke(this, e);
        }
		protected virtual void OnEProjectLoadFinished(ProjectLoadFinishedEventArgs e)
		{
			EProjectLoadFinished?.Invoke(this, e);
        }

		#endregion

		#region IObjectManager10 Members

		public event EventHandler<LossOfDataWarningEventArgs> ELossOfDataWarning;
		public event EventHandler<UnserializableDataErrorEventArgs> EUnserializableDataError;
		public event PromptEncryptionPasswordEventHandler EProvideEncryptionPassword;
		public event EventHandler<UnknownDataWarningEventArgs> EUnknownDataWarning;
		protected virtual void OnELossOfDataWarning(LossOfDataWarningEventArgs e)
		{
			if (null != ELossOfDataWarning)
				ELossOfDataWarning(this, e);
		}
		protected virtual void OnEUnserializableDataError(UnserializableDataErrorEventArgs e)
		{
			if (null != EUnserializableDataError)
				EUnserializableDataError(this, e);
		}
		protected virtual void OnEProvideEncryptionPassword(PromptEncryptionPasswordEventArgs e)
		{
			if (null != EProvideEncryptionPassword)
				EProvideEncryptionPassword(this, e);
		}
		protected virtual void OnEUnknownDataWarning(UnknownDataWarningEventArgs e)
		{
			if (null != EUnknownDataWarning)
				EUnknownDataWarning(this, e);
		}

		#endregion


		#region IObjectManager14 Members

		public void ForceUpgradeStorageProfile(int projectHandle)
		{
			using (SaveCritical.Xaction())
			{
				Project project = GetProject(projectHandle);
				Debug.Assert(project != null);

				project.ForceUpgradeStorageProfile();
			}
		}

		#endregion

		#region IObjectManager15 Members

		public bool UpgradeStorageProfileWithUserInteraction(int projectHandle, Guid objectGuid)
		{
			using (SaveCritical.Xaction())
			{
				Project project = GetProject(projectHandle);
				Debug.Assert(project != null, "proj != null");

				IMetaObjectStub mos = project.GetMetaObjectStub(objectGuid);
				Debug.Assert(mos != null, "mos != null");

				var lossOfDataWarningArgs = new LossOfDataWarningEventArgs2(mos.ProjectHandle, mos.ObjectGuid, mos.ObjectType);

				RaiseLossOfDataWarning(lossOfDataWarningArgs);

				if (lossOfDataWarningArgs.UpgradeProfile)
					project.ForceUpgradeStorageProfile();

				return lossOfDataWarningArgs.UpgradeProfile;
			}
		}

		#endregion

		#region internal implementation
		internal IParentInfo CreateParentInfo(int projectHandle, Guid objectGuid)
		{
			Project project = GetProject(projectHandle);
			Debug.Assert(project != null);
			return project.CreateParentInfo(objectGuid);
		}
		#endregion

		#region IObjectManager16 Members

		public bool IsSaveCritical(int projectHandle)
		{
			return SaveCritical.XactionCounter > 0 || SaveCritical.EnterLeaveCounter > 0;
		}

		#endregion

		#region IObjectManager17 Members

		public void EnableX509ProjectEncryption(int nProjectHandle, IList<X509Certificate2> x509CircleOfTrust)
		{
			using (SaveCritical.Xaction())
			{
				V3ProjectFormat.V3ProjectFormat format = GetV3FormatImplForHandle(nProjectHandle);
				if (format == null)
					return;
				format.EnableX509Encryption(x509CircleOfTrust);
			}
		}

		public IList<X509Certificate2> GetX509CircleOfTrust(int nProjectHandle)
		{
			Encryption.X509EncryptionStrategy encryptionStrategy = GetV3FormatForHandle(nProjectHandle)?.EncryptionStrategy as Encryption.X509EncryptionStrategy;
			return encryptionStrategy?.CircleOfTrust;
		}

		public bool IsProjectIntegrityCheckEnabled(int nProjectHandle)
		{
			return GetV3FormatForHandle(nProjectHandle)?.EncryptionStrategy is Encryption.IntegrityCheckStrategy;
		}

		public bool IsProjectEncrypted(int nProjectHandle)
		{
			return GetV3FormatForHandle(nProjectHandle)?.EncryptionStrategy?.IsEncrypted ?? false;
		}

		public void EnableProjectIntegrityCheck(int nProjectHandle)
		{
			using (SaveCritical.Xaction())
			{
				V3ProjectFormat.V3ProjectFormat format = GetV3FormatImplForHandle(nProjectHandle);
				if (format == null)
					return;
				format.EnableIntegrityCheck();
			}
		}

		#endregion

		#region IObjectManager18 Members

		public bool InspectAndLoadProject(Stream stream, string stStreamName, string stWorkingFolder, string stProjectPath, IProjectInspectionReporter reporter, out int nProjectHandle)
		{
			nProjectHandle = -1;
			// Raise 'ProjectLoading' event
			ProjectLoadingEventArgs e1 = new ProjectLoadingEventArgs(stream, stStreamName, stWorkingFolder);
			OnProjectLoading(e1);
			if (null != e1.Exception) // cancel project loading
				throw e1.Exception;

			V3ProjectFormat.V3ProjectFormat format = CreateV3ProjectForLoad(stream, stStreamName, stWorkingFolder, null, out Project proj);

			bool loadProject = true;
			bool raiseEvents = false;
			try
			{
				format.Load(stream, stStreamName);

				_projects[proj.Handle] = proj;

				IList<MissingTypeInformation2> missingTypeInformations = (from m in proj.GetMissingTypes() select m).ToList();
				if (reporter != null && missingTypeInformations.Any())
				{
					int setting = ((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("FileCommands", "UnknownDataWarningBehavior")
						? ((IEngine3)APEnvironment.Engine).OEMCustomization.GetIntValue("FileCommands", "UnknownDataWarningBehavior")
						: 2;

					switch (setting)
					{
						case 0:
							loadProject = false;
							break;
						case 2:
						{
							proj.GetProfile(out var _, out var profileName);
							loadProject = reporter.ReportMissingTypes(missingTypeInformations, stProjectPath, profileName);
							break;
						}
					}
				}

				return loadProject;
			}
			catch
			{
				raiseEvents = true;
				proj.Close();
				_projects.Remove(proj.Handle);
				throw;
			}
			finally
			{
				if (!loadProject)
				{
					CloseProject(proj.Handle);
				}
				else if (!raiseEvents)
				{
					// Raise 'ProjectLoaded' event
					ProjectLoadedEventArgs e2 = new ProjectLoadedEventArgs(proj.Handle, stream, stStreamName, proj.WorkingFolder);
					OnProjectLoaded(e2);

					nProjectHandle = proj.Handle;
				}
			}
		}

		public int LoadProjectFromContext(IProjectCreationContext context, string workingFolder, ELREVIA.ProjectFormat.Engine.IProjectVerificationInformation projectVerificationInformation)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			string streamName;
			if (context.ProjectContext is IV3ProjectContext v3Context)
			{
				streamName = v3Context.StreamName;
			}
			else
			{
				streamName = string.Empty;
			}

			// Raise 'ProjectLoading' event
			ProjectLoadingEventArgs e1 = new ProjectLoadingEventArgs(Stream.Null, streamName, workingFolder);
			OnProjectLoading(e1);
			if (null != e1.Exception) // cancel project loading
			{
				throw e1.Exception;
			}

			int nProjectHandle = _nNextProjectHandle++;
			ProfileInformation profileInformation = context.ProjectContext is IProjectContextSupportsProfile p
				? new ProfileInformation(p.ProfileName, p.Profile)
				: null;
			Project proj = context.Source != null
				? new Project(context.Format, nProjectHandle, workingFolder, profileInformation, context.Source)
				: new Project(context.Format, nProjectHandle, workingFolder, profileInformation);
			context.Format.Initialize(proj);
			_projects[proj.Handle] = proj;

			try
			{
				context.Format.Load();
			}
			catch
			{
				proj.Close();
				_projects.Remove(proj.Handle);
				throw;
			}

			// Raise 'ProjectLoaded' event
			ProjectLoadedEventArgs e2 = new ProjectLoadedEventArgs(proj.Handle, Stream.Null, streamName, workingFolder);
			OnProjectLoaded(e2);

			return proj.Handle;
		}

		public int CreateProjectByContext(IProjectCreationContext context, string workingFolder)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			Project proj;
			if (context.Source != null && context.Source.Flags.HasFlag(ProjectSourceFlags.OpensEmbeddedProject))
			{
				ProjectLoadingEventArgs eLoading = new ProjectLoadingEventArgs(Stream.Null, string.Empty, workingFolder);
				OnProjectLoading(eLoading);
			}
			else
			{
				// Raise 'ProjectCreating' event
				ProjectCreatingEventArgs e = new ProjectCreatingEventArgs(workingFolder);
				OnProjectCreating(e);
				if (null != e.Exception) // cancel project creation
					throw e.Exception;
			}

			bool isSource = context.Source != null;
			proj = isSource
				? new Project(context.Format, _nNextProjectHandle++, workingFolder,
					new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile), context.Source)
				: new Project(context.Format, _nNextProjectHandle++, workingFolder,
					new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile));
			context.Format.Initialize(proj);
			_projects[proj.Handle] = proj;

			if (isSource && context.Source.Flags.HasFlag(ProjectSourceFlags.OpensEmbeddedProject))
			{
				// Raise 'ProjectLoaded' event
				ProjectLoadedEventArgs eLoaded = new ProjectLoadedEventArgs(proj.Handle, Stream.Null, string.Empty, proj.WorkingFolder);
				OnProjectLoaded(eLoaded);
			}
			else
			{
				// Raise 'ProjectCreated' event
				ProjectCreatedEventArgs e2 = new ProjectCreatedEventArgs(proj.Handle, proj.WorkingFolder);
				OnProjectCreated(e2);
			}

			return proj.Handle;
		}

		public IProjectFormat GetProjectFormat(int projectHandle)
		{
			return GetProject(projectHandle).Format;
		}

		#endregion

		#region fields

		private readonly LDictionary<int, Project> _projects = new LDictionary<int, Project>();
		private IObjectFactoryManager _objectFactoryMgr;
		private IProjectConverterFactoryManager _projectConverterFactoryMgr;
		private IObjectRelationshipChecker _objectRelationshipChecker;
		private int _nNextProjectHandle = 0;
		private int _nNextProjectStructureEvent = 0;

		private LDictionary<Guid,object> _objectsToBeDeleted;

		// event handler fields
		private WeakMulticastDelegate _ehProjectCreating;
		private WeakMulticastDelegate _ehProjectCreated;
		private WeakMulticastDelegate _ehProjectLoading;
		private WeakMulticastDelegate _ehProjectLoaded;
		private WeakMulticastDelegate _ehProjectLoadFinished;
		private WeakMulticastDelegate _ehProjectSaving;
		private WeakMulticastDelegate _ehProjectSaved;
		private WeakMulticastDelegate _ehProjectClosing;
		private WeakMulticastDelegate _ehProjectClosed;
		private WeakMulticastDelegate _ehProjectDirtyChanged;
		private WeakMulticastDelegate _ehObjectAdding;
		private WeakMulticastDelegate _ehObjectAdded;
		private WeakMulticastDelegate _ehObjectLoaded;
		private WeakMulticastDelegate _ehObjectRemoving;
		private WeakMulticastDelegate _ehObjectRemoving2;
		private WeakMulticastDelegate _ehObjectRemoved;
		private WeakMulticastDelegate _ehObjectModificationRequested;
		private WeakMulticastDelegate _ehObjectModifying;
		private WeakMulticastDelegate _ehObjectModified;
		private WeakMulticastDelegate _ehObjectSet;
		private WeakMulticastDelegate _ehObjectMoving;
		private WeakMulticastDelegate _ehObjectMoved;
		private WeakMulticastDelegate _ehObjectRenaming;
		private WeakMulticastDelegate _ehObjectRenamed;
		private WeakMulticastDelegate _ehObjectPropertyModifying;
		private WeakMulticastDelegate _ehObjectPropertyModified;
		private WeakMulticastDelegate _ehPromptEncryptionPassword;
		private WeakMulticastDelegate _ehProvideEncryptionPassword;
		private WeakMulticastDelegate _ehObjectExporting;
		private WeakMulticastDelegate _ehObjectExported;
		private WeakMulticastDelegate _ehLossOfDataWarning;
		private WeakMulticastDelegate _ehUnserializableDataError;
		private WeakMulticastDelegate _ehUnknownDataWarning;
		private WeakMulticastDelegate _ehSVNodesRemovingInterception;
		private WeakMulticastDelegate _ehSVNodesPastingInterception;
		private WeakMulticastDelegate _ehSVNodesCopyingInterception;
		private WeakMulticastDelegate _ehSVNodesDragDropInterception;
		private WeakMulticastDelegate _ehSVNodesDragOverInterception;
		private WeakMulticastDelegate _ehSVDragOverNoProjectInterception;
		private WeakMulticastDelegate _ehSVDragDropNoProjectInterception;
		#endregion
	}
}

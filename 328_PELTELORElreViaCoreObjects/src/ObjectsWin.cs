using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.UndoManager;

namespace PELTELOR.ElreVia.Core.Objects
{
	/// <summary>
	/// Specifies the grade of compression for the ElreVia project storage.
	/// </summary>
	public enum ProjectCompressionLevel
	{
		/// <summary>
		/// Least Compression for GZip - Best Speed.
		/// </summary>
		[ReleasedEnumMember]
		LeastCompression_BestSpeed = 0,
		/// <summary>
		/// Medium Compression for GZip - Medium Speed.
		/// </summary>
		[ReleasedEnumMember]
		MediumCompression_MediumSpeed = 1,
		/// <summary>
		/// Most Compression for GZip - Worst Speed.
		/// </summary>
		[ReleasedEnumMember]
		MostCompression_WorstSpeed = 2
	}

	/// <summary>
	/// This is the factory contract for creating project objects. Each extension interface below
	/// inherits from the previous one, so implementing a later version means implementing every
	/// earlier member too.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectFactory
	{
		Guid Namespace
		{
			get;
		}

		string Name
		{
			get;
		}

		string Description
		{
			get;
		}

		Icon SmallIcon
		{
			get;
		}

		Icon LargeIcon
		{
			get;
		}

		Control WizardPage
		{
			get;
		}

		Control ObjectNameControl
		{
			get;
		}

		string ObjectBaseName
		{
			get;
		}

		IObject Create();

		/// <summary>
		/// This notifies the factory after an object it created has been added to the project,
		/// identified by project handle and object guid.
		/// </summary>
		void ObjectCreated(int nProjectHandle, Guid guidObject);

		/// <summary>
		/// This is the non-interactive creation path, which takes arguments instead of a wizard
		/// page. IObjectFactory2 defines how those arguments round-trip with the wizard page.
		/// </summary>
		IObject Create(params string[] stBatchArguments);

		Type ObjectType
		{
			get;
		}

		/// <summary>
		/// Types listed here are passed as embeddedChildObjectTypes to the relationship checker's
		/// AcceptsChildObject overloads.
		/// </summary>
		Type[] EmbeddedObjectTypes
		{
			get;
		}

		/// <summary>
		/// This lets the factory decide whether the object it creates may be placed under the given
		/// parent. IObjectRelationshipChecker has an overload that takes a factory for the same
		/// check.
		/// </summary>
		bool AcceptsParentObject(IObject parentObject);
	}

	/// <summary>
	/// Interface for extending the IObjectFactory interface.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectFactory2 : IObjectFactory
	{
		/// <summary>
		/// Creates a batch arguments array for the batch creation method 
		/// IObjectFactory.Create(string[] stBatchArguments) from the current values of the
		/// wizard page controls.
		/// </summary>
		/// <param name="wizardPage">Visible control in ATOM_OBJECTFACTORY_ ... _DIALOG</param>
		/// <returns>string array that represents the current values of a wizard page</returns>
		/// <remarks>This method must not modify the wizard page controls,
		/// i.e. executing this method twice must generate the exact same string array.</remarks>
		string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);

		/// <summary>
		/// Assigns the values represented by the batch arguments array, produced by 
		/// IObjectFactory.CreateBatchArgumentsFromWizardPage(), to the wizard page controls
		/// ATOM_OBJECTFACTORY_ ... _DIALOG.
		/// </summary>
		void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments);

		/// <summary>
		/// Interface for giving an information about an object, if object Nr 1 of the IObjectFactory
		/// instace was created from another component and not the own wizard page.
		/// </summary>
		/// <param name="nProjectHandle">ProjectHandle where the object is loaded</param>
		/// <param name="guidObject">identifier of the loaded object</param>
		/// <param name="stsArguments">Creation arguments for the object</param>
		void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments);
	}

	/// <summary>
	/// Interface for extending the IObjectFactory2 interface.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectFactory3 : IObjectFactory2
	{
		/// <summary>
		/// Unlike the WizardPage property, this receives the target project and an optional parent
		/// guid, so the page can depend on where the object will be created.
		/// </summary>
		Control GetWizardPage(int projectHandle, Guid optParentObjectGuid);
	}

	/// <summary>
	/// This looks up registered factories either by interface name, by object type or by the
	/// factory's own guid.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectFactoryManager
	{
		IObjectFactory[] Factories
		{
			get;
		}

		IObjectFactory[] GetFactories(string stObjectItf);

		IObjectFactory[] GetFactories(Type typeObject);

		IObjectFactory GetFactory(Guid objectFactoryGuid);
	}

	/// <summary>
	/// This is implemented by types that can report which factory produced them.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectFactoryResolver
	{
		IObjectFactory ObjectFactory
		{
			get;
		}
	}

	/// <summary>
	/// Interface for the task of inspecting a project.
	/// </summary>
	/// <remarks>This task is used by <see cref="IObjectManager"/> instances when loading a project that exists on disk, and
	/// optionally by <see cref="IProjectTemplateManager"/> instances.</remarks>
	[ReleasedInterface]
	public interface IObjectManager19 : IObjectManager18
	{
		/// <summary>
		/// Inspects a project based on a stream, and detects compatibility issues.
		/// </summary>
		/// <param name="stream">Stream containing the project to inspect, positioned at the start of the project.</param>
		/// <param name="stStreamName">Name of the stream.</param>
		/// <param name="stWorkingFolder">Working folder of thus project.</param>
		/// <param name="stProjectPath">Path of the project from which the stream was read, or
		/// <see langword="null"/> if the path is unknown (e.g. if the project is from a template).</param>
		/// <param name="reporter">An instance that shall be used to report the results of the inspection.</param>
		/// <param name="nProjectHandle">Project handle of the loaded project.</param>
		/// <returns><para><see langword="true"/> if the project was loaded successfully;</para>
		/// <para><see langword="false"/> if a problem during the process of loading, saving and storage profile detection 
		/// prevented loading the project.</para></returns>
		bool InspectAndLoadProject(Stream stream, string stStreamName, string stWorkingFolder, string stProjectPath, IProjectInspectionReporter reporter, out int nProjectHandle);
	}

	/// <summary>
	/// Interface for the purpose of enabling/disabling the usage of a
	/// project's integrity value generated when a project is opened.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager20 : IObjectManager19
	{
		/// <summary>
		/// Enables the check of the integrity of an open project.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the open project</param>
		void EnableProjectIntegrityCheck(int nProjectHandle);

		/// <summary>
		/// Returns whether the integrity check of an open project is enabled.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the open project</param>
		/// <returns>Yes/No</returns>
		bool IsProjectIntegrityCheckEnabled(int nProjectHandle);
	}

	/// <summary>
	/// Interface for the purpose of determining whether a project is encrypted.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager21 : IObjectManager20
	{
		/// <summary>
		/// Returns whether an open project is encrypted.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the open project</param>
		/// <returns>Yes/No</returns>
		bool IsProjectEncrypted(int nProjectHandle);
	}

	/// <summary>
	/// Interface covering loading and creation of new projects from sources other than file path.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager22 : IObjectManager21
	{
		/// <summary>
		/// Loads a project based on a stream.
		/// </summary>
		/// <param name="stream">Stream containing the project to load positioned at the start of the project.</param>
		/// <param name="stStreamName">Name of the stream.</param>
		/// <param name="stWorkingFolder">Working folder for the project, or an empty string for no working folder.</param>
		/// <param name="stRecoveryFolder">Specifies the file system folder in that backup copies of the project file are managed. 
		/// Typically, this value is the value of <i>ide.DirectoryServices.RecoveryPath</i>. 
		/// If a null reference or an empty string is passed as folder name, then the folder  <i>RecoveryPath</i> recognized at the 
		/// <see cref="IDirectoryServices"/> object model is used now.</param>
		/// <returns>Project handle (C-style Windows handle) of the loaded project.</returns>
		/// <remarks>After loading, the method sets the recovery path, which is used for RecoveryPath stored in the file.
		/// And since the overloaded functions 'InspectAndLoadProject(...)' now also takes a recoveryPath parameter, 
		/// it is optional to change the recoveryPath afterwards.</remarks>
		int LoadProject(Stream stream, string stStreamName, string stWorkingFolder, string stRecoveryFolder);

		/// <summary>
		/// Creates a new project using the given storage profile and given source for the initial contents.
		/// </summary>
		/// <param name="stStorageProfileName">The name of the storage profile that is to be used to reload the project when the
		/// session is closed and re-opened.</param>
		/// <param name="storageProfile">The profile that is to be used to load the project.</param>
		/// <param name="projectSource">The source to load the intial project contents from, or <see langword="null"/> if no 
		/// source should be used.</param>
		/// <param name="stWorkingFolder">The working folder to be used to store external files, or the empty string.</param>
		/// <param name="stRecoveryFolder">Specifies the file system folder in that backup copies of the project file are managed.
		/// Typically, this value is the value of <i>ide.DirectoryServices.RecoveryPath</i>.
		/// If a null reference or an empty string is passed as folder name, then the folder  <i>RecoveryPath</i> recognized at the 
		/// <see cref="IDirectoryServices"/> object model is used now.</param>
		/// <returns>Project handle (C-style Windows handle) of the newly created project.</returns>
		/// <remarks>After loading, the method sets the recovery path, which is used for RecoveryPath stored in the file.
		/// And since the overloaded functions 'InspectAndLoadProject(...)' now also takes a recoveryPath parameter, 
		/// it is optional to change the recoveryPath afterwards.</remarks>
		int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile, IProjectSource projectSource, string stRecoveryFolder);
	}

	/// <summary>
	/// This is the base object manager contract. Projects are addressed by integer handles returned
	/// from LoadProject, ImportProject or CreateProject, and later interfaces IObjectManager2 to
	/// IObjectManager22 each extend the one before.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager
	{
		IObjectFactoryManager ObjectFactoryManager
		{
			get;
		}

		IProjectConverterFactoryManager ProjectConverterFactoryManager
		{
			get;
		}

		int LoadProject(Stream stream, string stStreamName, string stWorkingFolder);

		int ImportProject(IProjectConverter converter, Stream stream, string stStreamName, string stWorkingFolder);

		/// <summary>
		/// This completes a load started by LoadProject. IsLoadProjectFinished reports how many
		/// objects are still pending.
		/// </summary>
		void FinishLoadProject(int nProjectHandle);

		/// <summary>
		/// Check whether loading a project is already finished.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		/// <param name="nObjectsRemaining">Number of objects not yet loaded</param>
		bool IsLoadProjectFinished(int nProjectHandle, out int nObjectsRemaining);

		void SaveProject(int nProjectHandle, Stream stream, string stStreamName);

		int CreateProject(string stWorkingFolder);

		void CloseProject(int nProjectHandle);

		IUndoManager GetUndoManager(int nProjectHandle);

		string GetWorkingFolder(int nProjectHandle);

		DateTime GetLastChange(int nProjectHandle);

		int GetObjectCount(int nProjectHandle);

		/// <summary>
		/// The returned guid is the guid of the object as added to the project. AddObjectUnchecked
		/// in IObjectManager3 is the variant that skips the parent and child acceptance checks.
		/// </summary>
		Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

		void ImportObject(byte[] metaObjectData, byte[] objectData, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties);

		void ExportObject(int nProjectHandle, Guid objectGuid, out byte[] metaObjectData, out byte[] objectData);

		void RemoveObject(int nProjectHandle, Guid objectGuid);

		/// <summary>
		/// This produces a name derived from stBaseName that is unique under the given parent and
		/// namespace. The out guid reports the object whose name conflicted.
		/// </summary>
		string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid);

		/// <summary>
		/// Gets the meta object stub for a base object via index.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		/// <param name="nIndex"> 0 &lt;= nIndex &lt; <see cref="IObjectManager.GetObjectCount"/></param>
		IMetaObjectStub GetMetaObjectStub(int nProjectHandle, int nIndex);

		/// <summary>
		/// Gets the meta object stub for a base object via ObjectGuid.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

		/// <summary>
		/// Gets the base object in read access via index.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		/// <param name="nIndex"> 0 &lt;= nIndex &lt; <see cref="IObjectManager.GetObjectCount"/></param>
		IMetaObject GetObjectToRead(int nProjectHandle, int nIndex);

		/// <summary>
		/// Gets the base object in read access via ObjectGuid.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

		/// <summary>
		/// Gets the base object in modify access via index.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		/// <param name="nIndex"> 0 &lt;= nIndex &lt; <see cref="IObjectManager.GetObjectCount"/></param>
		IMetaObject GetObjectToModify(int nProjectHandle, int nIndex);

		/// <summary>
		/// Gets the base object in modify access via ObjectGuid.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project</param>
		IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

		/// <summary>
		/// This obtains modify access from an object already held for reading. IsObjectToModify
		/// tells which kind of access an instance has.
		/// </summary>
		IMetaObject GetObjectToModify(IMetaObject metaObject);

		bool IsObjectToModify(IMetaObject metaObject);

		/// <summary>
		/// bCommit selects whether the modification held by metaObject is committed. The editor
		/// argument is passed through to identify the originator of the change.
		/// </summary>
		void SetObject(IMetaObject metaObject, bool bCommit, object editor);

		Guid[] GetAllObjects(int nProjectHandle);

		/// <summary>
		/// These overloads filter by a single name or by a full name path. The path form matches
		/// the output of GetObjectNamePath.
		/// </summary>
		Guid[] GetAllObjects(int nProjectHandle, string stName);

		Guid[] GetAllObjects(int nProjectHandle, string[] namePath);

		string[] GetObjectNamePath(int nProjectHandle, Guid objectGuid);

		bool ExistsObject(int nProjectHandle, Guid objectGuid);

		void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex);

		void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName);

		string GetFullName(int nProjectHandle, Guid objectGuid);

		string GetDottedFullName(int nProjectHandle, Guid objectGuid);

		string[] GetAuxiliaryFileEntries(int nProjectHandle);

		bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName);

		/// <summary>
		/// The entry is written into the caller's stream, so the stream must be writable.
		/// PutAuxiliaryFileEntry reads from the caller's stream instead.
		/// </summary>
		void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream writableStream);

		void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream readableStream);

		/// <summary>
		/// Get the structured view instance.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="structuredViewGuid">Guid of the structured view.</param>
		IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid);

		event ProjectLoadingEventHandler ProjectLoading;

		event ProjectLoadedEventHandler ProjectLoaded;

		event ProjectSavingEventHandler ProjectSaving;

		event ProjectSavedEventHandler ProjectSaved;

		event ProjectCreatingEventHandler ProjectCreating;

		event ProjectCreatedEventHandler ProjectCreated;

		event ProjectClosingEventHandler ProjectClosing;

		event ProjectClosedEventHandler ProjectClosed;

		event ProjectDirtyChangedEventHandler ProjectDirtyChanged;

		event ObjectAddingEventHandler ObjectAdding;

		event ObjectEventHandler ObjectAdded;

		event ObjectEventHandler ObjectLoaded;

		event ObjectCancelEventHandler ObjectRemoving;

		event ObjectRemovedEventHandler ObjectRemoved;

		/// <summary>
		/// Event is fired when an object modification is requested.
		/// </summary>
		event ObjectCancelEventHandler ObjectModificationRequested;

		event ObjectEventHandler ObjectModifying;

		event ObjectModifiedEventHandler ObjectModified;

		event ObjectRenamingEventHandler ObjectRenaming;

		event ObjectRenamedEventHandler ObjectRenamed;

		event ObjectMovingEventHandler ObjectMoving;

		event ObjectMovedEventHandler ObjectMoved;

		event ObjectPropertyModifyingEventHandler ObjectPropertyModifying;

		event ObjectPropertyModifiedEventHandler ObjectPropertyModified;
	}

	/// <summary>
	/// This adds encryption by password and stream-based object import and export selected by
	/// archive reader or writer guids.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager2 : IObjectManager
	{
		bool IsObjectLoaded(int nProjectHandle, Guid objectGuid);

		/// <summary>
		/// This removes an object while skipping the parent check that RemoveObject applies.
		/// </summary>
		void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid);

		void EnableEncryption(int nProjectHandle, string stPassword);

		void DisableEncryption(int nProjectHandle);

		string GetEncryptionPassword(int nProjectHandle);

		event PromptEncryptionPasswordEventHandler PromptEncryptionPassword;

		void ImportObject(System.IO.Stream metaObjectStream, System.IO.Stream objectStream, Guid archiveReaderGuid, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties);

		void ExportObject(int nProjectHandle, Guid objectGuid, System.IO.Stream metaObjectStream, System.IO.Stream objectStream, Guid archiveWriterGuid);
	}

	/// <summary>
	/// Interface for extending the IObjectManager2 interface.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager3 : IObjectManager2
	{
		/// <summary>
		/// Adds an object to a project without checking with IObject.AcceptsParentObject() and IObject.AcceptsChildObject().
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="parentObjectGuid">Parent object</param>
		/// <param name="objectGuid">New object guid</param>
		/// <param name="obj">New object</param>
		/// <param name="stName">Object name</param>
		/// <param name="nIndex">Position within the project</param>
		Guid AddObjectUnchecked(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);
	}

	/// <summary>
	/// Interface for extending the IObjectManager3 interface.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager4 : IObjectManager3
	{
		/// <summary>
		/// This merges a source object into an existing target object of another project through
		/// the given merger.
		/// </summary>
		void MergeObject(IObjectMerger merger, IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid);

		/// <summary>
		/// Event is fired just before ElreVia is exporting an object to xml.
		/// </summary>
		event ObjectCancelEventHandler ObjectExporting;

		/// <summary>
		/// Event is fired if ElreVia exported an object to xml.
		/// </summary>
		event ObjectEventHandler ObjectExported;

		/// <summary>
		/// This is raised on removal in addition to ObjectRemoving, with its own handler type.
		/// </summary>
		event ObjectRemovingEventHandler ObjectRemoving2;
	}

	/// <summary>
	/// Interface for extending the IObjectManager4 interface.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager5 : IObjectManager4
	{
		/// <summary>
		/// Is recording the insertion and deletion of objects enabled?
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		bool GetObjectModificationRecording(int nProjectHandle);

		/// <summary>
		/// Enables/disables the recording of the insertion and deletion of objects.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="undoNotificationHandler">This optional parameter handles notification of a SetObject that is performed
		/// on the undo manager to restore the project to a state before the object insertion or deletion.  If this parameter 
		/// is null, clients performing undo operations will not be notified of the SetObject operation.</param>
		void SetObjectModificationRecording(int nProjectHandle, bool bRecord, UndoSetObjectNotificationHandler undoNotificationHandler);

		/// <summary>
		/// Get the level of compression for the storage of the project (using GZIP).
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <returns>The level of compression currently used.</returns>
		ProjectCompressionLevel GetProjectCompressionLevel(int nProjectHandle);

		/// <summary>
		/// Set the level of compression.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="level">The level of compression to set.</param>
		/// <remarks>This method marks a project dirty if its level of compression is changed.</remarks>
		void SetProjectCompressionLevel(int nProjectHandle, ProjectCompressionLevel level);
	}

	/// <summary>
	/// Interface for project loading and saving using explicit profiles.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager6 : IObjectManager5
	{
		/// <summary>
		/// Saves a project.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="stream">Stream to write the project to</param>
		/// <param name="stStreamName">Name of the stream</param>
		/// <param name="profile">Profile that is to be used to save the project</param>
		/// <param name="stProfileName">Name of the profile that is to be used to save the project</param>
		/// <param name="stWorkingFolder">New working folder, or an empty string to keep the current project's working folder.</param>
		void SaveProject(int nProjectHandle, Stream stream, string stStreamName, Profile profile, string stProfileName,
			string stWorkingFolder);

		/// <summary>
		/// Gets the shared data storage of a project.
		/// </summary>
		/// <param name="nProjectHandle">The project handle</param>
		/// <returns>Shared data storage</returns>
		ISharedDataStorage GetSharedDataStorage(int nProjectHandle);

		/// <summary>
		/// The event that is raised when the project structure has been read completely in ProjectLoading event
		/// and missing nodes are resolved. If severeProblem is true during this event creation of
		/// project handle is cancelled.
		/// </summary>
		event ProjectLoadFinishedEventHandler ProjectLoadFinished;
	}

	/// <summary>
	/// Interface for new OM events and for determining the storage profile of a project (.NET only).
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager7 : IObjectManager6
	{
		/// <summary>
		/// Gets the profile of a project.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="profile">Returns the storage profile of the project</param>
		/// <param name="stProfileName">Returns the optional name of the storage profile of the project</param>
		bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName);

		/// <summary>
		/// Raised when a component uses a feature of a profile that does not support it.
		/// </summary>
		event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;

		/// <summary>
		/// Raised when a component has requested to serialize to a profile, but the specified type cannot.
		/// </summary>
		event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;
	}

	/// <summary>
	/// Interface for issue fixing and for providing the structure of project.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager8 : IObjectManager7
	{
		/// <summary>
		/// Returns whether the given project exists in the project data base.
		/// </summary>
		/// <param name="nProjectHandle">A project handle from a recent call to <see cref="IObjectManager.LoadProject"/> or 
		/// <see cref="IObjectManager.CreateProject"/></param>
		/// <returns><see langword="true"/> if the project handle is associated with a currently open project, 
		/// or <see langword="false"/> otherwise.</returns>
		bool ExistsProject(int nProjectHandle);

		/// <summary>
		/// Gets the structure of the project.  This is currently used for relationship checking regardless of issue fixing.
		/// </summary>
		/// <param name="nProjectHandle">A project handle from a recent call to <see cref="IObjectManager.LoadProject"/> or 
		/// <see cref="IObjectManager.CreateProject"/></param>
		/// <returns>An instance of <see cref="IProjectStructure"/>.</returns>
		IProjectStructure GetProjectStructure(int nProjectHandle);
	}

	/// <summary>
	/// Interface for the purpose of defining the encryption password and registering to ElreVia password events for 
	/// 04.06.00 or greater projects (profile-aware projects).
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager9 : IObjectManager8
	{
		/// <summary>
		/// Creates a new project using the given storage profile.
		/// </summary>
		/// <param name="stStorageProfileName">The name of the storage profile that is to be used to reload the project when the
		/// session is closed and re-opened.</param>
		/// <param name="storageProfile">The profile that is to be used to load the project.</param>
		/// <param name="stWorkingFolder">The working folder to be used to store external files, or the empty string.</param>
		/// <returns>Project handle (C-style Windows handle) of the newly created project.</returns>
		/// <remarks>This method has existed in the API for some time, but in and previous to 04.06.00 was broken because the 
		/// storage profile was ignored and executed in MS Compound Document (4.0) original format instead.  This new 
		/// signature with the implicit definition of the storage profile parameter should be used instead.</remarks>
		int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile);

		/// <summary>
		/// Exports an object to an old-style <see cref="T:System.IO.Stream">Stream</see> using a profile and an archive writer.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="objectGuid">Object to export</param>
		/// <param name="stream">Stream to write object into</param>
		/// <param name="archiveWriterGuid">Type of archive writer</param>
		/// <param name="profile">Profile to use</param>
		/// <param name="stProfileName">Name of profile to use</param>
		/// <param name="reporter">Reporter for collecting any unserializable data</param>
		void ExportObject(int nProjectHandle, Guid objectGuid, Stream stream, Guid archiveWriterGuid, Profile profile, 
			string stProfileName, IArchiveReporter reporter);

		/// <summary>
		/// Imports an object from an old-style <see cref="T:System.IO.Stream">Stream</see> using a profile and an 
		/// archive reader.
		/// </summary>
		/// <param name="stream">Stream to read object from</param>
		/// <param name="archiveReaderGuid">Type of archive reader</param>
		/// <param name="parentObjectGuid">Object's parent object</param>
		/// <param name="objectGuid">Object's guid</param>
		/// <param name="obj">Object being imported</param>
		/// <param name="stName">Name of object</param>
		/// <param name="properties">Managed properties of the object</param>
		/// <param name="profile">Profile to use</param>
		/// <param name="stProfileName">Name of profile to use</param>
		void ImportObject(Stream stream, Guid archiveReaderGuid, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj,
			out string stName, out IObjectProperty[] properties, out Profile profile, out string stProfileName);

		/// <summary>
		/// Raised when the component needs to determine an encryption password from the user.
		/// </summary>
		event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword;

		/// <summary>
		/// Raised when one component's data is preserved but will not be loaded by its component, probably due to it 
		/// being unavailable.
		/// </summary>
		event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning;
	}

	/// <summary>
	/// This adds encryption through an IDongleEncryption object as an alternative to password
	/// encryption.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager10 : IObjectManager9
	{
		/// <summary>
		/// Enables encryption on a project.
		/// </summary>
		/// <param name="nProjectHandle">The project handle</param>
		/// <param name="dongleEncryption">The object performing encryption and decryption</param>
		void EnableDongleEncryption(int nProjectHandle, IDongleEncryption dongleEncryption);

		/// <summary>
		/// Creates a KeyAndTransformEncryption object.
		/// </summary>
		IDongleEncryption CreateDongleEncryption();

		/// <summary>
		/// This returns the encryption object set by EnableDongleEncryption for the given project.
		/// </summary>
		IDongleEncryption GetDongleEncryption(int nProjectHandle);
	}

	/// <summary>
	/// This lets components raise the export events of IObjectManager4 themselves.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager11 : IObjectManager10
	{
		void RaiseObjectExporting(object sender, ObjectCancelEventArgs e);

		void RaiseObjectExported(object sender, ObjectEventArgs e);
	}

	/// <summary>
	/// This upgrades the storage profile without user interaction. IObjectManager14 describes
	/// UpgradeStorageProfileWithUserInteraction as its replacement.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager12 : IObjectManager11
	{
		void ForceUpgradeStorageProfile(int projectHandle);
	}

	/// <summary>
	/// ObjectSet is raised for SetObject calls. The checker property gives access to the same
	/// parent and child checks the manager applies.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager13 : IObjectManager12
	{
		event ObjectSetEventHandler ObjectSet;

		IObjectRelationshipChecker ObjectRelationshipChecker
		{
			get;
		}
	}

	/// <summary>
	/// Interface for storage profile upgrades with or without user interaction.  The method <c>ForceUpgradeStorageProfile</c> 
	/// is deprecated in favor of the method <c>UpgradeStorageProfileWithUserInteraction</c> (note that the latter call
	/// will keep all unknown data if upgrading to a profile where the same data is generally unknown/not supported).
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager14 : IObjectManager13
	{
		/// <summary>
		/// Request a possible upgrade of a Standard Structured Data Storage profile with or without user 
		/// interaction.  This method with a guid other than <see cref="Guid.Empty"/> provides a wizard on how to 
		/// modify the storage profile so it can support the attached unknown data.  The wizard is careful to retain 
		/// unknown data, so an upgrade to a profile where this data is generally misunderstood will not 
		/// result in a loss of the unknown data.
		/// </summary>
		/// <param name="projectHandle">Project handle</param>
		/// <param name="objectGuid">The guid of an object with unknown data whose presence might have triggered the upgrade.</param>
		/// <returns><see langword="true"/> if an upgrade was performured; otherwise, <see langword="false"/>.</returns>
		bool UpgradeStorageProfileWithUserInteraction(int projectHandle, Guid objectGuid);

	}

	/// <summary>
	/// This is the same as the IObjectManager9 overload, with an optional source for the initial
	/// contents. IObjectManager22 adds a recovery folder to it.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager15 : IObjectManager14
	{
		/// <summary>
		/// Creates a new project using the given storage profile and given source for the initial contents.
		/// </summary>
		/// <param name="stStorageProfileName">The name of the storage profile that is to be used to reload the project when the
		/// session is closed and re-opened.</param>
		/// <param name="storageProfile">The profile that is to be used to load the project.</param>
		/// <param name="projectSource">The source to load the intial project contents from, or <see langword="null"/> if no 
		/// source should be used.</param>
		/// <param name="stWorkingFolder">The working folder to be used to store external files, or the empty string.</param>
		/// <returns>Project handle (C-style Windows handle) of the newly created project.</returns>
		int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile, IProjectSource projectSource);
	}

	/// <summary>
	/// Interface for new methods and events concerning project upgrade to a newer storage profile.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager16 : IObjectManager15
	{
		/// <summary>
		/// Determines whether the current project has been sufficiently modifed to require a save before ElreVia will allow project 
		/// storage profile upgrades and similar actions that would circumvent the usual modification-prompted-save cycle.
		/// 
		/// Examples would include ForceUpgradeStorageProfile and UpgradeStorageProfileWithUserInteraction.
		/// </summary>
		/// <param name="projectHandle">A project handle from a recent call to <see cref="IObjectManager.LoadProject"/> or
		/// <see cref="IObjectManager.CreateProject"/></param>
		/// <returns><see langword="true"/> if a save is required and no additional upgrades, etc. can occur, 
		/// or <see langword="false"/> otherwise.</returns>
		bool IsSaveCritical(int projectHandle);
	}

	/// <summary>
	/// Interface covering project loading, project storage and related functionalities using explicit X.509 secure certificates
	/// for encryption and signing of ElreVia projects.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager17 : IObjectManager16
	{
		/// <summary>
		/// The list defines which certificates may decrypt the project. GetX509CircleOfTrust
		/// returns the list for the same project.
		/// </summary>
		void EnableX509ProjectEncryption(int nProjectHandle, System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> x509CircleOfTrust);

		System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> GetX509CircleOfTrust(int nProjectHandle);
	}

	/// <summary>
	/// Interface for the purpose of determining, if any, unserializable data
	/// within a given profile.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectManager18 : IObjectManager17
	{
		/// <summary>
		/// Determines any unserializable data within the given profile.
		/// </summary>
		/// <param name="nProjectHandle">The project handle</param>
		/// <param name="profile">The profile</param>
		/// <returns>Any unserializable data within the given profile</returns>
		System.Collections.Generic.IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile);
	}

	/// <summary>
	/// This contains parent and child acceptance checks that are evaluated in the context of a
	/// project handle.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectRelationshipChecker
	{
		bool AcceptsParentObject(int projectHandle, IObjectFactory objectFactory, IObject parentObject);

		bool AcceptsParentObject(int projectHandle, IObject obj, IObject parentObject);

		bool AcceptsChildObject(int projectHandle, IObject obj, Type childObjectType, Type[] embeddedChildObjectTypes);

		/// <summary>
		/// This overload also takes the insertion index, for parents whose children are ordered.
		/// </summary>
		bool AcceptsChildObject(int projectHandle, IOrderedSubObjects obj, Type childObjectType, Type[] embeddedChildObjectTypes, int index);

		/// <summary>
		/// This checks one object against both its parent and its children in a single call. The
		/// result is an integer count or code rather than a bool.
		/// </summary>
		int CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects);
	}

	/// <summary>
	/// Event handler for implementors of the SVInteractionProvider.
	/// </summary>
	[ReleasedDelegate]
	public delegate void SVNodesDragDropInterceptionHandler(object sender, SVNodesDragDropEventArgs e);

	/// <summary>
	/// The Raise methods let a structured view fire the interception events. Subscribers see the
	/// same argument instance and can alter it before the view continues.
	/// </summary>
	[ReleasedInterface]
	public interface ISVInterceptionProvider
	{
		void RaiseNodesRemoving(IStructuredView sender, SVNodesRemovingEventArgs e);

		void RaiseNodesPasting(IStructuredView sender, SVNodesPastingEventArgs e);

		event SVNodesRemovingInterceptionHandler SVNodesRemovingInterception;

		event SVNodesPastingInterceptionHandler SVNodesPastingInterception;
	}

	/// <summary>
	/// This adds copy interception next to the remove and paste interception in the base interface.
	/// </summary>
	[ReleasedInterface]
	public interface ISVInterceptionProvider2 : ISVInterceptionProvider
	{
		void RaiseNodesCopying(IStructuredView sender, SVNodesCopyingEventArgs e);

		event EventHandler<SVNodesCopyingEventArgs> SVNodesCopyingInterception;
	}

	/// <summary>
	/// Reimplements the ISVInterceptionProvider interface to provide interception of Drag and Drop events.
	/// </summary>
	[ReleasedInterface]
	public interface ISVInterceptionProvider3 : ISVInterceptionProvider2
	{
		/// <summary>
		/// Raises the NodesDragDrop event.
		/// </summary>
		/// <param name="sender">The SV instance raising the event.</param>
		/// <param name="e">The arguments containing DragDrop detail information.</param>
		void RaiseNodesDragDrop(IStructuredView sender, SVNodesDragDropEventArgs e);

		/// <summary>
		/// Fires when the user drops a node on a structured view.
		/// </summary>
		event SVNodesDragDropInterceptionHandler SVNodesDragDropInterception;
	}

	/// <summary>
	/// Reimplements the ISVInterceptionProvider interface to provide interception of Drag and Drop events.
	/// </summary>
	[ReleasedInterface]
	public interface ISVInterceptionProvider4 : ISVInterceptionProvider3
	{
		/// <summary>
		/// Raises the NodesDragOver event.
		/// </summary>
		/// <param name="sender">The SV instance raising the event.</param>
		/// <param name="e">The arguments containing DragOver detail information.</param>
		void RaiseNodesDragOver(IStructuredView sender, SVNodesDragOverEventArgs e);

		/// <summary>
		/// Fires when the user drags an entry over a node of a structured view.
		/// </summary>
		event EventHandler<SVNodesDragOverEventArgs> SVNodesDragOverInterception;
	}

	/// <summary>
	/// Reimplements the ISVInterceptionProvider interface to provide interception of Drag and Drop events,
	/// when SV is displayed without project.
	/// </summary>
	[ReleasedInterface]
	public interface ISVInterceptionProvider5 : ISVInterceptionProvider4
	{
		/// <summary>
		/// Raises the DragOverNoProject event.
		/// </summary>
		/// <param name="sender">The SV instance raising the event.</param>
		/// <param name="e">The arguments containing DragDrop detail information.</param>
		void RaiseDragOverNoProject(object sender, SVDragOverNoProjectEventArgs e);

		/// <summary>
		/// Fires when the user drags an entry over a structured view.
		/// </summary>
		event EventHandler<SVDragOverNoProjectEventArgs> SVDragOverNoProjectInterception;

		/// <summary>
		/// Raises the DragDropNoProject event.
		/// </summary>
		/// <param name="sender">The SV instance raising the event.</param>
		/// <param name="e">The arguments containing DragDrop detail information.</param>
		void RaiseDragDropNoProject(object sender, SVDragDropNoProjectEventArgs e);

		/// <summary>
		/// Fires when the user drops an entry on a structured view.
		/// </summary>
		event EventHandler<SVDragDropNoProjectEventArgs> SVDragDropNoProjectInterception;
	}

	/// <summary>
	/// Interface for the property page that allows the resizing of page size, i.e. the page size may be changed by 
	/// the parent page container.
	/// </summary>
	[ReleasedInterface]
	public interface IWizardPageCanAllowResize
	{
		/// <summary>
		/// When this is false, the page container keeps the page size. When true,
		/// AllowedMaximumSize bounds the resize.
		/// </summary>
		bool AllowResize
		{
			get;
		}

		/// <summary>
		/// This is the upper bound for the container when AllowResize is true.
		/// </summary>
		Size AllowedMaximumSize
		{
			get;
		}

	}

	/// <summary>
	/// Interface for a property page has a specific default size, i.e. the page does not size to its parent's
	/// size.
	/// </summary>
	[ReleasedInterface]
	public interface IWizardPageHasDefaultSize
	{
		/// <summary>
		/// The default size of the page.
		/// </summary>
		Size DefaultSize
		{
			// This is the size the page keeps instead of filling its parent.
			get;
		}

	}

	/// <summary>
	/// These are event arguments for a drop on a structured view that has no project, so they carry
	/// no project handle or destination guid.
	/// </summary>
	[ReleasedClass]
	public class SVDragDropNoProjectEventArgs : System.EventArgs
	{
		public SVDragDropNoProjectEventArgs(IDataObject dataObject, DragDropEffects effects)
		{
			// The data object is stored by reference and only exposed through a getter. Handlers
			// share the same instance that the drag source supplied.
			_dataObject = dataObject;
			_effects = effects;
		}

		private IDataObject _dataObject;
		public IDataObject DataObject
		{
			get
			{
				return _dataObject;
			}
		}

		/// <summary>
		/// This is mutable, unlike DataObject, so handlers can change the effect applied to the
		/// drop.
		/// </summary>
		private DragDropEffects _effects;
		public DragDropEffects Effects
		{
			get
			{
				return _effects;
			}
			set
			{
				_effects = value;
			}
		}

	}

	/// <summary>
	/// These are event arguments for dragging over a structured view that has no project. They add
	/// key state and a Handled flag to the data object and effects.
	/// </summary>
	[ReleasedClass]
	public class SVDragOverNoProjectEventArgs : System.EventArgs
	{
		public SVDragOverNoProjectEventArgs(IDataObject dataObject, DragDropEffects effects, int KeyState)
		{
			_dataObject = dataObject;
			// The incoming effects are only the starting value. A handler narrows or widens them
			// through the Effects setter, and the raiser reads the result back after the handlers
			// have run.
			_effects = effects;
			// The key state is kept as the raw integer the caller passed in, with no decoding into
			// key flags. Handlers must interpret the bits themselves.
			_KeyState = KeyState;
		}

		private IDataObject _dataObject;
		public IDataObject DataObject
		{
			get
			{
				return _dataObject;
			}
		}

		private DragDropEffects _effects;
		public DragDropEffects Effects
		{
			get
			{
				return _effects;
			}
			// This setter is the only way for a handler to report the allowed effect back to the
			// structured view. Without it, the effects passed to the constructor would be final.
			set
			{
				_effects = value;
			}
		}

		private int _KeyState;
		public int KeyState
		{
			get
			{
				return _KeyState;
			}
		}

		/// <summary>
		/// This defaults to false. It stays false unless a handler sets it, so code that raises the
		/// event can tell whether any handler took over the drag.
		/// </summary>
		private bool _bHandled;
		public bool Handled
		{
			get
			{
				return _bHandled;
			}
			// A handler sets this to claim the drag-over. Since the setter does no checks, a later
			// handler can still reset it to false.
			set
			{
				_bHandled = value;
			}
		}

	}

	/// <summary>
	/// These are event arguments for a drop onto a node inside a project's structured view.
	/// </summary>
	[ReleasedClass]
	public class SVNodesDragDropEventArgs : System.EventArgs
	{
		/// <summary>
		/// The project handle and destination guid identify the node the drop lands on. Both are
		/// copied as given, and neither is checked against the project.
		/// </summary>
		public SVNodesDragDropEventArgs(int nProjectHandle, Guid guidDestination, IDataObject dataObject, DragDropEffects effects)
		{
			_nProjectHandle = nProjectHandle;
			_guidDestination = guidDestination;
			_dataObject = dataObject;
			_effects = effects;
		}

		private int _nProjectHandle;
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		private Guid _guidDestination;
		public Guid DestinationGuid
		{
			get
			{
				return _guidDestination;
			}
		}

		private IDataObject _dataObject;
		public IDataObject DataObject
		{
			get
			{
				return _dataObject;
			}
		}

		/// <summary>
		/// This is the only writable member of the drop arguments. Project handle, destination and
		/// data object are fixed at construction, so a handler can change the outcome of a drop but
		/// not its target.
		/// </summary>
		private DragDropEffects _effects;
		public DragDropEffects Effects
		{
			get
			{
				return _effects;
			}
			set
			{
				_effects = value;
			}
		}

	}

	/// <summary>
	/// These are event arguments for dragging over a node inside a project's structured view.
	/// </summary>
	[ReleasedClass]
	public class SVNodesDragOverEventArgs : System.EventArgs
	{
		/// <summary>
		/// This takes the same values as the drop arguments plus key state and node selection.
		/// Handled starts out false, because the constructor does not set it.
		/// </summary>
		public SVNodesDragOverEventArgs(int nProjectHandle, Guid guidDestination, IDataObject dataObject, DragDropEffects effects, int KeyState, bool bNodeSelected)
		{
			_nProjectHandle = nProjectHandle;
			_guidDestination = guidDestination;
			_dataObject = dataObject;
			_effects = effects;
			_KeyState = KeyState;
			_bNodeSelected = bNodeSelected;
		}

		private int _nProjectHandle;
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// The destination is stored as a guid rather than a node reference. Handlers resolve it
		/// through the project identified by ProjectHandle.
		/// </summary>
		private Guid _guidDestination;
		public Guid DestinationGuid
		{
			get
			{
				return _guidDestination;
			}
		}

		private IDataObject _dataObject;
		public IDataObject DataObject
		{
			get
			{
				return _dataObject;
			}
		}

		private DragDropEffects _effects;
		public DragDropEffects Effects
		{
			get
			{
				return _effects;
			}
			set
			{
				_effects = value;
			}
		}

		/// <summary>
		/// This defaults to false and is only set by handlers. It lets an interceptor mark the
		/// drag-over as processed, which the drop arguments have no way to express.
		/// </summary>
		private bool _bHandled;
		public bool Handled
		{
			get
			{
				return _bHandled;
			}
			set
			{
				_bHandled = value;
			}
		}

		/// <summary>
		/// This is a raw key-state integer, stored unchanged from the constructor.
		/// </summary>
		private int _KeyState;
		public int KeyState
		{
			get
			{
				return _KeyState;
			}
		}

		/// <summary>
		/// This holds the selection flag as passed by the caller. It is read-only, so handlers can
		/// consult it but not change it.
		/// </summary>
		private bool _bNodeSelected;
		public bool NodeSelected
		{
			get
			{
				return _bNodeSelected;
			}
		}

	}

}

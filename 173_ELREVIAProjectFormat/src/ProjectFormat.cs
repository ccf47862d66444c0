/*
 * Defines the storage-side contracts of a project. An IProjectFormat is handed an
 * IProjectFacadeForStorage, which exposes a handle, a working folder and a meta-object collection.
 * The format loads, saves, verifies and removes objects addressed by Guid, keeps named auxiliary
 * streams and exposes recovery data. IStorageService and IStorageProvider hand out IStorage by
 * configuration, by profile or by stream name, and IV3ProjectFormat adds compression, profile and
 * encryption settings.
 */
namespace ELREVIA.ProjectFormat
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.ComponentModel;
  using PELTELOR.ElreVia.Core.Objects;
  using ELREVIA.ProjectFormat.ProjectContext;
  using ELREVIA.ProjectFormat.Engine;

  [ReleasedInterface()]
  public interface IProjectFormat
  {
    void Initialize(IProjectFacadeForStorage project);

    void Close();

    void OnAfterProjectLoadFinished();

    void Load();

    /// <summary>
    /// One overload names an IProjectContext as the save target; the other takes only the reporter.
    /// </summary>
    void Save(IProjectContext context, IArchiveReporter2 reporter);

    void Save(IArchiveReporter2 reporter);

    ITransactionObjectData CreateTransactionObjectData();

    void FillMetaObject(IMetaObject metaObject);

    /// <summary>
    /// The bool reports success, and the object and any incomplete-deserialization info come back
    /// through out parameters.
    /// </summary>
    bool TryLoadObject(Guid objectGuid, out IObject obj, out IIncompleteDeserializationInfo incompleteDeserializationInfo);

    bool SaveMetaObject(IMetaObject metaObject, bool handleStorageFormatIssues);

    void UnmarkMetaObjectAsDeleted(IMetaObject metaObject);

    void Remove(Guid objectGuid);

    IEnumerable<string> GetAuxiliaries();

    bool ExistsAuxiliary(string name);

    /// <summary>
    /// Put takes a readable stream and Get a writable one, both supplied by the caller.
    /// </summary>
    void PutAuxiliary(string name, Stream readableStream);

    void GetAuxiliary(string name, Stream writableStream);

    IProjectRecovery Recovery { get; }

    void LoadObjectsFromRecovery();

    void Verify(string path, IEnumerable<Guid> projectAttributes, IProjectVerificationInformation projectVerificationInformation);
  }
  [ReleasedInterface()]
  public interface IProjectFormatProfileSupport
  {
    /// <summary>
    /// Declared again, with getter and setter, on IV3ProjectFormat.
    /// </summary>
    IProfileInformation ProfileInformation { get; set; }
  }
  [ReleasedInterface()]
  public interface IStorageService
  {
    /// <summary>
    /// Declares the same three GetStorage overloads as IStorageProvider.
    /// </summary>
    IStorage GetStorage(IProjectConfiguration configuration);
    IStorage GetStorage(string profileName, Profile profile);
    IStorage GetStorage(string streamName);
  }
  [ReleasedInterface()]
  public interface IStorageProvider
  {
    IStorage GetStorage(IProjectConfiguration configuration);
    IStorage GetStorage(string profileName, Profile profile);
    IStorage GetStorage(string streamName);
  }
  [ReleasedInterface()]
  public interface IProjectRecovery
  {
    /// <summary>
    /// Deleted objects can be checked by file name or by object Guid.
    /// </summary>
    bool IsDeletedObject(string stFileName);
    bool IsDeletedObject(Guid objectGuid);
    Stream GetStream(string stFileName);
    bool ExistsAuxiliary(string stFileName);
    Stream GetStreamSharedStorageSchema();
    Stream GetStreamSharedStorageString();
    void IterateWorkingFolder(Action<string> action);
  }

  [ReleasedInterface()]
  public interface IProjectFacadeForStorage
  {
    int Handle { get; }
    string WorkingFolder { get; }
    IMetaObjectsCollection MetaObjects { get; }
    void Load();
    IProjectSource Source { get; }
    void FinishLoad();

    IParentInfo CreateParentInfo(Guid objectGuid);

    void FinishLoadProject(IProgressCallback callback);
  }

  [ReleasedInterface()]
  public interface ITransactionObjectData
  {
    /// <summary>
    /// Store takes one Guid per call, while RestoreAll and CommitAll take no arguments.
    /// </summary>
    void Store(Guid objectGuid);
    void RestoreAll();
    void CommitAll();
  }

  [ReleasedInterface()]
  public interface IMetaObjectsCollection : IReadOnlyCollection<IMetaObject>
  {
    Guid[] ObjectGuids { get; }
    IMetaObject this[Guid objectGuid] { get; }
    bool Contains(Guid objectGuid);
    bool TryGet(Guid objectGuid, out IMetaObject metaObject);
    /// <summary>
    /// The bool sets whether the added meta object is marked for lazy loading.
    /// </summary>
    void Add(IMetaObject metaObject, bool markForLazyLoading);
    void Remove(Guid objectGuid);
  }

  [ReleasedInterface()]
  public interface IEncryptionStrategy
  {
    bool IsEncrypted { get; }
  }

  #region v3

  [ReleasedInterface()]
  public interface IV3ProjectFormat : IProjectFormat
  {
    #region Compression

    /// <summary>
    /// Only the compression level is settable; shared data storage is read-only here.
    /// </summary>
    ProjectCompressionLevel CompressionLevel { get; set; }

    ISharedDataStorage SharedDataStorage { get; }

    #endregion

    #region ProfileSupport

    IProfileInformation ProfileInformation { get; set; }

    /// <summary>
    /// Unserializable types are listed as Guids per Profile, while missing types need no argument.
    /// </summary>
    IEnumerable<Guid> GetUnserializableTypes(Profile profile);

    IEnumerable<MissingTypeInformation2> GetMissingTypes();
    #endregion

    #region Encryption

    IEncryptionStrategy EncryptionStrategy { get; }

    void DisableEncryption();

    #endregion
  }

  #endregion v3
}

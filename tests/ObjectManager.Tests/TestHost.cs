// Test doubles of the host services that the object manager's dependency bag asks for (the host injects one of
// each); the jobs tested store nothing in archives, files or recovery folders, so their members throw.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ELREVIA.Objects.Project;
using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ObjectManager.Tests
{
   /// <summary>
   /// Both Initialize overloads and both Save overloads are implemented explicitly, so they can be
   /// called only through IArchiveWriter or IArchiveWriter2, and each of them throws
   /// NotSupportedException.
   /// </summary>
   [TypeGuid("{464117A2-DD31-4E8B-BE7C-64CF7B4AF976}")]
   public class TestArchiveWriter : IArchiveWriter2
   {
      /// <summary>
      /// Because the implementation is explicit, calling this on a variable typed as
      /// TestArchiveWriter does not compile; callers have to go through the interface.
      /// </summary>
      void IArchiveWriter.Initialize(string stFileName, Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Initialize(Stream stream, Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Save(IArchivable rootObject) => throw new NotSupportedException();
      ISharedDataStorage IArchiveWriter2.CreateSharedDataStorage() => throw new NotSupportedException();
      void IArchiveWriter2.Save(IArchivable obj, ISharedDataStorage sds) => throw new NotSupportedException();
   }

   /// <summary>
   /// Every reader member throws, so loading or filling an archivable object through this reader
   /// fails.
   /// </summary>
   [TypeGuid("{472AABD2-73EF-4DF9-A004-564A7E8B0355}")]
   public class TestArchiveReader : IArchiveReader2
   {
      void IArchiveReader.Initialize(string stFileName) => throw new NotSupportedException();
      void IArchiveReader.Initialize(Stream stream) => throw new NotSupportedException();
      IArchivable IArchiveReader.Load() => throw new NotSupportedException();
      void IArchiveReader.Fill(IArchivable obj) => throw new NotSupportedException();
   }

   /// <summary>
   /// Both recovery calls throw: neither a recovery path nor recovery information is available.
   /// </summary>
   [TypeGuid("{C009AAA8-E383-4EFE-8D9D-AC4684558FCD}")]
   public class TestProjectRecoveryService : IProjectRecoveryService
   {
      string IProjectRecoveryService.GetPath(string stRecoveryDirectory, ProjectRecoveryFiles file) => throw new NotSupportedException();
      IProjectRecoveryInformation IProjectRecoveryService.ReadRecoveryInformation(string stRecoveryDirectory) => throw new NotSupportedException();
   }

   /// <summary>
   /// Every IStorage member throws, including queries such as ExistsFile and ExistsDirectory, so
   /// even a check for a file fails instead of answering false.
   /// </summary>
   [TypeGuid("{FEBDF3BC-DA32-4922-B857-9CD6D754D656}")]
   public class TestStorage : IStorage
   {
      StorageEntry IStorage.WriteFile(Uri url, byte[] content) => throw new NotSupportedException();
      ITransactionalStream IStorage.OpenWriteFile(Uri url, int bufferSize) => throw new NotSupportedException();
      IEnumerable<StorageEntry> IStorage.WriteFiles(IEnumerable<Tuple<Uri, byte[]>> urlsAndContent) => throw new NotSupportedException();
      IEnumerable<ITransactionalStream> IStorage.OpenWriteFiles(IEnumerable<Uri> urls, int bufferSize) => throw new NotSupportedException();
      Stream IStorage.OpenReadFile(Uri url) => throw new NotSupportedException();
      IEnumerable<Stream> IStorage.OpenReadFiles(IEnumerable<Uri> urls) => throw new NotSupportedException();
      StorageEntry IStorage.MoveFile(Uri oldUrl, Uri newUrl) => throw new NotSupportedException();
      IEnumerable<StorageEntry> IStorage.MoveFiles(IEnumerable<Tuple<Uri, Uri>> oldAndNewUrls) => throw new NotSupportedException();
      StorageEntry IStorage.MoveDirectory(Uri oldUrl, Uri newUrl) => throw new NotSupportedException();
      IEnumerable<StorageEntry> IStorage.MoveDirectories(IEnumerable<Tuple<Uri, Uri>> oldAndNewUrls) => throw new NotSupportedException();
      StorageEntry IStorage.CopyFile(Uri sourceUrl, Uri destinationUrl, bool overwrite) => throw new NotSupportedException();
      IEnumerable<StorageEntry> IStorage.CopyFiles(IEnumerable<Tuple<Uri, Uri>> sourceAndDestinationUrls, bool overwrite) => throw new NotSupportedException();
      bool IStorage.ExistsFile(Uri url) => throw new NotSupportedException();
      IEnumerable<bool> IStorage.ExistFiles(IEnumerable<Uri> urls) => throw new NotSupportedException();
      void IStorage.DeleteFile(Uri url) => throw new NotSupportedException();
      IEnumerable<bool> IStorage.DeleteFiles(IEnumerable<Uri> urls) => throw new NotSupportedException();
      bool IStorage.ExistsDirectory(Uri url) => throw new NotSupportedException();
      void IStorage.CreateDirectory(Uri url) => throw new NotSupportedException();
      void IStorage.DeleteDirectory(Uri url) => throw new NotSupportedException();
      void IStorage.DeleteDirectories(IEnumerable<Uri> urls) => throw new NotSupportedException();
      void IStorage.DeleteEmptySubDirectoriesRecursively(Uri urlParentDirectory) => throw new NotSupportedException();
      Uri IStorage.GetDirectoryName(Uri url) => throw new NotSupportedException();
      IEnumerable<Uri> IStorage.GetDirectoryNames(IEnumerable<Uri> urls) => throw new NotSupportedException();
      Uri IStorage.GetPathRoot(Uri url) => throw new NotSupportedException();
      IEnumerable<Uri> IStorage.GetPaths(Uri sourceDir, bool asRelativePaths) => throw new NotSupportedException();
      /// <summary>
      /// Reading DirectorySeparator throws as well.
      /// </summary>
      char IStorage.DirectorySeparator => throw new NotSupportedException();
      StorageEntry IStorage.GetStorageEntry(Uri path) => throw new NotSupportedException();
   }
}

namespace ObjectManager.Tests
{
   /// <summary>The host engine: no frame, no open editors.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : PELTELOR.ElreVia.Core.IEngine10
   {
      /// <summary>
      /// A null frame tells callers there is no user interface.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      /// <summary>
      /// Unlike the resource members of the engine in the object-command tests, these properties
      /// return null instead of throwing, so a caller that uses them gets NullReferenceException.
      /// </summary>
      public PELTELOR.ElreVia.Core.IMessageService MessageService => null;
      public PELTELOR.ElreVia.Core.IResourceManager ResourceManager => null;
      /// <summary>
      /// Each read builds a new TestOEMCustomization. It holds no state, so separate instances
      /// answer alike.
      /// </summary>
      public PELTELOR.ElreVia.Core.IOEMCustomization OEMCustomization => new TestOEMCustomization();
      /// <summary>
      /// Runs the delegate synchronously on the calling thread and returns its result, whatever
      /// bAsync says. An exception thrown by the delegate comes back wrapped in
      /// TargetInvocationException, because DynamicInvoke wraps it.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are stored, but nothing in this class raises either event.
      /// </summary>
      public event PELTELOR.ElreVia.Core.ExitingEventHandler Exiting;
      public event PELTELOR.ElreVia.Core.EngineStateHandler UIReady;
   }
}

namespace ObjectManager.Tests
{
   /// <summary>An installation without customization values.</summary>
   public class TestOEMCustomization : PELTELOR.ElreVia.Core.IOEMCustomization
   {
      /// <summary>
      /// Reports no value for any section and key, and GetValue throws for every key.
      /// </summary>
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => throw new NotSupportedException();
   }
}

/*
 * Gets the default IStorage the way the object manager's dependency bag receives it and checks
 * that it is a FileSystemStorage. It then writes a project file through a transactional stream and
 * commits it, and opens a second write that is never committed. The first content must survive,
 * the project's folder must exist as a directory entry, and no file with "~" appended must remain.
 * The temp folder is removed afterwards.
 */
using System;
using System.IO;
using System.Text;
using ELREVIA.ProjectFormat;
using ELREVIA.Storages;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ProjectFormat.Tests
{
    public class FileSystemStorageTests
    {
        /// <summary>The default storage as the object manager's dependency bag asks for it.</summary>
        private class StorageBag
        {
            [InjectSingleInstance(Optional = false)]
            public ISingleInstanceProvider<IStorage> StorageProvider { get; private set; }
        }

        [Fact]
        public void ProjectWrittenTransactionallyIsReadBackAndUncommittedRewriteKeepsIt()
        {
            // The installation is the test folder, its plug-ins beside the tests, as the host is set up.
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FileSystemStorageTests).Assembly.Location));
            // "." makes the plug-ins folder the root folder itself, where the test assembly sits.
            ComponentManager.SetRelativePlugInsFolder(".");
            var bag = new StorageBag();
            ComponentModel.Singleton.InjectDependencies(bag, typeof(StorageBag));
            // The provider creates the storage instance that the type check and every call below
            // use.
            IStorage storage = bag.StorageProvider.Create();
            Assert.IsType<FileSystemStorage>(storage);

            string folder = Path.Combine(Path.GetTempPath(), "H164-" + Guid.NewGuid().ToString("N"));
            var project = new Uri("file://" + Path.Combine(folder, "Demo", "Demo.project"));
            try
            {
                using (ITransactionalStream stream = storage.OpenWriteFile(project))
                {
                    byte[] content = Encoding.UTF8.GetBytes("first");
                    stream.WritableStream.Write(content, 0, content.Length);
                    // Commit returns the written entry, named by the last path segment.
                    StorageEntry entry = stream.Commit();
                    Assert.Equal("Demo.project", entry.Name);
                }
                using (ITransactionalStream stream = storage.OpenWriteFile(project))
                {
                    // Disposed without Commit, so this byte must not replace the committed
                    // content.
                    stream.WritableStream.WriteByte(0x41);
                }

                using (var reader = new StreamReader(storage.OpenReadFile(project)))
                {
                    Assert.Equal("first", reader.ReadToEnd());
                }
                // The folder "Demo" did not exist before the first write, so this shows writing a
                // file creates its parent folders.
                Assert.Equal(FileEntryType.Directory, storage.GetStorageEntry(new Uri("file://" + Path.Combine(folder, "Demo"))).Type);
                // After a commit and a discarded write, no file named like the project with "~"
                // appended remains.
                Assert.False(File.Exists(project.LocalPath + "~"));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}

// Stand-in for the Xceed file system and zip classes that 039 (EASY PC Diagnostics) calls (not
// served by a registry): folders on disk and inside a zip archive, creating, writing and copying
// files between them; the zip work goes to the served DotNetZip package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Xceed.FileSystem;

namespace Xceed.FileSystem
{
    public class FileSystemIOException : IOException
    {
        public FileSystemIOException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public abstract partial class AbstractFile
    {
        /// <summary>
        /// The share argument is ignored and the file opens the same way as the parameterless
        /// OpenRead, whereas Xceed's overload opens the file with the sharing mode it is given.
        /// </summary>
        public Stream OpenRead(FileShare share)
        {
            return OpenRead();
        }

        public virtual Stream OpenWrite(bool overwrite)
        {
            throw new NotSupportedException("The file cannot be written.");
        }

        /// <summary>Copies the file into the folder under its own name.</summary>
        public void CopyTo(AbstractFolder folder, bool replaceExistingFiles)
        {
            try
            {
                using (Stream source = OpenRead())
                using (Stream target = folder.CreateFile(Name, replaceExistingFiles).OpenWrite(replaceExistingFiles))
                {
                    source.CopyTo(target);
                }
            }
            catch (IOException exception)
            {
                throw new FileSystemIOException(exception.Message, exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new FileSystemIOException(exception.Message, exception);
            }
        }

        /// <summary>Copies the file over the given file, which it returns.</summary>
        public AbstractFile CopyTo(AbstractFile file, bool replaceExistingFile)
        {
            using (Stream source = OpenRead())
            using (Stream target = file.OpenWrite(replaceExistingFile))
            {
                source.CopyTo(target);
            }

            return file;
        }
    }

    public partial class DiskFile
    {
        public override Stream OpenWrite(bool overwrite)
        {
            if (!overwrite && Exists)
            {
                throw new FileSystemIOException("The file exists already.", null);
            }

            return new FileStream(FullName, FileMode.Create, FileAccess.Write);
        }
    }

    /// <summary>
    /// IsRoot and ParentFolder keep false and null for every folder here, including the root folder
    /// of a zip archive, whereas Xceed reports the root and the folder above.
    /// </summary>
    public abstract class AbstractFolder
    {
        /// <summary>Whether the folder is the root of its file system (a folder on disk says no).</summary>
        public virtual bool IsRoot => false;

        /// <summary>The folder above (none for a folder on disk).</summary>
        public virtual AbstractFolder ParentFolder => null;

        public abstract string Name { get; }

        public abstract string FullName { get; }

        public abstract bool Exists { get; }

        /// <summary>The file of that name in this folder, whether it exists or not.</summary>
        public abstract AbstractFile GetFile(string name);

        /// <summary>The folder of that name (a rooted name starts at the top), whether it exists or not.</summary>
        public abstract AbstractFolder GetFolder(string name);

        public abstract AbstractFolder CreateFolder(string name);

        public abstract AbstractFile[] GetFiles(bool recursive, params object[] filters);

        public abstract AbstractFolder[] GetFolders(bool recursive);

        /// <summary>
        /// The overwrite argument is ignored and no file is made: the folder is created if it is
        /// missing and the file object is handed back unwritten, so the file comes into being only
        /// through OpenWrite, whereas Xceed's CreateFile creates the file.
        /// </summary>
        public AbstractFile CreateFile(string name, bool overwrite)
        {
            CreateFolder(string.Empty);
            return GetFile(name);
        }

        /// <summary>Copies this folder with its files and subfolders into the target folder.</summary>
        public void CopyTo(AbstractFolder destination, bool replaceExistingFiles)
        {
            AbstractFolder target = destination.CreateFolder(Name);
            foreach (AbstractFile file in GetFiles(false))
            {
                file.CopyTo(target, replaceExistingFiles);
            }

            foreach (AbstractFolder folder in GetFolders(false))
            {
                folder.CopyTo(target, replaceExistingFiles);
            }
        }

        /// <summary>
        /// Only string filters count here, as wildcards with * and ? matched against the whole name
        /// without regard to case; filter objects of other types, which Xceed also accepts, are
        /// passed over, so a list holding only those matches no file.
        /// </summary>
        protected static bool Matches(string fileName, object[] filters)
        {
            return filters == null || filters.Length == 0 || filters.OfType<string>().Any(filter =>
                Regex.IsMatch(fileName, "^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
        }
    }

    public class DiskFolder : AbstractFolder
    {
        private readonly DirectoryInfo directory;

        public DiskFolder(string fullName)
        {
            directory = new DirectoryInfo(fullName);
        }

        public override string Name => directory.Name;

        public override string FullName => directory.FullName;

        public override bool Exists => Directory.Exists(directory.FullName);

        public override AbstractFile GetFile(string name) => new DiskFile(Path.Combine(directory.FullName, name));

        public override AbstractFolder GetFolder(string name) => new DiskFolder(Path.Combine(directory.FullName, name));

        public override AbstractFolder CreateFolder(string name)
        {
            AbstractFolder folder = GetFolder(name);
            Directory.CreateDirectory(folder.FullName);
            return folder;
        }

        public override AbstractFile[] GetFiles(bool recursive, params object[] filters)
        {
            return directory.GetFiles("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                            .Where(file => Matches(file.Name, filters))
                            .Select(file => (AbstractFile)new DiskFile(file.FullName)).ToArray();
        }

        public override AbstractFolder[] GetFolders(bool recursive)
        {
            return directory.GetDirectories("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                            .Select(folder => (AbstractFolder)new DiskFolder(folder.FullName)).ToArray();
        }
    }
}

namespace Xceed.Zip
{
    public partial class ZipArchive
    {
        /// <summary>The zip file that holds the archive.</summary>
        public AbstractFile ZipFile => zipFile;

        public AbstractFolder RootFolder => new ZippedFolder(this, string.Empty);

        public AbstractFile CreateFile(string name, bool overwrite) => RootFolder.CreateFile(name, overwrite);

        /// <summary>The entry names of the archive; an archive not written yet has none.</summary>
        private List<string> EntryNames()
        {
            if (!zipFile.Exists)
            {
                return new List<string>();
            }

            using (var stream = zipFile.OpenRead())
            using (var zip = Ionic.Zip.ZipFile.Read(stream))
            {
                return zip.Entries.Select(entry => entry.FileName).ToList();
            }
        }

        /// <summary>Reads the archive, lets the action change it and writes it back.</summary>
        private void Update(Action<Ionic.Zip.ZipFile> change)
        {
            var content = new MemoryStream();
            if (zipFile.Exists)
            {
                using (var stream = zipFile.OpenRead())
                {
                    stream.CopyTo(content);
                }

                content.Position = 0;
            }

            using (var zip = content.Length > 0 ? Ionic.Zip.ZipFile.Read(content) : new Ionic.Zip.ZipFile())
            {
                change(zip);
                using (var target = zipFile.OpenWrite(true))
                {
                    zip.Save(target);
                }
            }
        }

        private class ZippedFolder : AbstractFolder
        {
            private readonly ZipArchive archive;
            private readonly string path;

            public ZippedFolder(ZipArchive archive, string path)
            {
                this.archive = archive;
                this.path = path.Trim('/');
            }

            private string Prefix => path.Length == 0 ? string.Empty : path + "/";

            public override string Name => path.Split('/').Last();

            public override string FullName => "\\" + path.Replace('/', '\\');

            public override bool Exists => path.Length == 0 ? archive.zipFile.Exists : archive.EntryNames().Any(name => name.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase));

            public override AbstractFile GetFile(string name) => new ZippedEntryFile(archive, Prefix + name.Replace('\\', '/'));

            public override AbstractFolder GetFolder(string name)
            {
                string relative = name.Replace('\\', '/');
                return new ZippedFolder(archive, relative.StartsWith("/") ? relative : Prefix + relative);
            }

            public override AbstractFolder CreateFolder(string name)
            {
                var folder = (ZippedFolder)GetFolder(name);
                if (!folder.Exists)
                {
                    archive.Update(zip =>
                    {
                        if (folder.Prefix.Length > 0)
                        {
                            zip.AddDirectoryByName(folder.Prefix);
                        }
                    });
                }

                return folder;
            }

            public override AbstractFile[] GetFiles(bool recursive, params object[] filters)
            {
                return archive.EntryNames()
                              .Where(name => !name.EndsWith("/") && name.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
                              .Where(name => recursive || !name.Substring(Prefix.Length).Contains('/'))
                              .Where(name => Matches(name.Split('/').Last(), filters))
                              .Select(name => (AbstractFile)new ZippedEntryFile(archive, name)).ToArray();
            }

            public override AbstractFolder[] GetFolders(bool recursive)
            {
                var folders = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string name in archive.EntryNames().Where(name => name.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)))
                {
                    string[] parts = name.Substring(Prefix.Length).Split('/');
                    for (int depth = 1; depth < parts.Length && (recursive || depth == 1); depth++)
                    {
                        folders.Add(Prefix + string.Join("/", parts.Take(depth)));
                    }
                }

                return folders.Select(folder => (AbstractFolder)new ZippedFolder(archive, folder)).ToArray();
            }
        }

        private class ZippedEntryFile : AbstractFile
        {
            private readonly ZipArchive archive;
            private readonly string name;

            public ZippedEntryFile(ZipArchive archive, string name)
            {
                this.archive = archive;
                this.name = name;
            }

            public override string Name => Path.GetFileName(name);

            public override bool Exists => archive.EntryNames().Contains(name);

            public override Stream OpenRead() => new ZippedFile(archive, name).OpenRead();

            /// <summary>The written bytes go into the archive when the stream is closed.</summary>
            public override Stream OpenWrite(bool overwrite)
            {
                if (!overwrite && Exists)
                {
                    throw new FileSystemIOException("The file exists already.", null);
                }

                return new EntryStream(bytes => archive.Update(zip => zip.UpdateEntry(name, bytes)));
            }
        }

        private class EntryStream : MemoryStream
        {
            private readonly Action<byte[]> store;
            private bool stored;

            public EntryStream(Action<byte[]> store)
            {
                this.store = store;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && !stored)
                {
                    stored = true;
                    store(ToArray());
                }

                base.Dispose(disposing);
            }
        }
    }
}

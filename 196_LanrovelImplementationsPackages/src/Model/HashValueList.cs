namespace Lanrovel.Implementations.Packages.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Xml;

    using Engineering;
    using Engineering.PackageDictionaries.Dictionary;
    using Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// A HashValueList is the in-memory presentation of the file downloaded from the server.
    /// </summary>
    internal class HashValueList : IHashValueList, IDisposable
    {
        private readonly Dictionary<string, HashValue> hashValues = new Dictionary<string, HashValue>();
        private FileInfo hashListFile;
        private const string PackageContentHashListNode = "PackageContentHashList";
        private const string ServerNode = "Server";
        private const string ServerAddressAttribute = "Address";
        private readonly ITracing tracing;

        public HashValueList()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Sets the file to save the download information in.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <exception cref="System.ArgumentNullException">file</exception>
        /// <exception cref="System.ArgumentException">'file' is not valid (no directory exists)</exception>
        public void SetHashListFile(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            // The watcher below needs a directory to watch.
            if (file.DirectoryName == null)
            {
                throw new ArgumentException("'file' is not valid (no directory exists)");
            }

            this.hashListFile = file;

            // The previous watcher is detached and disposed first, so only one watcher raises Read
            // calls.
            if (this.hashFileWatcher != null)
            {
                this.hashFileWatcher.Changed -= this.hashFileWatcher_Changed;
                this.hashFileWatcher.EnableRaisingEvents = false;
                this.hashFileWatcher.Dispose();
            }
            this.hashFileWatcher = new FileSystemWatcher(file.DirectoryName, file.Name);
            this.hashFileWatcher.Changed += this.hashFileWatcher_Changed;
            this.hashFileWatcher.EnableRaisingEvents = true;

            // If the file is missing or unreadable, it is deleted and watched again, and the
            // entries stay empty until a later Write.
            if (!Read())
            {
                var newFile = new FileInfo(file.FullName);
                this.hashListFile = newFile;

                if (this.hashFileWatcher != null)
                {
                    this.hashFileWatcher.Changed -= this.hashFileWatcher_Changed;
                    this.hashFileWatcher.EnableRaisingEvents = false;
                    this.hashFileWatcher.Dispose();
                }

                // Make sure the hashFileWatcher no longer monitors the old file
                // before it is deleted.
                if (file.Exists)
                {
                    // The file might be read-only, which would cause the deletion to fail.
                    // Remove the read-only flag first
                    if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // Clearing read-only first lets Delete succeed on a protected file.
                        file.Attributes = file.Attributes & ~FileAttributes.ReadOnly;
                    }
                    file.Delete();
                }

                if (newFile.DirectoryName == null)
                {
                    return;
                }

                this.hashFileWatcher = new FileSystemWatcher(newFile.DirectoryName, newFile.Name);
                this.hashFileWatcher.Changed += this.hashFileWatcher_Changed;
                this.hashFileWatcher.EnableRaisingEvents = true;

                Read();
            }
        }

        /// <summary>
        /// Adds a new server to the list, or updates the hash value of an existing one.
        /// </summary>
        /// <param name="name">The server address</param>
        /// <param name="value">The hash value of the server.</param>
        public virtual void Add(string name, HashValue value)
        {
            // Adding an existing server address replaces its hash, so each address occurs once.
            if (this.hashValues.ContainsKey(name))
            {
                this.hashValues[name] = value;
            }
            else
            {
                this.hashValues.Add(name, value);
            }
        }

        /// <summary>
        /// Determines if a hash value exists for a certain server.
        /// </summary>
        /// <param name="name">The server address</param>
        /// <returns>True if a hash value is known for the server, false otherwise</returns>
        public virtual bool Contains(string name)
        {
            return this.hashValues.ContainsKey(name);
        }

        /// <summary>
        /// A list of server addresses present in this instance of the hash value list.
        /// </summary>
        public Engineering.IReadOnlyCollection<string> Names => new Engineering.ReadOnlyCollection<string>(this.hashValues.Keys);

        /// <summary>
        /// Gets or sets the hash value of a server.
        /// </summary>
        /// <param name="name">The server address</param>
        /// <returns>The hash value of the server, null if not found</returns>
        public virtual HashValue this[string name]
        {
            get
            {
                // Unknown addresses return null instead of throwing; the setter adds or replaces.
                if (this.hashValues.ContainsKey(name))
                {
                    return this.hashValues[name];
                }
                return null;
            }
            set
            {
                this.hashValues[name] = value;
            }
        }

        /// <summary>
        /// Static, so every instance and the static IsHashList share one lock on file access.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// Specifies if a file hash list is a hash list
        /// </summary>
        /// <param name="hashFile"></param>
        /// <returns>True, when the file contains a hash list, otherwise false</returns>
        public static bool IsHashList(FileInfo hashFile)
        {
            if (hashFile.Exists == false)
            {
                return false;
            }

            lock (lockObject)
            {
                // A null XmlResolver keeps the load from fetching external entities or DTDs.
                var document = new XmlDocument { XmlResolver = null };

                try
                {
                    document.Load(hashFile.FullName);

                    // Only the root element name is checked; the content is not validated.
                    if (document.DocumentElement == null || document.DocumentElement.Name != PackageContentHashListNode)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            this.hashValues.Clear();
        }

        public bool Read()
        {
            // Cleared before anything else, so a failed read always leaves the list empty.
            this.hashValues.Clear();

            this.hashListFile.Refresh();
            if (this.hashListFile.Exists == false)
            {
                return false;
            }

            lock (lockObject)
            {
                var document = new XmlDocument { XmlResolver = null };

                try
                {
                    document.Load(this.hashListFile.FullName);
                    var servers = document.DocumentElement?.SelectNodes(ServerNode);
                    if (servers != null)
                    {
                        foreach (XmlElement element in servers)
                        {
                            var serverAddress = PackageHelper.GetAttributeValue(element, ServerAddressAttribute);

                            if (!string.IsNullOrEmpty(serverAddress))
                            {
                                // Only the first child element holds the hash; servers with no
                                // readable hash are skipped.
                                var hashValue = HashValueReader.Read(element.FirstChild as XmlElement);

                                if (hashValue != null)
                                {
                                    this.Add(serverAddress, hashValue);
                                }
                            }
                        }

                        // True even when no server entries were read, as long as a root element
                        // exists.
                        return true;
                    }

                    return false;
                }
                catch (XmlException exception)
                {
                    this.tracing.Exception(exception);
                    return false;
                }
                catch (Exception exception)
                {
                    this.tracing.Exception(exception);
                    return false;
                }
            }
        }

        public void Write()
        {
            lock (lockObject)
            {
                var document = new XmlDocument();
                var contentHashList = document.CreateElement(PackageContentHashListNode);
                document.AppendChild(contentHashList);

                foreach (var pair in this.hashValues)
                {
                    var serverElement = document.CreateElement(ServerNode);
                    contentHashList.AppendChild(serverElement);
                    PackageHelper.SetAttributeValue(serverElement, ServerAddressAttribute, pair.Key);
                    var value = pair.Value;

                    if (value != null)
                    {
                        // Value is null if something went wrong, in that case we don't want to have an element inside.
                        HashValueWriter.Write(value, serverElement, document);
                    }
                }

                // Events are paused so this instance's own save does not trigger a re-read.
                this.hashFileWatcher.EnableRaisingEvents = false;

                try
                {
                    document.Save(this.hashListFile.FullName);
                }
                // Retry once in case file is locked
                catch (IOException)
                {
                    // A single retry after one second; if that fails too, the error is traced and
                    // the entries stay unsaved.
                    Thread.Sleep(1000);
                    try
                    {
                        document.Save(this.hashListFile.FullName);
                    }
                    catch (Exception exception)
                    {
                        this.tracing.Exception(exception);
                    }
                }

                this.hashFileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Runs on a watcher thread; the shared lock keeps it from overlapping a Write or another
        /// Read.
        /// </summary>
        private void hashFileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            lock (lockObject)
            {
                if (e.ChangeType == WatcherChangeTypes.Changed)
                {
                    this.Read();
                }
            }
        }

        private bool disposed;
        private FileSystemWatcher hashFileWatcher;

        public void Dispose()
        {
            if (!disposed)
            {
                this.hashFileWatcher?.Dispose();

                disposed = true;
            }
        }
    }
}

/*
 * Represents files the web visualization serves. Each keeps only the last part of its given name
 * and returns its content from GetContent as a Task of Stream typed as object. Content comes from
 * a local file opened on demand, a byte array held in memory, an embedded image fetched on the
 * primary thread, or a manifest resource of this assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject
{
    internal abstract class WebvisuFileBase : IWebvisuFile
    {
        protected readonly string _fileName;

        protected WebvisuFileBase(string fileName)
        {
            Debug.Assert(fileName != null, "fileName != null");
            // Directory parts are dropped, so "a\\b\\c.js" is stored as "c.js".
            _fileName = Path.GetFileName(fileName);
        }

        public virtual string FileName
        {
            get { return _fileName; }
        }

        public abstract object GetContent();
    }

    internal class FileBasedWebvisuFile : WebvisuFileBase
    {
        private readonly string _path;

        internal FileBasedWebvisuFile(string fileName, string localPath) : base(fileName)
        {
            Debug.Assert(!string.IsNullOrEmpty(localPath), "!string.IsNullOrEmpty(localPath)");
            _path = localPath;
        }

        public override object GetContent()
        {
            // Opens a new stream on every call; nothing here disposes it.
            return Task.FromResult((Stream) AuthFile.OpenRead(_path));
        }
    }

    internal class BytesBasedWebvisuFile : WebvisuFileBase
    {
        private readonly byte[] _data;

        internal BytesBasedWebvisuFile(string fileName, byte[] data) : base(fileName)
        {
            Debug.Assert(data != null, "data != null");
            _data = data;
        }

        /// <summary>
        /// Copies the whole stream into an array. The position is reset to 0 before reading and
        /// again afterwards, so the MemoryDataFile can still be read from the start. The stream
        /// stays open because leaveOpen is true.
        /// </summary>
        internal BytesBasedWebvisuFile(MemoryDataFile baseFile) : base(baseFile.FileName)
        {
            Debug.Assert(baseFile != null, "baseFile != null");
            Debug.Assert(baseFile.Stream.CanSeek, "baseFile.Stream.CanSeek");
            baseFile.Stream.Position = 0;
            using (var reader = new BinaryReader(baseFile.Stream, Encoding.Unicode, true))
            {
                _data = reader.ReadBytes((int) baseFile.Stream.Length);
            }
            baseFile.Stream.Position = 0;
        }

        public override object GetContent()
        {
            // Each call wraps the same shared array in a fresh stream.
            return Task.FromResult((Stream) new ChunkedMemoryStream(_data));
        }
    }

    internal class EmbeddedImageBasedWebvisuFile : WebvisuFileBase
    {
        private readonly string _fileId;
        private readonly int _projectHandle;
        private readonly Guid _objectGuid;

        internal EmbeddedImageBasedWebvisuFile(string fileName, string fileId, int projectHandle, Guid objectGuid) : base(fileName)
        {
            Debug.Assert(fileId != null, "fileId != null");
            _fileId = fileId;
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// The lookup runs on the primary thread. The task completes with the image data, or faults
        /// when no file reference is found or the lookup throws.
        /// </summary>
        public override object GetContent()
        {
            TaskCompletionSource<Stream> tcs = new TaskCompletionSource<Stream>();
            InvokeInPrimary(() =>
            {
                try
                {
                    IFileReference file = Utilities.GetFileReferenceById(_fileId, _projectHandle, _objectGuid);
                    if (file != null)
                    {
                        tcs.SetResult(new ChunkedMemoryStream(file.GetPhysicalData()));
                    }
                    else
                    {
                        tcs.SetException(new Exception("Retrieving file reference failed"));
                    }
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            return tcs.Task;
        }

        private void InvokeInPrimary(Action action)
        {
            Debug.Assert(action != null, "action != null");
            APEnvironment.Engine.InvokeInPrimaryThread(action, null, true);
        }
    }

    internal class ResourceStreamBasedWebvisuFile : WebvisuFileBase
    {
        private readonly string _accessPath;

        internal ResourceStreamBasedWebvisuFile(string fileName, string accessPath = null)
            : base(fileName)
        {
            Debug.Assert(fileName != null, "fileName != null");
            if (accessPath == null)
            {
                // Example: "webvisu.css" becomes
                // "PELTELOR.ElreVia.VisualObject.Resources.webvisu.css".
                accessPath = ("PELTELOR.ElreVia.VisualObject.Resources." + fileName);
            }
            _accessPath = accessPath;
        }

        public override object GetContent()
        {
            // GetManifestResourceStream returns null for an unknown name, so the task then carries
            // null.
            return Task.FromResult(Assembly.GetAssembly(GetType()).GetManifestResourceStream(_accessPath));
        }
    }
}

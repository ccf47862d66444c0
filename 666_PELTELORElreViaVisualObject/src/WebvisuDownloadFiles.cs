using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// This class is the base class for all web visualization files, which must be 
    /// transmitted to the device. It holds a duplicated version of the real file,
    /// because it might be the best to avoid dependencies to the interface IFileReference
    /// for all visual object functions. Especially in Insight the IFileReference won't be
    /// valid outside of the virtual file object impementation.
    /// This class also holds the access path, which under the web visualization scenario
    /// is the access path to the project's file system located on the device.
    /// </summary>
    internal abstract class WebvisuDownloadFile
    {
        internal string _accessPath;

        internal string _fileName;

        internal abstract byte[] FileContent { get; }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The assert will make it clear at compile time that this is wrong")]
        public WebvisuDownloadFile(string accessPath)
        {
            Debug.Assert(!string.IsNullOrEmpty(accessPath), "string.IsNullOrEmpty(accessPath)");
            _accessPath = accessPath;
            _fileName = DeriveFileName(_accessPath);
        }

        private static string DeriveFileName(string accessPath)
        {
            Debug.Assert(! string.IsNullOrEmpty(accessPath), "!string.IsNullOrEmpty(accessPath)");
            // Only the last dot-separated part is used, so "A.B.C" gives "C.js"; a path without a
            // dot gives the whole path plus ".js".
            var objPath = accessPath.Split('.');
            Debug.Assert(objPath.Length > 0, "objPath.Length > 0");
            return objPath[objPath.Length - 1] + ".js";
        }

        internal string AccessPath
        {
            get { return _accessPath; }
        }

        internal string FileName
        {
            get { return _fileName; }
            set
            {
                Debug.Assert(! string.IsNullOrEmpty(value), "!string.IsNullOrEmpty(value)");
                _fileName = value;
            }
        }
    }

    /// <summary>
    /// This class represents extensions like TextLists or
    /// CCs. They are provided by a virtual file object. The 
    /// FO provides a GetPhysicalData method, which returns
    /// the content, when necessary.
    /// </summary>
    internal class WebvisuExtension : WebvisuDownloadFile
    {
        private IExternalFileObject _fo;

        internal WebvisuExtension(string accessPath, IExternalFileObject fo) : base(accessPath)
        {
            Debug.Assert(fo != null, "fo != null");
            Debug.Assert(fo.FileReference != null, "fo.FileReference != null");
            _fo = fo;
        }

        internal override byte[] FileContent
        {
            // The content is fetched from the file object again on every read, not cached.
            get { return _fo.FileReference.GetPhysicalData(); }
        }
    }

    internal class Html5Control : WebvisuDownloadFile
    {
        private readonly IHtml5VisualElementIdentification _html5Element;
        private readonly byte[] _content;
        private readonly string _originalFileName;

        public Html5Control(IHtml5VisualElementIdentification html5Element, string accessPath, byte[] content) : base(accessPath)
        {
            _html5Element = html5Element;
            _content = content;
            // Replaces the base-class name with the last backslash-separated part, with no ".js"
            // added; "dir\\ctrl.js" gives "ctrl.js".
            _fileName = DeriveFileName(_accessPath);
            // Kept separately because FileName can later be changed through its setter.
            _originalFileName = _fileName;
        }

        private static string DeriveFileName(string accessPath)
        {
            Debug.Assert(!string.IsNullOrEmpty(accessPath), "!string.IsNullOrEmpty(accessPath)");
            var objPath = accessPath.Split('\\');
            Debug.Assert(objPath.Length > 0, "objPath.Length > 0");
            return objPath[objPath.Length - 1];
        }

        internal string OriginalFileName { get { return _originalFileName; } }

        internal IHtml5VisualElementIdentification Html5VisualElementIdentification { get { return _html5Element; } }
        internal override byte[] FileContent
        {
            get { return _content; }
        }
    }
}

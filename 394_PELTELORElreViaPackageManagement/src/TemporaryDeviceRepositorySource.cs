/*
 * Provides a throwaway repository source rooted in a new, uniquely named folder under the system
 * temp path; the folder is created on construction and deleted on Dispose.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    internal class TemporaryDeviceRepositorySource : IRepositorySource, IDisposable
    {
        private string _stRootFolder;

        internal TemporaryDeviceRepositorySource()
        {
            // A new Guid per instance keeps separate temporary repositories from sharing a folder.
            _stRootFolder = LongPath.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            LongPathDirectory.CreateDirectory(_stRootFolder, true, false);
        }

        public string RepositoryName
        {
            get { return "Temporary Package Repository"; }
            // Name and location are fixed; assignments are ignored.
            set { }
        }

        public string LocationUrl
        {
            get { return _stRootFolder; }
            set { }
        }

        public bool Internal
        {
            get { return true; }
        }

        public void Dispose()
        {
            DirectoryOperation.DeleteDirectorySync(_stRootFolder, true);
        }
    }
}

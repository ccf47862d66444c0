/*
 * Wraps a repository's managed library as an ILibManItem backed by a temporary library load rather
 * than a project library. Load resolves the library's file path and loads it temporarily. It uses
 * the repository when that implements IManagedLibraryRepository2 and the managed library manager
 * otherwise. The returned name marks the item as loaded. Release unloads the library by that name
 * and clears it, so Load and Release can be repeated in pairs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{06B8D98E-0E7A-43A0-ACC0-E6122D0405F4}")]
    [StorageVersion("3.5.5.0")]
    public class SynthesizedLibManItem : GenericObject2, ILibManItem
    {
        /// <summary>
        /// This is to be used with the Duplication mechanism. It creates an unuseable instance that will be filled with the information from the duplication.
        /// </summary>
        private SynthesizedLibManItem()
        { }

        /// <summary>
        /// Both arguments are required, and they are kept for the item's whole lifetime.
        /// </summary>
        internal SynthesizedLibManItem(IManagedLibrary library, IManagedLibraryRepository repository)
        {
            if (library == null)
                throw new ArgumentNullException("library");
            if (repository == null)
                throw new ArgumentNullException("repository");

            _library = library;
            _repository = repository;
        }

        #region ILibManItem implementation

        /// <summary>
        /// These members return fixed values: Id is -1, the namespace is empty and its setter
        /// ignores input, the item is never a system library, and it has no dependencies.
        /// </summary>
        public long Id
        {
            get { return -1L; }

        }

        /// <summary>
        /// Filled through the out parameter of LoadTemporaryLibrary, and it keeps its last value
        /// after Release.
        /// </summary>
        public IFileReference FileReference
        {
            get { return _fr; }
        }

        public string Name { get; private set; }

        public string Namespace
        {
            get { return String.Empty; }

            set { }

        }

        public bool SystemLibrary
        {
            get { return false; }

        }

        public ILibManItem[] GetDependencies()
        {
            return new ILibManItem[0];
        }

        public void Load()
        {
            // A non-null Name means the library is already loaded, so repeated Load calls do
            // nothing.
            if (Name != null)
                return;
            string libPath;
            if (_repository is IManagedLibraryRepository2)
                libPath = ((IManagedLibraryRepository2)_repository).GetFilePath(_library);
            else
                libPath = APEnvironment.ManagedLibraryMgr.GetFilePath(_library);
            Name = APEnvironment.LibraryLoader.LoadTemporaryLibrary(_library, libPath, out _fr);
        }

        public void Release()
        {
            // Calling Release before Load, or calling it twice, does nothing because Name is then
            // null.
            if (Name != null)
            {
                APEnvironment.LibraryLoader.UnloadTemporaryLibrary(Name);
                Name = null;
            }
        }

        public IManagedLibrary ManagedLibrary
        {
            get { return _library; }
        }

        public event EventHandler Changed;

        /// <summary>
        /// These helpers raise their events only when a handler is attached, which avoids invoking
        /// a null delegate.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        public event EventHandler ContentChanged;

        protected virtual void OnContentChanged(EventArgs e)
        {
            if (ContentChanged != null)
                ContentChanged(this, e);
        }
        #endregion

        [DefaultDuplication(DuplicationMethod.Reference)]
        private readonly IManagedLibrary _library;

        [DefaultDuplication(DuplicationMethod.Reference)]
        private readonly IManagedLibraryRepository _repository;

        private IFileReference _fr;

        private static readonly Guid GUID_ENCRYPTEDBINARYARCHIVEREADER =
            new Guid("{2FF55CF0-B016-4686-BC31-3E2CF74CFE71}");
        private static readonly Guid GUID_NEWENCRYPTEDBINARYARCHIVEREADER =
            new Guid("{970A32A2-504F-4ace-ADF0-9B92985B7CF7}");
    }
}

/*
 * Loads the language models of library projects into the language model manager.
 * ProvideLanguageModelForCompiledLibrary reads a project's language model auxiliary entry through
 * GetLmmStream, which decrypts it when a license password exists. It then either queues the stream
 * for background loading or sets the precompile context at once and pushes the models of every
 * ILanguageModelProvider object. A queued load ends in OnSetLibraryPreCompileContextCompletion,
 * which stores the provider objects as pending on the caller data. An instance flag and a stack of
 * pending project/name pairs keep one compiled library load running at a time per instance, while
 * the static update methods refresh the models of library manager objects across all open
 * projects.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.OrganizerHandlerService;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Provides the language model
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "no further refactoring required")]
    public class LanguageModelProvider
    {
        #region Constructor

        /// <summary>
        /// Creates the language model provider
        /// </summary>
        /// <param name="libraryLoader">parent library loader</param>
        public LanguageModelProvider(LibraryLoader libraryLoader)
        {
            // The loader is used only to ask whether a compiled library supports late loading of
            // the parse tree, and that answer picks the auxiliary entry name.
            _libraryLoader = libraryLoader;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether the libraries were loaded
        /// </summary>
        public bool LibrariesLoaded { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Forces that library are loaded when the next lm is queried
        /// </summary>
        public void ForceLoadLibraries()
        {
            // ProvideLanguageModelForAll and the background branch of
            // ProvideLanguageModelForCompiledLibrary also clear this flag, and nothing in this
            // class sets it back to true.
            LibrariesLoaded = false;
        }

        /// <summary>
        /// Gets an encrypted lmm stream from an aux file
        /// </summary>
        public static Stream GetLmmStream(int projectHandle, string displayName, string stAuxName)
        {
            // If the password is absent or empty, the aux entry is returned as stored; otherwise
            // it is decrypted into a second stream.
            byte[] licensePasswd = LicensePasswordHelper.GetLicensePassword(projectHandle, displayName);
            if ((licensePasswd == null) || (licensePasswd.Length == 0))
            {
                var memStreamAux = new ChunkedMemoryStream();
                APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, stAuxName, memStreamAux);
                // The stream is rewound so that the caller reads the entry from its first byte.
                memStreamAux.Seek(0, SeekOrigin.Begin);
                return memStreamAux;
            }

            // The stored bytes are read into one stream and decrypted into another. The source
            // stream is closed and only the decrypted stream is returned, so the caller owns it
            // and must close it.
            var memStreamReadAux = new ChunkedMemoryStream();
            APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, stAuxName, memStreamReadAux);
            memStreamReadAux.Seek(0, SeekOrigin.Begin);

            var memStreamWriteAux = new ChunkedMemoryStream();
            EncryptionUtil.DecryptStream(memStreamReadAux, memStreamWriteAux, licensePasswd);
            memStreamReadAux.Close();

            return memStreamWriteAux;
        }

        /// <summary>
        /// Provides the language model for compiled library
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="displayName">display name of library</param>
        /// <param name="loadLMImmediately">loads LM immediately</param>
        /// <param name="notLicensedException">not licensed exception</param>
        public void ProvideLanguageModelForCompiledLibrary(IProject project, string displayName, bool loadLMImmediately, out ManagedLibraryNotLicensedException notLicensedException)
        {
            Debug.Assert(project != null);

            // The stream is declared outside both try blocks so that the outer finally can close
            // it on every exit path, including the early returns for an unlicensed library and for
            // a nested call.
            Stream memStreamAux = null;
            try
            {
                try
                {
                    // Libraries that support late loading of the parse tree use the second entry.
                    // The extension is stripped before lookup, so "__languagemodel2.auxiliary" is
                    // looked up as "__languagemodel2".
                    string stAux = "__languagemodel.auxiliary";
                    if (_libraryLoader.CompiledLibrarySupportsLateLoadingOfParseTree(project.Handle))
                        stAux = "__languagemodel2.auxiliary";
                    memStreamAux = GetLmmStream(project.Handle, displayName, Path.GetFileNameWithoutExtension(stAux));
                    notLicensedException = null;
                }
                catch (ManagedLibraryNotLicensedException ex)
                {
                    // An unlicensed library is reported to the caller through the out parameter
                    // instead of being thrown, and no language model is set for it.
                    notLicensedException = ex;
                    return;
                }

                // A call that arrives while another call on this instance is still inside the
                // block below only records the project and display name, then returns. Its stream
                // is closed by the outer finally, and the entry is processed again when the
                // running call drains the stack.
                if (_bInProvideLanguageModelForCompiledLibrary)
                {
                    _pendingProvideLanguageModelForCompiledLibrary.Push(new Tuple<IProject, string>(project, displayName));
                    return;
                }

                _bInProvideLanguageModelForCompiledLibrary = true;

                try
                {
                    var sharedDataStorage = APEnvironment.ObjectMgr.GetSharedDataStorage(project.Handle);
                    // Background loading is used only if the load options enable it and the caller
                    // did not ask for an immediate load.
                    if (LoadAndSaveOptionsHelper.EnableBackgroundLoading && !loadLMImmediately)
                    {
                        // A shared data storage selects the newer reader type, which matches the
                        // reader chosen in the synchronous branch below.
                        Guid typeGuid = sharedDataStorage != null ? APEnvironment.NewEncryptedBinaryArchiveReaderTypeGuid : APEnvironment.EncryptedBinaryArchiveReaderTypeGuid;

                        // The caller data carries the project to the completion callback, which
                        // fills it with the GUIDs of the provider objects that are still to be
                        // loaded.
                        var callerData = new SetLibraryPreCompileContextCompletionData(project);
                        APEnvironment.LanguageModelMgr.EnqueueSetLibraryPreCompileContextFromArchive(memStreamAux, typeGuid, project.Id, sharedDataStorage, OnSetLibraryPreCompileContextCompletion, callerData);
                        // The queued loader still reads the stream, so it is not closed here.
                        memStreamAux = null;

                        // The queued load has not finished yet, so the libraries are marked as not
                        // loaded.
                        LibrariesLoaded = false;
                    }
                    else
                    {
                        var entryReader = (sharedDataStorage != null) ? APEnvironment.CreateNewEncryptedBinaryArchiveReader() : APEnvironment.CreateEncryptedBinaryArchiveReader();
                        entryReader.Initialize(memStreamAux);
                        if (sharedDataStorage != null)
                        {
                            Debug.Assert(entryReader is IArchiveReader2);
                            // The cast relies on the new reader type implementing IArchiveReader2,
                            // which the assertion checks in debug builds.
                            APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextFromArchive((IArchiveReader2)entryReader, project.Id, sharedDataStorage);
                        }
                        else
                            APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextFromArchive(entryReader, project.Id);

                        // provide lm of LM providers since we do already know the project attribute
                        ProvideLanguageModelForLanguageModelProviders(project);
                    }
                }
                finally
                {
                    // The flag is cleared before the stack is drained, so each pending entry runs
                    // as a fresh, non-nested call. Entries are popped last-in first-out, reuse
                    // this call's loadLMImmediately, and their not-licensed result is discarded.
                    _bInProvideLanguageModelForCompiledLibrary = false;
                    while (_pendingProvideLanguageModelForCompiledLibrary.Count > 0)
                    {
                        var args = _pendingProvideLanguageModelForCompiledLibrary.Pop();
                        ProvideLanguageModelForCompiledLibrary(args.Item1, args.Item2, loadLMImmediately, out _);
                    }
                }
            }
            finally
            {
                // The stream is closed unless it has been enqueued for background loading.
                if (memStreamAux != null)
                    memStreamAux.Close();
            }
        }

        /// <summary>
        /// Completion callback of the background load. It ignores missing caller data, a missing
        /// project or a negative handle. Otherwise it collects every object of the project whose
        /// type implements ILanguageModelProvider and stores their GUIDs as pending on the caller
        /// data, so they can be loaded one at a time afterwards.
        /// </summary>
        private static void OnSetLibraryPreCompileContextCompletion(object sender, SetLibraryPreCompileContextCompletionEventArgs args)
        {
            var callerData = args?.CallerData as SetLibraryPreCompileContextCompletionData;
            if (callerData?.Project == null || callerData.Project.Handle < 0)
                return;

            var libManObjects = new LList<Guid>();
            foreach (var objectGuid in APEnvironment.ObjectMgr.GetAllObjects(callerData.Project.Handle))
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(callerData.Project.Handle, objectGuid);
                Debug.Assert(stub != null);
                if (typeof(ILanguageModelProvider).IsAssignableFrom(stub.ObjectType))
                {
                    libManObjects.Add(stub.ObjectGuid);
                }
            }

            callerData.SetPendingObjectGuids(libManObjects);
        }

        /// <summary>
        /// provide language model for libman objects
        /// </summary>
        /// <param name="project">project</param>
        public static void ProvideLanguageModelForLanguageModelProviders(IProject project)
        {
            Guid[] nObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
            Debug.Assert(nObjectGuids != null);
            foreach (var guid in nObjectGuids)
            {
                // last is true only for the array's final GUID, so PutLanguageModel receives true
                // only if that object is itself a provider. An empty array skips the loop, so the
                // index is never read.
                bool last = guid == nObjectGuids[nObjectGuids.Length - 1];
                IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                Debug.Assert(moStub != null);
                if (typeof(ILanguageModelProvider).IsAssignableFrom(moStub.ObjectType))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guid);
                    Debug.Assert(mo != null);
                    if (mo.Object is ILanguageModelProvider)
                    {
                        if (mo.Object is ILanguageModelProvider lmProv)
                        {
                            APEnvironment.LanguageModelMgr.PutLanguageModel(lmProv, last);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// provide lainguage model for all library managers
        /// </summary>
        public void ProvideLanguageModelForAll()
        {
            LibrariesLoaded = false;

            IProgressCallback progress = null;
            try
            {
                // Progress counts all open projects, but only projects with the CompiledLibrary
                // attribute are loaded. Each one loads in background mode where that is enabled,
                // with its project Id as the display name.
                progress = APEnvironment.Engine.StartLengthyOperation();
                progress.Abortable = false;

                progress.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProvidingLanguageModelForCompiledLibrariesTask"), APEnvironment.Engine.Projects.Projects.Length, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProvidingLanguageModelForCompiledLibrariesUnit"));

                foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                {
                    progress.TaskProgress(proj.Id);
                    if (proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        ProvideLanguageModelForCompiledLibrary(proj, proj.Id, false, out _);
                    }
                }
            }
            finally
            {
                // Finish runs even if a load throws, so the lengthy operation started above is
                // always ended.
                if (progress != null)
                    progress.Finish();
            }
        }


        /// <summary>
        /// Updates LM of libman
        /// </summary>
        public void UpdateLanguageModelOfAllLibraryManagers()
        {
            // This overload never includes compiled libraries, so only projects with the
            // ProvidesLanguageModel attribute are updated.
            LanguageModelProvider.UpdateLanguageModelOfAllLibraryManagers(false);
        }

        /// <summary>
        /// Updates LM of libman
        /// </summary>
        internal static void UpdateLanguageModelOfAllLibraryManagers(bool bIncludingCompiledLibries)
        {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                // When bIncludingCompiledLibries is set, every open project is visited regardless
                // of its attributes.
                if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel) || bIncludingCompiledLibries)
                {
                    LanguageModelProvider.UpdateLanguageModelOfAllLibraryManagers(project, bIncludingCompiledLibries);
                }
            }
        }

        /// <summary>
        /// Updates LM of project
        /// </summary>
        private static void UpdateLanguageModelOfAllLibraryManagers(IProject project, bool bIncludingCompiledLibries)
        {
            int hProject = project.Handle;

            IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(hProject);
            Debug.Assert(libManObjects != null);
            foreach (var libManObject in libManObjects)
            {
                // The direct path is taken only when compiled libraries are included and the
                // compiler version check passes; otherwise every libman object is updated through
                // the engine. In the direct path, objects whose type is not an
                // ILanguageModelProvider are skipped entirely.
                if (bIncludingCompiledLibries && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, libManObject);
                    Debug.Assert(stub != null);
                    if (typeof(ILanguageModelProvider).IsAssignableFrom(stub.ObjectType))
                    {
                        IMetaObjectStub moStubApp = Common.GetParentApplicationObject(hProject, libManObject);
                        // An object without a parent application uses Guid.Empty as its
                        // application GUID.
                        Guid appObjectGuid = moStubApp != null ? moStubApp.ObjectGuid : Guid.Empty;

                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(hProject, libManObject);
                        Debug.Assert(mo != null);

                        // The model is put only if LibManObject.ProvideLanguageModel reports
                        // success, and each put passes true as the last flag.
                        if (mo.Object is ILanguageModelProvider && LibManObject.ProvideLanguageModel(project, appObjectGuid, mo))
                        {
                            if (mo.Object is ILanguageModelProvider lmProv)
                            {
                                APEnvironment.LanguageModelMgr.PutLanguageModel(lmProv, true);
                            }
                        }
                    }
                }
                else
                {
                    APEnvironment.Engine.UpdateLanguageModel(hProject, libManObject);
                }
            }
        }

        /// <summary>
        /// Handles provision
        /// </summary>
        /// <param name="library">library</param>
        /// <param name="loadLMImmediately">loads LM immediately</param>
        /// <param name="project">project</param>
        /// <param name="bIsCompiledLibrary">is compiled library</param>
        public Exception HandleLanguageModelProvision(IManagedLibrary library, bool loadLMImmediately, IProject project, bool bIsCompiledLibrary)
        {
            // The checks run in order, and the first failure is returned as the result instead of
            // being thrown. Null means the language model was provided or there was nothing to do.
            ManagedLibraryIncompletelyLoadedException incompletelyLoaded = Verifier.VerifyLibraryForIncompletelyLoadedObjects(project, library);
            if (incompletelyLoaded != null)
                return incompletelyLoaded;

            if (bIsCompiledLibrary)
            {
                var errObsoleteLibrary = Verifier.VerifyLegacySignedCompiledLibrary(library);
                if (errObsoleteLibrary != null)
                    return errObsoleteLibrary;
                ManagedLibraryNotLicensedException notLicensed;
                ProvideLanguageModelForCompiledLibrary(project, library.DisplayName, loadLMImmediately, out notLicensed);
                if (notLicensed != null)
                    return notLicensed;
            }
            else if (loadLMImmediately)
            {
                // For a source library nothing is provided here unless an immediate load was
                // requested; in that case the models of its provider objects are pushed at once.
                ProvideLanguageModelForLanguageModelProviders(project);
            }
            return null;
        }

        #endregion

        #region Private
        private readonly LibraryLoader _libraryLoader;

        /// <summary>
        /// True while a compiled library load on this instance is running. It is checked on entry
        /// so that nested calls are deferred to the pending stack.
        /// </summary>
        private bool _bInProvideLanguageModelForCompiledLibrary;

        // _bInProvideLanguageModelForCompiledLibrary handles only one project at a time, since this is more efficient for projects with embedded libraries
        // this stack is used to traverse all projects
        private readonly LStack<Tuple<IProject, string>> _pendingProvideLanguageModelForCompiledLibrary = new LStack<Tuple<IProject, string>>();

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// System component to install/uninstall different <em>OPC UA information models</em> (NodeSets) to the system repository.
    /// </summary>
    [SystemInterface("ELREVIA.OpcUaInformationModelRepository.IOpcUaInformationModelRepository")]
    [TypeGuid("{BEFFBAFE-CCCC-4813-95E8-533C0F21AE5C}")]
    public class Repository : IOpcUaInformationModelRepository, ISystemInstanceRequiresInitialization
    {


        #region UI-Delayed Error Message

        /// <summary>
        /// Shows an error that arises before the user interface exists once either the UI or the
        /// console becomes ready, whichever comes first.
        /// </summary>
        private class UIReadyDelayedErrorMessage
        {
            private readonly string _stMsg;
            /// <summary>
            /// Holds the pending instance so the object stays reachable until its handler has run.
            /// </summary>
            private static UIReadyDelayedErrorMessage s_msg;

            public UIReadyDelayedErrorMessage(string st)
            {
                _stMsg = st;
                // Subscribes to both events because in a console-only run UIReady may never fire.
                APEnvironment.Engine.UIReady += ShowMessage;
                ((IEngine7)APEnvironment.Engine).ConsoleReady += ShowMessage;
                s_msg = this;
            }

            private void ShowMessage()
            {
                APEnvironment.MessageService.Error(_stMsg, "OpcUaInformationModelRepository_UIReady_Error");
                // Unsubscribes from both events so the message is shown only once, even when both
                // events fire.
                APEnvironment.Engine.UIReady -= ShowMessage;
                ((IEngine7)APEnvironment.Engine).ConsoleReady -= ShowMessage;
                // Clears the static reference so the instance can be collected after the message
                // has been shown.
                s_msg = null;
            }
        }

        #endregion


        /// <summary>
        /// Replaced completely by InitReadFromOptions, so handlers must be detached from the old
        /// collection and attached to the new one.
        /// </summary>
        RepositorySourceCollection _repSources;

        /// <summary>
        /// Weak delegates keep a subscriber from being held alive by this long-lived component;
        /// CombineUnique means the same handler added twice is still stored only once.
        /// </summary>
        private WeakMulticastDelegate _ehRepSourceAdding;
        private WeakMulticastDelegate _ehRepSourceAdded;
        private WeakMulticastDelegate _ehRepSourceRemoving;
        private WeakMulticastDelegate _ehRepSourceRemoved;
        private WeakMulticastDelegate _ehRepSourceMoving;
        private WeakMulticastDelegate _ehRepSourceMoved;
        private WeakMulticastDelegate _ehInformationModelInstalling;
        private WeakMulticastDelegate _ehInformationModelInstalled;
        private WeakMulticastDelegate _ehInformationModelUninstalling;
        private WeakMulticastDelegate _ehInformationModelUninstalled;
        private WeakMulticastDelegate _ehAliasChanged;
        private WeakMulticastDelegate _ehDocumentationInstalled;
        private WeakMulticastDelegate _ehDocumentationUninstalled;
        private WeakMulticastDelegate _ehInstallationChanged;



        /// <summary>
        /// Constructor
        /// </summary>
        public Repository()
        {
            _repSources = new RepositorySourceCollection();
        }

        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// ELREVIA calls this method to initialize the component, if it implements <see cref="ISystemInstanceRequiresInitialization"/>.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Initialization waits for Engine.Initialized because the options are read then, and
            // not while the system instances are only just being created.
            APEnvironment.Engine.Initialized += OnEngineInitialized;
        }

        #endregion


        #region Implementation of IOpcUaInformationModelRepository

        /// <summary>
		/// Returns the sources of the repository.
		/// </summary>
        public IRepositorySourceCollection Sources
        {
            get { return _repSources; }
        }

		/// <summary>
		///  Installs an OPC-UA information model to <paramref name="repository"/>.
		/// </summary>
		/// <param name="repository">The repository into which to install the OPC-UA information model to install.</param>
		/// <param name="stFile">File path of the OPC-UA information model to install.</param>
		/// <returns>The newly installed OPC-UA information model.</returns>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  <br/>-OR-<br/>
		///  <paramref name="stFile"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		/// <exception cref="FileNotFoundException">File <paramref name="stFile"/> couldn't be found.</exception>
		/// <exception cref="FormatException">Format of the OPC-UA information model file is unknown.</exception>
		public IOpcUaInformationModel InstallOpcUaInformationModel(IRepositorySource repository, string stFile)
        {
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }

            // The stream opened here is an AuthFileStream, which CreateOpcUaInformationModelIntern
            // requires; a stream of any other type is rejected there.
            using (var stream = AuthFile.OpenRead(stFile))
            {
                return InstallOpcUaInformationModel(repository, stream, Path.GetDirectoryName(stFile));
            }
        }

		/// <summary>
		/// Installs an OPC-UA information model to <paramref name="repository"/>.
		/// </summary>
		/// <param name="repository">The repository into which to install the OPC-UA information model to install.</param>
		/// <param name="stream">Stream from which the OPC-UA information model gets read. May not be null.
		/// <p>The stream must be readable and seekable; it is positioned at its start before reading.</p>
		/// </param>
		/// <param name="stLocation">File path to the <paramref name="stream"/>. May not be null.</param>
		/// <returns>The newly installed OPC-UA information model.</returns>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  <br/>-OR-<br/>
		///  <paramref name="stream"/> is <b>null.</b>
		///  <br/>-OR-<br/>
		///  <paramref name="stLocation"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		/// <exception cref="ArgumentException"><paramref name="stream"/> is not readable or cannot be seeked.</exception>
		/// <exception cref="FormatException">Typename of OPC-UA information model file is unknown.</exception>
		public IOpcUaInformationModel InstallOpcUaInformationModel(IRepositorySource repository, Stream stream, string stLocation)
        {
            RepositorySource src = CheckedCastRepository(repository);

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException("A readable stream that can be seeked to the start position is necessary", nameof(stream));
            }
            if (stLocation == null)
            {
                throw new ArgumentNullException(nameof(stLocation));
            }

            // Ensure the seekable stream is positioned at index 0
            stream.Seek(0, SeekOrigin.Begin);

            // Parses before raising Installing so handlers see the parsed model; a handler can
            // veto the install through CancelException before anything is written.
            OpcUaInformationModel opcUaInformationModel = CreateOpcUaInformationModelIntern(stream, stLocation);
            RaiseInformationModelInstalling(repository, opcUaInformationModel);

            // Install receives the same stream after parsing; parsing reads through the file name,
            // not through this stream.
            src.Install(opcUaInformationModel, stream);

            // Returns the instance found in the sources rather than the parsed object, so callers
            // get what the sources hold; the first source containing the identification wins.
            IOpcUaInformationModel ret = FindInformationModelUnchecked(opcUaInformationModel.Identification);

            RaiseInformationModelInstalled(repository, ret);
            return ret;
        }

		/// <summary>
		/// Uninstalls the OPC-UA information model with the given information model identification.
		/// </summary>
		/// <param name="repository">The repository to uninstall the OPC-UA information model from.</param>
		/// <param name="modelIdent">Model identification information for the OPC-UA information model to uninstall.<p>This information model identification instance must exist in the repository of the repository source.</p></param>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  <br/>-OR-<br/>
		///  <paramref name="modelIdent"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		public void UninstallOpcUaInformationModel(IRepositorySource repository, IOpcUaInformationModelIdentification modelIdent)
        {
            RepositorySource src = CheckedCastRepository(repository);

            if (modelIdent == null)
            {
                throw new ArgumentNullException(nameof(modelIdent));
            }

            // A model that is not installed in this source is ignored silently, and no events are
            // raised for it.
            IOpcUaInformationModel ism = src.FindInformationModelByIdentUnchecked(modelIdent);
            if (ism == null)
            {
                return;
            }

            // Uninstalling may throw a veto from a handler, which leaves the model installed.
            RaiseInformationModelUninstalling(repository, ism);
            src.Uninstall(ism.Identification);
            RaiseInformationModelUninstalled(repository, ism);
        }

        internal bool CheckConsistency(string stRootfolder, string stReposName, out IEnumerable<string> messages)
        {
            messages = new List<string>();
            return true;
        }

        /// <summary>
        /// Enumerates the information models explicitly installed to the given repository source.
        /// </summary>
        /// <param name="repository">The repository into which an OPC UA information model should have been explicitly installed.</param>
        /// <returns>An enumeration of the identifications of the installed information models.</returns>
        public IEnumerable<IOpcUaInformationModelIdentification> GetAllInformationModels(IRepositorySource repository)
        {
            RepositorySource src = (RepositorySource) repository;
            return src.GetAllInformationModels();
        }

        /// <summary>
        /// Finds an installed OPC UA information model in any repository source of this Repository.
        /// </summary>
        /// <param name="modelIdent">Identity of the desired information model.</param>
        /// <param name="repository">The repository source in which the information model was found, or <b>null</b>.</param>
        /// <returns>The information model, or <b>null</b> if it is not installed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="modelIdent"/> is null.</exception>
        public IOpcUaInformationModel FindInformationModel(IOpcUaInformationModelIdentification modelIdent, out IRepositorySource repository)
        {
            // Returns null when the found model is not an OpcUaInformationModel instance.
            return UsableInformationModelFromUncheckedIf(FindInformationModelUnchecked(modelIdent, out repository), repository);
        }

        /// <summary>
        /// Finds an installed OPC UA information model in any repository source of this Repository.
        /// </summary>
        /// <param name="modelIdent">Identity of the desired information model.</param>
        /// <returns>The information model, or <b>null</b> if it is not installed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="modelIdent"/> is null.</exception>
        public IOpcUaInformationModel FindInformationModel(IOpcUaInformationModelIdentification modelIdent)
        {
            IRepositorySource dummy;
            return FindInformationModel(modelIdent, out dummy);
        }

		/// <summary>
		/// Returns metadata about an information model that is known to ELREVIA in some way. Designed for tools that cache such information and want to compare this cached information with current information.
		/// </summary>
		/// <param name="modelIdent">The identification of the information model to look for.</param>
		/// <returns>The identification with meta information from the first repository source that knows the information model, or null.</returns>
		public IOpcUaInformationModelIdentification ModelIdentificationWithMetaInfo(IOpcUaInformationModelIdentification modelIdent)
        {
            if (modelIdent == null)
            {
                throw new ArgumentNullException(nameof(modelIdent));
            }

            // Sources are searched in collection order, so an earlier source shadows a later one
            // that has the same model.
            foreach (RepositorySource repoSrc in _repSources._Sources)
            {
                IOpcUaInformationModelIdentification ret = repoSrc.ModelIdentificationWithMetaInfo(modelIdent);
                if (ret != null)
                {
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// Given the source of the information model, returns the content of the information model with the given identification.
        /// </summary>
        /// <param name="repository">The repository source containing the information model.</param>
        /// <param name="modelIdent">The identification object associated with the desired information model in the repository.<p>This information model identification instance must exist in the repository of the repository source.</p></param>
        /// <returns>A read stream, or null if the information model was not found in the repository source.</returns>
        public Stream GetInformationModelContent(IRepositorySource repository, IOpcUaInformationModelIdentification modelIdent)
        {
            RepositorySource src = (RepositorySource) repository;
            return src.GetInformationModelContent(modelIdent);
        }



		/// <summary>
		/// Installs an OPC-UA information model documentation to <paramref name="repository"/>.
		/// </summary>
		/// <param name="repository">The repository into which to install.<p>This instance must be retrieved through <see cref="Sources"/> at first.</p></param>
		/// <param name="ident">The information model for which the documentation is installed. Often it will be the information model instance that has just been installed, so it can be found in <paramref name="repository"/>. Only the location and version of the ident will be looked at.</param>
		/// <param name="assignedDocumentation">The file path of the file to install. Must be an existing file.</param>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		internal void InstallOpcUaInformationModelDocumentation(IRepositorySource repository, IOpcUaInformationModelIdentification ident, FileInfo assignedDocumentation)
        {
            RepositorySource src = CheckedCastRepository(repository);

            // The documentation is always stored under the fixed name "doc.pdf", so a second
            // install for the same identification targets the same entry.
            using (AuthFileStream authStream = AuthFile.OpenRead(assignedDocumentation.FullName))
            {
                src.Install(ident, authStream, "doc.pdf");
            }

            RaiseDocumentationInstalled(repository, ident);
        }

		/// <summary>
		/// Installs an alias URI for the information model to <paramref name="repository"/>.
		/// </summary>
		/// <param name="repository">The repository into which to install.</param>
		/// <param name="ident">The information model for which an alias URI gets installed. Often it will be the information model instance that has just been installed, so it can be found in <paramref name="repository"/>. Only the location and version of the ident will be looked at.</param>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		internal void InstallOpcUaInformationModelUriAlias(IRepositorySource repository, IOpcUaInformationModelIdentification ident)
        {
            RepositorySource src = CheckedCastRepository(repository);

            MemoryStream stream = null;
            try
            {
                // The alias text is written with the StreamWriter default encoding and the stream
                // is rewound so Install reads from the start.
                stream = new MemoryStream();
                StreamWriter tw = new StreamWriter(stream);
                tw.Write(ident.Alias);
                tw.Flush();
                stream.Position = 0;

                src.Install(ident, stream, "alias");

            }
            finally
            {
                // Closing the MemoryStream is enough here; the writer is not disposed separately.
                if (stream != null) { stream.Close(); }
            }

            RaiseAliasChanged(repository, ident);
        }

		/// <summary>
		/// Uninstalls a previously installed alias URI.
		/// </summary>
		/// <param name="repository">The repository into which to uninstall.</param>
		/// <param name="ident">The information model whose archived alias URI gets uninstalled. Often it will be the information model instance that has been found in the installed alias setup, then it can be found in <paramref name="repository"/>. Only the location and version of the ident will be looked at.</param>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		internal void UninstallOpcUaInformationModelUriAlias(IRepositorySource repository, IOpcUaInformationModelIdentification ident)
        {
            // Uses the same fixed entry name "alias" as InstallOpcUaInformationModelUriAlias.
            CheckedCastRepository(repository).Uninstall(ident, "alias");
            RaiseAliasChanged(repository, ident);
        }

		/// <summary>
		/// Uninstalls a previously installed OPC-UA information model documentation in <paramref name="repository"/>.
		/// </summary>
		/// <param name="repository">The repository from which to uninstall.</param>
		/// <param name="ident">The information model identification of the documentation which gets uninstalled. Can be the information model instance that has just been passed in <see cref="InstallOpcUaInformationModelDocumentation"/>, so it can be found in <paramref name="repository"/>.</param>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="repository"/> is <b>null.</b>
		///  </exception>
		/// <exception cref="ArgumentException"><paramref name="repository"/> was retrieved through a different Repository instance.</exception>
		internal void UninstallOpcUaInformationModelDocumentation(IRepositorySource repository, IOpcUaInformationModelIdentification ident)
        {
            CheckedCastRepository(repository).Uninstall(ident, "doc.pdf");
            RaiseDocumentationUninstalled(repository, ident);
        }


		#endregion

		#region Implementation of events

		/// <summary>
		/// Occurs when adding a repository source.
		/// </summary>
		public event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding
        {
            add => _ehRepSourceAdding = WeakMulticastDelegate.CombineUnique(_ehRepSourceAdding, value);
            remove => _ehRepSourceAdding = WeakMulticastDelegate.Remove(_ehRepSourceAdding, value);
        }

        /// <summary>
        /// Occurs after a repository source has been added.
        /// </summary>
        public event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded
        {
            add => _ehRepSourceAdded = WeakMulticastDelegate.CombineUnique(_ehRepSourceAdded, value);
            remove => _ehRepSourceAdded = WeakMulticastDelegate.Remove(_ehRepSourceAdded, value);
        }

        /// <summary>
        /// Occurs when removing a repository source.
        /// </summary>
        public event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving
        {
            add => _ehRepSourceRemoving = WeakMulticastDelegate.CombineUnique(_ehRepSourceRemoving, value);
            remove => _ehRepSourceRemoving = WeakMulticastDelegate.Remove(_ehRepSourceRemoving, value);
        }

        /// <summary>
        /// Occurs after a repository source has been removed.
        /// </summary>
        public event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved
        {
            add => _ehRepSourceRemoved = WeakMulticastDelegate.CombineUnique(_ehRepSourceRemoved, value);
            remove => _ehRepSourceRemoved = WeakMulticastDelegate.Remove(_ehRepSourceRemoved, value);
        }

        /// <summary>
        /// Occurs when moving a repository source.
        /// </summary>
        public event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving
        {
            add => _ehRepSourceMoving = WeakMulticastDelegate.CombineUnique(_ehRepSourceMoving, value);
            remove => _ehRepSourceMoving = WeakMulticastDelegate.Remove(_ehRepSourceMoving, value);
        }

        /// <summary>
        /// Occurs after a repository source has been moved.
        /// </summary>
        public event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved
        {
            add => _ehRepSourceMoved = WeakMulticastDelegate.CombineUnique(_ehRepSourceMoved,value);
            remove => _ehRepSourceMoved = WeakMulticastDelegate.Remove(_ehRepSourceMoved, value);
        }

        /// <summary>
        /// Occurs when installing an OPC UA information model.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModeInstallationChangingEventArgs> InformationModelInstalling
        {
            add => _ehInformationModelInstalling = WeakMulticastDelegate.CombineUnique(_ehInformationModelInstalling, value);
            remove => _ehInformationModelInstalling = WeakMulticastDelegate.Remove(_ehInformationModelInstalling, value);
        }


        /// <summary>
        /// Occurs after an OPC UA information model has been installed.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModelEventArgs> InformationModelInstalled
        {
            add => _ehInformationModelInstalled = WeakMulticastDelegate.CombineUnique(_ehInformationModelInstalled, value);
            remove => _ehInformationModelInstalled = WeakMulticastDelegate.Remove(_ehInformationModelInstalled, value);
        }


        /// <summary>
        /// Occurs when uninstalling an OPC UA information model.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModeInstallationChangingEventArgs> InformationModelUninstalling
        {
            add => _ehInformationModelUninstalling = WeakMulticastDelegate.CombineUnique(_ehInformationModelUninstalling,value);
            remove => _ehInformationModelUninstalling = WeakMulticastDelegate.Remove(_ehInformationModelUninstalling, value);
        }

        /// <summary>
        /// Occurs after an OPC UA information model has been uninstalled.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModelEventArgs> InformationModelUninstalled
        {
            add => _ehInformationModelUninstalled = WeakMulticastDelegate.CombineUnique(_ehInformationModelUninstalled, value);
            remove => _ehInformationModelUninstalled = WeakMulticastDelegate.Remove(_ehInformationModelUninstalled, value);
        }


        /// <summary>
        /// Occurs when an alias URI was changed.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModelIdentificationEventArgs> AliasChanged
        {
            add => _ehAliasChanged = WeakMulticastDelegate.CombineUnique(_ehAliasChanged, value);
            remove => _ehAliasChanged = WeakMulticastDelegate.Remove(_ehAliasChanged, value);
        }

        /// <summary>
        /// Occurs after an OPC-UA information model documentation was installed.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModelIdentificationEventArgs> DocumentationInstalled
        {
            add => _ehDocumentationInstalled = WeakMulticastDelegate.CombineUnique(_ehDocumentationInstalled, value);
            remove => _ehDocumentationInstalled = WeakMulticastDelegate.Remove(_ehDocumentationInstalled, value);
        }


        /// <summary>
        /// Occurs after an OPC-UA information model documentation was uninstalled.
        /// </summary>
        public event EventHandler<RepositorySourceInformationModelIdentificationEventArgs> DocumentationUninstalled
        {
            add => _ehDocumentationUninstalled = WeakMulticastDelegate.CombineUnique(_ehDocumentationUninstalled, value);
            remove => _ehDocumentationUninstalled = WeakMulticastDelegate.Remove(_ehDocumentationUninstalled, value);
        }

        /// <summary>
        /// Occurs on changed installation.
        /// </summary>
        public event EventHandler InstallationChanged
        {
            add => _ehInstallationChanged = WeakMulticastDelegate.CombineUnique(_ehInstallationChanged, value);
            remove => _ehInstallationChanged = WeakMulticastDelegate.Remove(_ehInstallationChanged, value);
        }

        #endregion

        #region Find an information model

        /// <summary>
        /// Identifies If the desired OPC UA information model is already installed into any repository source of this Repository.
        /// </summary>
		/// <param name="modelIdent">Identity of the desired information model.</param>
		/// <param name="repository">In case <paramref name="modelIdent"/> was found in some <see cref="IRepositorySource"/>, this object will tell which one.</param>
		/// <returns><b>null</b>, if no information model with <paramref name="modelIdent"/> is installed into any repository source of this Repository. A non-null value, if any repository source contains an information model with <paramref name="modelIdent"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="modelIdent"/> is null.</exception>
		IOpcUaInformationModel FindInformationModelUnchecked(IOpcUaInformationModelIdentification modelIdent, out IRepositorySource repository)
        {
            if (modelIdent == null)
            {
                throw new ArgumentNullException(nameof(modelIdent));
            }

            // Returns the first match in source order and sets repository to null when nothing is
            // found.
            foreach (RepositorySource repoSrc in _repSources._Sources)
            {
                OpcUaInformationModel min = repoSrc.FindInformationModelByIdentUnchecked(modelIdent);
                if (min != null)
                {
                    repository = repoSrc;
                    return min;
                }
            }
            repository = null;
            return null;
        }



        IOpcUaInformationModel FindInformationModelUnchecked(IOpcUaInformationModelIdentification informationModelIdent)
        {
            IRepositorySource dummy;
            return FindInformationModelUnchecked(informationModelIdent, out dummy);
        }

        #endregion


        #region File conversions

        private OpcUaInformationModel CreateOpcUaInformationModelIntern(Stream stream, string stLocation)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (stLocation == null)
            {
                throw new ArgumentNullException(nameof(stLocation));
            }
            if (!stream.CanRead)
            {
                throw new ArgumentException("stream is not readable");
            }

            var authStream = stream as AuthFileStream;
            if (authStream == null)
            {
                throw new ArgumentException("stream is no AuthFileStream");
            }

            // Parses from the file name of the AuthFileStream, so the stream position does not
            // affect parsing.
            return OpcUaInformationModelParser.ParseFile(authStream.FileName, null);
        }

        #endregion


        #region Misc

        /// <summary>
        /// Returns the information model as a usable instance.
        /// </summary>
        /// <param name="informationModel">An information model.</param>
        /// <returns>The information model as <see cref="OpcUaInformationModel"/>, or null.</returns>
        IOpcUaInformationModel UsableInformationModelFromUncheckedIf(IOpcUaInformationModel informationModel, IRepositorySource src)
        {
            if (informationModel == null)
            {
                return null;
            }
            return informationModel as OpcUaInformationModel;
        }

        private RepositorySource CheckedCastRepository(IRepositorySource repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }

            RepositorySource ret = repository as RepositorySource;
            // Only the concrete RepositorySource type is accepted; other IRepositorySource
            // implementations, such as AllRepository, are rejected.
            if (!(repository is RepositorySource))
            {
                throw new ArgumentException("Unexpected type", nameof(repository));
            }

            return ret;
        }

        #endregion

        #region Implement OptionStorage

        void OnEngineInitialized()
        {
            // Unsubscribes first so a later Initialized event does not load the sources a second
            // time.
            APEnvironment.Engine.Initialized -= OnEngineInitialized;

            Initialize();
        }



        /// <summary>
        /// Initializes installation list with available Repositories
        /// </summary>
        private void Initialize()
        {
            try
            {
                InitReadFromOptions();
            }
            catch (Exception e)
            {
                // Initialization errors are not rethrown; they are only shown once the UI or the
                // console is ready.
                new UIReadyDelayedErrorMessage(string.Format(Strings.ExceptionDuringRepositoryInit, e.Message));
            }
        }

        private void InitReadFromOptions()
        {
            try
            {
                // Detaches from the old collection before replacing it, so it no longer forwards
                // events to this component.
                DetachFromSourcesCollection();
                _repSources = OptionsHelper.LoadRepositorySources();

                if (_repSources == null || _repSources.Count == 0)
                {
                    // An empty or missing stored list falls back to a collection that contains the
                    // system repository.
                    _repSources = RepositorySourceCollection.SourcesWithSystemRepository;
                }
                _repSources.AssureSystemRepository();
                foreach (RepositorySource src in _repSources)
                {
                    src.AssureRepository();
                }
                
            }
            catch (Exception)
            {
                // On failure an empty collection remains with no handlers attached, and the
                // exception propagates to Initialize.
                _repSources = new RepositorySourceCollection();
                throw;
            }
            AttachToSourcesCollection();
        }
        private void StoreOptions()
        {
            OptionsHelper.StoreRepositorySources(_repSources);
        }

        private void AttachToSourcesCollection()
        {
            _repSources.RepositorySourceAdding += OnRepositorySourceAdding;
            _repSources.RepositorySourceAdded += OnRepositorySourceAdded;
            _repSources.RepositorySourceRemoving += OnRepositorySourceRemoving;
            _repSources.RepositorySourceRemoved += OnRepositorySourceRemoved;
            _repSources.RepositorySourceMoving += OnRepositorySourceMoving;
            _repSources.RepositorySourceMoved += OnRepositorySourceMoved;
        }

        private void DetachFromSourcesCollection()
        {
            if (_repSources != null)
            {
                _repSources.RepositorySourceAdding -= OnRepositorySourceAdding;
                _repSources.RepositorySourceAdded -= OnRepositorySourceAdded;
                _repSources.RepositorySourceRemoving -= OnRepositorySourceRemoving;
                _repSources.RepositorySourceRemoved -= OnRepositorySourceRemoved;
                _repSources.RepositorySourceMoving -= OnRepositorySourceMoving;
                _repSources.RepositorySourceMoved -= OnRepositorySourceMoved;
            }
        }

        private void OnRepositorySourceAdded(object sender, RepositorySourceEventArgs e)
        {
            // The options are stored before notifying, so handlers already see the persisted list.
            StoreOptions();
            _ehRepSourceAdded?.Invoke(sender, e);
            RaiseInstallationChanged();
        }
        private void OnRepositorySourceRemoved(object sender, RepositorySourceEventArgs e)
        {
            StoreOptions();
            _ehRepSourceRemoved?.Invoke(sender, e);
            RaiseInstallationChanged();
        }
        private void OnRepositorySourceMoved(object sender, RepositorySourceMovedEventArgs e)
        {
            StoreOptions();
            _ehRepSourceMoved?.Invoke(sender, e);
            RaiseInstallationChanged();
        }

        private void OnRepositorySourceAdding(object sender, RepositorySourceAddingEventArgs e)
        {
            _ehRepSourceAdding?.Invoke(sender, e);
        }
        private void OnRepositorySourceRemoving(object sender, RepositorySourceRemovingEventArgs e)
        {
            _ehRepSourceRemoving?.Invoke(sender, e);
        }
        private void OnRepositorySourceMoving(object sender, RepositorySourceMovingEventArgs e)
        {
            _ehRepSourceMoving?.Invoke(sender, e);
        }

        #endregion

        #region Raise events



        private void RaiseInformationModelInstalling(IRepositorySource repository, IOpcUaInformationModel informationModel)
        {
            if (_ehInformationModelInstalling != null)
            {
                RepositorySourceInformationModeInstallationChangingEventArgs e =
                    new RepositorySourceInformationModeInstallationChangingEventArgs(repository, informationModel);
                _ehInformationModelInstalling.Invoke(this, e);
                // A handler cancels by setting CancelException, and it is thrown in the caller's
                // context.
                if (e.CancelException != null)
                {
                    throw e.CancelException;
                }
            }
        }

        private void RaiseInformationModelInstalled(IRepositorySource repository, IOpcUaInformationModel informationModel)
        {
            if (_ehInformationModelInstalled != null)
            {
                RepositorySourceInformationModelEventArgs e = new RepositorySourceInformationModelEventArgs(repository, informationModel);
                _ehInformationModelInstalled.Invoke(this, e);
            }
            RaiseInstallationChanged();
        }


        private void RaiseInformationModelUninstalling(IRepositorySource repository, IOpcUaInformationModel informationModel)
        {
            if (_ehInformationModelUninstalling != null)
            {
                var e = new RepositorySourceInformationModeInstallationChangingEventArgs(repository, informationModel);
                _ehInformationModelUninstalling.Invoke(this, e);
                if (e.CancelException != null) { throw e.CancelException; }
            }
        }

        private void RaiseInformationModelUninstalled(IRepositorySource repository, IOpcUaInformationModel informationModel)
        {
            if (_ehInformationModelUninstalled != null)
            {
                RepositorySourceInformationModelEventArgs e = new RepositorySourceInformationModelEventArgs(repository, informationModel);
                _ehInformationModelUninstalled.Invoke(this, e);
            }
            RaiseInstallationChanged();
        }


        private void RaiseAliasChanged(IRepositorySource repository, IOpcUaInformationModelIdentification ident)
        {
            if (_ehAliasChanged != null)
            {
                RepositorySourceInformationModelIdentificationEventArgs e = new RepositorySourceInformationModelIdentificationEventArgs(repository, ident);
                _ehAliasChanged.Invoke(this, e);
            }
            RaiseInstallationChanged();
        }


        private void RaiseDocumentationInstalled(IRepositorySource repository, IOpcUaInformationModelIdentification ident)
        {
            if (_ehDocumentationInstalled != null)
            {
                RepositorySourceInformationModelIdentificationEventArgs e = new RepositorySourceInformationModelIdentificationEventArgs(repository, ident);
                _ehDocumentationInstalled.Invoke(this, e);
            }
            RaiseInstallationChanged();
        }

        private void RaiseDocumentationUninstalled(IRepositorySource repository, IOpcUaInformationModelIdentification ident)
        {
            if (_ehDocumentationUninstalled != null)
            {
                RepositorySourceInformationModelIdentificationEventArgs e = new RepositorySourceInformationModelIdentificationEventArgs(repository, ident);
                _ehDocumentationUninstalled.Invoke(this, e);
            }
            RaiseInstallationChanged();
        }


        /// <summary>
        /// Raised after every install, uninstall, alias or documentation change and after sources
        /// are added, removed or moved.
        /// </summary>
        void RaiseInstallationChanged()
        {
            if (_ehInstallationChanged != null)
            {
                _ehInstallationChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

    }
}

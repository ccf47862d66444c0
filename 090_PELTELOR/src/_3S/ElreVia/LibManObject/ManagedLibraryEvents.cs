namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	#region EventArgs / Eventhandler
	/// <summary>
	/// EventArgs for the ManagedLibraryAdding event.
	/// </summary>
	[ReleasedClass]
	public class ManagedLibraryEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor stores both references as given and checks neither, so either one may be
		/// null.
		/// </summary>
		private IManagedLibrary _library;
		private IManagedLibraryRepository _repos;

		/// <summary>
		/// Nothing here validates the arguments; a handler should be ready for a null library or
		/// repository.
		/// </summary>
		public ManagedLibraryEventArgs(IManagedLibrary library, IManagedLibraryRepository repos)
		{
			_library = library;
			_repos = repos;
		}

		/// <summary>
		/// The library that will be added.
		/// </summary>
		public IManagedLibrary Library
		{
			get { return _library; }
		}

		/// <summary>
		/// The repository for which the library is loaded.
		/// This is the repository that hosted the project on which the loading operation was performed.
		/// </summary>
		public IManagedLibraryRepository Repository {
			get { return _repos; }
		}
	}

    /// <summary>
    /// EventArgs for the <see cref="T:GlobalManagedLibraryEventHandler"/> event.
    /// </summary>
    [ReleasedClass]
    public class GlobalManagedLibraryEventArgs : EventArgs
    {
        /// <summary>
        /// The event args only carry these values; they are set once in the constructor and cannot
        /// change afterwards.
        /// </summary>
        private String _displayName; // the display name of the library
        private IManagedLibraryRepository _repos; // repos in which this is the case

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="repos"></param>
        public GlobalManagedLibraryEventArgs(String displayName, IManagedLibraryRepository repos)
        {
            // Neither argument is checked, so DisplayName and Repository can come back null.
            _displayName = displayName;
            _repos = repos;
        }

        /// <summary>
        /// Display name of the library
        /// </summary>
        public String DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// The repository to which THIS set of globalized libraries belongs
        /// </summary>
        public IManagedLibraryRepository Repository
        {
            get { return _repos; }
        }

    }

    /// <summary>
    /// EventArgs for item events.
    /// </summary>
    [ReleasedClass]
	public class LibManItemEventArgs : EventArgs
	{
		/// <summary>
		/// The item is set once in the constructor and is never reassigned.
		/// </summary>
		ILibManItem _item;

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="item"></param>
		public LibManItemEventArgs(ILibManItem item)
		{
			_item = item;
		}

		/// <summary>
		/// The item.
		/// </summary>
		public ILibManItem Item
		{
			get { return _item; }
		}
	}

	/// <summary>
	/// EventArgs for the LoadLibraries event.
	/// </summary>
	[ReleasedClass]
	public class LoadLibrariesEventArgs : EventArgs
	{
		/// <summary>
		/// The handle is kept as passed; no range is enforced, so zero or negative values come
		/// through unchanged.
		/// </summary>
		private int _nProjectHandle;

		public LoadLibrariesEventArgs(int nProjectHandle)
		{
			_nProjectHandle = nProjectHandle;
		}

		/// <summary>
		/// Holds the projctHandle.
		/// </summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}
	}

	/// <summary>
	/// Carries the library diff of one application object in one project, together with the full
	/// set still in use after the change.
	/// </summary>
	[ReleasedClass]
	public class LibrarySetChangedEventArgs : EventArgs
	{
		private Int32 _nProjectHandle;
		private Guid _appObjectGuid;
		private String[] _addedLibraries;
		private String[] _removedLibraries;
		private String[] _currentlyUsedLibraries;

		/// <summary>
		/// The arrays are kept by reference and not copied, so a change the caller makes later
		/// shows up through the properties; any of them may be null.
		/// </summary>
		public LibrarySetChangedEventArgs(Int32 nProjectHandle, Guid appObjectGuid, String[] addedLibraries, String[] removedLibraries, String[] currentlyUsedLibraries)
		{
			_nProjectHandle = nProjectHandle;
			_appObjectGuid = appObjectGuid;
			_addedLibraries = addedLibraries;
			_removedLibraries = removedLibraries;
			_currentlyUsedLibraries = currentlyUsedLibraries;
		}

		/// <summary>
		/// Holds the projctHandle.
		/// </summary>
		public Int32 ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Identifies the application object whose library set changed, which a project handle
		/// alone does not distinguish.
		/// </summary>
		public Guid AppObjectGuid
		{
			get { return _appObjectGuid; }
		}

		/// <summary>
		/// Titles of Libraries which have been added.
		/// </summary>
		public String[] AddedLibraries
		{
			get { return _addedLibraries; }
		}

		/// <summary>
		/// Titles of removed Libraries.
		/// </summary>
		public String[] RemovedLibraries
		{
			get { return _removedLibraries; }
		}

		/// <summary>
		/// All Titles of currently used Libraries.
		/// </summary>
		public String[] CurrentlyUsedLibraries
		{
			get { return _currentlyUsedLibraries; }
		}
	}

	/// <summary>
	/// EventArgs for the documentation creation event.
	/// </summary>
	[ReleasedClass]
	public class LibraryDocumentationEventArgs : EventArgs
	{
		/// <summary>
		/// Status and message are fixed at construction; the message is not checked and may be null
		/// or empty.
		/// </summary>
		private DocumentationCreationStatus _dca;
		private String _stMessage;

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="dca">The state of the documentation creation.</param>
		/// <param name="stMessage">An accompanying message.</param>
		public LibraryDocumentationEventArgs(DocumentationCreationStatus dca, String stMessage)
		{
			_dca = dca;
			_stMessage = stMessage;
		}

		/// <summary>
		/// The state of the documentation creation.
		/// </summary>
		public DocumentationCreationStatus Status
		{
			get { return _dca; }
		}

		/// <summary>
		/// The accompanying message.
		/// </summary>
		public String Message
		{
			get { return _stMessage; }
		}
	}
	#endregion
}

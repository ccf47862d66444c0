using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ObjectCommands
{
    /// <summary>
	/// Represents a message category for generic object export messages.
	/// </summary>
    [TypeGuid("{2AF7707F-6167-4a76-A40E-430967BE0F18}")]
    public class ExportImportMessageCategory : IMessageCategory
	{
        /// <summary>
        /// Lazily created on first access; the check and assignment are not synchronized.
        /// </summary>
        private static IMessageCategory s_singleton;

		#region IMessageCategory Members

		/// <summary>
		/// Returns an icon for UI access.
		/// </summary>
		public Icon Icon
		{
            get { return null;  }
		}

		/// <summary>
		/// Returns the name of the category.
		/// </summary>
		public String Text
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportImportMessageCategory"); }
		}

        static public IMessageCategory Singleton
        {
            get
            {
                if (s_singleton == null)
                    s_singleton = new ExportImportMessageCategory();

                return s_singleton;
            }
        }
		#endregion
	}


	/// <summary>
	/// Represents a message for export progress messages.
	/// </summary>
	/// <remarks>
	/// This message should not be associated with an object.
	/// </remarks>
    public class ExportProgressMessage : IMessage
	{
        private int _nProjectHandle;
        private Guid _objectGuid;
		private String _stFileName;
        private String _objectName;

        public ExportProgressMessage(int nProjectHandle, Guid objectGuid, String stFileName)
		{
			if (stFileName == null)
				throw new ArgumentNullException("stFileName");
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _stFileName = stFileName;
            // The full name is resolved once at construction, so a later rename is not reflected
            // in Text.
            _objectName = APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
		}

		#region IMessage Members
		/// <summary>
		/// Returns the length of the reported problem. [0 ... MaxMessageLength]
		/// </summary>
		public short Length
		{
			get{return 0;}
		}

		/// <summary>
		/// Returns the position of the problem (and the start of the reported problem) in any document that
		/// may be considered offending; -1, if there is no position. [-1...MaxDocLen]
		/// </summary>
		public long Position
		{
			get { return -1; }
		}

		/// <summary>
		/// Returns the severity.
		/// </summary>
		public Severity Severity
		{
			get {return Severity.Text;}
		}
        /// <summary>
        /// Returns the GUID of the object.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
		/// <summary>
		/// Adds an additional position (offset) to <see cref="IMessage.Position" />.
		/// </summary>
		/// <remarks>
		/// This member is currently not used.
		/// </remarks>
		public short PositionOffset
		{
			get { return 0; }
		}
		/// <summary>
		/// Returns the message text.
		/// </summary>
		public String Text
		{
            // Format arguments: {0} is the object's full name, {1} the file name.
            get { return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportProgressMessage"), _objectName, _stFileName); }
		}

        /// <summary>
        /// Returns the project handle.
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
		#endregion
	}


    /// <summary>
	/// Represents a message for import progress messages.
	/// </summary>
	/// <remarks>
	/// This message should not be associated with an object.
	/// </remarks>
    public class ImportProgressMessage : IMessage
    {
        private String _stObjectName;
        private String _stFileName;

        public ImportProgressMessage(String stObjectName)
            : this(stObjectName, null)
        {
        }

        public ImportProgressMessage(String stObjectName, String stFileName)
        {
            if (stObjectName == null)
                throw new ArgumentNullException("stObjectName");
            _stObjectName = stObjectName;
            // A null file name is allowed and selects the message format without a file.
            _stFileName = stFileName;
        }

        #region IMessage Members
        /// <summary>
        /// Returns the length of the reported problem. [0 ... MaxMessageLength]
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the position of the problem (and the start of the reported problem) in any document that
        /// may be considered offending; -1, if there is no position. [-1...MaxDocLen]
        /// </summary>
        public long Position
        {
            get { return -1; }
        }

        /// <summary>
        /// Returns the severity.
        /// </summary>
        public Severity Severity
        {
            get { return Severity.Text; }
        }
        /// <summary>
        /// Returns the GUID of the object.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }
        /// <summary>
        /// Adds an additional position (offset) to <see cref="IMessage.Position" />.
        /// </summary>
        /// <remarks>
        /// This member is currently not used.
        /// </remarks>
        public short PositionOffset
        {
            get { return 0; }
        }
        /// <summary>
        /// Returns the message text.
        /// </summary>
        public String Text
        {
            get 
            {
                // Chooses between the two resource formats; only the file variant takes a second
                // argument.
                if (_stFileName != null)
                    return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportProgressMessage"), _stObjectName, _stFileName);
                else
                    return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportProgressMessageNoFile"), _stObjectName);
            }
        }

        /// <summary>
        /// Returns the project handle.
        /// </summary>
        public int ProjectHandle
        {
            // -1 marks that this message belongs to no project.
            get { return -1; }
        }
        #endregion
    }
    


    /// <summary>
    /// Represents a message for objects skipped during import.
    /// </summary>
    /// <remarks>
    /// This message should not be associated with an object.
    /// </remarks>
    public class ImportSkipMessage : IMessage
    {
        private String _stObjectName;

        public ImportSkipMessage(String stObjectName)
        {
            if (stObjectName == null)
                throw new ArgumentNullException("stObjectName");
            _stObjectName = stObjectName;
        }

        #region IMessage Members
        /// <summary>
        /// Returns the length of the reported problem. [0 ... MaxMessageLength]
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the position of the problem (and the start of the reported problem) in any document that
        /// may be considered offending; -1, if there is no position. [-1...MaxDocLen]
        /// </summary>
        public long Position
        {
            get { return -1; }
        }

        /// <summary>
        /// Returns the severity.
        /// </summary>
        public Severity Severity
        {
            get { return Severity.Warning; }
        }
        /// <summary>
        /// Returns the GUID of the object.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }
        /// <summary>
        /// Adds an additional position (offset) to <see cref="IMessage.Position" />.
        /// </summary>
        /// <remarks>
        /// This member is currently not used.
        /// </remarks>
        public short PositionOffset
        {
            get { return 0; }
        }
        /// <summary>
        /// Returns the message text.
        /// </summary>
        public String Text
        {
            get
            {
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportSkipMessage"), _stObjectName);
            }
        }

        /// <summary>
        /// Returns the project handle.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }
        #endregion
    }
    
    
    
    /// <summary>
	/// Represents a message for error messages concerning export.
	/// </summary>
	/// <remarks>
	/// This message should not be associated with an object.
	/// </remarks>
    public class ExportErrorMessage : IMessage
	{
        private int _nProjectHandle;
        private Guid _objectGuid;
		private Exception _exception;
        private String _stProfileName;

        public ExportErrorMessage(int nProjectHandle, Guid objectGuid, Exception exception, String stProfileName)
		{
			// Exception is required because every Text branch but the profile branch uses its
			// Message.
			if (exception == null)
				throw new ArgumentNullException("exception");

            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
			_exception = exception;
            // The profile name may be null; it is only used when no object is identified.
            _stProfileName = stProfileName;
		}

		#region IMessage Members
		/// <summary>
		/// Returns the length of the reported problem. [0 ... MaxMessageLength]
		/// </summary>
		public short Length
		{
			get{return 0;}
		}

		/// <summary>
		/// Returns the position of the problem (and the start of the reported problem) in any document that
		/// may be considered offending; -1, if there is no position. [-1...MaxDocLen]
		/// </summary>
		public long Position
		{
			get { return -1; }
		}

		/// <summary>
		/// Returns the severity.
		/// </summary>
		public Severity Severity
		{
			get {return Severity.Error;}
		}
        /// <summary>
        /// Returns the GUID of the object.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
		/// <summary>
		/// Adds an additional position (offset) to <see cref="IMessage.Position" />.
		/// </summary>
		/// <remarks>
		/// This member is currently not used.
		/// </remarks>
		public short PositionOffset
		{
			get { return 0; }
		}
		/// <summary>
		/// Returns the message text.
		/// </summary>
		public String Text
		{
			get 
            {
                // Object-specific text needs both a non-negative handle and a non-empty GUID;
                // otherwise the profile text, then the raw exception message, is used.
                if (_nProjectHandle >= 0 && _objectGuid != Guid.Empty)
                {
                    String stFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportErrorMessage");
                    String stObjectName = APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
                    return String.Format(stFormat, stObjectName, _exception.Message);
                }
                else if (_stProfileName != null)
                    return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportErrorMessage2"), _stProfileName);
                // Fallback when neither an object nor a profile name is known.
                return _exception.Message;
            }
		}

        /// <summary>
        /// Returns the project handle.
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
		#endregion
	}

    /// <summary>
	/// Represents a message for error messages concerning import.
	/// </summary>
	/// <remarks>
	/// This message should not be associated with an object.
	/// </remarks>
    public class ImportErrorMessage : IMessage
    {
        private String _stFileName;
        private Exception _exception;

        public ImportErrorMessage(Exception ex)
            : this(null, ex)
        {
        }

        public ImportErrorMessage(String stFileName, Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            _stFileName = stFileName;
            _exception = exception;
        }

        #region IMessage Members
        /// <summary>
        /// Returns the length of the reported problem. [0 ... MaxMessageLength]
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the position of the problem (and the start of the reported problem) in any document that
        /// may be considered offending; -1, if there is no position. [-1...MaxDocLen]
        /// </summary>
        public long Position
        {
            get { return -1; }
        }

        /// <summary>
        /// Returns the severity.
        /// </summary>
        public Severity Severity
        {
            get { return Severity.Error; }
        }
        /// <summary>
        /// Returns the GUID of the object.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }
        /// <summary>
        /// Adds an additional position (offset) to <see cref="IMessage.Position" />.
        /// </summary>
        /// <remarks>
        /// This member is currently not used.
        /// </remarks>
        public short PositionOffset
        {
            get { return 0; }
        }
        /// <summary>
        /// Returns the message text.
        /// </summary>
        public String Text
        {
            get
            {
                // A null file name, as from the one-argument constructor, uses the format without
                // a file.
                if (_stFileName != null)
                    return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportErrorMessage"), _stFileName, _exception.Message);
                else
                    return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportErrorMessageNoFile"), _exception.Message);
            }
        }
        /// <summary>
        /// Returns the project handle.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }
        #endregion
    }

	/// <summary>
	/// Represents an informational message concerning the export of an object.
	/// </summary>
	/// <remarks>
	/// This message should not be associated with an object.
	/// </remarks>
	public class ExportExtensionMessage : IMessage
	{
		private IMetaObjectStub _mos;

		public ExportExtensionMessage(IMetaObjectStub mos)
		{
			if (mos == null)
				throw new ArgumentNullException("mos");

			_mos = mos;
		}

		#region IMessage Members
		/// <summary>
		/// Returns the length of the reported problem. [0 ... MaxMessageLength]
		/// </summary>
		public short Length
		{
			get{return 0;}
		}

		/// <summary>
		/// Returns the position of the problem (and the start of the reported problem) in any document that
		/// may be considered offending; -1, if there is no position. [-1...MaxDocLen]
		/// </summary>
		public long Position
		{
			get { return -1; }
		}

		/// <summary>
		/// Returns the severity.
		/// </summary>
		public Severity Severity
		{
			get {return Severity.Information;}
		}
		/// <summary>
		/// Returns the GUID of the object.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}
		/// <summary>
		/// Adds an additional position (offset) to <see cref="IMessage.Position" />.
		/// </summary>
		/// <remarks>
		/// This member is currently not used.
		/// </remarks>
		public short PositionOffset
		{
			get { return 0; }
		}
		/// <summary>
		/// Returns the message text.
		/// </summary>
		public String Text
		{
			get 
			{
                String stFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportExtensionMessage");
				// Name is resolved each time Text is read, using the stub's project and GUID.
				String stObjectName = APEnvironment.ObjectMgr.GetFullName(_mos.ProjectHandle, _mos.ObjectGuid);
				return String.Format(stFormat, stObjectName);
			}
		}

		/// <summary>
		/// Returns the project handle.
		/// </summary>
		public int ProjectHandle
		{
			// Returns -1 even though the stub carries a project handle.
			get { return -1; }
		}
		#endregion
	}}

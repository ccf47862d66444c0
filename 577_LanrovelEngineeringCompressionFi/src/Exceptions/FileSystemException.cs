using System;

namespace Lanrovel.Engineering.Compression.FileSystem.Exceptions
{
    /// <summary>
    /// Exception for file system problems.
    /// </summary>
    public class FileSystemException : ApplicationException
    {
        #region Private Data Members

        /// <summary>
        /// Null when one of the constructors without an item was used; the settable Item property
        /// can also replace it later.
        /// </summary>
        private FileSystemItem _item;

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Adds the item's type and full name to the base message when an item is attached.
        /// </summary>
        public override string Message
        {
            get
            {
                string message = base.Message;
                if (Item != null)
                {
                    // Item.FullName is a member of another type and may throw. Message must never
                    // throw itself, so on failure only the base text is returned.
                    try
                    {
                        message +=
                            Environment.NewLine +
                            "Type: " + Item.GetType()?.ToString() + Environment.NewLine +
                            "FullName: " + Item.FullName;
                    }
                    catch
                    {
                        // Fall back to the base message.
                    }
                }
                return message;
            }
        }

        /// <summary>
        /// Get or set file system item.
        /// </summary>
        public FileSystemItem Item { get => _item; set => _item = value; }

        #endregion

        #region Construction/Destruction

        /// <summary>
        /// Construct an instance of this class
        /// </summary>
        /// <param name="message">The associated message</param>
        public FileSystemException(string message) : base(message)
        {
        }
        
        /// <summary>
        /// Construct an instance of this class
        /// </summary>
        /// <param name="message">The problem message</param>
        /// <param name="inner">The inner exception</param>
        public FileSystemException(string message, Exception inner) : base(message, inner)
        {
        }
        
        /// <summary>
        /// Construct an instance of this class
        /// </summary>
        /// <param name="message">The problem message</param>
        /// <param name="item">Associated file system item</param>
        public FileSystemException(string message, FileSystemItem item) : base(message)
        {
            _item = item;
        }
        
        /// <summary>
        /// Construct an instance of this class
        /// </summary>
        /// <param name="message">The problem message</param>
        /// <param name="item">Associated file system item</param>
        /// <param name="inner">The inner exception</param>
        public FileSystemException(string message, FileSystemItem item, Exception inner) : base(message, inner)
        {
            _item = item;
        }
        
        #endregion
    }

    /// <summary>
    /// Exception to use when there is a file system I/O exception.
    /// </summary>
    public class FileSystemIOException : FileSystemException
    {
        #region Constants

        private const string DefaultMessage =
            "An I/O exception occurred while reading from or writing to a file system item.";

        #endregion

        #region Construction/Destruction

        public FileSystemIOException() : base(DefaultMessage)
        {
        }

        public FileSystemIOException(string message) : base(message)
        {
        }

        public FileSystemIOException(string message, Exception inner) : base(message, inner)
        {
        }

        #endregion
    }

    /// <summary>
    /// Exception to use when trying to create a file system item that is already created.
    /// </summary>
    public class ItemAlreadyExistsException : Exception
    {
        #region Constants

        private const string DefaultMessage =
            "Cannot perform the requested operation on an item that already exists.";

        #endregion

        #region Construction/Destruction

        public ItemAlreadyExistsException() : base(DefaultMessage)
        {
        }

        public ItemAlreadyExistsException(string message) : base(message)
        {
        }

        public ItemAlreadyExistsException(string message, Exception inner) : base(message, inner)
        {
        }

        #endregion
    }

    /// <summary>
    /// Exception to use when a file system item does not exist.
    /// </summary>
    public class ItemDoesNotExistException : FileSystemException
    {
        #region Constants

        private const string DefaultMessage =
            "Cannot perform the requested operation on an item that does not exist.";

        #endregion

        #region Construction/Destruction

        public ItemDoesNotExistException(FileSystemItem item) : base(DefaultMessage, item)
        {
        }

        public ItemDoesNotExistException(string message, FileSystemItem item) : base(message, item)
        {
        }

        public ItemDoesNotExistException(FileSystemItem item, Exception inner) : base(DefaultMessage, item, inner)
        {
        }

        public ItemDoesNotExistException(string message, FileSystemItem item, Exception inner) :
            base(message, item, inner)
        {
        }

        #endregion
    }

    /// <summary>
    /// Exception to use when a file system item is a root folder.
    /// </summary>
    public class ItemIsRootFolderException : FileSystemException
    {
        #region Constants

        private const string m_defaultMessage =
            "Cannot perform the requested operation on an item that is a root folder.";

        #endregion

        #region Construction/Destruction

        public ItemIsRootFolderException(FileSystemItem item) : base(m_defaultMessage, item)
        {
        }

        public ItemIsRootFolderException(string message, FileSystemItem item) : base(message, item)
        {
        }

        public ItemIsRootFolderException(FileSystemItem item, Exception inner) : base(m_defaultMessage, item, inner)
        {
        }

        public ItemIsRootFolderException(string message, FileSystemItem item, Exception inner) :
            base(message, item, inner)
        {
        }

        #endregion
    }
}

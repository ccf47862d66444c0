using System;
using Xceed.Utils.Environment;
using Xceed.FileSystem;

namespace Xceed.Tar
{
  /// <summary>
  /// Represents a general exception that occurs when the TarArchiver is having a problem. 
  /// This is the base class for all TarArchiver exceptions, and it does not represent a specific exception by itself.
  /// </summary>
  public class TarException : FileSystemException
  {
    public TarException( string message )
      : this( message, null, null )
    {
    }

    public TarException( string message, Exception inner )
      : this( message, null, inner )
    {
    }

    public TarException( string message, FileSystemItem item )
      : this( message, item, null )
    {
    }

    public TarException( string message, FileSystemItem item, Exception inner )
      : base( message, item, inner )
    {
    }

    #region Properties

    public override string Message
    {
      get
      {
        string message = base.Message;

        // Appends the archive path only when the item knows its host file.
        if( ( this.Item != null ) && ( this.Item.HostFile != null ) )
        {
          try
          {
            return message + XceedEnvironment.NewLine + "Tar file: " + this.Item.HostFile.FullName;
          }
          catch
          {
          }
        }

        return message;
      }
    }

    #endregion Properties
  }

  /// <summary>
  /// An exception that indicates that the internal structure of the tarFile is invalid.
  /// </summary>
  public class InvalidTarStructureException : TarException
  {
    private const string DefaultMessage =
       "The internal structure of the tar file is invalid. " +
       "The file may be corrupted, or it may not be a tar file.";

    public InvalidTarStructureException( AbstractFile tarFile )
      : this( DefaultMessage, tarFile )
    {
    }

    public InvalidTarStructureException( string message, AbstractFile tarFile )
      : base( message, tarFile )
    {
    }

    internal InvalidTarStructureException( string message )
      : base( message )
    {
    }
  }

  /// <summary>
  /// The exception that is thrown when an error occurs when accessing the tar file stored
  /// in a <see cref="System.IO.File"/>.
  /// </summary>
  public class QuickTarException : ApplicationException
  {
    public QuickTarException( string message )
      : base( message )
    {
    }

    public QuickTarException( string message, Exception inner )
      : base( message, inner )
    {
    }
  }
}

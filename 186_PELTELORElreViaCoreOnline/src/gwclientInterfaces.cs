namespace PELTELOR.ElreVia.Core.Online
{
    using System;
    using System.IO;    
    using System.Collections.Generic;
    using System.Text;
    using PELTELOR.ElreVia.Core.Components;

  #region enumerations
  #endregion

  #region interfaces
  /// <summary>
  /// Interface for service messages (GWRTS_MSGHEADER, MSGHEADER)
  /// </summary>
  [ReleasedInterface]
  public interface IServiceHeader
  {
    /// <summary>
    /// Gets the header tag of this header. Either GWRTS_HEADER_TAG or HEADER_TAG
    /// </summary>
    int HeaderTag { get;}
    /// <summary>
    /// Gets the lenght of this header. Either sizeof(GWRTS_MSGHEADER) or sizeof(MSGHEADER)
    /// </summary>
    int Length { get;}
    /// <summary>
    /// Gets the command group (CmpId) of this header
    /// </summary>
    long CommandGroup { get;}
    /// <summary>
    /// Gets the command number of this header
    /// </summary>
    int Command { get;}
    /// <summary>
    /// Gets the device session id (for internal use only)
    /// </summary>
    int DeviceSessionId { get;}
    /// <summary>
    /// Gets the lenght of the service messages content
    /// </summary>
    int ContentLength { get;}
  }
  /// <summary>
  /// Interface to the byte order in which messages are stored in a stream
  /// </summary>
  [ReleasedInterface]
  public interface IServiceReader : IDisposable
    {
        /// <summary>
        /// Returns an enumerator over the top-level tags of the message content.
        /// </summary>
        IServiceTagEnumerator GetEnumerator();
        /// <summary>
        /// Header parsed from the start of the stream. The field order is given by IServiceHeader.
        /// </summary>
        IServiceHeader Header {get;}
        /// <summary>
        /// Returns the raw content bytes that follow the header.
        /// </summary>
        Byte[] GetContent();
        /// <summary>
        /// Byte order used to decode multi-byte values. It is settable, so it can be changed after
        /// the reader is created, for example once the target's order is known.
        /// </summary>
        TargetByteOrder ByteOrder{get; set;}
        /// <summary>
        /// Closes the reader. The interface also extends IDisposable, so Dispose is available as
        /// well.
        /// </summary>
        void Close();        
    }

    /// <summary>
    /// Factory that creates service readers, so callers do not depend on a concrete reader type.
    /// </summary>
    [ReleasedInterface]
    public interface IServiceReaderFactory
    {
        /// <summary>
        /// Creates a reader over the stream that decodes with the given byte order. The factory
        /// takes both the stream and the order up front.
        /// </summary>
        IServiceReader Create(Stream data, TargetByteOrder byteOrder);
    }
    /// <summary>
    /// Interface to enumerate tags in a service message
    /// </summary>
    [ReleasedInterface]
  public interface  IServiceTagEnumerator
    {
        /// <summary>
        /// Tag at the current position. Read it only after MoveNext has returned true.
        /// </summary>
        IServiceTagReader Current{get;}
        /// <summary>
        /// Advances to the next tag. Returns false when no tags remain.
        /// </summary>
        Boolean MoveNext();
    }
    /// <summary>
    /// Interface to read tags from a service message
    /// </summary>
    [ReleasedInterface]
  public interface IServiceTagReader
    {
        /// <summary>
        /// Identifier of the current tag.
        /// </summary>
        int TagId{get;}
        /// <summary>
        /// True when the tag carries data; false when it holds nested tags, which GetEnumerator
        /// walks.
        /// </summary>
        Boolean IsDataTag{get;}
        /// <summary>
        /// True once all content of this tag has been read.
        /// </summary>
        Boolean EndOfContent{get;}
        /// <summary>
        /// Total content size of the tag.
        /// </summary>
        int ContentSize{get;}
        /// <summary>
        /// Bytes of the tag content not yet read. It decreases as the Read methods consume data.
        /// </summary>
        int UnreadContentSize{get;}
        /// <summary>
        /// Each Read method consumes bytes from the tag content and advances the position; the
        /// numeric ones decode in the reader's byte order.
        /// </summary>
        Byte ReadByte();
        Int16 ReadShort();
        UInt16 ReadUShort();
        Int32 ReadInt();
        UInt32 ReadUInt();
        Int64 ReadLong();
        UInt64 ReadULong();
        /// <summary>
        /// Reads the remaining content of the tag.
        /// </summary>
        Byte[] ReadBytes();
        /// <summary>
        /// Reads at most nMaxBytes bytes, which bounds what one call can consume.
        /// </summary>
        Byte[] ReadBytes(int nMaxBytes);
        /// <summary>
        /// Decodes a string with the encoding the caller passes in; the tag itself does not name
        /// one.
        /// </summary>
        String ReadString(Encoding encoding);
        /// <summary>
        /// Enumerates the nested tags of a tag that is not a data tag.
        /// </summary>
        IServiceTagEnumerator GetEnumerator();
    }
  
    [ReleasedInterface]
  public interface IServiceNodeWriter
  {
        /// <summary>
        /// Serialized size of this node.
        /// </summary>
        int Size {get;}
        /// <summary>
        /// Bytes still free for this node.
        /// </summary>
        int AvailableBytes{get;}
        /// <summary>
        /// Enclosing complex node; the writers form a tree.
        /// </summary>
        IComplexNodeWriter Parent {get;}
        /// <summary>
        /// Writes this node to the given binary writer.
        /// </summary>
        void WriteTo(BinaryWriter writer);
  }
  /// <summary>
  /// Root writer of a service message. It adds the maximum content size to the node writer.
  /// </summary>
  [ReleasedInterface]
  public interface IServiceWriter : IServiceNodeWriter
  {
      /// <summary>
      /// Upper limit for the content of the message.
      /// </summary>
      int MaxContentSize { get;}      
  }

  /// <summary>
  /// Gets the actual header size if the content format version of the telegram is demanding for it.
  /// Ref from NS-Spec: "With content format version <c>1</c> such a header is declared in an actual size
  /// within the header structure. Prior ELREVIA versions expected a fixed
  /// header size equal to <c>sizeof(GWRTS_MSGHEADER)</c>."
  /// </summary>
  [ReleasedInterface]
  public interface ISizeProvider
  {
    /// <summary>
    /// Header size declared inside the header. It may differ from sizeof(GWRTS_MSGHEADER) when the
    /// content format version demands it, so read it from here instead of using the struct size.
    /// </summary>
    int ActualHeaderSize { get; }
  }

    /// <summary>
    /// This interface can be implemented by services that collect the information regarding the registered online
    ///     user management items. The <see cref="ISupportsOnlineUserManagementItemsRefresh.OnlineUserManagementItemsChanged"/>
    ///     event notifies interested clients about a change of the gathered information.
    /// </summary>
    [ReleasedInterface]
    public interface ISupportsOnlineUserManagementItemsRefresh
    {
        /// <summary>
        /// Notify interested clients about a change of the cached online password items.
        /// </summary>
        event EventHandler<OnlineEventArgs> OnlineUserManagementItemsChanged;
        /// <summary>
        /// This method triggers event <see cref="ISupportsOnlineUserManagementItemsRefresh.OnlineUserManagementItemsChanged"/>.
        /// The passed <paramref name="mgmt"/> argument is the online user management source of the new data.
        /// </summary>
        /// <param name="mgmt">The source of the current registered online user management items.</param>
        void TriggerOnlineUserManagementItemsChanged(IDeviceUserManagement mgmt);
    }
    /// <summary>
    /// Extends a synchronous online file with legacy host path information
    /// </summary>
    [ReleasedInterface]
    public interface ISyncOnlineFile2 : ISyncOnlineFile
    {
        /// <summary>
        /// Gets a value indicating whether the legacy host path is used
        /// </summary>
        bool UseLegacyHostPath { get;}
        /// <summary>
        /// Gets the legacy host path
        /// </summary>
        string LegacyHostPath { get;}
        /// <summary>
        /// Gets or sets a value indicating whether the file is already up to date
        /// </summary>
        bool AlreadyUpToDate { get; set;}
    }
  /// <summary>
  /// Provides access to the synchronous online files
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFile
  {
    /// <summary>
    /// Gives access to the provider instance of this file
    /// </summary>
    ISyncOnlineFileProvider Provider { get; }
    /// <summary>
    /// Gets a human readable name
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Gets the file name on target
    /// </summary>
    string RtsFileName { get; }
    /// <summary>
    /// Gets a human readable description
    /// </summary>
    string Description { get; }
    /// <summary>
    /// Gets the path on target
    /// </summary>
    string RtsFilePath { get; }
    /// <summary>
    /// Gets the path on host
    /// </summary>
    string HostFilePath { get; }
    /// <summary>
    /// Gets the device object
    /// </summary>
    Guid DeviceObject { get; }
    /// <summary>
    /// Gets the application
    /// </summary>
    Guid Application { get; }
    /// <summary>
    /// Gets a value indicating the behavior of the target system when this file is already open while the get file stream is called
    /// </summary>
    bool IsDynamicStream { get; }
    /// <summary>
    /// Gets a value indicating when to transfer the file
    /// </summary>
    SyncOnlineFileTiming Timing { get; }
    /// <summary>
    /// Gets an object that can be related
    /// </summary>
    object Tag { get; }
  }

  /// <summary>
  /// Management of synchronous online files
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFileManager
  {
    /// <summary>
    /// Gets the list of available sync online file providers
    /// </summary>
    IList<ISyncOnlineFileProvider> SyncOnlineFileProvider { get; }
    /// <summary>
    /// Gets a list of sync online files
    /// </summary>
    /// <param name="guidDeviceObject">The device to gather the information on</param>
    /// <returns>A list of descriptions for the files</returns>
    IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject);
    /// <summary>
    /// Downloads all suitable sync files
    /// </summary>
    /// <param name="onlineDevice">The device interface</param>
    /// <param name="guidApplication">The application for that the file is relevant</param>
    /// <param name="specificProvider">Use this if only files of a specific provider should be transferred</param>    
    void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider);
    /// <summary>
    /// Downloads all suitable sync files
    /// </summary>
    /// <param name="onlineDevice">The device interface</param>
    /// <param name="guidApplication">The application for that the file is relevant</param>
    /// <param name="specificProvider">Use this if only files of a specific provider should be transferred</param>
    /// <param name="tag">Arbitrary object to identify why this method was called. All transferred files will reference the same tag instance.</param>
    void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider, object tag);
  }

  /// <summary>
  /// Management of synchronous online files extended with a flag to indicate the showAllFile toggle state
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFileManager2: ISyncOnlineFileManager
  {
    /// <summary>
    /// Gets a list of sync online files 
    /// Using this interface and method instructs the provider to show files that should already be update to the state of the dataimage - Use
    /// only in situations where you know what this means (The last callback was performed BEFORE the activation of the dataimage and the 
    /// called method is GetSyncFileInformation)
    /// </summary>
    /// <param name="guidDeviceObject">The device to gather the information on</param>
    /// <param name="bShowAllSyncFiles">TRUE if the old files that are already uptodate should be listed too</param>
    /// <returns>A list of descriptions for the files</returns>
    IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject, bool bShowAllSyncFiles);
    /// <summary>
    /// Downloads all suitable sync files
    /// This download adds the bIsOnlineChange property to enable file transfer for OnlineChanges that are in progress
    /// </summary>
    /// <param name="onlineDevice">The device interface</param>
    /// <param name="guidApplication">The application for that the file is relevant</param>
    /// <param name="specificProvider">Use this if only files of a specific provider should be transferred</param>
    /// <param name="bIsOnlineChange">True if its an online change -> full download for app otherwise</param>
    /// <param name="tag">Arbitrary object to identify why this method was called. All transferred files will reference the same tag instance.</param>
    void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider, object tag, bool bIsOnlineChange);
  }
  /// <summary>
  /// SyncOnlineFileProvider are the receipient of the SyncOnlineFileManager events and upon request are handing out the necessary file streams.
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFileProvider
  {
    /// <summary>
    /// Gets a human readable name used within this session
    /// </summary>
    string Name { get;}
    /// <summary>
    /// Tells whether a specific device has already reported a life state of this object since its last connect.
    /// </summary>
    /// <param name="guidDeviceObject">The device</param>
    /// <returns>True of NOT objects may be uploaded before the <c>UpdateFileInformation(..)</c> method has been called</returns>
    bool IsUpToDate(Guid guidDeviceObject);
    /// <summary>
    /// Returns the list files for this device. File streams and <c>Description</c> of <c>SyncOnlineFiles</c> may be <c>NULL</c> until the transfer of file contents is happening
    /// </summary>
    /// <param name="guidDeviceObject">The device object</param>
    /// <returns>List of files to sync</returns>
    IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject);
    /// <summary>
    /// Gives a Provider the chance to do all network traffic in bulk mode that does not directly require an online connection.
    /// </summary>
    /// <param name="guidDeviceObject">Device object</param>
    /// <param name="guidApplication">Application</param>
    /// <param name="timing">Indicates when </param>
    /// <returns>True if the file must be requested</returns>
    bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing);
    /// <summary>
    /// Gives a Provider the chance to clean up after all file transfers were finished.
    /// </summary>
    /// <param name="guidDeviceObject">Device object</param>
    /// <param name="guidApplication">Application</param>
    void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication);
    /// <summary>
    /// Get the stream (without interim file) to a specific synchronous online file
    /// </summary>
    /// <param name="guidDeviceObject"></param>
    /// <param name="guidApplication"></param>
    /// <param name="stFileName">The name of the file</param>
    /// <param name="tag">An identifier that may be used to revert method call to its origin</param>
    [Obsolete("Use the more generic version GetStream(...) instead", false)]
    System.IO.FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag);
  }
  /// <summary>
  /// SyncFiles listing
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFileProvider2 : ISyncOnlineFileProvider
  {
    /// <summary>
    /// Gets a value indicating whether this provider should be shown.
    /// </summary>
    bool IsVisible { get;}
   /// <summary>
   /// Get the stream (without interim file) to a specific synchronous online file
   /// </summary>
   /// <param name="guidDeviceObject"></param>
   /// <param name="guidApplication"></param>
   /// <param name="stFileName">The name of the file</param>
   /// <param name="tag">An identifier that may be used to revert method call to its origin</param>
   System.IO.Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag);
   /// <summary>
   /// Gives a Provider the chance to do all network traffic in bulk mode that does not directly require an online connection.
   /// </summary>
   /// <param name="guidDeviceObject">Device object</param>
   /// <param name="guidApplication">Application</param>
   /// <param name="timing">Indicates when </param>
   /// <param name="bIsOnlineChange">Indicates wether the transfer is supposed to target an online change or not.</param>
   /// <returns>True if the file must be requested</returns>
   bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange);
  }

  /// <summary>
  /// SyncFileListing offline
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFileProviderWithOfflineSupport: ISyncOnlineFileProvider
  {
    /// <summary>
    /// PrepareTransfer without online connection - used to check for the SyncOnlineFiles (especially linked storage stuff)
    /// </summary>
    bool PrepareTransferOffline(Guid guidDeviceObject, Guid guidApplication);
  }
  /// <summary>
  /// ISyncOnlineFileProvider variant that is querying with differences for objects.
  /// </summary>
  [ReleasedInterface]
  public interface ISyncOnlineFileProvider3 : ISyncOnlineFileProvider2
  {
    /// <summary>
    /// Return informations about the SyncOnlineFiles - used for listing in sync target to IDE dialog before connect - this method
    /// was introduced for scripting purposes if the GetSyncFileInformation method is too slow for any reason (while not connected).
    /// </summary>
    IList<ISyncOnlineFile> GetSyncFilesFast(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange);
  }
  #endregion
}

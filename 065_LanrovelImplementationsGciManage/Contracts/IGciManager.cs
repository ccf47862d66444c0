/*
 * Contract for a device's GCI services: it gets a connection from a device or from an existing
 * connection, queries the segment size, reads logbook lines and their texts, and works on the
 * device file system. Nearly every call takes the IGciConnection it acts on, and several return
 * small result objects that expose reply fields.
 */
using System.IO;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.GciManager.Contracts.Services
{
    /// <summary>
    /// Runs the GCI services of a device: its logbook and its file system.
    /// </summary>
    public interface IGciManager
    {
        IGciConnection GetGciConnection(IDevice device);

        IGciConnection GetGciConnection(IConnection connection);

        IGetSegmentSizeResult GetSegmentSize(IGciConnection gciConnection);

        void CloseConnection(IGciConnection gciConnection);

        IGetLogLineByIndexResult GetLogLineByIndex(IGciConnection gciConnection, ushort logLineIndex);

        IGetLogTextResult GetLogText(IGciConnection gciConnection, uint errorCode, byte language);

        IGetSizeDirResult GetSizeDir(IGciConnection gciConnection, string path);

        bool ChangeDir(IGciConnection gciConnection, string path);

        /// <summary>
        /// ReadDirStart gives a directory handle with the first line; ReadDirNext and CloseDir take
        /// that same handle.
        /// </summary>
        IReadDirStartResult ReadDirStart(IGciConnection gciConnection, string path);

        IReadDirNextResult ReadDirNext(IGciConnection gciConnection, uint directoryHandle);

        bool CloseDir(IGciConnection gciConnection, uint directoryHandle);

        IReadDirResult ReadDir(IGciConnection gciConnection);

        bool RemoveDir(IGciConnection gciConnection, string path);

        /// <summary>
        /// These overloads copy the named device file into the writer; the overload with
        /// NotifyProgress also reports progress through it.
        /// </summary>
        bool ReadFile(IGciConnection gciConnection, string deviceFileName, BinaryWriter writer, NotifyProgress notifyProgressDelegate);

        bool ReadFile(IGciConnection gciConnection, string deviceFileName, BinaryWriter writer);

        bool WriteFile(IGciConnection gciConnection, string deviceFileName, BinaryReader reader, uint size, NotifyProgress notifyProgressDelegate);

        bool WriteFile(IGciConnection gciConnection, string deviceFileName, BinaryReader reader, uint size);

        bool DeleteFile(IGciConnection gciConnection, string deviceFileName);

        bool FileExists(IGciConnection gciConnection, string deviceFileName);

        IGetFileSizeResult GetFileSize(IGciConnection gciConnection, string deviceFileName);

        /// <summary>
        /// Yields the uint file handle that the handle-based ReadFile, StartWriteFile, WriteFile
        /// and CloseFile overloads take.
        /// </summary>
        IOpenFileResult OpenFile(IGciConnection gciConnection, string deviceFileName, string mode);

        IReadFileResult ReadFile(IGciConnection gciConnection, uint fileHandle, uint offset, uint length);

        bool StartWriteFile(IGciConnection gciConnection, uint fileHandle, uint size);

        bool WriteFile(IGciConnection gciConnection, uint fileHandle, uint offset, uint length, byte[] data);

        bool CloseFile(IGciConnection gciConnection, uint fileHandle);
    }
}

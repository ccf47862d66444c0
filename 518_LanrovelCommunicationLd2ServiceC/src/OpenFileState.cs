using System;
using System.Security.Cryptography;

using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver {
    /// <summary>
    /// Internal wrapper for open file handles.
    /// </summary>
    internal class OpenFileState {
        /// <summary>
        /// Create an instance of <see cref="OpenFileState"/>.
        /// </summary>
        /// <param name="handle">associated file handle</param>
        /// <param name="size">file size</param>
        /// <param name="isReading">whether reading or writing is done</param>
        /// <param name="maxBytes">maximum bytes to be transfered per roundtrip (0 for no limit)</param>
        public OpenFileState(FileHandle handle, UInt32 size, bool isReading, UInt32 maxBytes) {
            // No argument is checked here. Position starts at 0, and FileHash stays null until a
            // caller assigns it.
            Handle = handle;
            // Size is fixed for the lifetime of the state and caps RemainingReadBytes. With Size
            // 1000, MaxBytes 256 and Position 600, RemainingReadBytes is 256; at Position 900 it
            // is 100.
            Size = size;
            // The mode is fixed at construction. IsWriting is always the negation of IsReading, so
            // one state never serves both reading and writing.
            IsReading = isReading;
            // MaxBytes is stored as given and caps each roundtrip through RemainingReadBytes.
            MaxBytes = maxBytes;
        }

        /// <returns>user-friendly description</returns>
        public override string ToString() => string.Format(TextData.ToStringOpenFileState, Handle, IsReading, Position, Size);


        /// <summary>
        /// keeps the hash of written bytes for verification
        /// </summary>
        public IncrementalHash FileHash { get; set; }

        /// <summary>
        /// file handle on device
        /// </summary>
        public FileHandle Handle { get; }

        /// <summary>
        /// <c>true</c> if reading is done, <c>false</c> for writing
        /// </summary>
        public Boolean IsReading { get; }

        /// <summary>
        /// <c>true</c> if writing is done, <c>false</c> for reading
        /// </summary>
        public Boolean IsWriting => !IsReading;

        /// <summary>
        /// maximum bytes to be transfered per roundtrip (<c>0</c> means there is no limit)
        /// </summary>
        public UInt32 MaxBytes { get; }

        /// <summary>
        /// read or write position in bytes
        /// </summary>
        public UInt32 Position { get; set; } = 0;

        /// <summary>
        /// bytes left in the file to be read: minimum of <see cref="MaxBytes"/> and the bytes of <see cref="Size"/> after <see cref="Position"/>
        /// </summary>
        public UInt32 RemainingReadBytes => Math.Min(MaxBytes == 0 ? UInt32.MaxValue : MaxBytes, Math.Max(0, Size - Position));

        /// <summary>
        /// file size in bytes
        /// </summary>
        public UInt32 Size { get; }
    } // OpenFileState
} // Lanrovel.Communication.Ld2.Service.Core.Driver

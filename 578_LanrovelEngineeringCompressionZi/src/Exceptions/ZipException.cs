/*
 * Describes a zip-archive failure as a file-system exception that also carries an arbitrary
 * zip-file object, whose text is appended to the message. Every constructor chains into the
 * five-argument one, which passes message, item and inner exception to the base and keeps the zip
 * file.
 */
using System;

using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.Exceptions;

using ICSharpCode.SharpZipLib.Zip;

namespace Lanrovel.Engineering.Compression.Zip.Exceptions
{
    public class ZipException : FileSystemException
    {
        public override string Message
        {
            get
            {
                var m = base.Message;

                if (ZipFile != null)
                {
                    // If the zip object's ToString throws, the error is swallowed and the base
                    // message is returned alone, so reading Message never throws from here.
                    try
                    {
                        m = m + Environment.NewLine + $"Zip file: {ZipFile.ToString()}";
                    }
                    catch { }
                }

                return m;
            }
        }

        private object _zipFile;

        public object ZipFile
        {
            get => _zipFile;
            set { _zipFile = value; }
        }

        public ZipException(string message)
            : this(message, null, null, null)
        {

        }

        public ZipException(string message, object zipFile)
            : this(message, zipFile, null, null)
        {

        }

        public ZipException(string message, object zipFile, Exception inner)
            : this(message, zipFile, null, inner)
        {

        }

        public ZipException(string message, object zipFile, FileSystemItem item)
            : this(message, zipFile, item, null)
        {

        }

        /// <summary>
        /// A null zipFile leaves Message as the base message alone.
        /// </summary>
        public ZipException(string message, object zipFile, FileSystemItem item, Exception inner)
            :base(message, item, inner)
        {
            _zipFile = zipFile;
        }
    }
}

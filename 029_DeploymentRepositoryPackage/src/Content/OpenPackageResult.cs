using Deployment.Repository.Package.Content;
using System;
using System.IO;

namespace Deployment.Repository.Package.Content
{
    /// <summary>
    /// Result of <see cref="PackageExtractor.OpenPackage"/>
    /// </summary>
    public sealed class OpenPackageResult : IDisposable
    {
        /// <summary>
        /// Creates a new instance of <see cref="OpenPackageResult"/>
        /// </summary>
        /// <param name="stream">The stream to read the package file from</param>
        /// <param name="fileName">The name of the package file within the package archive</param>
        public OpenPackageResult(Stream stream, string fileName)
        {
            // The stream is taken over as is, with no null check, and this instance becomes its
            // owner.
            this.Stream = stream;
            this.FileName = fileName;
        }

        /// <summary>
        /// Stream for reading the package file. In general do not depend on this Stream for accessing the file name. The <see cref="FileName"/> property 
        /// is the primary way of accessing the file name.
        /// </summary>
        public Stream Stream { get; }

        /// <summary>
        /// File name where a local file would be placed. This file name might differ from the actual archive file name especially for legacy archive formats.
        /// </summary>
        public string FileName { get; }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Disposing the result closes the package stream, so it must not be read afterwards;
            // the null check lets a result without a stream be disposed without error.
            this.Stream?.Dispose();
        }
    }
}

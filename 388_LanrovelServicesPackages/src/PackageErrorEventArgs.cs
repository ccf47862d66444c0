/*
 * Event data for a failed package operation, holding a message and the package file name, both
 * fixed by the constructor.
 */
using System;

namespace Lanrovel.Services.Packages {
    public class PackageErrorEventArgs : EventArgs {
        public PackageErrorEventArgs(string message, string packageFileName) {
            Message = message;
            PackageFileName = packageFileName;
        }

        public string Message { get; private set; }
        public string PackageFileName { get; private set; }
    }
}

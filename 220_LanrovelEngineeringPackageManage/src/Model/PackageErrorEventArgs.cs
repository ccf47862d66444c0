namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System;

    /// <summary>
    /// Event data for an error with a package file.
    /// </summary>
    public class PackageErrorEventArgs : EventArgs
    {
        public PackageErrorEventArgs(string message, string packageFileName)
        {
            this.Message = message;
            this.PackageFileName = packageFileName;
        }

        public string Message { get; private set; }

        public string PackageFileName { get; private set; }
    }
}

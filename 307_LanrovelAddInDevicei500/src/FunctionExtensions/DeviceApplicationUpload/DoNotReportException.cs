using System;

// disable stylecop warnings to simplify envelope generation for this class
#pragma warning disable 1591
#pragma warning disable IDE0051, IDE0060, CA1822

namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload
{
    /// <summary>
    /// Exception type carrying no message or data, used to end a flow without reporting the error
    /// to the user.
    /// </summary>
    internal class DoNotReportException : Exception
    {
        public DoNotReportException()
        {
        }
    }
}

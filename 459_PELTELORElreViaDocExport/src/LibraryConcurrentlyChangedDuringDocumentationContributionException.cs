/*
 * Defines an ApplicationException that carries only a message and signals a library changing while
 * documentation contributions are being collected.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DocExport
{
    [ReleasedClass]
    public class LibraryConcurrentlyChangedDuringDocumentationContributionException : System.ApplicationException
    {
        public LibraryConcurrentlyChangedDuringDocumentationContributionException(string message) : base(message)
        {
        }
    }
}

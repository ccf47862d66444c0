// Stand-in for the Enterprise Library exception handling block: no policies are configured, so every
// exception is recommended for a rethrow.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            return true;
        }
    }
}

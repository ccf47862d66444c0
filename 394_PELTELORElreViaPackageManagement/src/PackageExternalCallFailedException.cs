/*
 * Package-management exception for a failed external call, passing the abort-on-error flag and
 * message unchanged to its base.
 */
using ELREVIA.InstallerIntegration;

namespace PELTELOR.ElreVia.PackageManagement
{
    internal class PackageExternalCallFailedException : ExternalCallFailedException
    {
        internal PackageExternalCallFailedException(bool abortOnError, string message)
            : base(abortOnError, message)
        {
        }
    }
}

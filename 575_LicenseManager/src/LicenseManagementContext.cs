/*
 * Holds the license target, container kind and optional online device that a license operation is
 * for. All three are fixed at construction, and providers inspect them to decide whether they
 * handle the request.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
	internal class LicenseManagementContext : ILicenseContext
    {
        public LicenseManagementContext(LicenseTarget target, LicenseContainer container, IOnlineDevice device)
        {
            Container = container;
            Target = target;
            OnlineDevice = device;
        }

        public LicenseContainer Container { get; private set; }

        public IOnlineDevice OnlineDevice { get; private set; }

        public LicenseTarget Target { get; private set; }
    }
}

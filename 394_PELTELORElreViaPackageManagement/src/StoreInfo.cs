/*
 * Holds the SKU number given at construction and exposes it read-only through IStoreInfo.
 */
using ELREVIA.InstallerIntegration;

namespace PELTELOR.ElreVia.PackageManagement
{
    internal class StoreInfo : IStoreInfo
    {
        private string _sKUNumber;

        internal StoreInfo(string sKUNumber)
        {
            _sKUNumber = sKUNumber;
        }

        public string SKUNumber
        {
            get { return _sKUNumber; }
        }
    }
}

/*
 * Names a certificate store, with a display label that falls back to the store name while unset or
 * set to null.
 */
namespace Lanrovel.Engineering.Certificates.Contracts
{
    public class CertificateStoreInfo
    {
        public CertificateStoreInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }

        private string displayName;

        public string DisplayName
        {
            get => displayName ?? Name;
            set => displayName = value;
        }
    }
}

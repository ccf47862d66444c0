/*
 * Declares the tab-selection contract for the security screen and the enums for encryption tree
 * row kinds and project encryption technologies.
 */
namespace PELTELOR.ElreVia.SecurityManager.UI
{
    public interface ISecurityScreen
    {
        void SetTabControl(string name);
    }

    internal enum EncryptionNodeType
    {
        Device = 0,
        NoEncryption,
        SimpleEncryption,
        WibuEncryption,
        X509Encryption

    }

    internal enum ProjectEncryptionTechnology
    {
        NoEncryption = 0,
        Password,
        DongleEncryption,
        X509Encryption,
    }
}

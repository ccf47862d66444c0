/*
 * Wraps a license server, a software vendor and a license container as small objects whose
 * ToString results give their display text. Each class only stores the values passed to its
 * constructor in readonly fields and has no other behaviour.
 */
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    #region Classes
    /// <summary>
    /// Repräsentiert einen Lizenzserver
    /// </summary>
    internal class LicenseServer
    {
        internal readonly string Company;
        internal readonly string Url;


        internal LicenseServer(string stCompany, string stUrl)
        {
            Company = stCompany;
            Url = stUrl;
        }


        /// <summary>
        /// Builds the text as company followed by the URL in parentheses, e.g. company "A" and URL
        /// "srv" give "A (srv)".
        /// </summary>
        public override string ToString()
            => $"{Company} ({Url})";
    }

    /// <summary>
    /// Repräsentiert einen Softwarehersteller
    /// </summary>
    internal class SoftwareVendor
    {
        internal readonly string Company;
        internal readonly uint FirmCode;
        internal readonly string ActivationMail;

        internal SoftwareVendor(string stCompany, uint nFirmCode, string stActivationMail)
        {
            Company = stCompany;
            FirmCode = nFirmCode;
            ActivationMail = stActivationMail;
        }

        /// <summary>
        /// For company "X" and firm code 10 this yields "X (Firm Code=10)".
        /// </summary>
        public override string ToString()
            => $"{Company} (Firm Code={FirmCode})";
    }

    /// <summary>
    /// Repräsentiert einen Lizenzcontainer
    /// </summary>
    public class ContainerItem
    {
        public readonly ILicenseContainer Container;

        public ContainerItem(ILicenseContainer container)
        {
            Container = container;
        }

        /// <summary>
        /// Delegates entirely to the wrapped container, so a null container throws
        /// NullReferenceException here.
        /// </summary>
        public override string ToString()
            => Container.ToString();
    }

    #endregion
}

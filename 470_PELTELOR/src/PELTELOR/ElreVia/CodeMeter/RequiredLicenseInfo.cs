using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// A licence that a plug-in or project requires, as its licence protection data names it. It is
    /// listed beside the licences found; its state is always Missing.
    /// </summary>
    public class RequiredLicenseInfo : ILicenseInfo2
    {
        public RequiredLicenseInfo(uint nProductCode, uint nFirmCode, string stName, string stDescription, string stCompany, string stActivationUrl, string stActivationMail, bool bAllowNetwork)
        {
            ProductCode = nProductCode;
            FirmCode = nFirmCode;
            Name = stName;
            Description = stDescription;
            Company = stCompany;
            ActivationUrl = stActivationUrl;
            ActivationMail = stActivationMail;
            AllowNetwork = bAllowNetwork;
        }

        /// <summary>A required licence that a licence of any of the firm codes (the first one among them) fulfils, as the licence manager (575) collects it.</summary>
        public RequiredLicenseInfo(uint nFirmCode, List<uint> firmCodes, uint nProductCode, string stName, string stDescription, string stCompany, string stActivationUrl, string stActivationMail, bool bAllowNetwork)
            : this(nProductCode, nFirmCode, stName, stDescription, stCompany, stActivationUrl, stActivationMail, bAllowNetwork)
        {
            _firmCodes = firmCodes;
        }

        private readonly List<uint> _firmCodes;

        public uint FirmCode { get; private set; }
        public uint ProductCode { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Company { get; private set; }
        public string ActivationUrl { get; private set; }
        public string ActivationMail { get; private set; }
        public bool AllowNetwork { get; private set; }
        public List<uint> FirmCodes { get { return _firmCodes ?? new List<uint> { FirmCode }; } }
        public uint UnitCounter { get { return 0u; } }
        public uint UsagePeriod { get { return 0u; } }
        public uint FeatureMap { get { return 0u; } }
        public DateTime ActivationTime { get { return DateTime.MinValue; } }
        public DateTime ExpirationTime { get { return DateTime.MinValue; } }
        public LicenseState State { get { return LicenseState.Missing; } }
        public bool IsAPLicense { get { return false; } }

        public bool GetQuantity(out uint nQuantity, out string stAddition)
        {
            nQuantity = 0u;
            stAddition = null;
            return false;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}), firm code {2}, product code {3}: {4}", Name, Company, FirmCode, ProductCode, Description);
        }
    }
}

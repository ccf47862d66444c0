/*
 * Two immutable value holders: a license server pairs a company name with its URL, and a software
 * vendor pairs a company with a firm code and an activation mail address. Both set their fields
 * only in the constructor and print as the company followed by the other data in parentheses.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter.Properties;
using WibuLcGatewayApi;

namespace PELTELOR.ElreVia.CodeMeter
{
    internal class LicenseServer
    {
        internal readonly string Company;
        internal readonly string Url;

        internal LicenseServer(string stCompany, string stUrl)
        {
            Company = stCompany;
            Url = stUrl;
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", Company, Url);
        }
    }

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

        public override string ToString()
        {
            return String.Format("{0} (Firm Code={1})", Company, FirmCode);
        }
    }
}

/*
 * Supplies the current Windows user name and the registered organization from the local machine
 * registry. It returns null when the key or value is absent, and an empty string when any
 * exception is thrown.
 */
using Microsoft.Win32;
using System;
using Lanrovel.Setup.Frame.Contracts.License;

namespace Lanrovel.Setup.Frame.Gui.Common.Services
{
    public class CompanyReader : ICompanyReader
    {
        public string CurrentUser => Environment.UserName;

        public string ReadCompany()
        {
            try
            {
                var rk = Registry.LocalMachine;
                var subKey = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false);
                return subKey?.GetValue("RegisteredOrganization")?.ToString();
            }
            catch
            {
                return "";
            }
        }
    }
}

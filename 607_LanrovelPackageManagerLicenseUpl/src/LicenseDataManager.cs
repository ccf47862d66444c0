/*
 * Posts a small JSON report to the address taken from the package manager customization; it holds
 * the machine name and the licence number, or an empty string when there is no licence manager,
 * licence or number. Nothing is sent unless the customization exists, asks for the report and
 * gives a non-empty address. The report is printed into a StringBuilder and sent with
 * WebClient.UploadString, which uses POST, as application/json. Exceptions raised while building
 * or sending are traced and not passed on to the caller.
 */
using System;
using System.Net;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;

namespace Lanrovel.PackageManager.LicenseUpload
{
    /// <summary>
    /// Sends the computer's licence data as JSON to the licence information server that the
    /// customization names, where the customization asks for the licence report.
    /// </summary>
    public static class LicenseDataManager
    {
        public static void SendLicenseData()
        {
            var packageManager = SystemManager.GetService<ICustomization>()?.PackageManager;
            // Returns quietly when any one of the three conditions is missing.
            if (packageManager == null || !packageManager.SendLicenseReport || string.IsNullOrEmpty(packageManager.LicenseInformationServerAddress))
            {
                return;
            }

            try
            {
                var report = new JsonObject(null);
                report.Values.Add("ComputerName", Environment.MachineName);
                ILicense license = SystemManager.GetService<ILicenseManager>()?.ReadLicense();
                // A missing licence manager, licence or number all end up as an empty string
                // rather than null.
                report.Values.Add("LicenseNumber", license?.LicenseNumber ?? string.Empty);
                var json = new StringBuilder();
                report.Print(json);
                using (var webClient = new WebClient())
                {
                    webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
                    webClient.UploadString(packageManager.LicenseInformationServerAddress, json.ToString());
                }
            }
            catch (Exception exception)
            {
                // The failure is only traced, so the caller carries on as if the report had been
                // sent.
                SystemManager.GetTracing(typeof(LicenseDataManager)).Exception(exception);
            }
        }
    }
}

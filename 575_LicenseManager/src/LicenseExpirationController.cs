/*
 * Lists the workstation's dongle licenses that are expired or about to expire. A static
 * constructor builds one shared context (workstation target, dongle container, no online device)
 * and picks the first license provider that accepts it. The licenses of every container that
 * provider reports are gathered into a shared static sequence. GetExpiringLicensesWithin filters
 * that sequence by expiration date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    internal static class LicenseExpirationController
    {
        private static IEnumerable<ILicenseInfo> _licenses;

        static LicenseExpirationController()
        {
            Context = new LicenseManagementContext(LicenseTarget.Workstation, LicenseContainer.Dongle, null);
            Provider = APEnvironment.CreateLicenseProviders().FirstOrDefault(provider => provider.AcceptsTarget(Context));
        }

        internal static ILicenseContext Context { get; private set; }

        private static ILicenseProvider Provider { get; set; }

        private static async Task LoadLicenses()
        {
            // Loading happens only while nothing has been stored. If the provider throws, the
            // exception is swallowed and _licenses stays null, so a later call tries again.
            if (_licenses == null)
            {
                await Task.Run(() =>
                {
                    try
                    {
                        _licenses =
                            Provider.GetAllContainer(Context)
                                .SelectMany(p => { return Provider.GetAllLicenses(Context, p); });
                    }
                    catch
                    {
                    }
                }).ConfigureAwait(false);
            }
        }

        internal static IEnumerable<ILicenseInfo> GetExpiringLicensesWithin(int days)
        {
            if (Provider == null)
            {
                // With no provider accepting the workstation context, callers get an empty
                // sequence rather than null.
                return Enumerable.Empty<ILicenseInfo>();
            }
            
            LoadLicenses();

            // A license passes when ExpirationTime + days lies before now. A negative days value
            // widens the window into the future: -30 keeps licenses already expired or expiring
            // within the next 30 days, while 0 keeps only expired ones. Licenses whose
            // ExpirationTime is DateTime.MinValue are excluded.
            return _licenses?.Where(p => p.ExpirationTime != DateTime.MinValue && p.ExpirationTime.AddDays(days) < DateTime.Now);
        }
    }
}

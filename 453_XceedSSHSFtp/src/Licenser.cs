/*
 * Keeps one license per product and major/minor version in a shared static list. Setting
 * LicenseKey builds a license from the key and replaces any matching entry. VerifyLicense creates
 * a license from an empty key only when the list is still empty and the usage mode is not design
 * time. The key string is stored only after CreateNewLicense returns, so a key whose license
 * creation throws leaves the previous key in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Xceed.Utils.Licensing;

namespace Xceed.SSH.SFtp
{
    public static class Licenser
    {
        public static string LicenseKey
        {
            get
            {
                return _licenseKey;
            }

            set
            {
                if( value == null )
                    throw new ArgumentNullException( "LicenseKey" );

                CreateNewLicense( value );
                _licenseKey = value;
            }
        }

        internal static void VerifyLicense()
        {

            if ((LicenseList.Count == 0) && (LicenseManager.UsageMode != LicenseUsageMode.Designtime))
            {
                CreateNewLicense(String.Empty);
            }
        }

        private static void CreateNewLicense( string licenseKey )
        {
            XceedLicense newLicense = SFtpLicense.CreateLicense( licenseKey, typeof( Licenser ) );

            // Remove any license for this product and version... keep only one per Major/Minor versions
            lock( ( ( ICollection )LicenseList ).SyncRoot )
            {
                foreach( SFtpLicense currentLicense in LicenseList )
                {
                    if( ( currentLicense.Product == newLicense.Product )
                        && ( currentLicense.VersionMajor == newLicense.VersionMajor )
                        && ( currentLicense.VersionMinor == newLicense.VersionMinor ) )
                    {
                        LicenseList.Remove( currentLicense );
                        // Breaking right after Remove keeps the foreach valid, because going on to
                        // enumerate a List after it has been changed throws
                        // InvalidOperationException. With the break, at most one matching entry is
                        // dropped per call.
                        break;
                    }
                }

                LicenseList.Add( newLicense );
            }
        }

        private static List<XceedLicense> LicenseList = new List<XceedLicense>();
        private static string _licenseKey = String.Empty;
    }
}

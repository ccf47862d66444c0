/*
 * Keeps a static list of licenses built from license keys and answers QuickTar feature checks
 * against that list. Setting LicenseKey builds a license, replaces any earlier entry with the same
 * product, major and minor version, stores the key and forwards it to the GZip licenser.
 * VerifyLicense registers a license built from an empty key when the list is empty outside design
 * time. The feature overload then asks AllowQuickTar and, on refusal, raises a license exception
 * that quotes the version of the last license in the list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Xceed.Utils.Licensing;

namespace Xceed.Tar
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
          throw new System.ArgumentNullException( "LicenseKey" );

        // The license is built before the key is stored, so a key that makes CreateLicense throw
        // leaves the previous key and list unchanged.
        CreateLicense( value );
        _licenseKey = value;

        Xceed.GZip.Licenser.LicenseKey = _licenseKey; // LicenseKey needs to be available to GZip.tar assembly.
      }
    }

    internal static void VerifyLicense()
    {
      // At design time an empty list is left empty, so design-time use registers no license here.
      if( ( LicenseList.Count == 0 ) && ( System.ComponentModel.LicenseManager.UsageMode != LicenseUsageMode.Designtime ) )
      {
        CreateLicense( string.Empty );
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#", Justification = "Design decision" )]
    internal static void VerifyLicense( FeatureID featureId )
    {
      VerifyLicense();

      string additionalLicenseInfo = null;

      switch( featureId )
      {
        case FeatureID.QuickTar:
          if( AllowQuickTar == false )
            additionalLicenseInfo = "QuickTar feature available in Xceed Zip for .NET v3.3 or higher";
          break;

      }

      if( additionalLicenseInfo != null )
      {
        // The message uses the most recently added license, which is the last one CreateLicense
        // appended.
        XceedLicense license = LicenseList[ LicenseList.Count - 1 ] as XceedLicense;
        Xceed.Utils.Exceptions.ThrowException.ThrowLicenseException( null, null, "You are using a v" + license.VersionMajor + "." + license.VersionMinor + " registered license key but are accessing the " + additionalLicenseInfo + "." );
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring not worth it and does not improve readability." )]
    internal static bool IsTrial
    {
      get
      {
        // Any non-trial license makes the answer false; an empty list yields true.
        foreach( TarLicense license in LicenseList )
        {
          if( license.IsTrial == false )
            return false;
        }

        return true;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring not worth it and does not improve readability." )]
    internal static bool AllowQuickTar
    {
      get
      {
        // return true if one of the registered products allows it
        foreach( TarLicense license in LicenseList )
        {
          switch( license.Product )
          {
            case LicenseProduct.XceedZipNET:
            case LicenseProduct.XceedFtpNET:
            case LicenseProduct.XceedZipNETSfx:
              // Version 3.3 or later passes: 3.3 and 4.0 return true, 3.2 does not.
              if( ( license.VersionMajor > 3 ) || ( ( license.VersionMajor == 3 ) && ( license.VersionMinor >= 3 ) ) )
                return true;
              break;
            case LicenseProduct.XceedWorkflowActivitiesNET:
              if( license.VersionMajor >= 1 )
                return true;
              break;
          }
        }
        return false;
      }
    }

    private static void CreateLicense( string licenseKey )
    {
      XceedLicense license = TarLicense.CreateLicense( licenseKey, typeof( Licenser ) );

      lock( LicenseList.SyncRoot )
      {
        foreach( TarLicense tarlicense in LicenseList )
        {
          // An entry that matches product, major and minor version is removed, so registering the
          // same key twice leaves one entry. The loop breaks right after Remove because the list
          // has just changed.
          if( ( tarlicense.Product == license.Product )
            && ( tarlicense.VersionMajor == license.VersionMajor )
            && ( tarlicense.VersionMinor == license.VersionMinor ) )
          {
            LicenseList.Remove( tarlicense );
            break;
          }
        }

        LicenseList.Add( license );
      }
    }

    #region private members
    /// <summary>
    /// Shared by every caller in the process; CreateLicense changes it only under its SyncRoot.
    /// </summary>
    private static ArrayList LicenseList = new ArrayList();
    private static string _licenseKey = string.Empty;
#endregion
  }
}

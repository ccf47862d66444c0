using System;
using System.Collections;
using System.ComponentModel;
using Xceed.Compression;
using Xceed.FileSystem;
using Xceed.Utils.Exceptions;
using Xceed.Utils.Licensing;

namespace Xceed.GZip
{
  /// <summary>
  /// This is one of the two classes you need to use to license the product.
  /// The class that controls the licensing is the one that controls the first
  /// interaction with the product that triggers a license verification.
  /// To force immediate license verification, set <see cref="LicenseKey"/> to
  /// start the verification mechanism.
  /// </summary>
  public static class Licenser
  {
    #region Private fields

    static private ArrayList LicenseList = new ArrayList( );
    static private string _licenseKey = string.Empty;

    #endregion

    /// <summary>
    /// License key to unlock this component.
    /// </summary>
    /// <value>
    /// The license key to unlock this component in evaluation or registered mode.
    /// </value>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="LicenseKey"/> is null.
    /// </exception>
    /// <exception cref="LicenseException">
    /// The license key is invalid.
    /// -or-
    /// The license key is expired.
    /// </exception>
    /// <remarks>
    /// <para keepNamespace="false">
    /// Refer to your purchase confirmation or evaluation instructions
    /// for the license key to enter here.
    /// </para>
    /// <para keepNamespace="false">
    /// If the value is an empty string in evaluation mode, a new evaluation license
    /// is generated. This is relevant, for example, when the evaluation period
    /// expires and you start the software again to re-start the evaluation period.
    /// </para>
    /// </remarks>

    static public string LicenseKey
    {
      get
      {
        return _licenseKey;
      }
      set
      {
        if( value == null )
          throw new ArgumentNullException( "LicenseKey" );

        // The license is created before the key is stored, so a key that fails creation leaves the
        // previous key in place.
        CreateNewLicense( value );
        _licenseKey = value;

        // To be able to be initialized in case the other products are called first.
        Xceed.FileSystem.Licenser.LicenseKey = _licenseKey;
        // The same key is pushed to the dependent libraries so they are licensed even if they are
        // used before this one.
        Xceed.Compression.Licenser.LicenseKey = _licenseKey;
      }
    }

    #region Internal methods

    static internal void VerifyLicense( )
    {
      // An empty key creates a default license on first use at run time; at design time nothing is
      // created.
      if( ( LicenseList.Count == 0 ) && ( LicenseManager.UsageMode != LicenseUsageMode.Designtime ) )
        CreateNewLicense( string.Empty );
    }

    static internal void VerifyLicense( FeatureID featureId )
    {
      VerifyLicense( );

      string invalidProductName = null;

      switch( featureId )
      {
        case FeatureID.QuickGZip:
          if( !AllowQuickGZip )
            invalidProductName = "QuickGZip feature available in Xceed Zip for .NET v3.3 or higher"; // No assembly available for GZip currently.

          break;
      }

      if( invalidProductName != null )
      {
        // The error message uses the most recently added license, which is last in the list.
        XceedLicense lastLicense = LicenseList[ LicenseList.Count - 1 ] as XceedLicense;
        ThrowException.ThrowLicenseException( null, null, "You are using a v" + lastLicense.VersionMajor + "." + lastLicense.VersionMinor + " registered license key but are accessing the " + invalidProductName + "." );
      }
    }

    #endregion Internal methods

    #region Internal properties

    // To handle upgrade.
    // WARNING: Verify that the modification that are done to free
    // the license for the .NET control do not break the Xceed.FileSystem component.
    static internal bool AllowQuickGZip
    {
      get
      {
        // Any one license in the list is enough to unlock the feature; the result is false when
        // the list is empty.
        foreach( GZipLicense license in LicenseList )
        {
          switch( license.Product )
          {
            case LicenseProduct.XceedZipNET:
            case LicenseProduct.XceedFtpNET:
            case LicenseProduct.XceedZipNETSfx:
              // Version 3.3 or higher: 3.3 and 4.0 pass, while 3.2 does not.
              if( ( license.VersionMajor > 3 ) || ( ( license.VersionMajor == 3 ) && ( license.VersionMinor >= 3 ) ) )
                return true;
              break;

            case LicenseProduct.XceedWorkflowActivitiesNET:
              // First allowed version.
              if( ( license.VersionMajor >= 1 ) )
                return true;
              break;
          }
        }

        return false;
      }
    }

    #endregion //Internal properties

    #region Private methods

    static private void CreateNewLicense( string licenseKey )
    {
      XceedLicense newLicense = GZipLicense.CreateLicense( licenseKey, typeof( Licenser ) );

      // Thread safe.
      lock( LicenseList.SyncRoot )
      {
        foreach( GZipLicense license in LicenseList )
        {
          // A license with the same product and major and minor version replaces the earlier one,
          // so the list keeps one entry per product version.
          if( ( license.Product == newLicense.Product ) &&
            ( license.VersionMajor == newLicense.VersionMajor ) &&
            ( license.VersionMinor == newLicense.VersionMinor ) )
          {
            LicenseList.Remove( license );
            break;
          }
        }

        LicenseList.Add( newLicense );
      }
    }

    #endregion Private methods
  }
}

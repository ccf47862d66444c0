/*
 * Builds the license object for the GZip component from a key and a licenser type, and declares
 * which product versions it accepts and which type it licenses.
 */
using System;
using Xceed.Utils.Licensing;

namespace Xceed.GZip
{
  internal class GZipLicense : XceedLicense
  {
    private GZipLicense()
    {
    }

    /// <summary>
    /// Returns null when, after Initialize, LicenseKey is null or empty. Callers therefore get
    /// either an initialized license that carries a key or nothing.
    /// </summary>
    public static XceedLicense CreateLicense( string licenseKey, Type licenserType )
    {
      XceedLicense retVal = new GZipLicense();
      retVal.Initialize( licenseKey, licenserType );

      if( retVal.LicenseKey == null || retVal.LicenseKey.Length == 0 )
        return null;

      return retVal;
    }

    protected override XceedLicense.ProductVersion[] AllowedVersions
    {
      get
      {
        // Each read builds a new array of three products, each with version 5.1 given both as a
        // string and as major and minor numbers.
        return new XceedLicense.ProductVersion[] {
          new XceedLicense.ProductVersion( LicenseProduct.XceedZipNET,
            new XceedLicense.VersionNumber( "5.1" ),
            new XceedLicense.VersionNumber( 5, 1 ) ),
          new XceedLicense.ProductVersion( LicenseProduct.XceedFtpNET,
            new XceedLicense.VersionNumber( "5.1" ),
            new XceedLicense.VersionNumber( 5, 1 ) ),
          new XceedLicense.ProductVersion( LicenseProduct.XceedZipNETSfx,
            new XceedLicense.VersionNumber( "5.1" ),
            new XceedLicense.VersionNumber( 5, 1 ) ) };
      }
    }

    protected override Type LicenseeType
    {
      get
      {
        return typeof( Licenser );
      }
    }
  }
}

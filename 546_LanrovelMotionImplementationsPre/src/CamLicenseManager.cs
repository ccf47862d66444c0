namespace Lanrovel.Motion.Implementations.Presenter
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.IO;
  using Lanrovel.Motion.Contracts.EditorFacade;
  using Lanrovel.Motion.Contracts.Presenter;

  /// <summary>
  /// CAM license management implementation
  /// </summary>
  public class CamLicenseManager : LicFileLicenseProvider, ILicenseManager, IManager
  {
    /// <summary>
    /// License context shared by the whole session
    /// </summary>
    private readonly LicenseContext licenseContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="CamLicenseManager"/> class.
    /// </summary>
    public CamLicenseManager()
    {
      this.licenseContext = new LicenseContext();
    }

    /// <summary>
    /// Initializes the presenter license check using viewer session.
    /// </summary>
    /// <param name="camSession">The CAM Session.</param>
    public void Initialize(IPresenterSession camSession)
    {
    }

    /// <summary>
    /// Gets a value indicating whether the given license key is valid for the given type.
    /// </summary>
    /// <param name="licenseKey">The license key.</param>
    /// <param name="type">The type.</param>
    /// <returns><c>true</c> when verification succeeds</returns>
    protected override bool IsKeyValid(string licenseKey, Type type)
    {
      // A key is valid only when it matches this exact text, case-sensitively; a null key is never
      // valid.
      return licenseKey != null ? licenseKey.Equals("CAM-Editor") : false;
    }

    /// <summary>
    /// Gets a <see cref="License"/> instance.
    /// </summary>
    /// <param name="context">A <see cref="LicenseContext"/> that specifies where you can use the licensed object.</param>
    /// <param name="type">A Type that represents the component requesting the license.</param>
    /// <param name="instance">An object instance that requests the license. This may be null, depending
    /// on the LicenseUsageMode specified by the context parameter.</param>
    /// <param name="allowExceptions">true if a System.ComponentModel.LicenseException should be thrown if no license is
    /// available; otherwise, false, if no licenses are available.</param>
    /// <returns>A valid <see cref="License"/> object, or null if no valid license can be provided.</returns>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      CamLicense license = null;

      if (context != null)
      {
        // A key saved in the context is reused only in runtime mode; in design-time mode the key
        // file is always read.
        if (context.UsageMode == LicenseUsageMode.Runtime)
        {
          string licenseKey = context.GetSavedLicenseKey(type, null);
          if (licenseKey != null && this.IsKeyValid(licenseKey, type))
          {
            license = new CamLicense(this, licenseKey);
          }
        }

        // The file lookup is the fallback when no saved key is found or the saved key fails
        // validation.
        if (license == null)
        {
          string result = null;
          if (context != null)
          {
            // A design host can supply the assembly location through this service; otherwise the
            // loaded module path is used below.
            ITypeResolutionService trs = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
            if (trs != null)
            {
              result = trs.GetPathOfAssembly(type.Assembly.GetName());
            }
          }

          if (result == null)
          {
            result = type.Module.FullyQualifiedName;
          }

          // The file is expected beside the assembly, named after the type's full name plus
          // ".lic".
          string licenseFilename = Path.GetDirectoryName(result) + @"\" + type.FullName + ".lic";

          if (File.Exists(licenseFilename))
          {
            StreamReader licenseFileReader = new StreamReader(new FileStream(licenseFilename, FileMode.Open, FileAccess.Read, FileShare.Read));
            // Only the first line of the file is treated as the key; an empty file gives null,
            // which IsKeyValid rejects.
            string licenseKey = licenseFileReader.ReadLine();
            licenseFileReader.Close();

            if (this.IsKeyValid(licenseKey, type))
            {
              license = new CamLicense(this, licenseKey);
            }
          }

          if (license != null)
          {
            // A valid key is saved back to the context, so the next runtime lookup skips the file
            // read.
            context.SetSavedLicenseKey(type, license.LicenseKey);
          }
        }
      }

      return license;
    }

    /// <summary>
    /// Checks whether a valid license exists for the given instance.
    /// </summary>
    /// <param name="instance">Instance to check the license on.</param>
    /// <returns><c>true</c> when the license is valid, <c>false</c> otherwise.</returns>
    public bool ValidateLicense(object instance)
    {
      // Passing false asks for null instead of an exception when no licence is found. A null
      // instance throws before any check is made.
      return this.GetLicense(this.licenseContext, instance.GetType(), instance, false) != null;
    }
  }
}

namespace Lanrovel.Motion.Implementations.Presenter
{
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// CAM license implementation
  /// </summary>
  public class CamLicense : License
  {
    /// <summary>
    /// License manager using this license
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    private CamLicenseManager owner;

    /// <summary>
    /// License key of the license
    /// </summary>
    private string licenseKey;

    /// <summary>
    /// Indicates whether or not license is already disposed
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="CamLicense"/> class.
    /// </summary>
    /// <param name="owner">License manager that uses this license</param>
    /// <param name="licenseKey">License key of this license</param>
    public CamLicense(CamLicenseManager owner, string licenseKey)
    {
      // The owner is kept but never read by this class.
      this.owner = owner;
      this.licenseKey = licenseKey;
    }

    /// <summary>
    /// Gets license key of this license
    /// </summary>
    public override string LicenseKey
    {
      get
      {
        return this.licenseKey;
      }
    }

    /// <summary>
    /// Cleans up any resources used.
    /// </summary>
    public sealed override void Dispose()
    {
      this.Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Cleans up any resources used.
    /// </summary>
    /// <param name="disposing">when <c>true</c> disposing resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      // Nothing is released here; the flag only records that Dispose was called, and repeat calls
      // are harmless.
      this.disposed = true;
    }
  }
}

namespace Lanrovel.Engineering.StrategyLibrary
{

  using Engineering.Communication.Contracts.Model;
  using Engineering.Device.Contracts.Services;
  using Engineering.Device.Contracts.Services.Identification;
  using Engineering.GciManager.Contracts.Services;
  using Engineering.Device.Contracts.Strategies;
  using Engineering.Ldp;
  using Microsoft.Practices.Unity;
  using Lanrovel.Model.Device;
  using System;
  using System.Globalization;
  using System.IO;

  /// <summary>
  /// Defines the <see cref="IdApplParDescIpc" />.
  /// </summary>
  [StrategyComponent]
  public class IdApplParDescIpc : IApplicationIdentification
  {
    /// <summary>
    /// Gets or sets the OnlineIdentification.
    /// </summary>
    [Dependency]
    public IOnlineIdentification OnlineIdentification { get; set; }

    /// <summary>
    /// Gets or sets the LxdDescriptionManager.
    /// </summary>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }

    /// <summary>
    /// Gets or sets the GciManager.
    /// </summary>
    [Dependency]
    public IGciManager GciManager { get; set; }

    /// <summary>
    /// Gets or sets the Connection.
    /// </summary>
    public IConnection Connection { get; set; }

    /// <summary>
    /// The IsCompatible.
    /// </summary>
    /// <param name="applicationDescription">The applicationDescription<see cref="LXD"/>.</param>
    /// <returns>The <see cref="bool"/>.</returns>
    public bool IsCompatible(IApplicationDescription applicationDescription)
    {
      // This strategy never claims compatibility with an existing description.
      return false;
    }

    /// <summary>
    /// The UploadDescriptionAsDefault.
    /// </summary>
    /// <returns>The <see cref="LXD"/>.</returns>
    public IApplicationDescription UploadDescriptionAsDefault()
    {
      // Builds the description from the parameter file read off the device; on failure the
      // exception is traced and null is returned.
      ITracing tracing = SystemManager.GetTracing(this);
      IApplicationDescription lxd = null;
      FileInfo applicationInfo = GetApplicationInfo();
      if (applicationInfo == null)
      {
        return null;
      }
      var ldpFile = new LDP();
      try
      {
        ldpFile.Open(applicationInfo.FullName, FileAccess.Read);
        lxd = this.LxdDescriptionManager.CreateApplicationDescription(ldpFile, false);
        // Close is reached only on success; after an exception the file is not closed here.
        ldpFile.Close();
        return lxd;
      }
      catch (Exception excep)
      {
        tracing.Exception(nameof(UploadDescriptionAsDefault), excep);
      }
      return lxd;
    }

    /// <summary>
    /// The UploadDescriptionAsFallback. Not implemented.
    /// </summary>
    /// <returns>The <see cref="LXD"/>.</returns>
    public IApplicationDescription UploadDescriptionAsFallback()
    {
      return null;
    }

    /// <summary>
    /// Gets a value indicating whether SupportsUploadDescriptionAsFallback.
    /// </summary>
    public bool SupportsUploadDescriptionAsFallback => false;

    /// <summary>
    /// The GetApplicationInfo.
    /// </summary>
    /// <returns>The <see cref="FileInfo"/>.</returns>
    private FileInfo GetApplicationInfo()
    {
      var gciConnection = this.GciManager.GetGciConnection(Connection);
      string paramfile = String.Format(CultureInfo.InvariantCulture
                                       , "Adr=\"/Temp\" Name=\"SoftPlcParameter/{0}\" Type=\"ldp\" Attr=\"RAM\""
                                       , "SoftPlcParameter.ldp");
      var gciResult = this.GciManager.GetFileSize(gciConnection, paramfile);
      if (gciResult != null)
      {
        // The buffer is sized from the reported file size and the reader writes into it, so the
        // returned file always has exactly that length.
        var bytes = new Byte[gciResult.FileSize];
        var writerLdp = new BinaryWriter(new MemoryStream(bytes));
        var readFile = this.GciManager.ReadFile(gciConnection, paramfile, writerLdp);
        // The connection is closed on both branches before the method returns.
        this.GciManager.CloseConnection(gciConnection);
        if (readFile)
        {
          // A new GUID as the name keeps concurrent or repeated uploads from overwriting each
          // other.
          var fileName = Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid().ToString());
          File.WriteAllBytes(fileName, bytes);
          return new FileInfo(fileName);
        }
        writerLdp.Close();
      }
      else
      {
        this.GciManager.CloseConnection(gciConnection);
      }
      return null;
    }
  }
}

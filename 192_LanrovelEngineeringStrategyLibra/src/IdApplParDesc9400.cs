/*
 * Decides whether a connected device matches an application description by comparing one checksum,
 * and can build such a description from the device. IsCompatible first checks that the
 * description's property bag marks it as ApplicationParameterDescription9400 and holds a checksum,
 * then reads IdInfo.dat from the device and compares that checksum with the Value attribute of the
 * file's ApplParDescCheckSum element. UploadDescriptionAsFallback reads APPINFO.zip, converts its
 * Application.xml through the injected description manager, and stores the checksum from
 * IdInfo.dat in the new description's property bag. UploadDescriptionAsDefault builds nothing, so
 * the fallback is the only path here that creates a description. The injected services and
 * Connection must be set before any call.
 */
namespace Lanrovel.Engineering.StrategyLibrary {

  using Engineering.Communication.Contracts.Model;
  using Engineering.Compression.FileSystem.File;
  using Engineering.Compression.Zip;
  using Engineering.Device.Contracts.Services;
  using Engineering.Device.Contracts.Services.Identification;
  using Engineering.Device.Contracts.Strategies;
  using Engineering.GciManager.Contracts.Services;
  using DorsaVo;
  using SelleVik;
  using Lanrovel.Model.Device;
  using Microsoft.Practices.Unity;
  using System;
  using System.Globalization;
  using System.IO;
  using System.Xml;

  /// <summary>
  /// Defines the <see cref="IdApplParDesc9400" />.
  /// </summary>
  [StrategyComponent]
  public class IdApplParDesc9400 : IApplicationIdentification
  {
    /// <summary>
    /// Serves as the property-bag key and as the XML element name searched in IdInfo.dat, so both
    /// checksums are found under one name.
    /// </summary>
    private const string ApplParDescCheckSum = "ApplParDescCheckSum";
    /// <summary>
    /// Property-bag key and expected value that together mark a description as one this strategy
    /// can check.
    /// </summary>
    private const string AdditionalContentInformation = "AdditionalContentInformation";
    private const string ApplicationParameterDescription9400 = "ApplicationParameterDescription9400";
    /// <summary>
    /// Handed to the converter so it gets the same culture on every machine.
    /// </summary>
    private CultureInfo SourceCulture { get; } = CultureInfo.InvariantCulture;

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
      // Each check below returns false before any device access, so a missing bag, a missing or
      // different content marker, or an empty checksum never reaches the file read.
      if (applicationDescription.PropertyBag == null)
      {
        return false;
      }

      if (!applicationDescription.PropertyBag.TryGetValue(AdditionalContentInformation, out string additionalContentInformation))
      {
        return false;
      }

      // string.Equals here is ordinal and case-sensitive, so a marker differing only in letter
      // case is rejected.
      if (string.IsNullOrEmpty(additionalContentInformation) || !additionalContentInformation.Equals(ApplicationParameterDescription9400))
      {
        return false;
      }

      if (!applicationDescription.PropertyBag.TryGetValue(ApplParDescCheckSum, out string applParDescCheckSum))
      {
        return false;
      }

      if (string.IsNullOrEmpty(applParDescCheckSum))
      {
        return false;
      }

      bool isCompatible = false;

      // The device file is written into memory through the BinaryWriter; both are disposed when
      // the block ends.
      using (var memoryStream = new MemoryStream())
      using (var memoryStreamWriter = new BinaryWriter(memoryStream))
      {
        if (OnlineIdentification.ReadFile(Connection, "Device:\\NVM\\Projects\\AP00001\\IdInfo.dat", memoryStreamWriter))
        {
          // Writing left the position at the end of the data, so without rewinding, Load would
          // find nothing to parse.
          memoryStream.Seek(0L, SeekOrigin.Begin);
          var xmlDocument = new XmlDocument();
          xmlDocument.Load(memoryStream);
          // The "//" path finds the first matching element at any depth, unlike
          // GetApplParDescCheckSum, which looks only at direct children of the root.
          if (xmlDocument.SelectSingleNode("//" + ApplParDescCheckSum) is XmlElement element)
          {
            // Device holds  this value 
            var value = element.GetAttribute("Value");
            // Description holds this value
            if (!string.IsNullOrEmpty(value) && value.Equals(applParDescCheckSum))
            {
              // Example: device Value "A1B2" and description "A1B2" give true, while "a1b2" gives
              // false, because the comparison is ordinal.
              isCompatible = true;
            }
          }
        }
      }
      // Stays false when the file read fails, the element is missing, or its Value attribute is
      // empty.
      return isCompatible;
    }

    /// <summary>
    /// The UploadDescriptionAsDefault.
    /// </summary>
    /// <returns>The <see cref="LXD"/>.</returns>
    public IApplicationDescription UploadDescriptionAsDefault()
    {
      // Returns no description, so callers must use the fallback upload.
      return null;
    }

    /// <summary>
    /// Uses separate stream and writer pairs so the zip data and the IdInfo.dat data never share
    /// one buffer.
    /// </summary>
    public IApplicationDescription UploadDescriptionAsFallback()
    {
      using var memoryStream = new MemoryStream();
      using var memoryStreamWriter = new BinaryWriter(memoryStream);
      using var memoryStreamAppPar = new MemoryStream();
      using var memoryStreamWriterAppPar = new BinaryWriter(memoryStreamAppPar);
      string applParDescCheckSum = null;
      try
      {
        // If the zip can't be read, null is returned and IdInfo.dat is never read.
        if (!OnlineIdentification.ReadFile(Connection, "Device:\\NVM\\Projects\\AP00001\\APPINFO.zip", memoryStreamWriter))
        {
          return null;
        }
        memoryStream.Seek(0L, SeekOrigin.Begin);
        // Is null when the zip or its Application.xml can't be read; CreateApplicationDescription
        // then returns null.
        XmlDocument doc = GetApplicationXml(memoryStream);
        // Read app par chcheck sum for  legacy app (otherwise use IdApplParDescIpc )
        if (OnlineIdentification.ReadFile(Connection, "Device:\\NVM\\Projects\\AP00001\\IdInfo.dat", memoryStreamWriterAppPar))
        {
          memoryStreamAppPar.Seek(0L, SeekOrigin.Begin);
          // When IdInfo.dat can't be read, the checksum stays null and the description is still
          // created.
          applParDescCheckSum = GetApplParDescCheckSum(memoryStreamAppPar);
        }
        return CreateApplicationDescription(doc, applParDescCheckSum);
      }
      catch (Exception)
      {
        // Any exception thrown while reading or converting ends in null rather than reaching the
        // caller.
        return null;
      }
    }

    /// <summary>
    /// Returns null for a document with no root or no such child element; if the attribute is
    /// missing, XmlElement.GetAttribute returns an empty string.
    /// </summary>
    private static string GetApplParDescCheckSum(MemoryStream memoryStream)
    {

      var xmlDocument = new XmlDocument();
      xmlDocument.Load(memoryStream);
      if (xmlDocument.DocumentElement == null)
      {
        return null;
      }
      var element = xmlDocument.DocumentElement?.SelectSingleNode(ApplParDescCheckSum) as XmlElement;
      if (element == null)
      {
        return null;
      }
      return element.GetAttribute("Value");
    }

    /// <summary>
    /// The GetApplicationXml.
    /// </summary>
    /// <param name="stream">The fileName<see cref="string"/>.</param>
    /// <returns>The <see cref="XmlDocument"/>.</returns>
    private static XmlDocument GetApplicationXml(Stream stream)
    {
      try
      {
        // A missing Application.xml entry, an unreadable archive or malformed XML all end in the
        // catch below.
        using (Stream openRead = new ZipArchive(new StreamFile(stream)).GetFile("Application.xml").OpenRead())
        {
          var applicationXml = new XmlDocument();
          applicationXml.Load(openRead);
          return applicationXml;
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// The CreateApplicationDescription.
    /// </summary>
    /// <param name="doc">The doc<see cref="XmlDocument"/>.</param>
    /// <returns>The <see cref="LXD"/>.</returns>
    private IApplicationDescription CreateApplicationDescription(XmlDocument doc, string applParDescCheckSum)
    {
      if (doc == null)
      {
        return null;
      }
      try
      {
        // The XML content comes from doc; the converter receives only the name APPINFO.zip as a
        // FileInfo.
        LXD lxd = new ApplicationXml2LxdConverter { SourceCulture = SourceCulture }.CreateApplicationDescription(doc, new FileInfo("APPINFO.zip"));
        // The as cast gives null if the manager returns another type; the ?. on the next line then
        // skips the Add, and null is returned.
        var applicationDescription = LxdDescriptionManager.CreateDescription(lxd) as IApplicationDescription;
        // Stores the device checksum under the key that IsCompatible reads from the property bag.
        applicationDescription?.PropertyBag.Add(ApplParDescCheckSum, applParDescCheckSum);
        return applicationDescription;
      }
      catch (Exception)
      {
        // Conversion or registration failures yield null, the same as a missing document.
        return null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether SupportsUploadDescriptionAsFallback.
    /// </summary>
    public bool SupportsUploadDescriptionAsFallback => true;
  }
}

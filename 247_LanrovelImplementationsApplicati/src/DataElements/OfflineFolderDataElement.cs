using System;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services.DataElements;

namespace Lanrovel.Implementations.ApplicationLogic.DataElements
{
  /// <summary>
  ///   This class represents the data element stored in an offline folder frame.
  /// </summary>
  internal class OfflineFolderDataElement : PersistableDataElement
  {
    private const string XmlRoot = "FolderInfo";
    private const string XmlDescription = "Description";
    private const string XmlFormatVersion = "FormatVersion";

    public OfflineFolderDataElement()
    {
      Description = string.Empty;
    }

    public DirectoryInfo SourceDirectory { get; private set; }

    /// <summary>
    /// Updates the folders source directory.
    /// </summary>
    /// <param name="directory">The directory of the folder</param>
    public void UpdateDirectory(DirectoryInfo directory)
    {
      // A directory at the same location leaves the element unmodified.
      if (OfflineFrameFacade.IsSameLocation(SourceDirectory, directory))
      {
        return;
      }

      SourceDirectory = directory;
      SetIsModified();
    }

    public string Description { get; private set; }

    public void InitializeData(string description)
    {
      Description = description;
      SetIsModified();
    }

    /// <summary>
    /// Updates the data.
    /// </summary>
    public void UpdateData(string description)
    {
      Description = description;
      SetIsModified();
    }

    /// <summary>
    /// Reads the data.
    /// </summary>
    public void ReadInfo(DirectoryInfo directory, IProjectNotificationHandler notificationHandler)
    {
      try
      {
        FileInfo info = new FileInfo(Path.Combine(directory.FullName, "info.xml"));

        if (!info.Exists)
        {
          // A folder without info.xml keeps its current description.
          return; // Folders are not required to contain info files
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(info.FullName);

        XmlElement documentElement = xmlDocument.DocumentElement;

        if (documentElement == null)
        {
          return;
        }
        // Only format version 1 is supported
        if (Version.Parse(documentElement.GetAttribute(XmlFormatVersion)).Major == 1)
        {
          // Throws when the Description element or its content is missing; the catch below then
          // leaves the description as it was.
          string description = documentElement[XmlDescription].FirstChild.Value;

          this.InitializeData(description);
        }
        else
        {
          // Any other major version is thrown and swallowed too, so unreadable files are silently
          // ignored.
          throw new FormatException("Unknown format in info.xml");
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Writes the data.
    /// </summary>
    public void WriteInfo(DirectoryInfo directory, IProjectNotificationHandler notificationHandler, bool doubleAxis)
    {
      try
      {
        FileInfo info = new FileInfo(Path.Combine(directory.FullName, "info.xml"));

        // The file is written when there is a description, when it already exists (so a cleared
        // description overwrites it), or for double axis folders.
        if (string.IsNullOrEmpty(Description) && !info.Exists && !doubleAxis)
        {
          return; // No need to create info file if there is no content
        }

        //Create default xml file
        XmlDocument xml = new XmlDocument();
        XmlElement documentElement = xml.CreateElement(XmlRoot);
        documentElement.SetAttribute(XmlFormatVersion, new Version(1, 0, 0, 0).ToString());
        xml.AppendChild(documentElement);

        if (string.IsNullOrEmpty(Description))
        {
          // A null description becomes an empty string so the CDATA section can still be written.
          Description = "";
        }
        XmlElement descriptionElement = xml.CreateElement(XmlDescription);
        documentElement.AppendChild(descriptionElement);
        descriptionElement.AppendChild(xml.CreateCDataSection(Description));

        // Save errors are swallowed, so a failed write leaves no trace to the caller.
        xml.Save(info.FullName);
      }
      catch (Exception)
      {
      }
    }
  }
}

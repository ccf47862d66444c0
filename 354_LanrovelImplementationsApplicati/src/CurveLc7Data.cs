/*
 * Describes one LC7 curve file for the application-data set. The constructor stores the path,
 * fills in the fixed type description and reads the file's name, full path and creation time into
 * a dictionary. The display and text accessors read only from that dictionary. Addable and
 * SomethingAddable decide whether this file may sit alongside the other entries of a data set by
 * looking at their type indexes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ILzEngineeringReadOnlyFileCollection = Lanrovel.Engineering.IReadOnlyCollection<System.String>;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Xceed.Tar;
using Xceed.GZip;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.ApplicationData
{
  /// <summary>
  /// Repräsentiert eine Curve Datei für Lc7
  /// </summary>
  internal class CurveLc7Data : IApplicationDataFile
  {
    /// <summary>
    /// Reported through NumberOfAppearance.
    /// </summary>
    const int NumberOfLc7CurveData = 1;

    /// <summary>
    /// SetFileData sets this in the constructor and keeps it even when the file does not exist, so
    /// afterwards it is never null but may be empty.
    /// </summary>
    IDictionary<ApplicationDataIndex, String> data;

    #region IApplicationDataFile Members


    public ILzEngineeringReadOnlyFileCollection ApplicationDataFiles
    {
      get
      {
        // Yields null rather than an empty collection when no file name is set.
        if (false == String.IsNullOrEmpty(this.FullFileName))
        {
          return new ReadOnlyCollection<string>(new string[] { FullFileName });
        }
        return null;
      }
    }

    public Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles
    {
      get
      {
        if (false == String.IsNullOrEmpty(this.FullFileName))
        {
          return new ReadOnlyCollection<AbstractFile>(new AbstractFile[] { new DiskFile(FullFileName) });
        }
        return null;
      }
    }

    public IDictionary<AbstractFile, string> SafetyDataAbstractFiles
    {
      get
      {
        return null;
      }
    }

    public int NumberOfAppearance
    {
      get { return NumberOfLc7CurveData; }
    }

    public String FullFileName
    {
      get;
      set;
    }

    private readonly ApplicationDataType dataType = new ApplicationDataType();

    public ApplicationDataType DataType
    {
      get { return dataType; }
    }

    /// <summary>
    /// Prüft, ob die Applikationsdatendatei zu der übergebenen Applikationsdatenmenge 
    /// dazugefügt werden kann. 
    /// </summary>
    /// <param name="applicationDataFiles">Menge der Applikationsdatendateien</param>
    /// <returns>Fehlermeldung, falls die Menge bereits eine Boot-, CFC-, Loader- oder Kurvendatei enthält,
    /// sonst NULL. Ist die Dateimenge NULL, wird NULL zurückgegeben.
    /// </returns>
    public Lanrovel.Engineering.IResult<int> Addable(IApplicationDataSet applicationDataFiles)
    {
      if (applicationDataFiles == null)
      {
        return null;
      }

      // Only a placeholder payload for Result; it carries no information.
      Object result = new Object();

      // The first entry that matches decides the error returned. For example, with the content
      // [this, Cfc entry, Boot entry], this is skipped through Equals and AlreadyExistingCfc is
      // returned before the Boot entry is looked at.
      foreach(IApplicationDataFile data in applicationDataFiles.Content){
        // nichts prüfen wenn es sich um das gleiche element handelt
        if(data.Equals(this)) 
          continue;

        if(data.DataType.Index == ApplicationIndexes.BootData)
          return new Result<int>((int)ApplicationDataFileError.AlreadyExistingBoot, result);
        if(data.DataType.Index == ApplicationIndexes.Cfc)
          return new Result<int>((int)ApplicationDataFileError.AlreadyExistingCfc, result);
        if(data.DataType.Index == ApplicationIndexes.LflApplication)
          return new Result<int>((int)ApplicationDataFileError.AlreadyExistingLoader, result);
        if(data.DataType.Index == ApplicationIndexes.CurveData)
          return new Result<int>((int)ApplicationDataFileError.AlreadyExistingCurveData, result);
      }


      // Null means no conflicting entry was found, so the file can be added.
      return null;
    }

    /// <summary>
    /// Checks, if there's anything addable. In this case, hide the check-box "Add").
    /// </summary>
    /// <param name="applicationDataFiles">existing data-set</param>
    /// <returns>true, if no file is addable</returns>
    public bool SomethingAddable(IApplicationDataSet applicationDataFiles)
    {
      if (applicationDataFiles == null) return true;
      List<IApplicationDataFile> allAdditionalContents = new List<IApplicationDataFile>(applicationDataFiles.Content);
      // List.Remove uses Equals and drops only the first matching entry, so this instance itself
      // is left out of the check.
      allAdditionalContents.Remove(this);
      Boolean exitFlag = false;
      foreach (IApplicationDataFile applicationDataFile in allAdditionalContents)
      {
        if (applicationDataFile.DataType.Index == ApplicationIndexes.Module)
        {
          exitFlag = true;
        }
      }

      // Returns false as soon as any other entry has the Module index, and true otherwise,
      // including for an empty set.
      return (!exitFlag);

    }

    public Lanrovel.Engineering.IReadOnlyCollection<IApplicationFileDisplayData> FileInfo
    {
      get
      {
        return GetFileInfoData();
      }
    }

    public string GetDataText(ApplicationDataIndex index)
    {
      String dataText;
      String result;
      if (this.data != null)
      {
        // TryGetValue sets dataText to null for a missing key, so an index that was never stored
        // yields null, as does a null dictionary.
        this.data.TryGetValue(index, out dataText);
        result = dataText;
        return result;
      }

      return null;
    }

    public bool FileState
    {
      get;
      set;
    }

    public int FileStateErrorIndex
    {
      get;
      set;
    }

    public bool HasPassword
    {
      get;
      set;
    }

    public String Password
    {
      get;
      set;
    }

    public bool RequiresLoaderPassword
    {
      get;
      set;
    }

    /// <summary>
    /// Liefert immer false
    /// </summary>
    public Boolean LdaHasSocSafetyData
    {
      get
      {
        return false;
      }
    }

    public Boolean SafetyFilesConfigured
    {
      get
      {
        return false;
      }
    }

    public bool HasLoaderPassword
    {
      get;
      set;
    }

    public Byte[] LoaderPassword
    {
      get;
      set;
    }

    public VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload
    {
      get { return VersionInCompatibleReasons.None; }
    }

    #endregion

    /// <summary>
    /// The path is stored even if the file is missing. In that case SetFileData's false result is
    /// ignored, and the object then exists with an empty info dictionary.
    /// </summary>
    public CurveLc7Data(String fileName)
    {
      this.FullFileName = fileName;

      // dataType must be filled before SetFileData, since DataType is read by Addable and
      // SomethingAddable on other instances.
      dataType.Name = "LC7 curve file";
      dataType.Index = ApplicationIndexes.CurveData;
      dataType.InternalIndex = ApplicationIndexes.CurveData;
      dataType.Extension = "lc7";

      SetFileData(fileName);
    }


    /// <summary>
    /// Entries appear in a fixed order: name, path, creation date. Absent keys are skipped, so a
    /// missing file gives an empty collection rather than null.
    /// </summary>
    ReadOnlyCollection<IApplicationFileDisplayData> GetFileInfoData()
    {
      List<IApplicationFileDisplayData> temporaryFileInfo = new List<IApplicationFileDisplayData>();
      if (this.data != null)
      {
        ApplicationFileDisplayData actualData;
        actualData = this.SetDataText(ApplicationDataIndex.FileName);


        if (actualData != null)
        {
          temporaryFileInfo.Add(actualData);
        }

        actualData = this.SetDataText(ApplicationDataIndex.FilePath);

        if (actualData != null)
        {
          temporaryFileInfo.Add(actualData);
        }
        actualData = this.SetDataText(ApplicationDataIndex.FileCreationDate);

        if (actualData != null)
        {
          temporaryFileInfo.Add(actualData);
        }
      }
      return new ReadOnlyCollection<IApplicationFileDisplayData>(temporaryFileInfo);
    }

    private bool SetFileData(String fileName)
    {
      // A new dictionary is created on each call, replacing the earlier contents before the
      // existence check.
      this.data = new Dictionary<ApplicationDataIndex, String>();

      FileInfo info = new FileInfo(fileName);

      if (!info.Exists)
        return false;

      this.data.Add(ApplicationDataIndex.FileName, info.Name);
      this.data.Add(ApplicationDataIndex.FilePath, info.FullName);

      DateTime creationTime = File.GetCreationTime(info.FullName);

      // D2 pads day, month, hour and minute to two digits and D4 pads the year to four digits. For
      // example, day 5, month 3 and hour 9 give "05", "03" and "09", with a dot between the date
      // parts and a colon between hour and minute.
      String TimeString = String.Format(CultureSettings.RegionalSettings, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}", creationTime.Day, creationTime.Month, creationTime.Year, creationTime.Hour, creationTime.Minute);


      this.data.Add(ApplicationDataIndex.FileCreationDate, TimeString);

      return true;
    }

    /// <summary>
    /// Returns null when the index is not in the dictionary. Otherwise DataIndex holds the enum's
    /// integer value alongside its text.
    /// </summary>
    private ApplicationFileDisplayData SetDataText(ApplicationDataIndex index)
    {
      ApplicationFileDisplayData actualData = new ApplicationFileDisplayData();
      String textData;
      if (this.data.TryGetValue(index, out textData))
      {

        actualData.DataText = textData;
        actualData.DataIndex = (int)index;
        return actualData;
      }
      else
      {
        return null;
      }
    }

    #region IApplicationDataFile Members

    public Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles
    {
      get { return null; }
    }

    public String LdaEncodedType
    {
      get { return null; }
    }

    public DiskFolder TemporaryFolder { get; set; }

    #endregion

    /// <summary>
    /// Does nothing; the file info is read once in the constructor regardless of readFilesNow.
    /// </summary>
    public void ActivateFileCaching(bool readFilesNow = false)
    {
      // this implementation does not use file-caching.
    }
  }
}

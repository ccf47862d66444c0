/*
 * Keeps the CAN configuration files safe while the CanDriver package is removed and brings them
 * back afterwards. CheckSaveCanSettings copies the known files from every Communication\CAN folder
 * under the common application data folder into a fixed temp folder. CheckRestoreCanSettings later
 * copies the files in that temp folder into each such folder it finds. The two methods share
 * nothing in memory, only that folder on disk, so a save must come before any restore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Plugin.Common;

namespace Lanrovel.Setup.Plugin.EasyStarter.Can
{
  public class CanSaver
  {
    #region " Fields "

    private const string FolderCan = "CAN";
    private const string FolderCommunication = "Communication";
    private const string PackageCan = "CanDriver";

    /// <summary>
    /// Only these names are saved; a restore copies back every file it finds in the temp folder,
    /// whatever its name.
    /// </summary>
    private readonly string[] files;
    private readonly IPlugin parent;
    private readonly string tempCanFolder;

    #endregion

    #region " Construction "

    public CanSaver(IPlugin parent)
    {
      this.parent = parent;
      // The folder name is fixed, so a restore in a later call or a later process still finds what
      // an earlier save wrote.
      tempCanFolder = Path.Combine(Path.GetTempPath(), "2E350CA8-E1F5-418A-90A6-E52EE852B11C");

      files = new[]
      {
        "systembusconfig.xml",
        "Systembuskonfigurator.ini"
      };
    }

    #endregion

    #region " Publics "

    public void CheckRestoreCanSettings(ISetupConfig config)
    {
      if (!Directory.Exists(tempCanFolder))
      {
        config.LogMsg(parent, LogMessages.CanSaverNoRestore1, LogLevelType.Verbose, tempCanFolder);
        return;
      }

      var filesInTempFolder = Directory
        .GetFiles(tempCanFolder)
        .Select(Path.GetFileName)
        .Distinct()
        .ToList();

      if (!filesInTempFolder.Any())
      {
        config.LogMsg(parent, LogMessages.CanSaverNoRestore2, LogLevelType.Verbose, tempCanFolder);
        return;
      }

      var folders = GetCanFolders(config).ToList();
      bool restored = false;
      foreach (var f in folders)
      {
        foreach (var file in filesInTempFolder)
        {
          var ff = Path.Combine(tempCanFolder, file);
          var ffd = Path.Combine(f, file);

          // Existing files are never overwritten, so settings already written by the new install
          // take precedence.
          if (File.Exists(ffd))
          {
            config.LogMsg(parent, LogMessages.CanSaverRestoreFileExists, LogLevelType.Verbose, ff, ffd);
            continue;
          }

          config.LogMsg(parent, LogMessages.CanSaverRestoreFile, LogLevelType.Verbose, ff, ffd);
          File.Copy(ff, ffd);
          restored = true;
        }
      }

      // If nothing was copied, for example because no CAN folder exists yet, the temp folder is
      // kept so a later call can still restore from it.
      if (!restored)
        return;

      config.LogMsg(parent, LogMessages.CanSaverRemoveTempFolder, LogLevelType.Verbose, tempCanFolder);
      Directory.Delete(tempCanFolder, true);
    }

    public void CheckSaveCanSettings(ISetupConfig config)
    {
      var package = config.Content.Packages.FirstOrDefault(x => x.Id == PackageCan);

      // A missing package gives null, which is not Absent, so the save runs only when the package
      // is found and is to be removed.
      if (package?.RequestedState != RequestStateType.Absent)
      {
        config.LogMsg(parent, LogMessages.CanSaverSaveFileSkipped, LogLevelType.Verbose);
        return;
      }

      config.LogMsg(parent, LogMessages.CanSaverSaveFileStart, LogLevelType.Verbose);
      // Clearing old contents first stops files from an earlier save from being restored later.
      if (Directory.Exists(tempCanFolder))
      {
        config.LogMsg(parent, LogMessages.CanSaverRemoveTempFolder, LogLevelType.Verbose, tempCanFolder);
        Directory.Delete(tempCanFolder, true);
      }

      Directory.CreateDirectory(tempCanFolder);

      SaveOldCanSettings(config);
    }

    #endregion

    #region " Private "

    private void CarefullyFindCanFolders(ISetupConfig config, string path, List<string> lst)
    {
      try
      {
        var can = Path.Combine(FolderCommunication, FolderCan);

        // Folders below a match are still searched, so nested matches are collected too.
        if (path.EndsWith(can))
        {
          lst.Add(path);
        }

        foreach (var fol in Directory.EnumerateDirectories(path))
        {
          CarefullyFindCanFolders(config, fol, lst);
        }
      }
      catch (Exception ex)
      {
        config.LogMsg(parent, ex.GetFullErrorMessage(), LogLevelType.Info);
      }
    }

    private IEnumerable<string> GetCanFolders(ISetupConfig config)
    {
      var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      var lst = new List<string>();

      CarefullyFindCanFolders(config, folder, lst);

      return lst;
    }

    private void SaveOldCanSettings(ISetupConfig config)
    {
      try
      {
        var candidates = GetCanFolders(config)
          .SelectMany(folder => files.Select(file => Path.Combine(folder, file)))
          .Where(File.Exists)
          .ToList();

        foreach (var source in candidates)
        {
          if (source == null)
            continue;

          var fileName = Path.GetFileName(source);
          var target = Path.Combine(tempCanFolder, fileName);

          config.LogMsg(parent, LogMessages.CanSaverSaveFile, LogLevelType.Verbose, source, target);
          // When several CAN folders hold the same file name, each later copy overwrites the
          // earlier one, leaving one file per name.
          File.Copy(source, target, true);
        }
      }
      catch (Exception ex)
      {
        config.LogMsg(parent, ex.GetFullErrorMessage(), LogLevelType.Warning);
      }
    }

    #endregion
  }
}

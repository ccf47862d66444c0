/*
 * Gives the repository a fixed name and a root folder found on first use. The folder comes from an
 * entry in a settings ini file, falls back to a folder under the component manager's root, and an
 * OEM customization value overrides both. The result is then kept for later reads. Name, root
 * folder and enabled state cannot be set, because their setters throw.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using PELTELOR.ElreVia.Core.StorageVersioning;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>This repository is the one which is initially used when the ComponentManager is constructed.
  /// In normal cases this is the only repository which should ever be used.
  /// </summary>
  [TypeGuid("{4CD6EEFA-27A3-4e3a-876B-0CA6806ED65D}")]
  [StorageVersion(FileIntro.c_stVersion_3_3_0_0)]
  public class SystemManagedLibraryRepository : AbstractFileBasedManagedLibraryRepository
  {
    private string _stRootFolder;
    /// <summary>
    /// Only the parameterless constructor keeps this default; the other constructor replaces it
    /// with the given name, even null.
    /// </summary>
    private readonly string _name = "System";

    public SystemManagedLibraryRepository()
    {
    }

    public SystemManagedLibraryRepository(string rootFolder, string name)
    {
      _stRootFolder = rootFolder;
      _name = name;
    }

    ///<inheritdoc/>
    public override string RootFolder {
      get {
        // A null root, from either constructor, makes the getter compute the folder once; the
        // computed value is then stored.
        if(_stRootFolder==null) {
          _stRootFolder=ComputeRootFolder();
        }
        return _stRootFolder;
      }

      set {
        throw new InvalidOperationException("This repository's root folder is not editable.");
      }
    }

    private string ComputeRootFolder()
    {
      string result=null;
      try {
				string settingsFolder=Path.Combine(ComponentManager.Singleton.RootFolder,"Settings");
				string iniFilePath=Path.Combine(settingsFolder,"RepositoryLocations.ini");
				if(LongPathFile.Exists(iniFilePath)) { //Vorsicht. nicht so lange Pfade verwenden, denn das System soll mit Installation unter C:\Program Files funktionieren!
          //set up path from the appropriate setting in the ini-file
          IniFile repositoryLocationsIniFile=new IniFile();
					repositoryLocationsIniFile.Load(iniFilePath);
					// The section named after the current profile is tried first, then "Default";
					// if neither exists, section stays null and no entry is read.
					IniSection section=repositoryLocationsIniFile.ReadSection(APEnvironment.ProfileName);
					if(section==null) {
						section=repositoryLocationsIniFile.ReadSection("Default");
					}
					IniSectionEntry iniEntryManagedLibrariesPath=section?.GetSectionEntry("Managed Libraries");
					if(iniEntryManagedLibrariesPath != null) {
            result=Common.EnsureAbsolutePath(settingsFolder,iniEntryManagedLibrariesPath.GetValue());
          }
        }
      }
      catch {
      }

      // Reached when the ini file, its section or its entry is missing, or when reading it threw,
      // since the empty catch swallows every error. Example: a root R gives R\Managed Libraries.
      if(result==null) {
        result=Path.Combine(ComponentManager.Singleton.RootFolder,"Managed Libraries");
      }

      // The OEM value is applied last, so it wins over both the ini setting and the default.
      if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("SystemManagedLibraryRepository", "RootFolder")) {
        result = LongPath.GetFullPath(((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("SystemManagedLibraryRepository", "RootFolder"));
      }

      return result;
    }

    ///<inheritdoc/>
    public override string Name {
      get {
        return _name;
      }

      set {
        throw new InvalidOperationException("This repository is not editable.");
      }
    }

    ///<inheritdoc/>
    public override bool Editable {
      get {
        return false;
      }
    }

    public override bool Enabled {
      get {
        return true;
      }
      set {
        throw new InvalidOperationException("This repository can not be disabled.");
      }
    }
  }
}

using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StorageVersioning;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>A UserDefinedManagedLibraryRepository is a ManagedLibraryRepository which can be edited by users.</summary>
  [TypeGuid("{B8D40B08-7D22-4669-AFD2-1D431A18AAFC}")]
  [StorageVersion(FileIntro.c_stVersion_3_3_0_0)]
  public class UserDefinedManagedLibraryRepository : AbstractFileBasedManagedLibraryRepository
  {
    /// <summary>
    /// Persisted fields; DuplicationMethod.Ignore means a duplicated repository does not copy its
    /// folder, name or enabled state.
    /// </summary>
    [DefaultSerialization("RootFolder")]
    [StorageVersion(FileIntro.c_stVersion_3_3_0_0)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    string _stRootFolder;

    [DefaultSerialization("Name")]
    [StorageVersion(FileIntro.c_stVersion_3_3_0_0)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    string _stName;

    /// <summary>default is enabled</summary>
    [DefaultSerialization("Enabled")]
    [StorageVersion(FileIntro.c_stVersion_3_5_16_0)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    [StorageDefaultValue(true)]
    bool _enabled= true;

    /// <summary>used by reflection only</summary>
    public UserDefinedManagedLibraryRepository()
    {
    }

    /// <summary>Creates a new UserDefinedManagedLibraryRepository with the given properties.</summary>
    /// <param name="stRootFolder">The new repository's root folder</param>
    /// <param name="stName">The new repository's name.  This must obviously not contain any filesystem-relevant characters.</param>
    public UserDefinedManagedLibraryRepository(string stRootFolder,string stName)
    {
      // Both values must be non-null; the setters enforce the same rule afterwards.
      if(stRootFolder==null)
        throw new ArgumentNullException("stRootFolder");
      if(stName==null)
        throw new ArgumentNullException("stName");
      _stRootFolder=stRootFolder;
      _stName=stName;
    }

    /// <inheritdoc cref="AbstractManagedLibraryRepository.RootFolder"/>
    public override string RootFolder {
      get {
        return _stRootFolder;
      }

      set{
        // Editable is always true here, so this check never throws in this class.
        if(!Editable)
          throw new InvalidOperationException("This repository is not editable.");
        if(value==null)
          throw new ArgumentNullException("value");
        _stRootFolder=value;
      }
    }

    /// <inheritdoc cref="AbstractManagedLibraryRepository.Name"/>
    public override string Name {
      get {
        return _stName;
      }
      set {
        // Null is rejected, but empty strings and file-system characters are not checked.
        if(value==null)
          throw new ArgumentNullException("value");
        _stName=value;
			}
		}

    /// <inheritdoc cref="AbstractManagedLibraryRepository.Editable"/>
    public override bool Editable {
      get {
        return true;
      }
    }

    /// <inheritdoc cref="IManagedLibraryRepository.Enabled"/>
    public override bool Enabled {
      get {
        // Unlike the system and virtual repositories, this one can be disabled.
        return _enabled;
      }
      set {
        _enabled = value;
      }
    }
  }
}

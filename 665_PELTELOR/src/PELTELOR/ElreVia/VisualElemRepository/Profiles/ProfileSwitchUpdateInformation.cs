using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles {

  [TypeGuid("{B03366A8-B5C0-4b9a-A00E-EB86011104C3}")]
  [StorageVersion("3.3.0.0")]
  public class ProfileSwitchUpdateInformation : GenericObject2 {
    private List<ProfileSwitchChangeDescriptionBase> _updates = new List<ProfileSwitchChangeDescriptionBase>();

    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("Updates"), StorageVersion("3.3.0.0")]
    private ProfileSwitchChangeDescriptionBase[] UpdatesForSerialize {
      get {
        return _updates.ToArray();
      }
      set {
        // The setter appends rather than replaces, so it relies on running against a freshly
        // constructed, empty list.
        _updates.AddRange(value);
      }
    }

    #region Updater-Verarbeitung
    #region Serialisierung	
    /// <summary>
    /// Keys are (title, company) pairs in lower case, so lookups ignore case; the value is the
    /// provider's type GUID.
    /// </summary>
    private Dictionary<KeyValuePair<string, string>, Guid> _updateProviders = new Dictionary<KeyValuePair<string, string>, Guid>();

    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("UpdateProviders"), StorageVersion("3.3.0.0")]
    private Hashtable UpdateProvidersForSerialize {
      get {
        Hashtable hash = new Hashtable();
        foreach(KeyValuePair<KeyValuePair<string, string>, Guid> kvp in _updateProviders) {
          // Stored as string[] keys because the serializer works with Hashtable; the setter
          // rebuilds the pair from elements 0 and 1.
          hash.Add(new string[] { kvp.Key.Key, kvp.Key.Value }, kvp.Value);
        }
        return hash;
      }
      set {
        foreach(DictionaryEntry de in (Hashtable)value) {
          string[] pair = (string[])de.Key;
          Guid gd = (Guid)de.Value;
          // Add throws on a duplicate pair and on a stored null array.
          _updateProviders.Add(new KeyValuePair<string, string>(pair[0], pair[1]), gd);
        }
      }
    }

    #endregion
    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    public ProfileSwitchUpdateInformation() {
    }

    /// <summary>
    /// Fügt eine (bekannte) nötige Änderung hinzu.
    /// </summary>
    /// <param name="update"></param>
    public void AddNecessaryUpdate(ProfileSwitchChangeDescriptionBase update) {
      if(update == null) {
        throw new ArgumentNullException("update");
      }
      _updates.Add(update);
    }

    /// <summary>
    /// Die bisher hinzugefügten nötigen Änderungen.
    /// </summary>
    public ICollection<ProfileSwitchChangeDescriptionBase> NecessaryUpdates {
      get {
        return _updates;
      }
    }

    /// <summary>
    /// Adds a new profile switch provider to the profile switch updater information.
    /// </summary>
    /// <param name="stLibTitle">The title of the library whose provider should be added.</param>
    /// <param name="stLibCompany">The company of the library whose provider should be added.</param>
    /// <param name="gdProvider">The type of the updater (Updater to execute or serialize).</param>
    /// <exception cref="ArgumentNullException">A parameter is null.</exception>
    /// <exception cref="ArgumentException">The title (or company) of the library is an empty string or the guid of the provider is empty.</exception>
    public void AddProvider(string stLibTitle, string stLibCompany, Guid gdProvider) {
      if(stLibTitle == null) {
        throw new ArgumentNullException("stLibTitle");
      }
      if(stLibTitle.Length == 0) {
        throw new ArgumentException("stLibTitle");
      }
      if(stLibCompany == null) {
        throw new ArgumentNullException("stLibCompany");
      }
      if(stLibCompany.Length == 0) {
        throw new ArgumentException("stLibCompany");
      }
      if(gdProvider == Guid.Empty) {
        throw new ArgumentException("gdProvider");
      }

      KeyValuePair<string, string> dictKey = GetLibraryDictionaryKey(stLibTitle, stLibCompany);
      // Only checked in debug builds; in release a duplicate makes Dictionary.Add throw
      // ArgumentException.
      Debug.Assert(!_updateProviders.ContainsKey(dictKey)); // duplicate updater found?
      _updateProviders.Add(dictKey, gdProvider);
    }

    /// <summary>
    /// Liefert den Typ des Updater-Providers, der für die Bibliothek registriert wurde.
    /// </summary>
    /// <param name="stLibTitle"></param>
    /// <param name="stLibCompany"></param>
    /// <returns></returns>
    public Guid GetProviderGuid(string stLibTitle, string stLibCompany) {
      if(stLibTitle == null) {
        throw new ArgumentNullException("stLibTitle");
      }
      if(stLibTitle.Length == 0) {
        throw new ArgumentException("stLibTitle");
      }
      if(stLibCompany == null) {
        throw new ArgumentNullException("stLibCompany");
      }
      if(stLibCompany.Length == 0) {
        throw new ArgumentException("stLibCompany");
      }

      KeyValuePair<string, string> dictKey = GetLibraryDictionaryKey(stLibTitle, stLibCompany);
      // A missing registration asserts in debug builds and throws KeyNotFoundException in release;
      // Execute wraps that in AutomaticVisuUpdateFailedException.
      Debug.Assert(_updateProviders.ContainsKey(dictKey)); // Updater fehlt, wurde nicht für die Lib registriert??
      return _updateProviders[dictKey];
    }
    #endregion
    #region internal

    /// <summary>
    /// Calculates a simple hashcode over if the component and the number and types of updaters it has.
    /// It is used to check, whether the updater must be instanciated.
    /// </summary>
    /// <remarks>Darf nicht von der Version abhängen. Der Aufbau muss immer unverändert zu vorherigen Versionen bleiben.</remarks>
    internal long CalculateId() {
      // Zero means no update is needed, even if providers are registered.
      if(_updates.Count == 0) {
        return 0;
      }

      List<string> updateStrings = new List<string>();
      foreach(ProfileSwitchChangeDescriptionBase updater in _updates) {
        updateStrings.Add(updater.CompatibilityRelevantInfo);
      }
      foreach(KeyValuePair<KeyValuePair<string, string>, Guid> kvp in _updateProviders) {
        updateStrings.Add(string.Format("{0},{1},{2}", kvp.Key.Key, kvp.Key.Value, kvp.Value));
      }

      // Sorting makes the checksum independent of insertion and dictionary order, so the same set
      // of changes always gives the same value.
      updateStrings.Sort();

      StringBuilder completeBuilder = new StringBuilder();
      foreach(string st in updateStrings) {
        completeBuilder.AppendLine(st);
      }

      // und hier den Hash berechnen..
      Crc32 crc = new Crc32();
      // Each entry ends with a line break, and the whole text is hashed as UTF-8; changing the
      // separator, format or encoding changes every stored checksum.
      byte[] bytes = Encoding.UTF8.GetBytes(completeBuilder.ToString());
      crc.Update(bytes);
      return crc.Value;
    }

    private KeyValuePair<string, string> GetLibraryDictionaryKey(string stTitle, string stCompany) {
      // Lower-invariant keys make "VisuDialogs"/"System" and "visudialogs"/"SYSTEM" the same
      // registration.
      return new KeyValuePair<string, string>(stTitle.ToLowerInvariant(), stCompany.ToLowerInvariant());
    }
    #endregion
  }


  #region ChangeDescription

  /// <summary>
  /// Describes a change that has to be executed on libraries or visualizations when the profile is switched.
  /// </summary>
  [TypeGuid("{1868FFC9-E4FC-4532-AC06-1E39BB557B69}")]
  [StorageVersion("3.3.0.0")]
  public abstract class ProfileSwitchChangeDescriptionBase : GenericObject2 {

    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("Name"), StorageVersion("3.3.0.0")]
    protected string _stName;
    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("LibTitle"), StorageVersion("3.3.0.0")]
    protected string _stLibraryTitle;
    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("LibCompany"), StorageVersion("3.3.0.0")]
    protected string _stLibraryCompany;

    /// <summary>
    /// Not marked for serialization directly; it is stored through VersionForSerialize as an int
    /// array.
    /// </summary>
    private Version _decidingVersion;
    private ProfileSwitchUpdaterType _type;

    /// <summary>
    /// Executed to switch to a newer version.
    /// </summary>
    protected abstract void ExecuteToNewerVersion(IVisualizationUpdaterProvider provider, IVisualObject vo);
    /// <summary>
    /// Executed to switch to an older version.
    /// </summary>
    protected abstract void ExecuteToOlderVersion(IVisualizationUpdaterProvider provider, IVisualObject vo);

    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("Version"), StorageVersion("3.3.0.0")]
    protected int[] VersionForSerialize { 
      get {
        return VerisionSerialization.VersionAsIntArray(_decidingVersion);
      } set {
        _decidingVersion = VerisionSerialization.VersionFromIntArray(value);
      }
    }

    /// <summary>
    /// Stored as an int, so renumbering ProfileSwitchUpdaterType would change how existing data is
    /// read back.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("ObjectsType"), StorageVersion("3.3.0.0")]
    protected int UpdaterTypeForSerialize {
      get {
        return (int)_type;
      }
      set {
        _type = (ProfileSwitchUpdaterType)value;
      }
    }

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    protected ProfileSwitchChangeDescriptionBase() {
      // nothing to do
    }

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    protected ProfileSwitchChangeDescriptionBase(string stName, string stLibTitle, string stLibCompany, Version v, ProfileSwitchUpdaterType type) {
      if(stName == null) {
        throw new ArgumentNullException("stName");
      }
      if(stName.Length == 0) {
        throw new ArgumentException("stName");
      }
      if(stLibTitle == null) {
        throw new ArgumentNullException("stLibTitle");
      }
      if(stLibTitle.Length == 0) {
        throw new ArgumentException("stLibTitle");
      }
      if(stLibCompany == null) {
        throw new ArgumentNullException("stLibCompany");
      }
      if(stLibCompany.Length == 0) {
        throw new ArgumentException("stLibCompany");
      }
      if(v == null) {
        throw new ArgumentNullException("v");
      }
      this._stName = stName;
      this._decidingVersion = v;
      this._stLibraryTitle = stLibTitle;
      this._stLibraryCompany = stLibCompany;
      this._type = type;
    }

    /// <summary>
    /// The libary version that changes the language model version.
    /// </summary>
    public Version ChangeVersion {
      get {
        return _decidingVersion;
      }
    }

    /// <summary>
    /// Title of the library.
    /// </summary>
    public string LibraryTitle {
      get {
        return _stLibraryTitle;
      }
    }

    /// <summary>
    /// Company of the library.
    /// </summary>
    public string LibraryCompany {
      get {
        return _stLibraryCompany;
      }
    }

    /// <summary>
    /// Execute the change indicated by this instance.
    /// </summary>
    /// <param name="updateInfo">The update information required to calculate conversion results.</param>
    /// <param name="obj">The object that should be changed.</param>
    /// <param name="bToNewer">True if the change should be done to a more recent version, false if to an older one.</param>
    /// <exception cref="AutomaticVisuUpdateFailedException">The execution failed for any tolerable reason (i.e. recoverable).</exception>
    public void Execute(ProfileSwitchUpdateInformation updateInfo, IObject obj, bool bToNewer) {
      if(updateInfo == null) {
        throw new ArgumentNullException("updateInfo");
      }
      if(obj == null) {
        throw new ArgumentNullException("obj");
      }

      Guid updaterGuid = Guid.Empty;
      try {
        updaterGuid = updateInfo.GetProviderGuid(this._stLibraryTitle, _stLibraryCompany);
        // The provider is created from its type GUID on every execution; an unknown GUID raises
        // TypeNotFoundException.
        object updaterObject = APEnvironment.Create(updaterGuid);
        Debug.Assert(updaterObject != null);

        if(_type == ProfileSwitchUpdaterType.UpdateLibraries) {
          ExecuteForLibraries(obj, updaterObject, bToNewer);
        } else if(_type == ProfileSwitchUpdaterType.UpdateVisualizations) {
          ExecuteForVisualizations(obj, updaterObject, bToNewer);
        } else {
          // The format string has no placeholder, so the type number does not appear in the
          // message.
          throw new AutomaticVisuUpdateFailedException(string.Format("UnknownProviderType_Pattern", (int)_type));
        }
      } catch(TypeNotFoundException) {
        throw new AutomaticVisuUpdateFailedException(string.Format(
          Strings.UpdateProviderTypeNotFound_Pattern, updaterGuid.ToString()));
      } catch(Exception ex) {
        // wegen Setup: falscher Typ von Updater-Provider übergeben, oder
        // auch Fehler im Updater selbst
        throw new AutomaticVisuUpdateFailedException(ex);
      }
    }

    internal bool AffectsLibraries {
      get {
        return _type == ProfileSwitchUpdaterType.UpdateLibraries;
      }
    }

    private void ExecuteForLibraries(IObject obj, object providerObject, bool bToNewer) {
      if(!(obj is ILibManObject)) {
        throw new ArgumentException("no library manager", "obj");
      }
      // This cast throws InvalidCastException if the registered provider does not implement the
      // interface; Execute wraps it.
      ILibrariesUpdaterProvider provider = (ILibrariesUpdaterProvider)providerObject;
      if(bToNewer) {
        ExecuteToNewerVersion(provider, (ILibManObject)obj);
      } else {
        ExecuteToOlderVersion(provider, (ILibManObject)obj);
      }
    }

    private void ExecuteForVisualizations(IObject obj, object providerObject, bool bToNewer) {
      if(!(obj is IVisualObject)) {
        throw new ArgumentException("no visualization", "obj");
      }
      IVisualizationUpdaterProvider provider = (IVisualizationUpdaterProvider)providerObject;
      if(bToNewer) {
        ExecuteToNewerVersion(provider, (IVisualObject)obj);
      } else {
        ExecuteToOlderVersion(provider, (IVisualObject)obj);
      }
    }

    /// <summary>
    /// stuff that might have some effect for compatibility checking.
    /// </summary>
    public virtual string CompatibilityRelevantInfo {
      get {
        // Visualization updates add no prefix, which keeps their checksum strings the same as
        // entries written without the type. Other types are prefixed with the enum name.
        string stUpdatertype = _type == ProfileSwitchUpdaterType.UpdateVisualizations ? "" : _type.ToString();
        return string.Format("{4}{0},{1},{2},{3}",
          _stName, _stLibraryTitle, _stLibraryCompany, _decidingVersion, stUpdatertype);
      }
    }

    /// <summary>
    /// Gets the key to fetch an updater from the library updater provider factory class.
    /// </summary>
    protected string UpdaterKey {
      get {
        return _stName;
      }
    }

    #region Libraryupdate

    /// <summary>
    /// Executed to switch to a newer version.
    /// </summary>
    protected virtual void ExecuteToNewerVersion(ILibrariesUpdaterProvider provider, ILibManObject lmo) {
      // no-op
    }
    /// <summary>
    /// Executed to switch to an older version.
    /// </summary>
    protected virtual void ExecuteToOlderVersion(ILibrariesUpdaterProvider provider, ILibManObject lmo) {
      // no-op
    }
    #endregion
  }

  /// <summary>
  /// Abhängig von der Library wird auf <see cref="ILibrariesUpdaterProvider"/> oder <see cref="IVisualizationUpdaterProvider"/> umgerechnet.
  /// </summary>
  [TypeGuid("{A5BD48C3-0D17-41b5-B164-5FC6AD2B96B7}")]
  [StorageVersion("3.3.0.0")]
  public class ProfileSwitchGlobalChangeDescription : ProfileSwitchChangeDescriptionBase {
    public ProfileSwitchGlobalChangeDescription() {
    }

    public ProfileSwitchGlobalChangeDescription(string stName, string stLibTitle, string stLibCompany, Version v, ProfileSwitchUpdaterType type)
      : base(stName, stLibTitle, stLibCompany, v, type) {
    }

    /// <summary>
    /// Each call asks the provider for a fresh updater keyed by name and deciding version.
    /// </summary>
    protected override void ExecuteToNewerVersion(IVisualizationUpdaterProvider provider, IVisualObject vo) {
      Updater(provider).ChangeToNewerVersion(vo);
    }

    protected override void ExecuteToOlderVersion(IVisualizationUpdaterProvider provider, IVisualObject vo) {
      Updater(provider).ChangeToOlderVersion(vo);
    }

    protected override void ExecuteToNewerVersion(ILibrariesUpdaterProvider provider, ILibManObject lmo) {
      Updater(provider).ChangeToNewerVersion(lmo);
    }

    protected override void ExecuteToOlderVersion(ILibrariesUpdaterProvider provider, ILibManObject lmo) {
      Updater(provider).ChangeToOlderVersion(lmo);
    }

    private IVisualizationUpdater Updater(IVisualizationUpdaterProvider provider) {
      IVisualizationUpdater updater = provider.CreateVisualizationUpdater(this.UpdaterKey, this.ChangeVersion);
      if(updater == null) {
        // A provider that does not know the key returns null; this turns that into a specific
        // exception rather than a NullReferenceException.
        throw new UpdaterInstanceNotCreatedException(string.Format(Strings.UpdaterInstanceNotCreated_Pattern, this.UpdaterKey, this.ChangeVersion));
      }
      return updater;
    }

    private ILibrariesUpdater Updater(ILibrariesUpdaterProvider provider) {
      ILibrariesUpdater updater = provider.CreateUpdater(this.UpdaterKey, this.ChangeVersion);
      if(updater == null) {
        throw new UpdaterInstanceNotCreatedException(string.Format(Strings.UpdaterInstanceNotCreated_Pattern, this.UpdaterKey, this.ChangeVersion));
      }
      return updater;
    }
  }

  #endregion
}

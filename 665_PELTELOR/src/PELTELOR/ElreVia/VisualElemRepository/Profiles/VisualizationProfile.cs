namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.VisualElemRepository;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using Strings = global::PELTELOR.ElreVia.VisualElemRepository.Strings;

  /// <summary>
  /// Default visualization profile used by the repository manager.
  /// </summary>
  [TypeGuid("{F95BB426-5524-4b45-9400-FB0F2E77E51B}")]
  [StorageVersion("3.3.0.0")]
	public class VisualizationProfile : GenericObject2, IVisualizationProfile3, IComparable<VisualizationProfile>
  {
    /// <summary>
    /// The name of the visualization profile.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.Reference)]
    [DefaultSerialization("Name")]
    [StorageVersion("3.3.0.0")]
    protected string _stName;

    /// <summary>
    /// Some settings customizing the profile for IEC.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.Reference)]
    [DefaultSerialization("ProfileData")]
    [StorageVersion("3.3.0.0")]
    protected ProfileInformation _profileInfo;

    /// <summary>
    /// True if the profile is in compatibility mode.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.Reference)]
    [DefaultSerialization("Compatibility")]
    [StorageVersion("3.3.0.0")]
    protected bool _bCompatibilityMode;

    private RepositoryProfile _reposProfile;                        // null if not yet loaded 

    private RepositoryProfile _preLoadedProfile;                    // null if currently not preloaded  

    private RepositorySource _containingSource;

    private bool _bNewlyCreated;

    private const string VISU_ELEM_BASE = "VisuElemBase";


    /// <summary>
    /// Constructor. For serialization only.
    /// </summary>
    public VisualizationProfile()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stName">The name of the visualization profile</param>
    /// <param name="source">The undelying data base file the visualization profile stems from</param>
    /// <param name="profileInfo">The IEC related profile information</param>
    public VisualizationProfile(string stName, RepositorySource source, ProfileInformation profileInfo)
    {
      if (stName == null)
        throw new ArgumentNullException("stName");
      if (stName == string.Empty)
        throw new ArgumentException("stName");
      if (source == null)
        throw new ArgumentNullException("source");
      if (profileInfo == null)
        throw new ArgumentNullException("profileInfo");

      // Invalid path characters are caught only in debug builds; release builds accept them.
      Debug.Assert(stName.IndexOfAny(System.IO.Path.GetInvalidPathChars()) == -1);
      _containingSource = source;
      _profileInfo = profileInfo;
      _stName = stName;
      // ProfileVersion is derived from the profile information. It must be recomputed wherever
      // _profileInfo changes, as in AfterDeserialize and the ProfileInfo setter.
      this.ProfileVersion = GetVisualizationProfileVersion(profileInfo);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stName">The name of the visualization profile</param>
    /// <param name="source">The undelying data base file the visualization profile stems from</param>
    public VisualizationProfile(string stName, RepositorySource source) : this(stName, source, ProfileInformation.CreateEmpty())
    {
    }

    #region IVisualizationProfile implementation

    /// <summary>
    /// Returns the name of the visualization profile.
    /// </summary>
    public virtual string Name
    {
      get { return _stName; }
    }

    /// <summary>
    /// Returns the libraries defined in the profile.
    /// </summary>
    public virtual IVisualizationLibrary[] Libraries
    {
      get { return _profileInfo.Libraries.Libraries; }
    }

    public long CalculateCompatibilityId()
    {
      // The result is never negative, but Math.Abs throws OverflowException if the ID is
      // long.MinValue.
      return Math.Abs(_profileInfo.UpdateInformation.CalculateId());
    }

    internal Version ProfileVersion { get; private set; }

    internal IEnumerable<SingleLibraryInformation> _Libraries { get { return _profileInfo.Libraries._Libraries; } }

    public override void AfterDeserialize()
    {
      base.AfterDeserialize();
      // Deserialization does not run the main constructor, so the derived version is restored here
      // once the base has read the fields.
      ProfileVersion = GetVisualizationProfileVersion(_profileInfo);
    }

    private Version GetVisualizationProfileVersion(ProfileInformation profileInfo)
    {
      if (profileInfo != null && profileInfo.Libraries != null && profileInfo.Libraries.Libraries != null)
      {
        // Uses an exact, case-sensitive title match, and the first library titled VisuElemBase
        // supplies the version.
        IVisualizationLibrary visualLibrary = profileInfo.Libraries.Libraries.FirstOrDefault((IVisualizationLibrary lib) => lib.Title.Equals(VISU_ELEM_BASE));
        if (visualLibrary != null)
          return visualLibrary.Version;
      }

      return new Version(0, 0, 0, 0);
    }


    /// <summary>
    /// Basically the same as <c>CompareTo(other) == 0</c>. But if its implementation requires an
    /// IEqualityComparer, this method can be implemented using <c>comparer.Equals</c>.
    /// <para>Compares two IVisualizationProfile instances, whereas <c>CompareTo</c> is used for ordering a
    /// sequence of visualization profiles.</para>
    /// </summary>
    /// <param name="other">The one to compare this instance to. If null, method returns false.</param>
    /// <returns>true if equal</returns>
    public virtual bool IsEqual(IVisualizationProfile other)
    {
      // The base default ignores the name, while VisualizationExtension overrides this to include
      // it.
      return IsEqual(other, false);
    }

    /// <summary>
    /// Basically the same as <c>CompareTo(other) == 0</c>. But if its implementation requires an
    /// IEqualityComparer, this method can be implemented using <c>comparer.Equals</c>.
    /// <para>Compares two IVisualizationProfile instances, whereas <c>CompareTo</c> is used for ordering a
    /// sequence of visualization profiles.</para>
    /// </summary>
    /// <param name="other">The one to compare this instance to. If null, method returns false.</param>
    /// <param name="bCompareNameToo">If false the name of the visualization profile is not considered in the compare.</param>
    /// <returns>true if equal</returns>
    public virtual bool IsEqual(IVisualizationProfile other, bool bCompareNameToo)
    {
      VisualizationProfile otherAsProfile = other as VisualizationProfile;
      if (otherAsProfile == null)
        return false;

      if (!_profileInfo.IsEqual(otherAsProfile._profileInfo))
        return false;

      if (!bCompareNameToo)
        return true;

      return _stName.Equals(otherAsProfile._stName, StringComparison.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Returns the name of the profile.
    /// </summary>
    public override string ToString()
    {
      return Name;
    }
    #endregion

    internal VisualizationProfile DuplicateForCompatibility()
    {
      VisualizationProfile clone = (VisualizationProfile)ObjectHelper.Clone(this);
      // Source and loaded profiles are assigned explicitly so the clone shares them with the
      // original and needs no reload. Only the clone gets the compatibility flag.
      clone._containingSource = this._containingSource;

      clone._reposProfile = this._reposProfile;
      clone._preLoadedProfile = this._preLoadedProfile;
      clone._bCompatibilityMode = true;

      return clone;
    }

    internal bool CompatibilityProfile
    {
      get { return _bCompatibilityMode; }
    }

    internal RepositoryProfile RepositoryProfileInternal
    {
      get
      {
        // Loads lazily on first access, without the visualization profile information.
        AssureProfileLoaded(false);
        return _reposProfile;
      }
    }

    internal bool IsProfileLoaded
    {
      get { return _reposProfile != null; }
    }

    internal RepositoryProfile PreLoadedRepositoryProfile
    {
      get
      {
        // A fully loaded profile takes precedence over the preloaded one.
        if (_reposProfile != null)
          return _reposProfile;

        if (_preLoadedProfile != null)
          return _preLoadedProfile;

        // The result is cached until a full load clears it, and a null result is requested again
        // on the next access.
        _preLoadedProfile = _containingSource.PreLoadProfile(this);
        return _preLoadedProfile;
      }
    }

    internal RepositorySource ContainingSource
    {
      get
      {
        return _containingSource;
      }
    }

    internal bool NewlyCreated
    {
      get { return _bNewlyCreated; }
      set { _bNewlyCreated = value; }
    }

    public IProfileInformation ProfileInfo2 { get { return this.ProfileInfo; } }

    internal ProfileInformation ProfileInfo
    {
      get
      {
        return _profileInfo;
      }
      set
      {
        // Null is rejected, and ProfileVersion is kept in step with the new information.
        if (value == null)
          throw new ArgumentNullException("ProfileInfo");
        _profileInfo = value;
        this.ProfileVersion = GetVisualizationProfileVersion(value);
      }
    }

    internal RepositoryProfile AssureProfileLoaded(bool bLoadVisuProfileInformation)
    {
      if (_reposProfile == null)
      {
        // Without a source this stays null, and the next call tries again. The flag only matters
        // for the first successful load; later calls return the cached profile. Once loaded, the
        // preloaded copy is dropped.
        _reposProfile = _containingSource?.AssureProfileLoaded(this, bLoadVisuProfileInformation);
        if (_reposProfile != null)
          _preLoadedProfile = null;
      }
      return _reposProfile;
    }

    internal RepositoryProfile LoadVisuProfileInformation()
    {
      // Requires an earlier load, and the returned profile replaces the cached one.
      System.Diagnostics.Debug.Assert(_reposProfile != null);
      _reposProfile = _containingSource.LoadVisuProfileInformation(this);
      return _reposProfile;
    }

    public virtual int CompareTo(VisualizationProfile other)
    {
      if (other == null)
        return 1;

      // Legacy profiles sort before this one, matching LegacyProfile.CompareTo.
      if (other is LegacyProfile)
        return 1;

      int comparisonResult = LibrariesComparison.DefaultComparer.Compare(_profileInfo.Libraries, other._profileInfo.Libraries);
      if (comparisonResult != 0)
        return comparisonResult;

      // The operands are reversed, so names sort descending and "Beta" comes before "Alpha".
      return string.Compare(other._stName, _stName, StringComparison.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Implementation of the IComparable interface
    /// </summary>
    /// <param name="obj">The visualization profile to compare to</param>
    /// <returns>==0 if equal</returns>
    public override int CompareTo(object obj)
    {
      // Objects that are not profiles are treated as null and give 1.
      return CompareTo(obj as VisualizationProfile);
    }


    #region IVisualizationProfile3 implementation
    /// <summary>
    /// For repository lib ui code only
    /// </summary>
    public IRepositoryProfile RepositoryProfile { get { return this.RepositoryProfileInternal; } }

    public bool IsInterfaceVersionCompatible(IVisualizationExtension toCompare)
    {
      // Only profile-based extensions can be compatible. The major versions must match, and the
      // other minor version must not exceed this one's. With this profile at 2.3, 2.1 passes,
      // while 2.4 and 3.0 fail.
      if (toCompare is VisualizationProfile)
      {
        VisualizationProfile otherProfile = (VisualizationProfile)toCompare;
        if (otherProfile.ProfileInfo.InterfaceVersionInfo.MajorVersion == this.ProfileInfo.InterfaceVersionInfo.MajorVersion &&
          otherProfile.ProfileInfo.InterfaceVersionInfo.MinorVersion <= this.ProfileInfo.InterfaceVersionInfo.MinorVersion)
          return true;
      }
      return false;
    }

    #endregion
  }
}

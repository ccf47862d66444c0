/*
 * Provides three helpers for package-database code. SimulatingPackageDatabase overrides every
 * shown database write with a no-op and returns a fixed installation key, so an installation can
 * pass through the database calls without recording anything. PackageInstallationInfo holds a
 * package's metadata, set once in its constructor and exposed through the chain of
 * IPackageInstallationInfo interfaces. LocalizedStringFromDatabase resolves text for a culture by
 * walking up its parent cultures before falling back to the neutral string.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

using PELTELOR.ElreVia.EngineInternal;
using PELTELOR.ElreVia.ToolsAppearance;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IniFileAccess;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.CoreInternal;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
  internal class SimulatingPackageDatabase : AbstractPackageDatabase
  {
    public SimulatingPackageDatabase() : base("")
    {
    }
    internal override string AddInstallation(PackageInstallationContext context)
    {
      // Every simulated installation gets this same key, so keys from this class cannot tell
      // installations apart.
      return "<SimulatedInstallation>";
    }
    internal override void DeleteInstallation(string stKey)
    {
    }
    internal override void InitializeReferenceCounter(string stItemKind, string stItemDataId, Int32 nRefCount)
    {
    }
    internal override void DeleteReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
    {
    }
    internal override void IncrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
    {
    }
    internal override void DecrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
    {
    }
    internal override void RememberItemChecksum(string stItemKind, string stItemDataId, string stChecksum)
    {
    }
    internal override void ForgetRememberedChecksum(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
    {
    }
    internal override void AddLog(string stKey, string stAction, DateTime dtTimestamp, string stLogInformation)
    {
    }
    internal override void AddTargetProfile(string stKey, string stProfile)
    {
    }
    internal override void AddLibraryInfo(string stKey, string displayName)
    {
    }
    internal override void AddPluginInfo(string stKey, string guid, string version)
    {
    }
    /// <summary>
    /// Reports that no elevation is needed for any of the operations here.
    /// </summary>
    internal override bool DoesRequireElevation()
    {
      return false;
    }
    /// <summary>
    /// Does nothing, so AddSuccessfulInstallationStep stays inert as well.
    /// </summary>
    internal override void SetRecordSuccessfulInstallationSteps(string key)
    {
      // installation steps are not recorded
    }
    internal override void AddSuccessfulInstallationStep(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue)
    {
      // installation steps are not recorded
    }
  }

  /// <summary>
  /// Holds one installed package's metadata. All values are fixed at construction except the icon,
  /// which is built when first read.
  /// </summary>
  internal class PackageInstallationInfo : IPackageInstallationInfo7
  {
    private readonly Guid _id;
    private readonly Version _version;
    private readonly ILocalizedString _lstName;
    private readonly ILocalizedString _lstVendor;
    private readonly ILocalizedString _lstCopyright;
    private readonly ILocalizedString _lstDescription;
    /// <summary>
    /// The only mutable field; it is filled on the first read of Icon.
    /// </summary>
    private Icon _icon;
    private readonly byte[] _iconBytes;
    private readonly Version _requiredInstallerVersion;
    private readonly DateTime _dtTimestamp;
    private readonly string _url;
    private readonly IStoreInfo _storeInfo;
    private readonly bool _storePackage;
    private readonly IUpdateInfo _updateInfo;
    private readonly IList<IPluginInfo> _pluginInfos;
    private readonly IList<ILibraryInfo> _libraryInfos;
    private readonly bool _bHideInUi;
    private readonly string _stBuild;
    private readonly string _tags;
    private readonly Version _languageModelVersion;

    /// <summary>
    /// No argument is checked, so nulls are stored and returned as given. File, Id2 and
    /// ReferencedPackages are set only here, even though Id2 and ReferencedPackages have private
    /// setters.
    /// </summary>
    internal PackageInstallationInfo(Guid id, Version version, 
      ILocalizedString lstName, ILocalizedString lstVendor, ILocalizedString lstCopyright, ILocalizedString lstDescription, 
      byte[] iconBytes, Version requiredInstallerVersion, DateTime dtTimestamp, string url, IStoreInfo storeInfo, 
      bool storePackage, IUpdateInfo updateInfo, IList<IPluginInfo> pluginInfos, IList<ILibraryInfo> libraryInfos, bool bHideInUI, 
      string stBuild, string stFile, string stId, IEnumerable<ReferenceInformation> referenceInfos, string tags, Version languageModelVersion)
    {
      _id = id;
      _version = version;
      _lstName = lstName;
      _lstVendor = lstVendor;
      _lstCopyright = lstCopyright;
      _lstDescription = lstDescription;
      _iconBytes = iconBytes;
      _requiredInstallerVersion = requiredInstallerVersion;
      _dtTimestamp = dtTimestamp;
      _url = url;
      _storeInfo = storeInfo;
      _storePackage = storePackage;
      _updateInfo = updateInfo;
      _pluginInfos = pluginInfos;
      _libraryInfos = libraryInfos;
      _bHideInUi = bHideInUI;
      _stBuild = stBuild;
      _tags = tags;
      _languageModelVersion = languageModelVersion;
      File = stFile;
      Id2 = stId;
      ReferencedPackages = referenceInfos;
    }

    #region IPackageInstallationInfo Members

    public Guid Id
    {
      get { return _id; }
    }

    public Version Version
    {
      get { return _version; }
    }

    public ILocalizedString Name
    {
      get { return _lstName; }
    }

    public ILocalizedString Vendor
    {
      get { return _lstVendor; }
    }

    public ILocalizedString Copyright
    {
      get { return _lstCopyright; }
    }

    public ILocalizedString Description
    {
      get { return _lstDescription; }
    }

    public Icon Icon
    {
      // Converts the bytes once and caches the icon. With no bytes, null is returned and the
      // conversion is attempted again on each read.
      get { return _icon ?? (_icon = _iconBytes?.ToIcon()); }
    }

    public Version RequiredInstallerVersion
    {
      get { return _requiredInstallerVersion; }
    }

    public DateTime Timestamp
    {
      get { return _dtTimestamp; }
    }

    public string URL
    {
      get { return _url; }
    }

    public IStoreInfo StoreInfo
    {
      get { return _storeInfo; }
    }

    public bool StorePackage
    {
      get { return _storePackage; }
    }

    public IUpdateInfo UpdateInfo
    {
      get { return _updateInfo; }
    }

    public IList<IPluginInfo> PluginInfos
    {
      get { return _pluginInfos; }
    }

    public IList<ILibraryInfo> LibraryInfos
    {
      get { return _libraryInfos; }
    }

    public bool HideInUI
    {
      get { return _bHideInUi; }
    }

    public override string ToString()
    {
      return Name.NeutralString + " (" + Version + ")";
    }
    #endregion

    #region IPackageInstallationInfo2 members
      public string Build
      {
        get
        {
          return _stBuild;
        }
      }

      #endregion

      #region IPackageInstallationInfo3 members

      public string File { get; }

      #endregion

      #region IPackageInstallationInfo4 members

      public string Id2 { get; private set; }

      #endregion

      #region IPackageInstallationInfo5 members

      public IEnumerable<IReferenceInformation> ReferencedPackages { get; private set; }

      #endregion

      #region IPackageInstallationInfo6 members

      public string Tags
      {
        get { return _tags; }
      }

      #endregion

      #region IPackageInstallationInfo7 members

      public Version LanguageModelVersion
      {
        get { return _languageModelVersion; }
      }

      #endregion

  }

  /// <summary>
  /// Localized text read from the database. Both the neutral string and the dictionary must be
  /// non-null, or the constructor throws.
  /// </summary>
  internal class LocalizedStringFromDatabase : ILocalizedString
  {
    private string _stNeutralString;
    private Dictionary<CultureInfo, string> _localizedStrings;

    internal LocalizedStringFromDatabase(string stNeutralString, Dictionary<CultureInfo, string> localizedStrings)
    {
      if (stNeutralString == null)
      {
        throw new ArgumentNullException("stNeutralString");
      }
      if (localizedStrings == null)
      {
        throw new ArgumentNullException("localizedStrings");
      }
      _stNeutralString = stNeutralString;
      // The dictionary is kept by reference, not copied, so later changes the caller makes to it
      // are seen here.
      _localizedStrings = localizedStrings;
    }

    #region ILocalizedString Members

    public string LocalizedString
    {
      // Follows the calling thread's UI culture, so two threads can get different text.
      get { return GetLocalizedString(Thread.CurrentThread.CurrentUICulture); }
    }

    public CultureInfo[] DefinedCultures
    {
      get
      {
        // Builds a new array on each call, so changing it does not touch the dictionary.
        return new List<CultureInfo>(_localizedStrings.Keys).ToArray();
      }
    }

    public string GetLocalizedString(CultureInfo culture)
    {
      if (culture == null)
        throw new ArgumentNullException("culture");
      // Walks up the culture chain, for example de-AT, then de, stopping at the invariant culture,
      // which is never looked up. A null value is skipped like a missing key. With no match, the
      // neutral string is returned.
      while (!CultureInfo.InvariantCulture.Equals(culture))
      {
        string stString;

        _localizedStrings.TryGetValue(culture, out stString);
        if (stString != null)
          return stString;
        culture = culture.Parent;
      }

      return NeutralString;
    }

    public string NeutralString
    {
      get { return _stNeutralString; }
    }

    #endregion
  }
}

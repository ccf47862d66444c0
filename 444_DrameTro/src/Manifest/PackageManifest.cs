using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace DrameTro.Manifest
{
  /// <summary>
  /// A package manifest, containing all meta information of a package.
  /// </summary>
  public class PackageManifest
  {
    /// <summary>
    /// Separates the levels of a display node path in one string, so no single node may itself
    /// contain '@' without being split apart on read.
    /// </summary>
    private const char DisplayNodeSeparator = '@';

    /// <summary>
    /// Initializes a new instance of the <see cref="PackageManifest"/> class.
    /// </summary>
    public PackageManifest()
    {
      // A fresh manifest gets a random identity and version 1.0; the reader overwrites both from
      // the Identification node.
      Id = Guid.NewGuid();
      Version = new Version(1, 0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PackageManifest"/> class.
    /// </summary>
    public PackageManifest(Guid id, Version version)
    {
      Id = id;
      Version = version;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    public PackageManifest(PackageManifest original)
    {
      if (original == null)
        throw new ArgumentNullException("original");

      Id = original.Id;
      Version = original.Version;
      IsPrivate = original.IsPrivate;
      // The localized texts are copied into new LocalizedText instances so that editing the copy's
      // names leaves the original untouched.
      packageName = new LocalizedText(original.packageName);
      // Content, ContentForView and InstallStrategyName are strings, so sharing them between
      // copies is harmless.
      Content = original.Content;
      contentText = new LocalizedText(original.contentText);
      // Reads through the property, so an unset view text in the original becomes an explicit copy
      // of Content here.
      ContentForView = original.ContentForView;
      InstallStrategyName = original.InstallStrategyName;
      displayNodes = new LocalizedText(original.displayNodes);
      // Properties are copied pair by pair into this manifest's own collection, not shared with
      // the original.
      foreach (string key in original.Properties.Keys)
        Properties.Add(key, original.Properties[key]);
      ReleaseCode = original.ReleaseCode;
      // The history object is filled field by field instead of being shared, so history items
      // added to the copy do not appear in the original.
      packageHistory.CreatedAt = original.PackageHistory.CreatedAt;
      packageHistory.UpdatedAt = original.PackageHistory.UpdatedAt;
      foreach (HistoryItem item in original.PackageHistory.HistoryItems)
        packageHistory.AddHistoryItem(item.DateTime, item.Text);

      // New module objects are created because GetCloneForContentHashCalculation resets module
      // versions on the copy; sharing them would change the original's modules. Module properties
      // are not carried over.
      foreach (PackageModule module in original.Modules)
        AddModule(new PackageModule(module.Path, module.Name, module.Version));
    }

    /// <summary>
    /// Gets the unique package identifier.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets the unique package identifier as a string.
    /// </summary>
    public string IdString
    {
      // "B" gives the braced form, upper-cased so the written Id is stable regardless of how the
      // Guid was created.
      get { return Id.ToString("B").ToUpperInvariant(); }
    }

    /// <summary>
    /// Gets the module with the specified name. 
    /// </summary>
    public PackageModule GetModule(string moduleName)
    {
      // Ordinal, case-sensitive match on the name; returns null when no module has that name.
      return Modules.FirstOrDefault(module => module.Name.Equals(moduleName));
    }

    /// <summary>
    /// Gets or sets a value indicating whether this package is private is not..
    /// </summary>
    public bool IsPrivate { get; set; }

    /// <summary>
    /// Gets the version of the package.
    /// </summary>
    public Version Version { get; set; }

    /// <summary>
    /// Gets the package name.
    /// </summary>
    public LocalizedText PackageName
    {
      get { return packageName; }
    }

    /// <summary>
    /// Gets or sets the content of the PBD that is implemented by this package.
    /// </summary>
    public string Content { get; set; }

    /// <summary>
    /// Gets or sets the content string exposed in the UI. By default uses the content.
    /// </summary>
    public string ContentForView
    {
      get
      {
        // An empty or null view text falls back to Content, so setting "" restores the default.
        if (string.IsNullOrEmpty(contentForView))
          return Content;

        return contentForView;
      }

      set { contentForView = value; }
    }

    /// <summary>
    /// Gets or sets the name of the install strategy.
    /// </summary>
    public string InstallStrategyName { get; set; }

    /// <summary>
    /// Gets the properties.
    /// </summary>
    public PropertyCollection Properties
    {
      get { return properties; }
    }

    /// <summary>
    /// Gets the package history.
    /// </summary>
    public PackageHistory PackageHistory
    {
      get { return packageHistory; }
      // Internal so the reader can replace the whole history and the hash clone can blank it.
      internal set { packageHistory = value; }
    }

    /// <summary>
    /// Gets information about the installation of the package.  
    /// </summary>
    public PackageInstallationInfo InstallationInfo { get; internal set; }

    /// <summary>
    /// Sets the installation info.
    /// </summary>
    public void SetInstallationInfo(DateTime time, string source, long sizeOfModules)
    {
      InstallationInfo = new PackageInstallationInfo(time, source, sizeOfModules);
    }

    /// <summary>
    /// Gets or sets the release code.
    /// </summary>
    public int ReleaseCode { get; set; }

    /// <summary>
    /// Gets the value of the specified property. Returns <see langword="null"/> if no such property exists.
    /// </summary>
    [Obsolete("Use the property collection.")]
    public string GetPropertyValue(string name)
    {
      if (Properties.Contains(name))
        return Properties[name];
      return null;
    }

    /// <summary>
    /// Sets the specified property value.
    /// </summary>
    [Obsolete("Use the property collection.")]
    public void SetProperty(string name, string value)
    {
      // Indexer assignment adds or overwrites, unlike Add, which throws on an existing key.
      Properties[name] = value;
    }

    /// <summary>
    /// Gets the display nodes text.
    /// </summary>
    public LocalizedText DisplayNodesText
    {
      get { return displayNodes; }
    }

    /// <summary>
    /// Spits the display nodes string to a list of display nodes.
    /// </summary>
    /// <param name="displayNodesText">Display nodes as text.</param>
    public static ReadOnlyCollection<string> SplitDisplayNodes(string displayNodesText)
    {
      // Null or empty input yields an empty list rather than a list with one empty node.
      if (string.IsNullOrEmpty(displayNodesText))
        return new ReadOnlyCollection<string>(new string[0]);
      // Empty segments are kept, so "A@@B" gives three nodes with an empty middle one.
      return new ReadOnlyCollection<string>(displayNodesText.Split(DisplayNodeSeparator));
    }

    /// <summary>
    /// Joins the specified display nodes into a display node string.
    /// </summary>
    public static string JoinDisplayNodes(string[] displayNodes)
    {
      return string.Join(DisplayNodeSeparator.ToString(), displayNodes);
    }

    /// <summary>
    /// Sets the display nodes.
    /// </summary>
    public void SetDisplayNodes(string[] values, CultureInfo culture)
    {
      // A null or invariant culture writes the neutral text; any other culture adds a localized
      // variant.
      if (culture == null || culture.Equals(CultureInfo.InvariantCulture))
      {
        displayNodes.Text = string.Join(DisplayNodeSeparator.ToString(), values);
      }
      else
      {
        displayNodes.SetLocalizedText(
          culture, string.Join(DisplayNodeSeparator.ToString(), values));
      }
    }

    /// <summary>
    /// Sets the package name.
    /// </summary>
    public void SetPackageName(string name, CultureInfo culture)
    {
      if (culture == null || culture.Equals(CultureInfo.InvariantCulture))
      {
        packageName.Text = name;
      }
      else
      {
        packageName.SetLocalizedText(culture, name);
      }
    }

    /// <summary>
    /// Sets the package content's description.
    /// </summary>
    public void SetContentText(string name, CultureInfo culture)
    {
      if (culture == null || culture.Equals(CultureInfo.InvariantCulture))
      {
        contentText.Text = name;
      }
      else
      {
        contentText.SetLocalizedText(culture, name);
      }
    }

    /// <summary>
    /// Gets the content description.
    /// </summary>
    public LocalizedText ContentText
    {
      get { return contentText; }
    }

    /// <summary>
    /// Gets the package modules.
    /// </summary>
    public ReadOnlyCollection<PackageModule> Modules
    {
      get
      {
        // A new list every call, so callers can't change the internal dictionary; order is by
        // module name because the store is sorted.
        return new List<PackageModule>(modules.Values).AsReadOnly();
      }
    }

    /// <summary>
    /// Adds a module to the package manifest.
    /// </summary>
    /// <param name="module"></param>
    public void AddModule(PackageModule module)
    {
      // Keyed by name, so adding a module whose name is already present replaces the earlier one.
      modules[module.Name] = module;
    }

    internal void RemoveModule(PackageModule packageModule)
    {
      if (modules.ContainsKey(packageModule.Name))
        modules.Remove(packageModule.Name);
    }

    /// <summary>
    /// Clears the module.
    /// </summary>
    internal void ClearModules()
    {
      modules.Clear();
    }

    /// <summary>
    /// Gets the cultures used by this package manifest.
    /// </summary>
    public IEnumerable<CultureInfo> Cultures
    {
      get
      {
        List<CultureInfo> cultures = new List<CultureInfo>();
        foreach (var c in packageName.Cultures)
        {
          // The invariant culture is left out, and each culture is listed only once even if it
          // appears in both name and display nodes.
          if (!cultures.Contains(c) && !c.Equals(CultureInfo.InvariantCulture))
            cultures.Add(c);
        }
        foreach (var c in displayNodes.Cultures)
        {
          if (!cultures.Contains(c) && !c.Equals(CultureInfo.InvariantCulture))
            cultures.Add(c);
        }
        // Culture variants of ContentText are not included in this list.
        return cultures;
      }
    }

    /// <summary>
    /// Returns a <see cref="string"/> that represents the current <see cref="Object"/>.
    /// </summary>
    public override string ToString()
    {
      if (Version != null)
        return string.Format(CultureInfo.InvariantCulture, "{0} ({1} V{2})",
                             PackageName.Text, IdString, Version);
      return string.Format(CultureInfo.InvariantCulture, "{0} ({1})",
                           PackageName.Text, IdString);
    }

    /// <summary>
    /// Compares two package manifests for equality.
    /// </summary>
    public override bool Equals(Object obj)
    {
      PackageManifest otherManifest = obj as PackageManifest;
      if (otherManifest != null)
      {
        // Equality rests only on Id and Version; names, properties and modules are ignored,
        // matching GetHashCode.
        if (!otherManifest.Id.Equals(Id))
          return false;
        // A null version equals only another null version.
        if (otherManifest.Version == null)
          return Version == null;
        return otherManifest.Version.Equals(Version);
      }
      return false;
    }

    /// <summary>
    /// Returns a hash code for the <see cref="PackageManifest"/>.
    /// </summary>
    /// <remarks>
    /// The hash code for the specified package manifest is equal to the hash code of the id,
    /// if no version is set. Otherwise the hash code of the id plus the hash code of the version is returned.
    /// </remarks>
    public override int GetHashCode()
    {
      // Sum of the component hashes, in step with Equals: equal Id and Version give equal codes.
      if (Version != null)
        return Id.GetHashCode() + Version.GetHashCode();
      return Id.GetHashCode();
    }

    /// <summary>
    /// Gets the clone for content hash calculation.
    /// </summary>
    /// <returns>The package manifest without version in which all values that should not be considered when creating the package
    /// content hashes are equalized.</returns>
    internal PackageManifest GetCloneForContentHashCalculation()
    {
      // Id, version and history timestamps are set to fixed values so two manifests with the same
      // content hash alike whatever their identity or save times.
      PackageManifest modifiedClone = new PackageManifest(this)
        {
          Id = new Guid("00000000-0000-0000-0000-000000000000"),
          Version = new Version(0, 0, 0, 0),
          packageHistory =
            new PackageHistory
              {
                CreatedAt = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                UpdatedAt = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
              }
        };
      foreach (var module in modifiedClone.Modules)
      {
        // Module versions are reset on the copied modules only; the copy constructor made them new
        // objects.
        module.Version = new Version(0, 0, 0, 0);
      }
      // The stored hash is itself a property, so it must be removed or the hash would depend on
      // its own earlier value.
      if (modifiedClone.Properties.ContainsKey("ContentHash"))
        modifiedClone.Properties.Remove("ContentHash");
      return modifiedClone;
    }

    /// <summary>
    /// Sorted by name so modules are listed, and therefore written, in a stable order.
    /// </summary>
    private readonly SortedDictionary<string, PackageModule> modules =
      new SortedDictionary<string, PackageModule>();

    private readonly LocalizedText packageName = new LocalizedText();
    private readonly LocalizedText displayNodes = new LocalizedText();
    private readonly LocalizedText contentText = new LocalizedText();
    private string contentForView;
    private readonly PropertyCollection properties = new PropertyCollection();
    private PackageHistory packageHistory = new PackageHistory();
  }
}

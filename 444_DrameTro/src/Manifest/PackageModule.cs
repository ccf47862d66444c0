using System;

namespace DrameTro.Manifest
{
  /// <summary>
  /// The information about an installed module in a package.
  /// </summary>
  public class PackageModule
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PackageModule"/> class.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <param name="version"></param>
    public PackageModule(string path, string name, Version version)
    {
      Path = path;
      Version = version;
      Name = name;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PackageModule"/> class.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="version"></param>
    public PackageModule(string name, Version version)
    {
      // Without an explicit path the module is placed under a backslash-prefixed name, for "Core"
      // giving "\Core".
      Path = "\\" + name;
      Version = version;
      Name = name;
    }

    /// <summary>
    /// Gets the path.
    /// </summary>
    public string Path { get; internal set; }

    /// <summary>
    /// Gets the version.
    /// </summary>
    public Version Version { get; internal set; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name { get; internal set; }

    /// <summary>
    /// Gets the properties of this module.
    /// </summary>
    public PropertyCollection Properties
    {
      get { return properties; }
    }

    /// <summary>
    /// Adds a property.
    /// </summary>
    public void AddProperty(string key, string value)
    {
      // Adds or replaces the value for the key.
      properties[key] = value;
    }

    private readonly PropertyCollection properties =
      new PropertyCollection();
  }
}

using System;

namespace Lanrovel.Model.Configuration
{
  /// <summary>
  /// Event Arguments, which are passed as parameter in the events <see cref="IConfigReader.ConfigurationsChanged"/> and <see cref="IConfigReader2.ConfigurationChanged"/>.
  /// </summary>
  public class SetConfigEventArgs : EventArgs
  {

    /// <summary>
    /// Null is stored as given; per the constructor docs, a null key means every configuration
    /// should be updated rather than one.
    /// </summary>
    private readonly string configKey;
    /// <summary>
    /// Initializes a new instance of the <see cref="SetConfigEventArgs"/> class
    /// with the specified parameter <paramref name="key"/>.
    /// </summary>
    /// <param name="key">Key of the configuration. If the key is <code>null</code>
    /// all configurations should be updated.</param>
    public SetConfigEventArgs(string key)
    {
      configKey = key;
    }

    /// <summary>
    /// Read-only, so all handlers of one event see the same key.
    /// </summary>
    public string ConfigKey { get { return configKey; } }

    }
}

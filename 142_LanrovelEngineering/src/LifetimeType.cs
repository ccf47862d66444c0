using System;


namespace Lanrovel.Engineering
{
  /// <summary>
  /// Enum containing the lifetime types we can use.
  /// </summary>
  public enum LifetimeType
  {
    /// <summary>
    /// Static and Transient are lifetime choices for registered services.
    /// </summary>
    Static,
    Transient,

    /// <summary>
    /// The names some components use: Singleton is Static; Default is Unity's default, Transient.
    /// </summary>
    Singleton = Static,
    Default = Transient,
  }
}

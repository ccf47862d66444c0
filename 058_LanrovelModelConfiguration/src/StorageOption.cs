namespace Lanrovel.Model.Configuration
{
  /// <summary>
  /// The precendences to load a configuration (from highest to lowest):
  /// <list type="bullet">
  /// <item>
  /// Application-user
  /// </item>
  /// <item>
  /// Application-all users
  /// </item>
  /// <item>
  /// Global-user
  /// </item>
  /// <item>
  /// Global-all users
  /// </item>
  /// </list>
  /// </summary>
  public enum StorageOption
  {
    /// <summary>
    /// Setting stored in the global location, which is shared between all
    /// users and when calling <see cref="IConfigurationService.Load"/>
    /// over any other config source
    /// </summary>
    GlobalAllUsers = 0,

    /// <summary>
    /// Setting stored in the global location, which is only available for
    /// the current user and when calling <see cref="IConfigurationService.Load"/>
    /// over the <see cref="GlobalAllUsers"/> option
    /// </summary>
    GlobalUser,

    /// <summary>
    /// Setting stored in the local setting location, which is shared between all
    /// user but stored under the hkey current or application folder and when calling <see cref="IConfigurationService.Load"/>
    /// over <see cref="GlobalAllUsers"/>.
    /// </summary>
    ApplicationAllUsers,

    /// <summary>
    /// Setting stored in the local setting location, which is only available for
    /// the current user and when calling <see cref="IConfigurationService.Load"/>
    /// over all other config sources
    /// </summary>
    ApplicationUser
  }
}

/*
 * Reads the plug-in's message texts through one ResourceManager, which is created on first use.
 * Each property looks up the string stored under its own name for Culture. GetString returns null
 * when no such name exists.
 */
namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin.Properties
{
  // Written for the build: the plug-in's texts that no part holds; Resources.resx gives texts derived from their names.
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// When Culture is null, lookups use the current thread's UI culture.
    /// </summary>
    internal static global::System.Globalization.CultureInfo Culture { get; set; }

    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          resourceMan = new global::System.Resources.ResourceManager("Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin.Properties.Resources", typeof(Resources).Assembly);
        }

        return resourceMan;
      }
    }

    /// <summary>
    /// The compile check passes NoPTA to string.Format with the PLC's name as its one argument.
    /// </summary>
    internal static string NoPTA => ResourceManager.GetString("NoPTA", Culture);

    internal static string OnlineBootProjectSafetyCRCAreDifferently => ResourceManager.GetString("OnlineBootProjectSafetyCRCAreDifferently", Culture);

    internal static string OfflineBootProjectContainsSafteyParameter => ResourceManager.GetString("OfflineBootProjectContainsSafteyParameter", Culture);
  }
}

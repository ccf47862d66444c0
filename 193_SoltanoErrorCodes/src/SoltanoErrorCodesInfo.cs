using System.Reflection;


namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Container for version information of an SOLTANO assembly.
    /// </summary>
    public static class SoltanoErrorCodesInfo
    {
        /// <summary>
        /// Returns information about this assembly: file name and version.
        /// </summary>
        /// <returns>Version information.</returns>
        public static string Version()
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            return ass.GetName().CodeBase.Remove(0, 8) + " - " + ass.GetName().Version;
        }
    }
}

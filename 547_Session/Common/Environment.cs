// The motion editor's own environment settings (Lanrovel.Motion.Common), which no part holds:
// the session (547) keeps its number set choice in the temporary directory.
namespace Lanrovel.Motion.Common
{
    public static class Environment
    {
        /// <summary>
        /// The user's temporary folder.
        /// </summary>
        public static string TemporaryDirectory
        {
            get { return System.IO.Path.GetTempPath(); }
        }
    }
}

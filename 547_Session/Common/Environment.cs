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

        /// <summary>
        /// The folder of the motion editor's configuration files (the property box's property
        /// dictionary): the editor's own folder.
        /// </summary>
        public static string MotionConfigurationPath
        {
            get { return EditorFolder; }
        }

        /// <summary>
        /// The folder the editor's resources (its CamEditor module) are found in: the editor's own
        /// folder.
        /// </summary>
        public static string ResourcesFolderPath
        {
            get { return EditorFolder; }
        }

        /// <summary>
        /// The folder relative configuration files (the views' command configuration) are found
        /// in: the editor's own folder.
        /// </summary>
        public static string RootLocation
        {
            get { return EditorFolder; }
        }

        /// <summary>
        /// The folder the motion editor's assemblies are installed in (beside the plug-in that loads
        /// them, which need not be the host application's folder).
        /// </summary>
        private static string EditorFolder
        {
            get { return System.IO.Path.GetDirectoryName(typeof(Environment).Assembly.Location) + System.IO.Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The folder of the editor's shape and image lists (Shapes.xml, Images.xml): the
        /// motion configuration folder.
        /// </summary>
        public static string ConfigurationFolderPath
        {
            get { return MotionConfigurationPath; }
        }

        /// <summary>
        /// The folder the editor's installed modules are found under (Lanrovel/Motion/Modules, where
        /// 544's session loader reads the presenter module): the editor's own folder, where the
        /// build lays them out.
        /// </summary>
        public static string CommonAppData
        {
            get { return EditorFolder; }
        }

        /// <summary>
        /// The name the editor's dialogs and reports show, and the name of its folder under the
        /// user's documents: the running application's product name.
        /// </summary>
        public static string ApplicationName
        {
            get { return System.Windows.Forms.Application.ProductName; }
        }

        /// <summary>
        /// The user's documents folder, where the editor's dialogs start.
        /// </summary>
        public static string DocumentsPath
        {
            get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments); }
        }

        /// <summary>
        /// True in a debug build: the toolbar then shows its diagnostic buttons and labels.
        /// </summary>
        public static bool IsDebugOrQa
        {
#if DEBUG
            get { return true; }
#else
            get { return false; }
#endif
        }

        /// <summary>
        /// True in any build but a release one: the toolbar then shows its edit buttons (cut, copy,
        /// paste, delete, undo, redo).
        /// </summary>
        public static bool IsNonRelease
        {
            get { return IsDebugOrQa; }
        }

        /// <summary>
        /// The folder the cam editor keeps its per-graph temporary folders in: the temporary folder.
        /// </summary>
        public static string BaseDirectory
        {
            get { return TemporaryDirectory; }
        }

        /// <summary>
        /// The folder a point table's stored relative path starts from: the editor's folder under
        /// the user's documents.
        /// </summary>
        public static string UserDatabaseFolder
        {
            get { return System.IO.Path.Combine(DocumentsPath, ApplicationName); }
        }

        /// <summary>
        /// Whether the views align numbers to the left (the views' default).
        /// </summary>
        public static bool NumericPrecision
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the views align text to the left (by default they align it to the right).
        /// </summary>
        public static bool TextPrecision
        {
            get { return false; }
        }
    }
}

/*
 * Holds process-wide editor settings as static state: two display flags, a debug switch, the
 * folder the editor's implementation assembly is loaded from, and a per-user data folder.
 * CamEditorFacadeFactory reads ApplicationPath each time it builds an assembly path, so assigning
 * it before any create call changes where that assembly is loaded from.
 */
using System;
using System.IO;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public static class CamEditorDefinitions {
        private static string appPath = string.Empty;

        public static string CamEditorName => "Cam Editor";

        public static bool IsWorksheetManagementExternal { get; set; } = false;

        public static bool IsStandardCommandButtonVisible { get; set; } = true;

        public static string ApplicationPath {
            get {
                // Assigning null or an empty string restores the fallback. The fallback is
                // recomputed on every read and never stored. With no entry assembly the result is
                // an empty string.
                if (string.IsNullOrEmpty(appPath)) {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly != null) {
                        return Path.GetDirectoryName(entryAssembly.Location);
                    }

                    return "";
                }

                return appPath;
            }
            set => appPath = value;
        }

        public static string ApplicationDataPath {
            get {
                // Each read checks for the folder under the user's documents directory and creates
                // it if missing, so every read can touch the file system.
                var personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var path = Path.Combine(personalFolder, "Lanrovel Motion");

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                return path;
            }
        }

        public static bool IsDebugModeActive { get; set; } = false;
    }
}

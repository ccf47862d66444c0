/*
 * Holds the parsed command-line settings that the final setup jobs read, and provides a static
 * helper that tidies path arguments before they are stored.
 */
using System.IO;
namespace Lanrovel.Setup.Plcd.FinalJobs
{
    public class CommandArguments
    {

        /// <summary>
        /// Collapses each doubled separator of the same kind in one pass, and Replace does not
        /// rescan its output, so four backslashes become two. Null, empty or whitespace input
        /// returns an empty string.
        /// </summary>
        public static string RemoveDoubleSlashes(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            var doubleDs = $@"{Path.DirectorySeparatorChar}{Path.DirectorySeparatorChar}";
            var doubleAs =  $@"{Path.AltDirectorySeparatorChar}{Path.AltDirectorySeparatorChar}";

            var result = path
                .Replace(doubleDs, $@"{Path.DirectorySeparatorChar}")
                .Replace(doubleAs, $@"{Path.AltDirectorySeparatorChar}");
            return result;
        }

        public string InstallMainFolder { get; set; }
        public bool IsX64System { get; set; }
        public ExecutionMode ModeExecution { get; set; }

        public OperationMode ModeOperation { get; set; }
        public string PayloadFolder { get; set; }
        public string ProfileName { get; set; }
        public string SafetyPluginSourcePathRelative { get; set; }
        public string SafetyPluginTargetSubPath { get; set; }
        public string SubstitutionFilesSourceFolderRelative { get; set; }
        
        public bool NoDrameTros { get; set; }
        public bool NoBasePackages { get; set; }
        public bool NoSpecialPackages { get; set; }

    }
}

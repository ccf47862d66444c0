/*
 * Supplies the installer integration's user-facing texts as fixed English strings, some of them
 * format patterns whose placeholders the callers fill with string.Format. It also reads the
 * embedded add-on profile JSON resource into a byte array.
 */
using System.IO;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// The texts of the installer integration; its resource file is in no part, so the texts are written
    /// from their names and the arguments their callers pass. AddOnsProfile is the embedded list of the
    /// exact add-on versions (AddOnsProfile.json).
    /// </summary>
    internal static class Strings
    {
        internal static string AddOnMissing => "Missing";
        /// <summary>
        /// Each get opens the manifest resource again and copies all of it into memory, so every
        /// caller gets its own new array. The resource name must match the embedded name exactly,
        /// or the stream is null.
        /// </summary>
        internal static byte[] AddOnsProfile
        {
            get
            {
                using (Stream stream = typeof(Strings).Assembly.GetManifestResourceStream("ELREVIA.InstallerIntegration.AddOnsProfile.json"))
                using (MemoryStream memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }
        /// <summary>
        /// These headers and CompareView_Installation name the first two columns of
        /// RequiredAddOnsDialog; its third column has an empty header.
        /// </summary>
        internal static string CompareView_Add_on => "Add-on";
        internal static string CompareView_Installation => "Installation";
        internal static string CompareView_Plugin => "Plug-in";
        internal static string CompareView_Profile => "Profile";
        internal static string CompareView_Project => "Project";
        /// <summary>
        /// Takes two arguments, for example "Downgrade from 2.1 to 2.0" for the arguments 2.1 and
        /// 2.0. UpdateAddOnAction below has the same form.
        /// </summary>
        internal static string DowngradeAddOnAction => "Downgrade from {0} to {1}";
        internal static string ExportInstallationConfigurationDescription => "Exports the configuration of this installation (profile and add-ons) to a file.";
        internal static string ExportInstallationConfigurationDots => "Export Installation Configuration...";
        /// <summary>
        /// {0} receives the profile name, as in Header_Installation_Too_Old_3.
        /// </summary>
        internal static string Header_Installation_Too_Old_2 => "The installation is too old for the profile {0} of the project.";
        internal static string Header_Installation_Too_Old_3 => "Choose how to open the project of the profile {0}.";
        internal static string Header_Missing_AddOn => "The project needs add-ons that are not installed.";
        internal static string InstallRequiredAddOnsCommand_Description => "Installs the add-ons that the open project requires.";
        internal static string InstallRequiredAddOnsCommand_Name => "Install Required Add-ons...";
        internal static string InstallationConfiguration => "Installation configuration";
        internal static string InstallerIntegrationCommandCategory_Description => "Commands of the installer integration";
        internal static string InstallerIntegrationCommandCategory_Text => "Installer";
        /// <summary>
        /// {0} is a count: with 3 the text reads "Installing add-ons is not possible: 3 type(s)
        /// belong to no known add-on." NewInstallationNotSupported works the same way.
        /// </summary>
        internal static string InstallingAddOnsNotSupported => "Installing add-ons is not possible: {0} type(s) belong to no known add-on.";
        internal static string NewInstallationNotSupported => "A new installation is not possible: {0} type(s) belong to no known add-on.";
        internal static string NoSuitableInstallationFound => "No suitable installation found.";
        internal static string Optional => "Optional";
        /// <summary>
        /// {0} is the shadowed version and {1} the installed one.
        /// </summary>
        internal static string Overshadowed => "Version {0} is overshadowed by the installed version {1}";
        internal static string ProjectArchiveInstallationConfiguration_Description => "The configuration of the installation (profile and add-ons) that the project was saved with.";
        internal static string ProjectInspectionResolvingPlugins => "Resolving plug-ins...";
        internal static string ProjectInspectionSearchingInstallations => "Searching installations...";
        /// <summary>
        /// Three placeholders, in this order: the project, the profile it was saved with, and the
        /// profile that does not know its data.
        /// </summary>
        internal static string PromptLoad_UnknownDataWarning => "The project {0} was saved with the profile {1} and holds data that the profile {2} does not know. Do you want to open it anyway?";
        internal static string Required => "Required";
        /// <summary>
        /// RequiredAddOnsMessage fills this and RequiredAddOnRemoved with the add-on's Name and
        /// Version. The added message is a warning and the removed one is information.
        /// </summary>
        internal static string RequiredAddOnAdded => "The add-on {0} {1} is required by the project.";
        internal static string RequiredAddOnRemoved => "The add-on {0} {1} is no longer required by the project.";
        /// <summary>
        /// Serves as both the title of RequiredAddOnsDialog and the text of
        /// RequiredAddOnsMessageCategory.
        /// </summary>
        internal static string RequiredAddOnsCategory => "Required add-ons";
        internal static string ResolvingAddOnsFailed => "The add-ons could not be resolved.";
        internal static string SubTitleCreateInstallation => "Create a new installation that fits the project.";
        internal static string SubTitleInstallingAddOns => "Install the add-ons that the project requires.";
        /// <summary>
        /// The label shown above the list in RequiredAddOnsDialog.
        /// </summary>
        internal static string TheFollowAddOnsAreRequired => "The following add-ons are required:";
        internal static string UpdateAddOnAction => "Update from {0} to {1}";
        /// <summary>
        /// Unlike UpdateAddOnAction, this text takes no arguments.
        /// </summary>
        internal static string UpdateAddOnActionMatching => "Up to date";
    }
}

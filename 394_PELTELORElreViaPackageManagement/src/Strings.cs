namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// The texts of the user log and of the errors that the package management reports; its resource file
    /// is in no part, so the texts are written from their names and the arguments their callers pass.
    /// </summary>
    internal static class Strings
    {
        internal static string AttemptToInstall32BitPackageInto64BitEnvironmentExceptionMessage => "A 32-bit package cannot be installed into a 64-bit environment.";
        internal static string ErrorDuringCreatingCheckSum => "Error during creating the checksum.";
        internal static string Exception => "Exception";
        internal static string InvalidProfileException => "The profile {0} is invalid.";
        internal static string PackageContains_0_Item_Visu_Required => "The package contains a {0} item; the visualization add-on is required to install it.";
        internal static string UserLogAlreadyExistingAt => "{0} {1} already exists at {2}.";
        internal static string UserLogAlreadyExistingInRepository => "{0} {1} already exists in repository {2}.";
        internal static string UserLogExternalCallExecuted => "{0} executed: {1}.";
        internal static string UserLogHandledException => "{0} in {1}: {2}";
        internal static string UserLogItemAlreadyExisting => "{0} {1} already exists.";
        internal static string UserLogItemSuccessfullyOverwritten => "{0} {1} successfully overwritten.";
        internal static string UserLogSuccessfullyCopiedTo => "{0} {1} successfully copied to {2}.";
        internal static string UserLogSuccessfullyInstalled => "{0} {1} successfully installed.";
        internal static string UserLogSuccessfullyInstalledInRepository => "{0} {1} successfully installed in repository {2}.";
        internal static string UserLogSuccessfullyOverwrittenAt => "{0} {1} successfully overwritten at {2}.";
        internal static string UserLogSuccessfullyOverwrittenInRepository => "{0} {1} successfully overwritten in repository {2}.";
    }
}

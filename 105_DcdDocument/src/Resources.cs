namespace DcdDocument
{
    /// <summary>
    /// The texts this library shows.
    /// </summary>
    internal static class Resources
    {
        internal static string DriveCommissioningDataFile => "Drive commissioning data file";

        internal static string DriveCommissioningDataFileInvalid => "The drive commissioning data file is invalid: {0}";
    }
}

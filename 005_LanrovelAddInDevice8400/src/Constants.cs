/*
 * Holds the fixed strings of the 8400 device package: an error message for control creation, the
 * MCI and MSI slot type identifiers, and display titles for communication modules. The Motec
 * titles are joined with the shared Option text at compile time, so editing Option changes every
 * one of them.
 */
namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// All constants of the package 'Device 8400'.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The error string for control creations.
        /// </summary>
        public const string ErrorControlCreation = "Error during control creation.";

        /// <summary>
        /// The mci slot type.
        /// </summary>
        public const string MciSlotType = "MCI8400";

        /// <summary>
        /// The msi slot type.
        /// </summary>
        public const string MsiSlotType = "MSI8400";

        /// <summary>
        /// Suffix shared by the Motec titles below.
        /// </summary>
        public const string Option = "Option";
        public const string SafetyOption = "Safety option";

        /// <summary>
        /// Titles for MCI slot modules and the CAN module.
        /// </summary>
        public const string Can8400Title = "CAN";
        public const string Mci8400EtherCatTitle = "MCI - EtherCAT";
        public const string Mci8400EthernetIPTitle = "MCI – EtherNet/IP";
        public const string Mci8400InterbusTitle = "MCI – Interbus";
        public const string Mci8400ProfibusTitle = "MCI - PROFIBUS";
        public const string Mci8400ProfinetTitle = "MCI - PROFINET";
        public const string Mci8400PowerLinkTitle = "MCI – POWERLINK";
        /// <summary>
        /// Each Motec title adds a space and Option to the protocol name, so this one becomes "ASi
        /// Option".
        /// </summary>
        public const string Asi8400MotecTitle = "ASi " + Option;
        public const string CanOpen8400MotecTitle = "CANopen " + Option;
        public const string EtherCat8400MotecTitle = "EtherCAT " + Option;
        public const string EthernetIP8400MotecTitle = "EtherNet I/P " + Option;
        public const string Profibus8400MotecTitle = "PROFIBUS " + Option;
        public const string Profinet8400MotecTitle = "PROFINET " + Option;
        public const string PowerLink8400MotecTitle = "POWERLINK " + Option;

        /// <summary>
        /// Protec titles are plain protocol names without the Option suffix.
        /// </summary>
        public const string CanOpen8400ProtecTitle = "CANopen";
        public const string EthernetIP8400ProtecTitle = "EtherNet I/P";
        public const string Profibus8400ProtecTitle = "PROFIBUS";
        public const string Profinet8400ProtecTitle = "PROFINET";
    }
}

/*
 * Holds fixed language codes, connector module-type numbers and a set of integer keys.
 */
namespace IxteVo
{
    public abstract class Constants
    {
        public const string LANG_DE = "de-de";
        public const string LANG_EN = "en-en";

        /// <summary>
        /// Compared with IConnector.ModuleType when matching CAN bus connectors and when finding
        /// gateway children.
        /// </summary>
        public const int CANbus_TYPE = 15;
        public const int ESDGateway_TYPE = 65;

        public const int Baudrate = 0;
        public const int NetworkID = 2;
        public const int SupportedBaudrates = 3;
        public const int SupportedCountOfBuffer = 4;
        public const int CountOfBuffer = 5;
        public const int CycleTimeUs = 6;
        public const int IdHex = 7;

    }
}

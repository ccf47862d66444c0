/*
 * Holds the fixed text keys that name the items of an encoder description, such as interface,
 * increments, supply voltage, product data and the fields of the SSI telegram layout. The class
 * has only constants, with no state or methods.
 */
namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    public class EncoderDescription
    {
        public const string ItemKeyEncoderInterface = "Encoder Interface";
        public const string ItemKeyIncrementsPerRevolution = "Increments / revolution";
        public const string ItemKeyHiperfaceTypeId = "Hiperface Type ID";
        public const string ItemKeyAbsoluteRevolutions = "Absolute revolutions";
        public const string ItemKeySupplyVoltage = "Supply voltage";
        /// <summary>
        /// These keys are const strings, so their values are compiled into every caller, and
        /// changing one takes effect only in code that is rebuilt.
        /// </summary>
        public const string ItemKeySsiResolution = "SSI: Resolution";
        public const string ItemKeySsiBitRate = "SSI: Bit rate";
        public const string ItemKeySsiBitsPerRevolution = "SSI: Bits/revolution";
        public const string ItemKeySsiTelegramLength = "SSI: Telegram length";
        public const string ItemKeySsiPosDataStart = "SSI: Pos data start";
        public const string ItemKeySsiPosDataLength = "SSI: Pos data length";
        public const string ItemKeySsiPosDataCoding = "SSI: Pos data coding";
        public const string ItemKeySsiDataStart = "SSI: Data start";
        public const string ItemKeySsiDataLength = "SSI: Data length";
        public const string ItemKeySsiDataCoding = "SSI: Data coding";
        public const string ItemKeySsiMonoFlopTime = "SSI: Monoflop time";
        public const string ItemKeyProductKey = "Product key";
        public const string ItemKeyManufacturerProductKey = "Manufacturer product key";
        public const string ItemKeyPackageName = "Package name";
    }
}

/*
 * Holds one error entry: its number as decimal and hex strings plus German, English and French
 * texts, all set once at construction.
 */
namespace Lanrovel.Model.ErrorTextsExportManager
{
    public class ErrorTextData
    {
        /// <summary>
        /// Takes German before English, unlike the property order below, so positional callers must
        /// follow this order.
        /// </summary>
        public ErrorTextData(string decimalNumber, string hexValue, string germanText, string englishText, string frenchText)
        {
            DecimalNumber = decimalNumber;
            HexValue = hexValue;
            GermanText = germanText;
            EnglishText = englishText;
            FrenchText = frenchText;
        }
        public string DecimalNumber { get; private set; }
        public string HexValue { get; private set; }
        public string EnglishText { get; private set; }
        public string GermanText { get; private set; }
        public string FrenchText { get; private set; }
    }
}

/*
 * Holds one error entry: its number as decimal and hex strings plus German, English and French
 * texts. Values are set only through the constructor, since the setters are private.
 */
namespace Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Model
{
    public class ErrorTextData
    {
        /// <summary>
        /// Takes German before English, unlike the property order, so positional callers must
        /// follow this order; values are stored unchecked.
        /// </summary>
        public ErrorTextData(string decimalNumber, string hexValue, string germanText, string englishText, string frenchText)
        {
            this.DecimalNumber = decimalNumber;
            this.HexValue = hexValue;
            this.GermanText = germanText;
            this.EnglishText = englishText;
            this.FrenchText = frenchText;
        }
        public string DecimalNumber { get; private set; }
        public string HexValue { get; private set; }
        public string EnglishText { get; private set; }
        public string GermanText { get; private set; }
        public string FrenchText { get; private set; }
    }
}

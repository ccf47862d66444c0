/*
 * Stores an internal error's index, text and detail-report flag; Text renders the index as four
 * uppercase hex digits before the text, so index 26 with null text yields "001A: ".
 */
namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
    public class InternalError
    {
        private readonly string _errorText;
        #region constructors incl. dependent methods
        public InternalError(ushort index, string text, bool detailReportNeeded)
        {
            Index = index;
            _errorText = text;
            DetailReportNeeded = detailReportNeeded;
        }
        #endregion constructors incl. dependent methods
        #region properties
        public string Text => Index.ToString("X4") + ": " + (_errorText ?? string.Empty);
        #endregion properties
        public ushort Index { get; }

        public bool DetailReportNeeded { get; }
    }
}

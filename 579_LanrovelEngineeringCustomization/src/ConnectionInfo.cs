using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    /// <summary>
    /// Connection entry; falls back to its id when the file gives no display text.
    /// </summary>
    internal class ConnectionInfo : IConnectionInfo
    {
        /// <summary>
        /// Gets the connection id.
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <param name="lang">The language (e. g. de-DE, en-US).</param>
        /// <returns>The display text.</returns>
        public string GetDisplayText(string lang)
        {
            // Without DisplayText elements the id is shown, e.g. a connection with Id "USB"
            // displays "USB".
            return DisplayText != null ? DisplayText.GetDisplayText(lang) : Id;
        }

        internal DisplayText DisplayText { get; set; }
    }
}

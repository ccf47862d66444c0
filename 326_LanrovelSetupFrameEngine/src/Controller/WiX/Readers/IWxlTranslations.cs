using System.Globalization;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    /// <summary>
    /// Defines the contents of the WXL documents.
    /// </summary>
    public interface IWxlTranslations
    {
        /// <summary>
        /// Gets the content specific to the specified culture info.
        /// </summary>
        /// <param name="ci">The ci.</param>
        /// <returns>A <see cref="ILocalisationContent"/>.</returns>
        ILocalisationContent this[CultureInfo ci] { get; }
    }
}

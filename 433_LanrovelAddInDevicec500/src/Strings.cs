/*
 * Gives the add-in its localized texts, each read from the Lanrovel.AddIn.Devicec500.Strings
 * resources on every access, in the current UI culture; a missing key gives null.
 */
using System.Resources;

namespace Lanrovel.AddIn.Devicec500
{
    /// <summary>
    /// The add-in's texts, from Strings.resx; declared by no part.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.Devicec500.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// Each key is a literal spelled like its property; renaming the property does not rename
        /// the key.
        /// </summary>
        public static string Error => ResourceManager.GetString("Error");

        public static string ErrorReadingFavorites => ResourceManager.GetString("ErrorReadingFavorites");

        public static string Favorites => ResourceManager.GetString("Favorites");

        public static string Overview => ResourceManager.GetString("Overview");

        public static string TabPageNameSettings => ResourceManager.GetString("TabPageNameSettings");
    }
}

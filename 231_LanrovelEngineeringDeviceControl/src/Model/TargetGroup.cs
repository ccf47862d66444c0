using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Represents a target group.
    /// </summary>
    public class TargetGroup
    {
        /// <summary>
        /// Keys are culture names. A neutral culture and a specific culture, such as "de" and
        /// "de-DE", are separate keys and do not fall back to each other.
        /// </summary>
        private readonly Dictionary<string, string> localizedNames = new Dictionary<string, string>();
        private readonly string defaultName;

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetGroup" /> class.
        /// </summary>
        /// <param name="number">The target group number.</param>
        /// <param name="name">The (default) name.</param>
        public TargetGroup(byte number, string name)
        {
            Number = number;
            defaultName = name;
        }

        /// <summary>
        /// Gets the target group number.
        /// </summary>
        public byte Number { get; }

        /// <summary>
        /// Adds the localized name.
        /// </summary>
        /// <param name="culture">The lcid.</param>
        /// <param name="name">The name.</param>
        public void AddLocalizedName(CultureInfo culture, string name)
        {
            // Adding a name for a culture that already has one overwrites the earlier name instead
            // of throwing.
            localizedNames[culture.Name] = name;
        }

        /// <summary>
        /// Gets the name of the target group in the specified language.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public string GetName(CultureInfo culture)
        {
            // Only an exact match on the culture name is used. Anything else, including the
            // invariant culture when no entry exists for it, returns the default name given to the
            // constructor.
            if (localizedNames.ContainsKey(culture.Name))
            {
                return localizedNames[culture.Name];
            }

            return defaultName;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // ToString always returns the default name, no matter what the current culture is.
            return defaultName;
        }
    }
}

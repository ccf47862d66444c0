using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Engineering.EasyLicense.Implementations
{
    /// <summary>
    /// Holds two lists of license numbers that are refused: plain numeric internal numbers and
    /// grouped hexadecimal manufacturer numbers.
    /// </summary>
    internal class BlackListLicenseNumbers
    {
        /// <summary>
        /// Contains black listed license numbers internally
        /// </summary>
        private readonly List<string> internalLanrovelLicenseNumbers = new List<string>
        {
            "10001234",
            "10004321",
            "51801589"
        };

        /// <summary>
        /// Contains black listed license numbers known as leaked by the manufacturer
        /// </summary>
        private readonly List<string> leakedManufacturerLicenseNumbers = new List<string>
        {
            "0198-BEFF-370A-22BE",
            "81CD-C84F-E3F4-7066",
            "4CD3-8ED8-4EDA-452C"
        };

        /// <summary>
        /// Tests, if the given license number is black listed
        /// </summary>
        /// <param name="licenseNumber">license number test for</param>
        /// <returns>true, if the given license number is black listed</returns>
        public bool Contains(string licenseNumber)
        {
            // Null or empty input is never treated as black listed.
            if (string.IsNullOrEmpty(licenseNumber))
            {
                return false;
            }

            // Internal numbers are compared case-sensitively, which is enough because they contain
            // only digits.
            if (internalLanrovelLicenseNumbers.Contains(licenseNumber))
            {
                return true;
            }

            // Manufacturer numbers contain hex letters, so "0198-beff-370a-22be" matches the first
            // entry just as the upper-case form does.
            return leakedManufacturerLicenseNumbers.Any(n => n.Equals(licenseNumber, StringComparison.OrdinalIgnoreCase));
        }
    }
}

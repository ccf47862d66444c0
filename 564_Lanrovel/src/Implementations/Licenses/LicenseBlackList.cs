namespace Lanrovel.Implementations.Licenses {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Licence numbers that were withdrawn; a number on this list never counts as a licence.
    /// Numbers are compared without their dashes and case.
    /// </summary>
    internal class LicenseBlackList {
        private readonly HashSet<string> numbers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public LicenseBlackList(params string[] withdrawnNumbers) {
            foreach (var number in withdrawnNumbers) {
                this.numbers.Add(Normalize(number));
            }
        }

        public bool Contains(string licenseNumber) {
            return licenseNumber != null && this.numbers.Contains(Normalize(licenseNumber));
        }

        private static string Normalize(string licenseNumber) {
            return licenseNumber.Replace("-", string.Empty).Trim();
        }
    }
}

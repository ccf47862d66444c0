/*
 * Identifies a package by Guid and Version plus a company name that starts at a fixed default. The
 * parameterless constructor generates a new random id at version 1.0, while the other constructors
 * take or copy these values.
 */
using System;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    public class PackageIdentifier
    {
        public PackageIdentifier()
        {
            Id = Guid.NewGuid();
            Version = new Version(1, 0);
        }

        public PackageIdentifier(PackageIdentifier original)
        {
            if (original == null)
            {
                throw new ArgumentNullException(nameof(original));
            }

            Id = original.Id;
            Version = original.Version;
            Company = original.Company;
        }

        public PackageIdentifier(Guid id, Version version)
        {
            Id = id;
            Version = version;
        }

        public Guid Id { get; set; }

        /// <summary>
        /// Format "B" gives the braced, hyphenated form, which is then upper-cased.
        /// </summary>
        public string IdString => Id.ToString("B").ToUpperInvariant();

        public Version Version { get; set; }

        public string Company { get; set; } = "Lanrovel";
    }
}

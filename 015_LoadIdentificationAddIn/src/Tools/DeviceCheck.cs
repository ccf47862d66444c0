/*
 * Classifies a device description object by case-insensitive prefix matches on its identity's
 * encoded type; two checks also match on the product name. Every check returns false for null
 * input or an empty encoded type before any matching. A non-null object that is not an
 * IDeviceDescription makes the as cast yield null, so reading Identity then throws
 * NullReferenceException.
 */
using Lanrovel.Model.Device;
using System;

namespace LoadIdentificationAddIn.Tools
{
    public static class DeviceCheck
    {
        /// <summary>
        /// Checks if the given Device Description belongs to an 8400 top line device.
        /// </summary>
        /// <param name="description">Device Description to be checked</param>
        /// <returns>Is 8400top? (true/false)</returns>
        public static Boolean Is8400TopLine(object description)
        {
            if (description == null)
                return false;

            var identity = (description as IDeviceDescription).Identity;
            var encodedType = identity.EncodedType;
            if (String.IsNullOrEmpty(encodedType))
                return false;

            // OrdinalIgnoreCase compares characters without culture rules and ignores letter case,
            // so a lowercase encoded type also matches.
            return encodedType.StartsWith("E84AFGT", StringComparison.OrdinalIgnoreCase);
        }


        public static Boolean Is9400HighLine(object description)
        {
            if (description == null)
                return false;

            var identity = (description as IDeviceDescription).Identity;
            var encodedType = identity.EncodedType;
            if (String.IsNullOrEmpty(encodedType))
                return false;

            return encodedType.StartsWith("E94AFHB", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Any encoded type starting with 69070002 also starts with 6907000, so whenever Isi700DA
        /// returns true, Isi700 does too.
        /// </summary>
        public static Boolean Isi700(object description)
        {
            if (description == null)
                return false;

            var identity = (description as IDeviceDescription).Identity;
            var encodedType = identity.EncodedType;
            if (String.IsNullOrEmpty(encodedType))
                return false;

            return encodedType.StartsWith("6907000", StringComparison.OrdinalIgnoreCase);

        }

        public static Boolean Isi700DA(object description)
        {
            if (description == null)
                return false;

            var identity = (description as IDeviceDescription).Identity;
            var encodedType = identity.EncodedType;
            if (String.IsNullOrEmpty(encodedType))
                return false;

            return encodedType.StartsWith("69070002", StringComparison.OrdinalIgnoreCase);

        }

        /// <summary>
        /// Any one of the two product-name prefixes or the encoded-type prefix is enough, but both
        /// fields must be non-empty first: a matching encoded type with an empty product name
        /// returns false.
        /// </summary>
        public static Boolean Isi900(object description)
        {
            if (description == null)
                return false;

            var identity = (description as IDeviceDescription).Identity;
            var encodedType = identity.EncodedType;
            var producttype = (description as IDeviceDescription).ProductName;
            if (String.IsNullOrEmpty(encodedType))
                return false;
            if (String.IsNullOrEmpty(producttype))
                return false;

            Boolean temp = producttype.StartsWith("i950", StringComparison.OrdinalIgnoreCase) ||
                           producttype.StartsWith("i900", StringComparison.OrdinalIgnoreCase) ||
                           encodedType.StartsWith("1900#010000#0", StringComparison.OrdinalIgnoreCase);

            return temp;

        }


        /// <summary>
        /// Same rule as Isi900: one of the three prefixes must match, and an empty product name
        /// returns false even when the encoded type would match.
        /// </summary>
        public static Boolean Isi750(object description)
        {
            if (description == null)
                return false;

            var identity = (description as IDeviceDescription).Identity;
            var encodedType = identity.EncodedType;
            var producttype = (description as IDeviceDescription).ProductName;
            if (String.IsNullOrEmpty(encodedType))
                return false;
            if (String.IsNullOrEmpty(producttype))
                return false;

            return producttype.StartsWith("i750", StringComparison.OrdinalIgnoreCase) ||
                   encodedType.StartsWith("69075003", StringComparison.OrdinalIgnoreCase) ||
                   encodedType.StartsWith("69075005", StringComparison.OrdinalIgnoreCase);
        }
    }
}

using DeviceObject = PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.Parameter.Contracts.Model;
// Needed for ParameterId
using System;
using System.Globalization;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    /// <summary>
    /// Builds a parameter id from an object-dictionary index and subindex.
    /// </summary>
    internal class LesParameterId : ParameterId
    {
        /// <summary>
        /// Creates an instance of <see cref="ParameterId" />
        /// </summary>
        public LesParameterId(int index, int subIndex)
        {
            IdString = CreateIdString(index, subIndex);
        }

        /// <summary>
        /// Gets the unique identifier string of parameter.
        /// </summary>
        public override string IdString { get; }

        /// <summary>
        /// Creates a parameter id string in the format "0xAAAA:BBB"
        /// </summary>
        /// <param name="index">Index of parameter (in hexadecimal)</param>
        /// <param name="subIndex">Subindex of parameter (in decimal)</param>
        /// <returns>ParameterId as string of format "0xAAAA:BBB"</returns>
        public static string CreateIdString(int index, int subIndex)
        {
            // Example: index 0x6040 and subindex 5 give "0x6040:005". The index is printed in
            // hexadecimal and the subindex in decimal, so CultureInfo.InvariantCulture fixes the
            // format regardless of locale.
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1:D3}", index, subIndex);
        }

    }
}

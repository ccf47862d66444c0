using System;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents an IP v4 address option
    /// </summary>
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterOptionBase" />
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.IIpv4AddressOption" />
    internal class Ipv4AddressOption : ParameterOptionBase, IIpv4AddressOption
    {
        /// <summary>
        /// The tracing
        /// </summary>
        private readonly Engineering.ITracing tracing;

        /// <summary>
        /// Initializes a new instance of the <see cref="Ipv4AddressOption"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public Ipv4AddressOption(IParameter parameter)
            : base(parameter)
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>
        /// The value as text.
        /// </returns>
        public override string GetValueText(object value, NumberFormat numberFormat)
        {
            try
            {
                // Byte zero of the little-endian layout is the first octet, so the value is stored
                // in reverse of network order on such hosts.
                var bytes = BitConverter.GetBytes((uint)value);
                return String.Format("{0}.{1}.{2}.{3}", bytes[0], bytes[1], bytes[2], bytes[3]);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Ipv4AddressOption.GetValueText failed!", ex);
            }
            // Non-uint values land here and produce an empty string.
            return "";
        }

        /// <summary>
        /// Returns the value for the given text representation.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns>
        /// The value object.
        /// </returns>
        public override object ParseValueText(string text, IFormatProvider formatProvider)
        {
            try
            {
                // The pattern checks only the shape; octets above 255 make byte.Parse throw, which
                // ends in a null result.
                var regex = new Regex(@"^(?:[0-9]{1,3}\.){3}[0-9]{1,3}$");
                if (regex.IsMatch(text))
                {
                    var arr = text.Split('.');

                    byte[] result = new byte[4];
                    for (int i = 0; i < 4; i++)
                    {
                        result[i] = byte.Parse(arr[i], formatProvider);
                    }

                    // Same byte order as GetValueText, so parse and format round-trip.
                    return BitConverter.ToUInt32(result, 0);
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Ipv4AddressOption.ParseValueText failed!", ex);
            }
            // Null means the text was not a valid address.
            return null;
        }
    }
}

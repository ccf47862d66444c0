using System;
using System.Collections;
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using DorsaVo;
using System.Text;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents a bit field
    /// </summary>
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterOptionBase" />
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.IBitField" />
    internal class BitField : ParameterOptionBase, IBitField
    {
        /// <summary>
        /// The tracing
        /// </summary>
        private readonly Engineering.ITracing tracing;

        /// <summary>
        /// The LXD element
        /// </summary>
        private readonly LXDElement lxdElement;

        /// <summary>
        /// The bit texts
        /// </summary>
        private readonly Dictionary<int, string> bitTexts = new Dictionary<int, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BitField"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="lxdElement">The LXD element.</param>
        public BitField(IParameter parameter, LXDElement lxdElement)
            : base(parameter)
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
            this.lxdElement = lxdElement;
            this.Initialize();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // get data type
            LXDDataType lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(this.lxdElement);

            // get bit count
            this.BitCount = lxdDataType.GetByteLength() * 8;

            // get LXD bit text list
            LXDBitTextList lxdBitTextList = LXDServiceProvider.ResolveTemplateElement<LXDBitTextList>(this.lxdElement);
            if (lxdBitTextList != null)
            {
                foreach (LXDBitText lxdBitText in lxdBitTextList.BitTexts)
                {
                    // A later entry for the same bit position overwrites an earlier one.
                    this.bitTexts[(int)lxdBitText.BitPos] = ParameterBase.GetLocalizedString (lxdBitText);
                }
            }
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
            // change number format
            if (numberFormat == NumberFormat.Default)
            {
                numberFormat = NumberFormat.Hexadecimal;
            }

            return ParameterBase.GetValueString(value, numberFormat);
        }

        #region IBitField Members

        /// <summary>
        /// Gets the bit count.
        /// </summary>
        /// <value>
        /// The bit count.
        /// </value>
        public int BitCount { get; private set; }

        /// <summary>
        /// Gets the bit text for the specified index.
        /// </summary>
        /// <param name="bitIndex">Index of the bit.</param>
        /// <returns>
        /// The bit text; otherwise an empty string.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">bitIndex</exception>
        public string GetBitText(int bitIndex)
        {
            this.tracing.EnterMethod(bitIndex);

            if (bitIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bitIndex));
            }

            // Valid indexes run from zero to BitCount minus one; bits without a text give an empty
            // string.
            if (bitIndex >= this.BitCount)
            {
                throw new ArgumentOutOfRangeException(nameof(bitIndex));
            }

            string result;
            if (!this.bitTexts.TryGetValue(bitIndex, out result))
            {
                result = string.Empty;
            }

            this.tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Gets the bit array for the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The bit array.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public BitArray GetBitArray(object value)
        {
            this.tracing.EnterMethod(value);

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            BitArray bitArray = null;
            try
            {
                byte[] val;
                if (value is Int32)
                {
                    // BitConverter writes bytes in machine byte order, so bit zero of the BitArray
                    // is the lowest bit of the value on little-endian hosts.
                    val = BitConverter.GetBytes((Int32)value);
                }
                else if (value is UInt32)
                {
                    val = BitConverter.GetBytes((UInt32)value);
                }
                else if (value is Int16)
                {
                    val = BitConverter.GetBytes((Int16)value);
                }
                else if (value is UInt16)
                {
                    val = BitConverter.GetBytes((UInt16)value);
                }
                else if (value is Byte)
                {
                    val = new byte[] { (Byte)value };
                }
                else if (value is SByte)
                {
                    //do not trust BitConverter -> doesn’t support SByte!!!! use explicit cast
                    short valueShort = (short)((sbyte)value);
                    // Only the low byte of the widened value is kept, so the array holds 8 bits.
                    val = new byte[] { unchecked((byte)valueShort) };
                }
                else if (value is Int64)
                {
                    val = BitConverter.GetBytes((Int64)value);
                }
                else if (value is UInt64)
                {
                    val = BitConverter.GetBytes((UInt64)value);
                }
                else
                {
                    throw new ArgumentException("Unsupported datatype!");
                }

                bitArray = new BitArray(val);
            }
            catch (Exception ex)
            {
                // Failures, including unsupported types, are traced and the method returns null
                // instead of throwing.
                this.tracing.Exception("GetBitArray failed!", ex);
            }

            this.tracing.LeaveMethod(bitArray);

            return bitArray;
        }

        /// <summary>
        /// Gets the value for the specified bit array.
        /// </summary>
        /// <param name="bitArray">The bit array.</param>
        /// <returns>
        /// The value.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">bitArray</exception>
        public object GetValue(BitArray bitArray)
        {
            this.tracing.EnterMethod(bitArray);

            if (bitArray == null)
            {
                throw new ArgumentNullException(nameof(bitArray));
            }

            object value = null;
            try
            {
                Type dataType = Parameter.ValueDataType;

                // Rounds the bit count up to whole bytes, e.g. 12 bits need two bytes.
                int byteCount = bitArray.Count / 8;
                if (bitArray.Count % 8 != 0)
                {
                    byteCount++;
                }

                byte[] bytes = new byte[byteCount];
                bitArray.CopyTo(bytes, 0);

                if (dataType == typeof(Int32))
                {
                    // The byte array must hold at least as many bytes as the target type,
                    // otherwise BitConverter throws and null is returned.
                    value = BitConverter.ToInt32(bytes, 0);
                }
                else if (dataType == typeof(UInt32))
                {
                    value = BitConverter.ToUInt32(bytes, 0);
                }
                else if (dataType == typeof(Int16))
                {
                    value = BitConverter.ToInt16(bytes, 0);
                }
                else if (dataType == typeof(UInt16))
                {
                    value = BitConverter.ToUInt16(bytes, 0);
                }
                else if (dataType == typeof(Byte))
                {
                    value = bytes[0];
                }
                else if (dataType == typeof(SByte))
                {
                    value = (sbyte)bytes[0];
                }
                else if (dataType == typeof(Int64))
                {
                    value = BitConverter.ToInt64(bytes, 0);
                }
                else if (dataType == typeof(UInt64))
                {
                    value = BitConverter.ToUInt64(bytes, 0);

                }
                else
                {
                    throw new ArgumentException("Unsupported datatype!");
                }
            }
            catch (Exception ex)
            {
                // As in GetBitArray, any error is traced and null comes back.
                this.tracing.Exception("GetValue failed!", ex);
            }

            this.tracing.LeaveMethod(value);

            return value;
        }

        /// <summary>
        /// Converts the bit array of the specified value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The string.
        /// </returns>
        public string GetBitTextString(object value)
        {
            this.tracing.EnterMethod(value);

            string result = "";

            try
            {
                StringBuilder sb = new StringBuilder();
                Boolean separator = false;

                BitArray bits = GetBitArray(value);
                // If GetBitArray returned null this throws, is caught below, and the result stays
                // an empty string.
                for (int i = 0; i < bits.Count; i++)
                {
                    if (bits[i] == true)
                    {
                        if (separator == true)
                        {
                            sb.Append("; ");
                        }
                    
                        sb.Append(GetBitText(i));
                        separator = true;
                    }
                }

                if (separator == true)
                {
                    result = sb.ToString();
                }
                else
                {
                    // A dash marks a value with no bit set, so an empty result only ever means an
                    // error.
                    result = "-";
                }
                
            }
            catch (Exception ex)
            {
                this.tracing.Exception("GetBitTextString failed!", ex);
            }

            this.tracing.LeaveMethod(result);

            return result;
        }

        #endregion IBitField Members

    }
}

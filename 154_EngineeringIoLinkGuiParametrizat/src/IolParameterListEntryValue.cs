using System;
using System.Globalization;

namespace Engineering.IoLink.Gui.Parametrization
{

/// <summary>
/// Represents an entry of a parameterlist with the current value.
/// </summary>
/**
@startuml
class IolParameterListEntryValue<<!GuiControl!>> {
  .. Constructor ..
  <i>internal </i> IolParameterListEntryValue(<i>IolParameterListEntry</i> parameterListEntry, IoLinkParameterValue parameterValue)
  .. Methods  ..
  .. Properties ..
  <i>internal </i>IoLinkParameterValue ParameterValue { <i>get; </i>
  <i>internal </i>IolParameterListEntry ParameterListEntry { <i>get; </i>
  .. Fields   ..
}
@enduml
**/
public class IolParameterListEntryValue
{
    internal Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterValue ParameterValue
    {
      get;
    }

    internal IolParameterListEntry ParameterListEntry
    {
      get;
    }

    internal IolParameterListEntryValue(IolParameterListEntry parameterListEntry, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterValue parameterValue)
    {
      this.ParameterListEntry = parameterListEntry;
      this.ParameterValue = parameterValue;
    }

    /// <summary>
    /// Returns an empty string when there is no value, but null when a value exists and cannot be
    /// converted or formatted, so callers can tell the two apart.
    /// </summary>
    internal string GetValueText()
    {
      if (this.ParameterValue == null)
        return string.Empty;
      switch (this.ParameterListEntry.DataType)
      {
        case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.BooleanT:
          return this.GetValueTextBoolean();
        case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.UIntegerT:
          // The decoded text for the special index 0 entries takes priority. When the decoder
          // returns null, because the entry is not special or the bit pattern is outside the
          // decoded ranges, the plain unsigned number is shown instead.
          string val = this.GetSpecialValueText();
          if (string.IsNullOrEmpty(val))
            val = this.GetValueTextUInteger();
          return val;
        case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.IntegerT:
          return this.GetValueTextInteger();
        case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.Float32T:
          return this.GetValueTextFloat();
        default:
          return this.ParameterValue.GetValueText();
      }
    }

    private string GetSpecialValueText()
    {
      Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterAddress address = this.ParameterListEntry?.Address;
      // Only index 0 gets special decoding. Its subindices are matched by number alone, so the
      // same subindex under any other index is shown as a plain number.
      if (address == null || address.Index != (ushort) 0)
        return (string) null;
      switch (address.SubIndex)
      {
        case 2:
        case 3:
          return this.GetValueTextCycleTime();
        case 5:
          return this.GetValueTextRevisionId();
        case 6:
          return this.GetValueTextProcessDataIn();
        case 7:
          return this.GetValueTextProcessDataOut();
        default:
          return (string) null;
      }
    }

    /// <summary>
    /// The low 6 bits are a multiplier and the top 2 bits select a base. For example, 0x42 has base
    /// code 1 and multiplier 2, which gives 6.4 + 0.8 = 7.2. Base code 3 is not decoded and returns
    /// null, which falls back to the raw number.
    /// </summary>
    private string GetValueTextCycleTime()
    {
      try
      {
        ulong num1 = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong num2 = num1 & (ulong) (byte) 192;
        ulong num3 = num2 >> 6;
        ulong num4 = num1 & (ulong) (byte) 63;
        double num5;
        if (num3 == 0UL)
          num5 = (double) num4 * 0.1;
        else if (1UL == num3)
          num5 = 6.4 + (double) num4 * 0.4;
        else if (2UL == num3)
          num5 = 32.0 + (double) num4 * 1.6;
        else
          return (string) null;
        // The result is formatted with the regional culture, so the decimal separator follows the
        // user's settings.
        return num5.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
      }
      catch
      {
        return (string) null;
      }
    }

    /// <summary>
    /// The high nibble is shown as the major number and the low nibble as the minor number. For
    /// example, 0x11 gives "V1.1" and 0x2A gives "V2.10". Bits above the low byte are ignored
    /// because of the masks.
    /// </summary>
    private string GetValueTextRevisionId()
    {
      try
      {
        ulong num1 = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong num2 = num1 & (ulong) (byte) 240;
        ulong num3 = num2 >> 4;
        ulong num4 = num1 & (ulong) (byte) 15;
        return string.Format("V{0:D}.{1:D}", (object) num3, (object) num4);
      }
      catch
      {
        return (string) null;
      }
    }

    /// <summary>
    /// Bit 7 chooses the unit (0 for bits, 1 for octets). Bit 6 is the SIO flag, and bits 4 to 0
    /// are the length; bit 5 is never read. In bit mode, 0 shows "no process data" and 1 to 16 show
    /// that many bits, while 17 to 31 return null. In octet mode, 0 and 1 return null, and 2 to 31
    /// are shown as length + 1 octets. For example, 0xC7 gives SIO supported and 8 octets.
    /// </summary>
    private string GetValueTextProcessDataIn()
    {
      try
      {
        ulong num1 = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong num2 = num1 & (ulong) (byte) 128;
        ulong num3 = num2 >> 7;
        ulong num4 = (num1 & (ulong) (byte) 64) >> 6;
        ulong num5 = num1 & (ulong) (byte) 31;
        // The SIO text leads every non-null result, so any change to the wording must keep the ",
        // " separator that follows it.
        string str = num4 != 1UL ? Resources.SioModeNotSupported : Resources.SioModeSupported;
        string input;
        if (num3 == 0UL)
        {
          if (num5 == 0UL)
            input = str + ", " + Resources.NoProcessData;
          else if (1UL == num5)
            input = str + ", " + num5.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (15UL >= num5)
            input = str + ", " + num5.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (16UL == num5)
            input = str + ", " + num5.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else
            input = (string) null;
        }
        else if (num5 == 0UL)
          input = (string) null;
        else if (1UL == num5)
          input = (string) null;
        else if (2UL == num5)
        {
          // The stored length is one less than the octet count, so the count is incremented before
          // it is printed.
          ++num5;
          input = str + ", " + num5.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (30UL >= num5)
        {
          ++num5;
          input = str + ", " + num5.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (31UL == num5)
        {
          ++num5;
          input = str + ", " + num5.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else
          input = (string) null;
        return input;
      }
      catch
      {
        return (string) null;
      }
    }

    /// <summary>
    /// This follows the same layout as the process-data-in decoder but has no SIO bit, so bit 6 is
    /// ignored, and the text starts directly with the length. For example, 0x83 gives 4 octets and
    /// 0x05 gives 5 bits.
    /// </summary>
    private string GetValueTextProcessDataOut()
    {
      try
      {
        ulong num1 = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong num2 = num1 & (ulong) (byte) 128;
        ulong num3 = num2 >> 7;
        ulong num4 = num1 & (ulong) (byte) 31;
        string input;
        if (num3 == 0UL)
        {
          if (num4 == 0UL)
            input = Resources.NoProcessData;
          else if (1UL == num4)
            input = num4.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (15UL >= num4)
            input = num4.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (16UL == num4)
            input = num4.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else
            input = (string) null;
        }
        else if (num4 == 0UL)
          input = (string) null;
        else if (1UL == num4)
          input = (string) null;
        else if (2UL == num4)
        {
          // The stored length is one less than the octet count, so the count is incremented before
          // it is printed.
          ++num4;
          input = num4.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (30UL >= num4)
        {
          ++num4;
          input = num4.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (31UL == num4)
        {
          ++num4;
          input = num4.ToString((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else
          input = (string) null;
        return input;
      }
      catch
      {
        return (string) null;
      }
    }

    /// <summary>
    /// A non-bool value returns null. The value's own Name takes precedence over any name from the
    /// allowed-value list, and both use the "Name [text]" pattern.
    /// </summary>
    private string GetValueTextBoolean()
    {
      object obj = this.ParameterValue.GetValue();
      if (!(obj is bool flag))
        return (string) null;
      if (this.ParameterValue.Name != null)
        return this.ParameterValue.Name + " [" + (flag ? Resources.True : Resources.False) + "]";
      string pureValueText = flag ? Resources.True : Resources.False;
      return this.AddValueName(pureValueText);
    }

    private string GetValueTextUInteger()
    {
      try
      {
        ulong isVal = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        string pureValueText = (string) null;
        switch (this.ParameterListEntry.DisplayFormat)
        {
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Hexadecimal:
            // The hex width follows the bit length: up to 8 bits gives 2 digits, up to 16 gives 4,
            // up to 32 gives 8, and anything longer is unpadded. For example, 10 with a bit length
            // of 8 is shown as "0Ah".
            pureValueText = this.ParameterListEntry.BitLength > (byte) 8 ? (this.ParameterListEntry.BitLength > (byte) 16 ? (this.ParameterListEntry.BitLength > (byte) 32 ? isVal.ToString("X") : isVal.ToString("X8")) : isVal.ToString("X4")) : isVal.ToString("X2");
            pureValueText += "h";
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.FormattedValue:
            // When there is no gradient or offset text, the raw integer is shown, with "." and
            // zeros appended for positive Decimals. For example, 5 with Decimals 2 becomes "5.00".
            // The separator here is always "." whatever the regional culture.
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = isVal.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
              if (this.ParameterListEntry.Decimals.HasValue)
              {
                int? decimals = this.ParameterListEntry.Decimals;
                ref int? local = ref decimals;
                if ((local.HasValue ? (local.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
                  pureValueText = pureValueText + "." + string.Empty.PadRight(this.ParameterListEntry.Decimals.Value, '0');
              }
              break;
            }
            // The scaled value is gradient times raw plus offset, and gradient is applied first.
            // For example, raw 1234 with gradient 0.01 and offset 0 gives 12.34.
            double num1 = System.Convert.ToDouble(isVal);
            double? nullable1;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              nullable1 = this.ParameterListEntry.Gradient;
              num1 *= nullable1.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              nullable1 = this.ParameterListEntry.Offset;
              num1 += nullable1.Value;
            }
            if (this.ParameterListEntry.Decimals.HasValue)
            {
              int? decimals = this.ParameterListEntry.Decimals;
              ref int? local1 = ref decimals;
              if ((local1.HasValue ? (local1.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
              {
                // This rounds to the requested number of Decimals, with halves rounded away from
                // zero. For example, 12.34 with Decimals 1 gives 123.4, then 123, then 12.3, and
                // it is printed as "12.3".
                double num2 = num1 * System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                double num3 = System.Math.Round(num2, MidpointRounding.AwayFromZero);
                double num4 = num3 / System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                string str1 = num4.ToString("G", (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
                // When "G" produces exponent notation, only the mantissa is rounded and printed
                // with fixed decimals, and the original exponent suffix is kept. For example,
                // "1.5E+20" with Decimals 2 becomes "1.50E+20".
                if (str1.ToUpperInvariant().Contains("E"))
                {
                  int length = str1.ToUpperInvariant().IndexOf("E", StringComparison.Ordinal);
                  double Result;
                  if (System.Double.TryParse(str1.Substring(0, length), NumberStyles.Float, (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings, out Result))
                  {
                    double num5 = Result * System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                    double num6 = System.Math.Round(num5, MidpointRounding.AwayFromZero);
                    double num7 = num6 / System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                    pureValueText = num7.ToString("F" + this.ParameterListEntry.Decimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings) + str1.Substring(length);
                  }
                  // The text is still null here only if the mantissa could not be parsed, and in
                  // that case the unmodified "G" text is used.
                  if (pureValueText != null)
                  {
                    break;
                  }
                  pureValueText = str1;
                  break;
                }
                pureValueText = num4.ToString("F" + this.ParameterListEntry.Decimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
                break;
              }
            }
            // This path is reached when Decimals is absent, zero or negative, and it uses the
            // culture's default formatting with no rounding.
            pureValueText = num1.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Auto:
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.RawValue:
            // Auto and RawValue show the plain integer unless there is gradient or offset text.
            // With scaling, the number of decimals comes from the text of the gradient and offset.
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = isVal.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
              break;
            }
            double num8 = System.Convert.ToDouble(isVal);
            double? nullable2;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              nullable2 = this.ParameterListEntry.Gradient;
              num8 *= nullable2.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              nullable2 = this.ParameterListEntry.Offset;
              num8 += nullable2.Value;
            }
            int displayDecimals = IolParameterListEntryValue.GetDecimals(this.ParameterListEntry);
            // More than 5 derived decimals switches to "G" to avoid long fixed output. For
            // example, a gradient of "0.001" gives 3 decimals, so 1234 is shown as "1.234".
            pureValueText = 5 < displayDecimals ? num8.ToString("G", (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings) : num8.ToString("F" + displayDecimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
        }
        // The value name is added only to successfully formatted text. A DisplayFormat not handled
        // above leaves the text null, and null is returned.
        if (pureValueText != null)
          pureValueText = this.AddValueName(pureValueText);
        return pureValueText;
      }
      catch
      {
        return (string) null;
      }
    }

    private string GetValueTextInteger()
    {
      try
      {
        long isVal = System.Convert.ToInt64(this.ParameterValue.GetValue());
        string pureValueText = (string) null;
        switch (this.ParameterListEntry.DisplayFormat)
        {
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Hexadecimal:
            // This applies the same width rule as the unsigned version, to the signed 64-bit
            // value.
            pureValueText = this.ParameterListEntry.BitLength > (byte) 8 ? (this.ParameterListEntry.BitLength > (byte) 16 ? (this.ParameterListEntry.BitLength > (byte) 32 ? isVal.ToString("X") : isVal.ToString("X8")) : isVal.ToString("X4")) : isVal.ToString("X2");
            pureValueText += "h";
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.FormattedValue:
            // When there is no gradient or offset text, the raw integer is shown, with "." and
            // zeros appended for positive Decimals, regardless of culture.
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = isVal.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
              if (this.ParameterListEntry.Decimals.HasValue)
              {
                int? decimals = this.ParameterListEntry.Decimals;
                ref int? local = ref decimals;
                if ((local.HasValue ? (local.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
                  pureValueText = pureValueText + "." + string.Empty.PadRight(this.ParameterListEntry.Decimals.Value, '0');
              }
              break;
            }
            // The scaled value is gradient times raw plus offset, and gradient is applied first.
            double num1 = System.Convert.ToDouble(isVal);
            double? nullable1;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              nullable1 = this.ParameterListEntry.Gradient;
              num1 *= nullable1.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              nullable1 = this.ParameterListEntry.Offset;
              num1 += nullable1.Value;
            }
            if (this.ParameterListEntry.Decimals.HasValue)
            {
              int? decimals = this.ParameterListEntry.Decimals;
              ref int? local1 = ref decimals;
              if ((local1.HasValue ? (local1.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
              {
                // The value is rounded to Decimals with halves rounded away from zero, and an
                // exponent result has only its mantissa reformatted, as in the unsigned case.
                double num2 = num1 * System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                double num3 = System.Math.Round(num2, MidpointRounding.AwayFromZero);
                double num4 = num3 / System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                string str1 = num4.ToString("G", (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
                if (str1.ToUpperInvariant().Contains("E"))
                {
                  int length = str1.ToUpperInvariant().IndexOf("E", StringComparison.Ordinal);
                  double Result;
                  if (System.Double.TryParse(str1.Substring(0, length), NumberStyles.Float, (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings, out Result))
                  {
                    double num5 = Result * System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                    double num6 = System.Math.Round(num5, MidpointRounding.AwayFromZero);
                    double num7 = num6 / System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                    pureValueText = num7.ToString("F" + this.ParameterListEntry.Decimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings) + str1.Substring(length);
                  }
                  if (pureValueText != null)
                  {
                    break;
                  }
                  pureValueText = str1;
                  break;
                }
                pureValueText = num4.ToString("F" + this.ParameterListEntry.Decimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
                break;
              }
            }
            pureValueText = num1.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Auto:
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.RawValue:
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = isVal.ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
              break;
            }
            double num8 = System.Convert.ToDouble(isVal);
            double? nullable2;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              nullable2 = this.ParameterListEntry.Gradient;
              num8 *= nullable2.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              nullable2 = this.ParameterListEntry.Offset;
              num8 += nullable2.Value;
            }
            int displayDecimals = IolParameterListEntryValue.GetDecimals(this.ParameterListEntry);
            // More than 5 derived decimals falls back to "G", and otherwise fixed notation with
            // the derived count is used.
            pureValueText = 5 < displayDecimals ? num8.ToString("G", (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings) : num8.ToString("F" + displayDecimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
        }
        if (pureValueText != null)
          pureValueText = this.AddValueName(pureValueText);
        return pureValueText;
      }
      catch
      {
        return (string) null;
      }
    }

    /// <summary>
    /// Scaling is done in double, but the result is narrowed to float before printing. The shown
    /// digits therefore follow single precision; for example, 0.1 prints as "0.1" rather than a
    /// long double expansion. Hexadecimal is not handled for floats and yields null.
    /// </summary>
    private string GetValueTextFloat()
    {
      try
      {
        double num1 = System.Convert.ToDouble(this.ParameterValue.GetValue());
        string pureValueText = (string) null;
        switch (this.ParameterListEntry.DisplayFormat)
        {
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.FormattedValue:
            double? nullable1;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              nullable1 = this.ParameterListEntry.Gradient;
              num1 *= nullable1.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              nullable1 = this.ParameterListEntry.Offset;
              num1 += nullable1.Value;
            }
            if (this.ParameterListEntry.Decimals.HasValue)
            {
              int? decimals = this.ParameterListEntry.Decimals;
              ref int? local = ref decimals;
              if ((local.HasValue ? (local.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
              {
                double num2 = num1 * System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                double num3 = System.Math.Round(num2, MidpointRounding.AwayFromZero);
                double num4 = num3 / System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                // The rounded value is converted to single before the "G" check, so exponent
                // notation appears at float magnitudes rather than double ones.
                float num5 = System.Convert.ToSingle(num4);
                string str1 = num5.ToString("G", (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
                if (str1.ToUpperInvariant().Contains("E"))
                {
                  int length = str1.ToUpperInvariant().IndexOf("E", StringComparison.Ordinal);
                  double Result;
                  if (System.Double.TryParse(str1.Substring(0, length), NumberStyles.Float, (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings, out Result))
                  {
                    double num6 = Result * System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                    double num7 = System.Math.Round(num6, MidpointRounding.AwayFromZero);
                    double num8 = num7 / System.Math.Pow(10.0, (double) this.ParameterListEntry.Decimals.Value);
                    pureValueText = num8.ToString("F" + this.ParameterListEntry.Decimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings) + str1.Substring(length);
                  }
                  if (pureValueText != null)
                  {
                    break;
                  }
                  pureValueText = str1;
                  break;
                }
                pureValueText = num5.ToString("F" + this.ParameterListEntry.Decimals.ToString(), (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
                break;
              }
            }
            // This path is reached when Decimals is absent or not positive, and the value is
            // printed as a float with the culture's default format.
            pureValueText = System.Convert.ToSingle(num1).ToString((IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Auto:
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.RawValue:
            double? nullable2;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              nullable2 = this.ParameterListEntry.Gradient;
              num1 *= nullable2.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              nullable2 = this.ParameterListEntry.Offset;
              num1 += nullable2.Value;
            }
            // Auto and RawValue apply gradient and offset but not Decimals, and always print the
            // float with "G".
            float num9 = System.Convert.ToSingle(num1);
            pureValueText = num9.ToString("G", (IFormatProvider) Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
        }
        if (pureValueText != null)
          pureValueText = this.AddValueName(pureValueText);
        return pureValueText;
      }
      catch
      {
        return (string) null;
      }
    }

    /// <summary>
    /// The first allowed value identical to the current value decides the result. If that entry has
    /// no name, the search stops and the plain text is returned, even when a later entry has a
    /// name. A missing or empty allowed-value list also returns the plain text.
    /// </summary>
    private string AddValueName(string pureValueText)
    {
      if (this.ParameterListEntry.Parameter.AllowedValueList == null || this.ParameterListEntry.Parameter.AllowedValueList.Count == 0)
        return pureValueText;
      foreach (Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterValue allowedValue in this.ParameterListEntry.Parameter.AllowedValueList.Values)
      {
        if (allowedValue.Identical(this.ParameterValue))
        {
          if (string.IsNullOrEmpty(allowedValue.Name))
            break;
          return allowedValue.Name + " [" + pureValueText + "]";
        }
      }
      return pureValueText;
    }

    /// <summary>Gets the number of displayed decimals.</summary>
    /// <param name="parameterListEntry">Parameter list entry which contains gradient and offset.</param>
    internal static int GetDecimals(IolParameterListEntry parameterListEntry)
    {
      int val1 = 0;
      if (parameterListEntry.GradientText != null)
      {
        // The decimal count is the number of characters after the separator of the description's
        // default culture, and the larger count of the gradient and offset text is used. For
        // example, a gradient of "0.125" and an offset of "2.5" give 3. Text without a separator
        // counts as 0.
        int num = parameterListEntry.GradientText.IndexOf(Iodd.Abstractions.IoLinkDescriptionBase.DefaultCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
        if (0 <= num)
          val1 = System.Math.Max(0, parameterListEntry.GradientText.Length - num - 1);
      }
      if (parameterListEntry.OffsetText != null)
      {
        int num = parameterListEntry.OffsetText.IndexOf(Iodd.Abstractions.IoLinkDescriptionBase.DefaultCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
        if (0 <= num)
          val1 = System.Math.Max(val1, parameterListEntry.OffsetText.Length - num - 1);
      }
      return val1;
    }
    
    /// <summary>
    /// The result is false when there is no value, and otherwise it reflects the value's own
    /// validity flag.
    /// </summary>
    internal bool IsValid { get => this.ParameterValue != null && this.ParameterValue.IsValid; }
    
}
}

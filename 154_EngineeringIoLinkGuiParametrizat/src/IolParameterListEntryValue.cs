/*
 * Builds the display text for one IO-Link parameter value by pairing it with the list entry that
 * describes its data type, address, display format, bit length, scaling and allowed values.
 * GetValueText picks a formatter by data type. Unsigned entries at index 0 first try a decoded
 * special text and fall back to plain number formatting. The numeric formatters apply the display
 * format, scaling and rounding, then pass the text through AddValueName to attach a matching
 * allowed-value name. A failed conversion gives null and a missing value gives an empty string,
 * and both references are fixed at construction.
 */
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
    /// <summary>
    /// The value being shown. It may be null, in which case GetValueText returns an empty string
    /// and IsValid is false.
    /// </summary>
    internal Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterValue ParameterValue
    {
      get;
    }

    /// <summary>
    /// Supplies all the formatting metadata. GetValueText and the formatters dereference it
    /// directly; only GetSpecialValueText guards it with a null-conditional.
    /// </summary>
    internal IolParameterListEntry ParameterListEntry
    {
      get;
    }

    /// <summary>
    /// Stores both arguments as given, with no validation; neither property has a setter, so the
    /// pairing stays fixed for the object's lifetime.
    /// </summary>
    internal IolParameterListEntryValue(IolParameterListEntry parameterListEntry, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterValue parameterValue)
    {
      this.ParameterListEntry = parameterListEntry;
      this.ParameterValue = parameterValue;
    }

    /// <summary>
    /// Checks only ParameterValue for null, returning an empty string. The helpers return null when
    /// conversion or decoding fails, so callers can receive either "" or null.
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
          // Special decoding wins when it gives non-empty text; for example, index 0 subindex 5
          // with raw 0x23 gives "V2.3". Any other address, or a null result, uses the generic
          // unsigned formatting.
          string val = this.GetSpecialValueText();
          if (string.IsNullOrEmpty(val))
            val = this.GetValueTextUInteger();
          return val;
        case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.IntegerT:
          return this.GetValueTextInteger();
        case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.Float32T:
          return this.GetValueTextFloat();
        // Other data types use the value's own text, with no scaling, rounding or allowed-value
        // name lookup.
        default:
          return this.ParameterValue.GetValueText();
      }
    }

    /// <summary>
    /// Decodes only addresses with index 0, choosing a decoder by subindex. Any other index or
    /// subindex returns null, which tells GetValueText to format the number normally.
    /// </summary>
    private string GetSpecialValueText()
    {
      // A null entry or a null address also yields null rather than throwing.
      Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterAddress address = this.ParameterListEntry?.Address;
      if (address == null || address.Index != 0)
        return null;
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
          return null;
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
        // Values that cannot convert to ulong, such as negatives, throw here and end in the catch,
        // which returns null.
        ulong rawValue = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong baseCode = (rawValue & 192) >> 6;
        ulong multiplier = rawValue & 63;
        double cycleTime;
        if (baseCode == 0UL)
          cycleTime = multiplier * 0.1;
        else if (1UL == baseCode)
          cycleTime = 6.4 + multiplier * 0.4;
        else if (2UL == baseCode)
          cycleTime = 32.0 + multiplier * 1.6;
        else
          return null;
        // Formatted with RegionalSettings, so the decimal separator follows that culture; no unit
        // is appended.
        return cycleTime.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Upper nibble is major and lower nibble is minor; bits above 8 are masked away. D formatting
    /// does not pad, so 0x1A shows as "V1.10".
    /// </summary>
    private string GetValueTextRevisionId()
    {
      try
      {
        ulong rawValue = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong major = (rawValue & 240) >> 4;
        ulong minor = rawValue & 15;
        return string.Format("V{0:D}.{1:D}", major, minor);
      }
      catch
      {
        return null;
      }
    }

    private string GetValueTextProcessDataIn()
    {
      try
      {
        ulong rawValue = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        // Bit 7 selects bits or octets, bit 6 is the SIO flag and bits 0 to 4 hold the length; bit
        // 5 is not read.
        ulong unitBit = (rawValue & 128) >> 7;
        ulong sioBit = (rawValue & 64) >> 6;
        ulong length = rawValue & 31;
        // The SIO text prefixes every non-null result of this method.
        string sioText = sioBit != 1UL ? Resources.SioModeNotSupported : Resources.SioModeSupported;
        string valueText;
        // With the unit bit clear, the length counts bits: 0 gives the no-data text and 1 to 16
        // give the count plus the bit suffix. For example, 0x48 gives SIO supported and 8 bits.
        // Lengths 17 to 31 give null, so the raw number is shown instead.
        if (unitBit == 0UL)
        {
          if (length == 0UL)
            valueText = sioText + ", " + Resources.NoProcessData;
          else if (1UL == length)
            valueText = sioText + ", " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (15UL >= length)
            valueText = sioText + ", " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (16UL == length)
            valueText = sioText + ", " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else
            valueText = null;
        }
        else if (length == 0UL)
          valueText = null;
        else if (1UL == length)
          valueText = null;
        else if (2UL == length)
        {
          // With the unit bit set, lengths 0 and 1 give null, and 2 to 31 are shown as one more
          // octet than stored. For example, 0xC3 has both flags set and length 3, which displays
          // as 4 octets.
          ++length;
          valueText = sioText + ", " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (30UL >= length)
        {
          ++length;
          valueText = sioText + ", " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (31UL == length)
        {
          ++length;
          valueText = sioText + ", " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else
          valueText = null;
        // A null result here makes GetValueText fall back to the plain unsigned number.
        return valueText;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Same layout and length rules as GetValueTextProcessDataIn, but bit 6 is not read and no SIO
    /// text is prefixed.
    /// </summary>
    private string GetValueTextProcessDataOut()
    {
      try
      {
        ulong rawValue = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        ulong unitBit = (rawValue & 128) >> 7;
        ulong length = rawValue & 31;
        string valueText;
        if (unitBit == 0UL)
        {
          if (length == 0UL)
            valueText = Resources.NoProcessData;
          else if (1UL == length)
            valueText = length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (15UL >= length)
            valueText = length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else if (16UL == length)
            valueText = length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceBitProcessDataStructuredInBits;
          else
            valueText = null;
        }
        else if (length == 0UL)
          valueText = null;
        else if (1UL == length)
          valueText = null;
        else if (2UL == length)
        {
          // The stored length is one below the displayed octet count, so 31 shows as 32.
          ++length;
          valueText = length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (30UL >= length)
        {
          ++length;
          valueText = length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else if (31UL == length)
        {
          ++length;
          valueText = length.ToString(System.Globalization.CultureInfo.InvariantCulture) + Resources.EmptySpaceOctetsProcessDataStructuredInOctets;
        }
        else
          valueText = null;
        return valueText;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// A value that is not a bool gives null. A name on the value itself takes precedence over the
    /// allowed-value list; for example, a name N gives "N [" + True text + "]".
    /// </summary>
    private string GetValueTextBoolean()
    {
      object value = this.ParameterValue.GetValue();
      if (!(value is bool boolValue))
        return null;
      if (this.ParameterValue.Name != null)
        return this.ParameterValue.Name + " [" + (boolValue ? Resources.True : Resources.False) + "]";
      return this.AddValueName(boolValue ? Resources.True : Resources.False);
    }

    private string GetValueTextUInteger()
    {
      try
      {
        // Negative or non-numeric values throw during conversion and return null through the
        // catch.
        ulong rawValue = System.Convert.ToUInt64(this.ParameterValue.GetValue());
        string pureValueText = null;
        // Display formats not handled below leave the text null, and GetValueText then returns
        // null for the entry.
        switch (this.ParameterListEntry.DisplayFormat)
        {
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Hexadecimal:
            // Width grows with BitLength: up to 8 uses two digits, up to 16 uses four, up to 32
            // uses eight, and beyond that no padding. For example, BitLength 12 with raw 0x1F
            // gives "001Fh". The widths are minimums and never truncate.
            pureValueText = this.ParameterListEntry.BitLength > 8 ? (this.ParameterListEntry.BitLength > 16 ? (this.ParameterListEntry.BitLength > 32 ? rawValue.ToString("X") : rawValue.ToString("X8")) : rawValue.ToString("X4")) : rawValue.ToString("X2");
            pureValueText += "h";
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.FormattedValue:
            // Whether scaling happens depends on GradientText and OffsetText, but the arithmetic
            // below reads the numeric Gradient and Offset values.
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = rawValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
              // Unscaled values only get zero padding; for example, raw 42 with Decimals 2 gives
              // "42.00". The "." is literal and does not follow RegionalSettings.
              if (this.ParameterListEntry.Decimals.HasValue)
              {
                int? decimals = this.ParameterListEntry.Decimals;
                ref int? decimalsRef = ref decimals;
                if ((decimalsRef.HasValue ? (decimalsRef.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
                  pureValueText = pureValueText + "." + string.Empty.PadRight(this.ParameterListEntry.Decimals.Value, '0');
              }
              break;
            }
            // Gradient is multiplied in before Offset is added. For example, raw 100 with gradient
            // 0.5 and offset 3 gives 53.
            double scaledValue = System.Convert.ToDouble(rawValue);
            double? scaling;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              scaling = this.ParameterListEntry.Gradient;
              scaledValue *= scaling.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              scaling = this.ParameterListEntry.Offset;
              scaledValue += scaling.Value;
            }
            // Rounding applies only when Decimals is set and positive; otherwise control reaches
            // the unrounded default text below the block.
            if (this.ParameterListEntry.Decimals.HasValue)
            {
              int? decimals = this.ParameterListEntry.Decimals;
              ref int? decimalsRef = ref decimals;
              if ((decimalsRef.HasValue ? (decimalsRef.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
              {
                double shiftedValue = scaledValue * System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                // Midpoints round away from zero. For example, 1.25 with one decimal becomes 12.5,
                // then 13, then 1.3.
                double roundedShiftedValue = System.Math.Round(shiftedValue, MidpointRounding.AwayFromZero);
                double roundedValue = roundedShiftedValue / System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                string generalText = roundedValue.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings);
                // "G" can produce exponent notation for very large or small values. In that case
                // the mantissa is rounded and padded separately and the exponent suffix is
                // reattached, so 1.5E+20 with two decimals gives "1.50E+20".
                if (generalText.ToUpperInvariant().Contains("E"))
                {
                  int exponentIndex = generalText.ToUpperInvariant().IndexOf("E", StringComparison.Ordinal);
                  double mantissa;
                  if (System.Double.TryParse(generalText.Substring(0, exponentIndex), NumberStyles.Float, Lanrovel.Engineering.CultureSettings.RegionalSettings, out mantissa))
                  {
                    double shiftedMantissa = mantissa * System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                    double roundedShiftedMantissa = System.Math.Round(shiftedMantissa, MidpointRounding.AwayFromZero);
                    double roundedMantissa = roundedShiftedMantissa / System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                    pureValueText = roundedMantissa.ToString("F" + this.ParameterListEntry.Decimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings) + generalText.Substring(exponentIndex);
                  }
                  // If the mantissa failed to parse, the text is still null here and the "G" text
                  // is used unchanged.
                  if (pureValueText != null)
                  {
                    break;
                  }
                  pureValueText = generalText;
                  break;
                }
                // Fixed-point with exactly Decimals digits; for example, 53 with one decimal gives
                // "53.0".
                pureValueText = roundedValue.ToString("F" + this.ParameterListEntry.Decimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings);
                break;
              }
            }
            // Reached when Decimals is null, zero or negative, and shows the scaled value with
            // default formatting.
            pureValueText = scaledValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Auto:
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.RawValue:
            // Auto and RawValue share this path. Without gradient or offset text, the raw integer
            // is shown as is.
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = rawValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
              break;
            }
            double autoScaledValue = System.Convert.ToDouble(rawValue);
            double? autoScaling;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              autoScaling = this.ParameterListEntry.Gradient;
              autoScaledValue *= autoScaling.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              autoScaling = this.ParameterListEntry.Offset;
              autoScaledValue += autoScaling.Value;
            }
            // The decimal count comes from the digits written in GradientText and OffsetText. For
            // example, gradient text "0.25" gives "F2", so raw 7 shows "1.75". More than five
            // digits switches to "G".
            int displayDecimals = IolParameterListEntryValue.GetDecimals(this.ParameterListEntry);
            pureValueText = 5 < displayDecimals ? autoScaledValue.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings) : autoScaledValue.ToString("F" + displayDecimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
        }
        // Every successful format, in any display format, passes through the allowed-value name
        // lookup.
        if (pureValueText != null)
          pureValueText = this.AddValueName(pureValueText);
        return pureValueText;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Mirrors GetValueTextUInteger with a signed long and has no special index-0 decoding.
    /// </summary>
    private string GetValueTextInteger()
    {
      try
      {
        long rawValue = System.Convert.ToInt64(this.ParameterValue.GetValue());
        string pureValueText = null;
        switch (this.ParameterListEntry.DisplayFormat)
        {
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Hexadecimal:
            // Hex of a negative long prints all 16 digits of its two's complement. For example, -1
            // with BitLength 8 gives "FFFFFFFFFFFFFFFFh".
            pureValueText = this.ParameterListEntry.BitLength > 8 ? (this.ParameterListEntry.BitLength > 16 ? (this.ParameterListEntry.BitLength > 32 ? rawValue.ToString("X") : rawValue.ToString("X8")) : rawValue.ToString("X4")) : rawValue.ToString("X2");
            pureValueText += "h";
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.FormattedValue:
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = rawValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
              if (this.ParameterListEntry.Decimals.HasValue)
              {
                int? decimals = this.ParameterListEntry.Decimals;
                ref int? decimalsRef = ref decimals;
                if ((decimalsRef.HasValue ? (decimalsRef.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
                  pureValueText = pureValueText + "." + string.Empty.PadRight(this.ParameterListEntry.Decimals.Value, '0');
              }
              break;
            }
            double scaledValue = System.Convert.ToDouble(rawValue);
            double? scaling;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              scaling = this.ParameterListEntry.Gradient;
              scaledValue *= scaling.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              scaling = this.ParameterListEntry.Offset;
              scaledValue += scaling.Value;
            }
            if (this.ParameterListEntry.Decimals.HasValue)
            {
              int? decimals = this.ParameterListEntry.Decimals;
              ref int? decimalsRef = ref decimals;
              if ((decimalsRef.HasValue ? (decimalsRef.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
              {
                double shiftedValue = scaledValue * System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                double roundedShiftedValue = System.Math.Round(shiftedValue, MidpointRounding.AwayFromZero);
                double roundedValue = roundedShiftedValue / System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                string generalText = roundedValue.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings);
                if (generalText.ToUpperInvariant().Contains("E"))
                {
                  int exponentIndex = generalText.ToUpperInvariant().IndexOf("E", StringComparison.Ordinal);
                  double mantissa;
                  if (System.Double.TryParse(generalText.Substring(0, exponentIndex), NumberStyles.Float, Lanrovel.Engineering.CultureSettings.RegionalSettings, out mantissa))
                  {
                    double shiftedMantissa = mantissa * System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                    double roundedShiftedMantissa = System.Math.Round(shiftedMantissa, MidpointRounding.AwayFromZero);
                    double roundedMantissa = roundedShiftedMantissa / System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                    pureValueText = roundedMantissa.ToString("F" + this.ParameterListEntry.Decimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings) + generalText.Substring(exponentIndex);
                  }
                  if (pureValueText != null)
                  {
                    break;
                  }
                  pureValueText = generalText;
                  break;
                }
                pureValueText = roundedValue.ToString("F" + this.ParameterListEntry.Decimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings);
                break;
              }
            }
            pureValueText = scaledValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Auto:
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.RawValue:
            if (this.ParameterListEntry.GradientText == null && this.ParameterListEntry.OffsetText == null)
            {
              pureValueText = rawValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
              break;
            }
            double autoScaledValue = System.Convert.ToDouble(rawValue);
            double? autoScaling;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              autoScaling = this.ParameterListEntry.Gradient;
              autoScaledValue *= autoScaling.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              autoScaling = this.ParameterListEntry.Offset;
              autoScaledValue += autoScaling.Value;
            }
            int displayDecimals = IolParameterListEntryValue.GetDecimals(this.ParameterListEntry);
            pureValueText = 5 < displayDecimals ? autoScaledValue.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings) : autoScaledValue.ToString("F" + displayDecimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
        }
        if (pureValueText != null)
          pureValueText = this.AddValueName(pureValueText);
        return pureValueText;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Unlike the integer formatters, there is no Hexadecimal case, so that format gives null.
    /// Gradient and Offset apply whenever they are set, without checking their texts.
    /// </summary>
    private string GetValueTextFloat()
    {
      try
      {
        double scaledValue = System.Convert.ToDouble(this.ParameterValue.GetValue());
        string pureValueText = null;
        switch (this.ParameterListEntry.DisplayFormat)
        {
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.FormattedValue:
            double? scaling;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              scaling = this.ParameterListEntry.Gradient;
              scaledValue *= scaling.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              scaling = this.ParameterListEntry.Offset;
              scaledValue += scaling.Value;
            }
            if (this.ParameterListEntry.Decimals.HasValue)
            {
              int? decimals = this.ParameterListEntry.Decimals;
              ref int? decimalsRef = ref decimals;
              if ((decimalsRef.HasValue ? (decimalsRef.GetValueOrDefault() > 0 ? 1 : 0) : 0) != 0)
              {
                double shiftedValue = scaledValue * System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                double roundedShiftedValue = System.Math.Round(shiftedValue, MidpointRounding.AwayFromZero);
                double roundedValue = roundedShiftedValue / System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                // The rounded double is narrowed to float before formatting, so the text shows
                // single precision digits and no double rounding noise.
                float roundedSingle = System.Convert.ToSingle(roundedValue);
                string generalText = roundedSingle.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings);
                if (generalText.ToUpperInvariant().Contains("E"))
                {
                  int exponentIndex = generalText.ToUpperInvariant().IndexOf("E", StringComparison.Ordinal);
                  double mantissa;
                  if (System.Double.TryParse(generalText.Substring(0, exponentIndex), NumberStyles.Float, Lanrovel.Engineering.CultureSettings.RegionalSettings, out mantissa))
                  {
                    double shiftedMantissa = mantissa * System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                    double roundedShiftedMantissa = System.Math.Round(shiftedMantissa, MidpointRounding.AwayFromZero);
                    double roundedMantissa = roundedShiftedMantissa / System.Math.Pow(10.0, this.ParameterListEntry.Decimals.Value);
                    pureValueText = roundedMantissa.ToString("F" + this.ParameterListEntry.Decimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings) + generalText.Substring(exponentIndex);
                  }
                  if (pureValueText != null)
                  {
                    break;
                  }
                  pureValueText = generalText;
                  break;
                }
                pureValueText = roundedSingle.ToString("F" + this.ParameterListEntry.Decimals.ToString(), Lanrovel.Engineering.CultureSettings.RegionalSettings);
                break;
              }
            }
            // Without positive Decimals, the scaled value is shown as a float with default
            // formatting.
            pureValueText = System.Convert.ToSingle(scaledValue).ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.Auto:
          case Lanrovel.Engineering.IoLink.Contracts.Model.Menu.DisplayFormat.RawValue:
            double? autoScaling;
            if (this.ParameterListEntry.Gradient.HasValue)
            {
              autoScaling = this.ParameterListEntry.Gradient;
              scaledValue *= autoScaling.Value;
            }
            if (this.ParameterListEntry.Offset.HasValue)
            {
              autoScaling = this.ParameterListEntry.Offset;
              scaledValue += autoScaling.Value;
            }
            // Auto and RawValue ignore Decimals and GetDecimals, and always use float "G" text.
            float scaledSingle = System.Convert.ToSingle(scaledValue);
            pureValueText = scaledSingle.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings);
            break;
        }
        if (pureValueText != null)
          pureValueText = this.AddValueName(pureValueText);
        return pureValueText;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Wraps the formatted text with an allowed-value name. With no list, or an empty list, the
    /// text is returned unchanged.
    /// </summary>
    private string AddValueName(string pureValueText)
    {
      if (this.ParameterListEntry.Parameter.AllowedValueList == null || this.ParameterListEntry.Parameter.AllowedValueList.Count == 0)
        return pureValueText;
      foreach (Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterValue allowedValue in this.ParameterListEntry.Parameter.AllowedValueList.Values)
      {
        // The first allowed value Identical to the current one decides the result. If its name is
        // null or empty, the search stops and the plain text is returned.
        if (allowedValue.Identical(this.ParameterValue))
        {
          if (string.IsNullOrEmpty(allowedValue.Name))
            break;
          // For example, an allowed value named "Off" matching raw 0 gives "Off [0]".
          return allowedValue.Name + " [" + pureValueText + "]";
        }
      }
      return pureValueText;
    }

    /// <summary>Gets the number of displayed decimals.</summary>
    /// <param name="parameterListEntry">Parameter list entry which contains gradient and offset.</param>
    internal static int GetDecimals(IolParameterListEntry parameterListEntry)
    {
      // Counts characters after the first decimal separator in each text and returns the larger
      // count. For example, gradient "0.125" gives 3 and offset "10.5" gives 1, so the result is
      // 3. Null texts count as 0.
      int displayDecimals = 0;
      if (parameterListEntry.GradientText != null)
      {
        // The separator comes from the description's DefaultCulture, not RegionalSettings. A text
        // without that separator contributes nothing.
        int separatorIndex = parameterListEntry.GradientText.IndexOf(Iodd.Abstractions.IoLinkDescriptionBase.DefaultCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
        if (0 <= separatorIndex)
          displayDecimals = System.Math.Max(0, parameterListEntry.GradientText.Length - separatorIndex - 1);
      }
      if (parameterListEntry.OffsetText != null)
      {
        int separatorIndex = parameterListEntry.OffsetText.IndexOf(Iodd.Abstractions.IoLinkDescriptionBase.DefaultCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
        if (0 <= separatorIndex)
          displayDecimals = System.Math.Max(displayDecimals, parameterListEntry.OffsetText.Length - separatorIndex - 1);
      }
      return displayDecimals;
    }
    
    /// <summary>
    /// False when there is no value; otherwise defers to the value's own validity flag.
    /// </summary>
    internal bool IsValid { get => this.ParameterValue != null && this.ParameterValue.IsValid; }
    
}
}

/*
 * Holds the display settings of one IO-Link parameter in a menu: number format, decimals, gradient
 * and offset with their texts, unit and an access-rights restriction. The constructor keeps either
 * the resolved parameter or, when it is null, the variable id and subindex it was meant to refer
 * to. IsIdentical compares two entries setting by setting and stops at the first difference. The
 * Name getter reads the optional Button first and falls back to the parameter, so a Button
 * assigned after construction changes the name shown.
 */
using System;
using Iodd.Abstractions;
using AccessRights = Iodd.Abstractions.VariableDescription.AccessRights;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.Menu
{
  /// <summary>
  /// Each entry describes an IO-Link parameter and may have a button
  /// </summary>
  public class MenuEntry
  {
    /// <summary>
    /// 
    /// </summary>
    /// <param name="variableId"></param>
    /// <param name="subIndex"></param>
    /// <param name="ioLinkParameter"></param>
    /// <param name="displayFormat"></param>
    /// <param name="decimals"></param>
    /// <param name="gradient"></param>
    /// <param name="gradientText"></param>
    /// <param name="offset"></param>
    /// <param name="offsetText"></param>
    /// <param name="unit"></param>
    /// <param name="accessRightRestriction"></param>
    public MenuEntry(string variableId, byte? subIndex, IoLinkParameter ioLinkParameter,
                     DisplayFormat displayFormat, int? decimals,
                     float? gradient, string gradientText, float? offset, string offsetText,
                     string unit, AccessRights accessRightRestriction)
    {
      // A null parameter leaves IoLinkParameter null and is recorded by variable id and subindex,
      // so the entry can still say which variable it stood for.
      if (null != ioLinkParameter)
      {
        this.IoLinkParameter = ioLinkParameter;
      }
      else
      {
        this.VariableIdOfMissedParameter = variableId;
        this.SubIndexOfMissedParameter = subIndex;
      }
      // The display settings are stored whether or not the parameter was found.
      this.DisplayFormat = displayFormat;
      this.Decimals = decimals;
      this.Gradient = gradient;
      this.GradientText = gradientText;
      this.Offset = offset;
      this.OffsetText = offsetText;
      this.Unit = unit;
      this.AccessRightRestriction = accessRightRestriction;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="otherMenuEntry"></param>
    /// <returns></returns>
    public bool IsIdentical(MenuEntry otherMenuEntry)
    {
      // Returns false at the first difference found, so the order of the checks only affects how
      // early it returns, not the result.
      if (otherMenuEntry == null)
      {
        return false;
      }
      // An entry without a parameter address never matches anything, not even another entry that
      // also lacks an address.
      if ((null == this.IoLinkParameter?.Address) || (null == otherMenuEntry.IoLinkParameter?.Address))
      {
        return false;
      }
      if (!this.IoLinkParameter.Address.Equals(otherMenuEntry.IoLinkParameter.Address))
      {
        return false;
      }
      // Each of the three text checks (GradientText, OffsetText, Unit) counts two nulls as equal
      // and one null as different, and compares two strings with string.Equals, which is
      // case-sensitive.
      if ((null == GradientText) && (otherMenuEntry.GradientText != null))
      {
        return false;
      }
      if ((GradientText != null) && (otherMenuEntry.GradientText == null))
      {
        return false;
      }
      if ((GradientText != null) && (otherMenuEntry.GradientText != null) && (!GradientText.Equals(otherMenuEntry.GradientText)))
      {
        return false;
      }
      if ((null == OffsetText) && (otherMenuEntry.OffsetText != null))
      {
        return false;
      }
      if ((OffsetText != null) && (otherMenuEntry.OffsetText == null))
      {
        return false;
      }
      if ((OffsetText != null) && (otherMenuEntry.OffsetText != null) && (!OffsetText.Equals(otherMenuEntry.OffsetText)))
      {
        return false;
      }
      if (this.DisplayFormat != otherMenuEntry.DisplayFormat)
      {
        return false;
      }
      // Decimals follows the same rule: both unset match, one set differs, and two values must be
      // equal, so 2 against 3 fails while unset against unset passes.
      if ((!Decimals.HasValue) && (otherMenuEntry.Decimals.HasValue))
      {
        return false;
      }
      if ((Decimals.HasValue) && (!otherMenuEntry.Decimals.HasValue))
      {
        return false;
      }
      if (Decimals.HasValue)
      {
        if (otherMenuEntry.Decimals.HasValue)
        {
          if (Decimals.Value != otherMenuEntry.Decimals.Value)
          {
            return false;
          }
        }
      }
      if ((null == Unit) && (otherMenuEntry.Unit != null))
      {
        return false;
      }
      if ((Unit != null) && (otherMenuEntry.Unit == null))
      {
        return false;
      }
      if ((Unit != null) && (otherMenuEntry.Unit != null) && (!Unit.Equals(otherMenuEntry.Unit)))
      {
        return false;
      }
      if (AccessRightRestriction != otherMenuEntry.AccessRightRestriction)
      {
        return false;
      }

      // Only whether each entry has a button is compared, so two entries with buttons of different
      // values still count as identical.
      if ((null == this.Button) && (otherMenuEntry.Button != null))
      {
        return false;
      }
      if ((this.Button != null) && (otherMenuEntry.Button == null))
      {
        return false;
      }
      return true; // no more checks necessary, all identical
    }

    /// <summary>
    /// 
    /// </summary>
    public IoLinkParameter IoLinkParameter { get; }

    /// <summary>
    /// 
    /// </summary>
    public Button Button { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public AccessRights AccessRightRestriction { get; private set; }

    /// <summary>
    /// Name of the parameter
    /// </summary>
    public string Name
    {
      get
      {
        // Name is chosen in order: the button value's name, then the button value's text from
        // GetValueText, then the parameter's name. A button whose value has no name therefore
        // shows its value text.
        if (null != this.Button?.Value?.Name)
        {
          return this.Button.Value.Name;
        }
        if (null != this.Button?.Value)
        {
          return this.Button.Value.GetValueText();
        }
        return this.IoLinkParameter.Name;
      }
    }

    /// <summary>
    /// Optional decimal places for parameter display if any, otherwise null
    /// </summary>
    public int? Decimals { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public DisplayFormat DisplayFormat { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public float? Gradient { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public string GradientText { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public float? Offset { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public string OffsetText { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public string Unit { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public string VariableIdOfMissedParameter { get; }

    /// <summary>
    /// 
    /// </summary>
    public byte? SubIndexOfMissedParameter { get; }
  }
}

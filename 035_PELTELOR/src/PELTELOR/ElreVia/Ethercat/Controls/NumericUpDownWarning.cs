using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace PELTELOR.ElreVia.Ethercat.Controls
{
  /// <summary>
  /// A NumericUpDown that keeps its own decimal value, clamps it to Minimum and Maximum, and shows
  /// an error icon while the typed text is out of range.
  /// </summary>
  class NumericUpDownWarning : NumericUpDown
  {
    /// <summary>
    /// The current value
    /// </summary>
    decimal  _dValue;

    /// <summary>
    /// Error Provider to show user it enters an invalid value 
    /// </summary>
    private readonly ErrorProvider provider = new ErrorProvider();

    /// <summary>
    /// Called when the edit box text changed - validates the text and shows a warning if the value is out of limits
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    protected override void OnTextBoxTextChanged(object source, EventArgs e)
    {
      // Parses the text first so the range check sees what the user typed.
      this.ValidateEditText();
      decimal dValue = this.ParseValue(base.Text);
      if (dValue > this.Maximum || dValue < this.Minimum)
      {
        provider.SetError(this, Strings.ValueOutsideLimits);
      }
      else
      {
        provider.SetError(this, null);
      }

      try
      {
        base.OnTextBoxTextChanged(source, e);
      }
      catch (Exception ex)
      {
        Trace.TraceError(ex.Message);
      }

    }

    /// <summary>
    /// Initializes a new instance of the class
    /// </summary>
    public NumericUpDownWarning()
    {
    }
    /// <summary>
    /// Represents the current value
    /// </summary>
    public decimal  Value
    {
      get
      {
        return this._dValue;
      }
      set
      {
        // Raises ValueChanged only when the new value differs from the stored one; the edit text
        // is refreshed either way.
        if (this._dValue != value)
        {
          decimal  dTemp = value;
          if (dTemp > Maximum) dTemp = Maximum;
          if (dTemp < Minimum) dTemp = Minimum;
          this._dValue = dTemp;
          OnValueChanged(EventArgs.Empty);
        }
        this.UpdateEditText();
      }
    }
    /// <summary>
    /// Stores the parsed text clamped to the limits and returns the number as typed, or the
    /// current value when the text does not parse.
    /// </summary>
    internal decimal ParseValue(string stText)
    {
      if (this.Hexadecimal)
      {
        ulong uiTemp;
        if (ulong.TryParse(stText, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out uiTemp))
        {
          // In hex mode values are clamped after casting the limits to ulong, so fractional or
          // negative limits are truncated.
          decimal dTyped = uiTemp;
          uiTemp = Math.Max(uiTemp, (ulong)Minimum);
          uiTemp = Math.Min(uiTemp, (ulong)Maximum);
          this._dValue = uiTemp;
          return dTyped;
        }
      }
      else
      {
        decimal  dTemp;
        if (decimal.TryParse(stText, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, NumberFormatInfo.InvariantInfo, out dTemp))
        {
          decimal dTyped = dTemp;
          dTemp = Math.Max(dTemp, Minimum);
          dTemp = Math.Min(dTemp, Maximum);
          this._dValue = dTemp;
          return dTyped;
        }
      }
      return this._dValue;
    }
    public override string Text
    {
      get
      {
        if (ShowNoValue)
        {
          return "---";
        }
        if (Hexadecimal)
        {
          return ((ulong)_dValue).ToString("X");
        }
        // Fractional values use DecimalPlaces digits with invariant formatting; whole values show
        // without decimals.
        if (DecimalPlaces > 0 && _dValue % 1.0m != 0m)
        {
          return _dValue.ToString(string.Format("F{0}", DecimalPlaces), NumberFormatInfo.InvariantInfo);
        }
        return _dValue.ToString();
      }
      set
      {
        ParseValue(value);
        UpdateEditText();
      }
    }

    
    internal bool ShowNoValue { get; set; }
    /// <summary>
    /// Called when the down button was pressed 
    /// </summary>
    public override void DownButton()
    {
      if (!this.ReadOnly)
      {
        this.ValidateEditText();
        this.Value -= this.Increment;
      }
    }
    /// <summary>
    /// Called when the up button was pressed
    /// </summary>
    public override void UpButton()
    {
      if (!this.ReadOnly)
      {
        this.ValidateEditText();
        this.Value += this.Increment;
      }
    }
    protected override void UpdateEditText()
    {
      if (ShowNoValue)
      {
        base.Text = "---";
      }
      else
      if (Hexadecimal)
      {
        base.Text = ((ulong)_dValue).ToString("X");
      }
      else
      if (DecimalPlaces > 0 && _dValue % 1.0m != 0m)
      {
        base.Text = _dValue.ToString(string.Format("F{0}", DecimalPlaces), NumberFormatInfo.InvariantInfo);
      }
      else
      {
        // On the whole-number path the value is floored as well as displayed.
        _dValue = Math.Floor(_dValue);            
        base.Text = this._dValue.ToString();
      }
    }
    /// <summary>
    /// Raises ValueChanged only if parsing the edit text actually changed the value.
    /// </summary>
    protected override void ValidateEditText()
    {
      decimal  dValue = _dValue;
      ParseValue(base.Text);
      if (dValue != _dValue)
      {
        OnValueChanged(EventArgs.Empty);
      }
    }
    ///<summary>Validates the edited text when the control is left</summary>
    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);
      this.ValidateEditText();
    }

    ///<summary>Validates the edited text when the control loses the focus</summary>
    protected override void OnLostFocus(EventArgs e)
    {
      this.ValidateEditText();
      base.OnLostFocus(e);
    }
    /// <summary>
    /// Validates the edited text, e.g. to save a value manipulated by the up/down keys
    /// without giving back the focus to the control
    /// </summary>
    public void UpdateValue()
    {
      this.ValidateEditText();
    }
  }
}

using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.Controls
{
  /// <summary>
  /// A numeric control which can be used to show
  /// hex values or enter decimal values.
  /// </summary>
  public class NumericalHexControl : NumericUpDown
  {
    /// <summary>
    /// Backingfield for Value propertie
    /// </summary>
    decimal  _uiValue;
    /// <summary>
    /// Limits default to the range of UInt32 because ParseValue reads into a uint.
    /// </summary>
    decimal  _uiMinimum;
    decimal  _uiMaximum = UInt32.MaxValue;

    /// <summary>
    /// This Increment hides the base property; UpButton and DownButton use this one.
    /// </summary>
    public decimal Increment { get; set; } = 1;

    /// <summary>
    /// Called when the Value property should be reseted
    /// </summary>
    public void ResetValue()
    {
      _uiValue = 0;
    }
    /// <summary>
    /// Called when the Value property should be serialized
    /// </summary>
    /// <returns>True = should  be serialized</returns>
    public bool ShouldSerializeValue()
    {
      return _uiValue != 0;
    }
    /// <summary>
    /// Represents the current control value
    /// </summary>
    public decimal  Value
    {
      get
      {
        // Reading Value parses the edit text first, so uncommitted typing is returned.
        ParseValue(base.Text);
        return _uiValue;
      }
      set
      {
        if (this._uiValue != value)
        {
          decimal  uiTemp = value;
          if (uiTemp > _uiMaximum)
            uiTemp = _uiMaximum;
          if (uiTemp < _uiMinimum)
            uiTemp = _uiMinimum;
          this._uiValue = uiTemp;

          this.UpdateEditText();
          OnValueChanged(EventArgs.Empty);
        }
      }
    }
    /// <summary>
    /// Called when the edit control value should be parsed
    /// </summary>
    /// <param name="stValue">Edit control value</param>
    private void ParseValue(string stValue)
    {
      System.Globalization.NumberStyles iNumberStyle = System.Globalization.NumberStyles.Number;
      // A "16#" prefix anywhere in the text switches parsing to hex; for example, "16#FF" gives
      // 255.
      if (stValue.Contains("16#"))
      {
        stValue = stValue.Replace("16#", "");
        iNumberStyle = System.Globalization.NumberStyles.HexNumber;
      }
      uint uiResult;
      // Text that fails to parse leaves the previous value unchanged. The culture is null, so the
      // current culture is used.
      if (UInt32.TryParse(stValue, iNumberStyle, null, out uiResult))
      {
        if (uiResult > _uiMaximum)
          uiResult = (uint)_uiMaximum;
        if (uiResult < _uiMinimum)
          uiResult = (uint)_uiMinimum;
        this._uiValue = uiResult;
      }
    }

    /// <summary>
    /// Called when the Minimum property should be reseted
    /// </summary>
    public void ResetMinimum()
    {
      _uiMinimum = 0;
    }
    /// <summary>
    /// Called when the Minimum property should be serialized
    /// </summary>
    /// <returns>True = should  be serialized</returns>
    public bool ShouldSerializeMinimum()
    {
      return _uiMinimum != 0;
    }
    /// <summary>
    /// Represents the minimum for the control
    /// </summary>
    public decimal  Minimum
    {
      get
      {
        return _uiMinimum;
      }
      set
      {
        // Changing a limit pulls the current value inside it and raises ValueChanged only if the
        // value moved.
        if (_uiMinimum != value)
        {
          _uiMinimum = value;
          if (_uiValue < _uiMinimum)
          {
            _uiValue = _uiMinimum;
            OnValueChanged(EventArgs.Empty);
          }
          UpdateEditText();
        }
      }
    }

    /// <summary>
    /// Called when the Maximum property should be reseted
    /// </summary>
    public void ResetMaximum()
    {
      _uiMaximum = UInt32.MaxValue;
    }
    /// <summary>
    /// Called when the Maximum property should be serialized
    /// </summary>
    /// <returns>True = should  be serialized</returns>
    public bool ShouldSerializeMaximum()
    {
      return _uiMaximum != UInt32.MaxValue;
    }
    /// <summary>
    /// Represents the maximum for the control
    /// </summary>
    public decimal  Maximum
    {
      get
      {
        return _uiMaximum;
      }
      set
      {
        if (_uiMaximum != value)
        {
          _uiMaximum = value;
          if (_uiValue > _uiMaximum)
          {
            _uiValue = _uiMaximum;
            OnValueChanged(EventArgs.Empty);
          }
          UpdateEditText();
        }
      }
    }

    /// <summary>
    /// Called when the Increment property should be reseted
    /// </summary>
    public void ResetIncrement()
    {
      this.Increment = 1;
    }
    /// <summary>
    /// Called when the Increment property should be serialized
    /// </summary>
    /// <returns>True = should  be serialized</returns>
    public bool ShouldSerializeIncrement()
    {
      return this.Increment != 1;
    }
    /// <summary>
    /// Called if the control down button is pressed
    /// </summary>
    public override void DownButton()
    {
      this.ValidateEditText();
      this.Value -= this.Increment;
      // The base call follows after this control has already applied its own increment.
      base.DownButton();
    }
    /// <summary>
    /// Called if the control up button is pressed
    /// </summary>
    public override void UpButton()
    {
      this.ValidateEditText();
      this.Value += this.Increment;
      base.UpButton();
    }
    /// <summary>
    /// Represents the text shown for the current value
    /// </summary>
    public override string Text
    {
      get
      {
        if (Hexadecimal)
        {
          return "16#" + Convert.ToString((uint)this._uiValue, 16).ToUpperInvariant();
        }
        return this._uiValue.ToString();
      }
      // The setter ignores assignments; the text comes only from UpdateEditText.
      set
      {
      }
    }
    protected override void UpdateEditText()
    {
      if (Hexadecimal)
      {
        base.Text = "16#" + Convert.ToString((uint)this._uiValue, 16).ToUpperInvariant();
      }
      else
      {
        base.Text = this._uiValue.ToString();
      }
      base.UpdateEditText();
    }
    protected override void ValidateEditText()
    {
      decimal  uiValue = _uiValue;
      ParseValue(base.Text);
      if (uiValue != _uiValue)
      {
        OnValueChanged(EventArgs.Empty);
      }
    }
    /// <summary>
    /// Called when the edit control key pressed
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
    {
      TextBox textBox = (source as TextBox);
      // '#' typed when the text has none yet is handled without the base key-press handler. Enter
      // commits the text, and Escape restores the text from the stored value.
      if (e.KeyChar == '#' && !textBox.Text.Contains("#"))
        return;
      else if (e.KeyChar == '\r')
        this.ValidateEditText();
      else if (e.KeyChar == (char)Keys.Escape)
        this.UpdateEditText();
      base.OnTextBoxKeyPress(source, e);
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
  }
}

/*
 * Wraps a TextBox that checks typed text against a PLC base type given as a string (BYTE, INT,
 * DINT, REAL, BOOL and others) and an optional min/max range. Bad input is marked with an
 * ErrorProvider icon, and the text box is narrowed by the icon's width to make room for it. Init
 * or InitWithCheck must run first to store the type and parse the limits, after which Text
 * validates and commits values set from code. Typing runs an edit cycle: the first KeyDown
 * snapshots the committed value, each TextChanged revalidates and lets an OnValidateInput handler
 * overrule the result, and Return or losing focus with valid input raises OnEndEdit. Callers can
 * also set an external error message, which is shown whenever the range check passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace Lanrovel.PlcDesigner.Common.Gui
{
  public class TextBoxElreViaStyle : System.Windows.Forms.UserControl
  {
    #region Variables
    /// <summary>
    /// Limits parsed by ConvertTo into the base type's CLR type. If either stays null, because it
    /// was not given or did not parse, ValidateInput accepts any text.
    /// </summary>
    object lowLimit = null;
    object highLimit = null;
    /// <summary>
    /// Limit strings exactly as passed to Init, used unchanged in the range error message.
    /// </summary>
    string lowLimitOrg = null;
    string highLimitOrg = null;
    int afterCommaMax = 0;
    /// <summary>
    /// theValue is the last text accepted as valid. oldValue is the committed value captured when
    /// an edit starts, and is used to revert on Escape or on losing focus while invalid.
    /// </summary>
    string theValue = null;
    string parameterBaseType;
    string oldValue = null;

    bool valueValid = false;
    /// <summary>
    /// True from the first KeyDown of an edit until it ends. TextChanged only validates while it is
    /// set.
    /// </summary>
    bool onEditMode = false;
    bool supportHex = false;
    bool externalError = false;
    string externalErrorText;

    CultureInfo cultureInfo;

    private System.Windows.Forms.TextBox textBox;
    private System.Windows.Forms.ErrorProvider errorProvider;
    private System.ComponentModel.IContainer components = null;

    #endregion Variables

    #region Constructor

    public TextBoxElreViaStyle()
    {
      InitializeComponent();
      textBox.LostFocus += new EventHandler(textBox_LostFocus);
    }

    public void Init(string baseType, string minValue, string maxValue, string startValue, bool withHexSupport)
    {
      try
      {
        lowLimitOrg = minValue;
        highLimitOrg = maxValue;
        parameterBaseType = baseType;
        supportHex = withHexSupport;

        // supportHex must already be set here because ConvertTo reads it. With hex support on, a
        // limit of "16#FF" becomes 255; without it the limit fails to parse and stays null.
        if(minValue != null)
          lowLimit = ConvertTo(minValue, baseType);

        if(maxValue != null)
          highLimit = ConvertTo(maxValue, baseType);

        oldValue = startValue;
        theValue = oldValue;
      }
      catch
      {
      }
    }

    public void Init(string baseType, string minValue, string maxValue, string startValue)
    {
      Init(baseType, minValue, maxValue, startValue, false);
    }

    public void InitWithCheck(string baseType, string minValue, string maxValue, string startValue)
    {
      InitWithCheck(baseType, minValue, maxValue, startValue, false);
    }

    /// <summary>
    /// The culture is kept in a field and used for REAL and LREAL parsing, so "1,5" reads as 1.5
    /// under a culture whose decimal separator is a comma.
    /// </summary>
    public void InitWithCheck(string baseType, string minValue, string maxValue, string startValue, CultureInfo cultureInfo)
    {
      this.cultureInfo = cultureInfo;
      InitWithCheck(baseType, minValue, maxValue, startValue, false);
    }

    public void InitWithCheck(string baseType, string minValue, string maxValue, string startValue, bool withHexSupport)
    {
      try
      {
        Init(baseType, minValue, maxValue, startValue, withHexSupport);
        // valueValid is forced true first so that an invalid start value counts as a change in
        // ValidateInput and shows the error icon at once. onEditMode is raised only so that an
        // OnValidateInput handler is consulted.
        valueValid = true;
        onEditMode = true;
        ValidateInput(startValue);
        onEditMode = false;
      }
      catch
      {
      }
    }

    public void ClearExternalErrorProvider()
    {
      // The icon is only cleared while the value is valid; otherwise it carries the range error,
      // which must stay.
      if (valueValid && externalError)
      {
        errorProvider.Clear();
        textBox.Width = this.Width;
      }
      externalError = false;
    }

    public void SetExternalErrorProvider(string errorText)
    {
      // While the value is invalid the message is only stored. ValidateInput shows it later, when
      // the input becomes valid again.
      if (valueValid && (externalError == false || errorText != externalErrorText))
      {
        textBox.Width = this.Width - errorProvider.Icon.Width;
        errorProvider.SetError(textBox, errorText);      
      }
      externalError = true;
      externalErrorText = errorText;
    }
    #endregion Constructor

    #region Properties
    public override string Text
    {
      // Falls back to the last committed value while the current input is invalid, and to an empty
      // string before any value is set.
      get
      {
        if(valueValid == true && theValue != null)
          return theValue.ToString();
        else if(oldValue != null)
          return oldValue.ToString();
        else
          return "";
      }

      set
      {
        // Leaving edit mode first keeps OnValidateInput from being raised for values set from
        // code. It also makes the TextChanged caused by the assignment below skip validation.
        onEditMode = false;
        ValidateInput(value);
        if(valueValid == true)
        {
          theValue = value;
          oldValue = theValue;
        }
        // The box always shows the assigned text, even when it failed validation and was not
        // committed.
        textBox.Text = value;
      }

    }

    public string CurrentDisplayText
    {
      // Raw box content, which unlike Text may be invalid.
      get { return this.textBox.Text; }
    }

    public bool Multiline
    {
      get
      {
        return textBox.Multiline;
      }
      set
      {
        textBox.Multiline = value;

        // Only setting true changes Dock; setting false afterwards leaves the box docked to fill.
        if(value == true)
          textBox.Dock = DockStyle.Fill;
      }
    }

    public int AfterCommaMax
    {
      get
      {
        return afterCommaMax;
      }
      set
      {
        afterCommaMax = value;
      }
    }

    public bool IsValid
    {
      get
      {
        return valueValid;
      }
    }

    public string OldValue
    {
      get { return  oldValue; }
    }

    #endregion Properties

    #region events
    public event EventHandler OnEndEdit;

    private void textBox_LostFocus(object sender, EventArgs e)
    {
      // Invalid input abandons the edit: the stored value reverts to the snapshot, while the box
      // keeps the typed text. Valid input ends the edit and raises OnEndEdit.
      if(valueValid == false)
      {
        if(onEditMode == true)
        {
          onEditMode = false;
          theValue = oldValue;
        }
      }
      else
      {
        EndEdit();
      }
      base.OnLostFocus(e);
    }

    private void textBox_TextChanged(object sender, EventArgs e)
    {
      if(onEditMode == true)
      {
        ValidateInput(textBox.Text);
        if(valueValid == true)
          theValue = textBox.Text;
      }
    }

    private void textBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Only the first key of an edit snapshots the committed value, so later keys do not
      // overwrite the revert point.
      if(onEditMode == false)
        oldValue = theValue;
      onEditMode = true;

      if(e.KeyCode == Keys.Return)
      {
        EndEdit();
      }
      else if(e.KeyCode == Keys.Escape)
      {
        if(onEditMode == true)
        {
          onEditMode = false;
          // Escape reverts the stored value but not the text shown in the box.
          theValue = oldValue;
        }
      }
      base.OnKeyDown(e);
    }

    public delegate void EventHandlerValidateInput(object sender, EventArgsValidateInput e);
    public event EventHandlerValidateInput OnValidateInput;

    /// <summary>
    /// Lets an OnValidateInput handler see the text, overrule the built-in verdict through IsValid
    /// and supply its own message through NewErrorText.
    /// </summary>
    public class EventArgsValidateInput : EventArgs
    {
      public EventArgsValidateInput(string newValue)
      {
        NewValue = newValue;
        NewErrorText = null;
      }

      public bool IsValid { get; set; }

      public string NewValue { get; }

      public string NewErrorText { get; set; }

    };

    #endregion events

    #region member

    //-----------------------------------------------------------------------
    void ValidateInput(string text)
    {
      bool bWasValid = valueValid;

      bool newValueValid = false;

      if((lowLimit == null) || (highLimit == null))
      {
        // Without both limits every text is valid, and the error icon is left as it is.
        valueValid = true;
      }
      else
      {
        if(text == null)
          text = "";

        try
        {
          // Null from ConvertTo means the text does not parse as the base type, for example "300"
          // for BYTE, and counts as invalid.
          object someValue = ConvertTo(text, parameterBaseType);
          if(someValue != null)
          {
            if(lowLimit != null && highLimit != null)
            {
              // The comparison type follows the parsed value: float and double compare as double,
              // UInt16 and UInt32 as UInt32, and the smaller signed and byte types as Int32. The
              // limits were parsed with the same base type, so they convert the same way.
              if(someValue is double || someValue is float)
              {
                double dLowLimit = cultureInfo != null ? Convert.ToDouble(lowLimit, cultureInfo) : Convert.ToDouble(lowLimit);
                double dHighLimit = cultureInfo != null ? Convert.ToDouble(highLimit, cultureInfo) : Convert.ToDouble(highLimit);
                double dParameterValue = cultureInfo != null ? Convert.ToDouble(someValue, cultureInfo) : Convert.ToDouble(someValue);
                if(dParameterValue <= dHighLimit && dParameterValue >= dLowLimit)
                  newValueValid = true;
              }
              else if(someValue is UInt16 || someValue is UInt32)
              {
                if(Convert.ToUInt32(someValue) <= Convert.ToUInt32(highLimit) && Convert.ToUInt32(someValue) >= Convert.ToUInt32(lowLimit))
                  newValueValid = true;
              }
              else if(someValue is Int16 || someValue is Int32 || someValue is Byte || someValue is SByte)
              {
                if(Convert.ToInt32(someValue) <= Convert.ToInt32(highLimit) && Convert.ToInt32(someValue) >= Convert.ToInt32(lowLimit))
                  newValueValid = true;
              }
              else
              {
                // Bool and string values are accepted without a range check.
                newValueValid = true;
              }
            }
            else
            {
              newValueValid = true;
            }
          }
          else
          {
            newValueValid = false;
          }
        }
        catch
        {
          newValueValid = false;
        }

        var eventArgs = new EventArgsValidateInput(text);
        // The handler only runs during an interactive edit. It receives the built-in result and
        // may overrule it.
        if(onEditMode == true && this.OnValidateInput != null)
        {
          eventArgs.IsValid = newValueValid;
          this.OnValidateInput(this, eventArgs);
          newValueValid = eventArgs.IsValid;
        }


        // Icon and width change only when validity flips or a handler gave a message, so repeated
        // valid keystrokes leave them alone. Going from valid to invalid shows the handler's text
        // or the ParameterLimits message built from the original limit strings.
        if(bWasValid != newValueValid || eventArgs.NewErrorText != null)
        {
          if(newValueValid == false)
          {
            textBox.Width = this.Width - errorProvider.Icon.Width;
            string errortext = eventArgs.NewErrorText ?? string.Format(Lanrovel.PlcDesigner.Common.Properties.Resources.ParameterLimits, lowLimitOrg, highLimitOrg);
            errorProvider.SetError(textBox, errortext);
          }
          else
          {
            // On becoming valid, an external error set earlier takes over the icon instead of the
            // icon being cleared.
            if(externalError == false)
            {
              errorProvider.Clear();
              textBox.Width = this.Width;
            }
            else
            {
              textBox.Width = this.Width - errorProvider.Icon.Width;
              errorProvider.SetError(textBox, externalErrorText);
            }
          }
        }
        valueValid = newValueValid;
      }
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// Fires OnEndEdit Event
    /// </summary>
    private void EndEdit()
    {
      // onEditMode is cleared before the event is raised. A LostFocus right after Return then
      // finds the edit already ended, so OnEndEdit is not raised a second time.
      if(!onEditMode || !valueValid)
        return;

      onEditMode = false;
      if(OnEndEdit != null)
        OnEndEdit(this, new EventArgs());
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// Konvertiert ein String in einen ECAD Base Type (angegeben als String).
    /// Bei falschem String wird null zurückgegeben, bei nicht unterstütztem Base Type der String selbst.
    /// </summary>
    /// <param name="strValue">zu wandelnder String</param>
    /// <param name="baseType">Basis Typ, der verwendet werden soll</param>
    /// <returns>der konvertierte Wert als Object, oder null wenn die Wandlung fehlgeschlagen ist</returns>
    private object ConvertTo(string strValue, string baseType)
    {
      try
      {
        // PLC hex literals are rewritten as decimal before the type switch, so "16#1F" becomes
        // "31". Only the later TryParse checks the range, so for BYTE "16#1FF" becomes "511" and
        // yields null.
        if(supportHex)
        {
          if(strValue == null) strValue = "0";
          string strTrimmedValue = strValue.Trim(new char[] { ' ' });
          if(strTrimmedValue.StartsWith("16#") == true)
          {
            ulong longValue;
            if(UInt64.TryParse(strTrimmedValue.Substring(3), System.Globalization.NumberStyles.HexNumber, null, out longValue) == true)
              strValue = longValue.ToString();
          }
        }

        // Type names match case-insensitively. Integer types use TryParse and yield null on
        // failure; REAL and LREAL use Convert, whose format exception is caught below and also
        // yields null.
        switch(baseType.ToUpper())
        {
          case "BYTE":
          case "USINT":
            Byte outByte;
            return (System.Byte.TryParse(strValue, out outByte) ? outByte : (object)null);
          case "SINT":
            SByte outSByte;
            return (System.SByte.TryParse(strValue, out outSByte) ? outSByte : (object)null);
          case "WORD":
          case "UINT":
            UInt16 outUInt16;
            return (System.UInt16.TryParse(strValue, out outUInt16) ? outUInt16 : (object)null);
          case "INT":
            Int16 outInt16;
            return (System.Int16.TryParse(strValue, out outInt16) ? outInt16 : (object)null);
          case "DINT":
            Int32 outInt32;
            return (System.Int32.TryParse(strValue, out outInt32) ? outInt32 : (object)null);
          case "DWORD":
          case "UDINT":
            UInt32 outUInt32;
            return (System.UInt32.TryParse(strValue, out outUInt32) ? outUInt32 : (object)null);
          case "LREAL":
            return cultureInfo != null ? Convert.ToDouble(strValue, cultureInfo) : Convert.ToDouble(strValue);
          case "REAL":
            return cultureInfo != null ? Convert.ToSingle(strValue, cultureInfo) : Convert.ToSingle(strValue);
          // BOOL accepts 0 and 1 as well as true and false as parsed by Boolean.TryParse.
          case "BOOL":
            if(strValue == null) strValue = "0";
            switch(strValue.Trim())
            {
              case "0":
                return false;
              case "1":
                return true;
              default:
                bool boolOut;
                return (System.Boolean.TryParse(strValue, out boolOut) ? boolOut : (object)null);
            }

          // Unknown base types fall through and return the text itself, so their limits and values
          // are strings and skip the range check.
          default:
            break;
        }
      }
      catch
      {
        return null;
      }

      return strValue;
    }

    #endregion member

    #region Component Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.textBox = new System.Windows.Forms.TextBox();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // textBox
      // 
      this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
      this.textBox.Location = new System.Drawing.Point(0, 0);
      this.textBox.Name = "textBox";
      this.textBox.Size = new System.Drawing.Size(241, 20);
      this.textBox.TabIndex = 0;
      this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
      this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // TextBoxElreViaStyle
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.textBox);
      this.Name = "TextBoxElreViaStyle";
      this.Size = new System.Drawing.Size(241, 21);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Component Designer generated code
  }
}

/*
 * Shows a 16x16 status LED as a user control, using a PictureBox docked to fill the control that
 * displays one of five bitmap resources. Setting LedColor stores the enum value and swaps the
 * picture at once, so the image follows the last value assigned. The constructor starts every
 * instance on Green.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Common.Gui
{
  public class  LedControl : System.Windows.Forms.UserControl
  {
    public enum LedColorStyle
    {
      Grey,
      Green,
      Yellow,
      Red,
      Orange,
    };

    #region variables
    /// <summary>
    /// Backing value for LedColor. It is only written through the property, so the picture box is
    /// refreshed on every change.
    /// </summary>
    private LedColorStyle ledColor;

    private System.ComponentModel.IContainer components = null;

    private PictureBox pbLed;
    #endregion variables

    //---------------------------------------------------------
    #region Construcor

    //---------------------------------------------------------
    /// <summary>
    /// default konstruktor
    /// </summary>
    public LedControl()
    {
      InitializeComponent();

      // Overrides the yellow background that InitializeComponent gives the picture box, so the
      // control does not show it.
      pbLed.BackColor = SystemColors.Control;

      // Assigning through the property rather than the field loads the green image. It also
      // matches the DefaultValue attribute, so the designer treats Green as unchanged and does not
      // serialize it.
      LedColor = LedColorStyle.Green;
    }
    #endregion Construcor

    //---------------------------------------------------------
    #region Property

    /// <summary>
    /// Color of the LED (Proberty)
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(LedColorStyle.Green)]
    public LedColorStyle LedColor
    {
      get
      {
        return ledColor;
      }
      set
      {
        ledColor = value;
        SetImage();
      }
    }

    #endregion Property

    //---------------------------------------------------------
    #region private methods


    /// <summary>
    /// Shows the configured Image in the picture box
    /// </summary>
    private void SetImage()
    {
      // Maps each enum member to its bitmap. Grey, and any value outside the five members such as
      // (LedColorStyle)7, falls back to the grey off image.
      if(LedColor == LedColorStyle.Grey)
      {
        pbLed.Image = Lanrovel.PlcDesigner.Common.Properties.Resources.LED_off_grey_16x16;
      }
      else if(LedColor == LedColorStyle.Red)
      {
        pbLed.Image = Lanrovel.PlcDesigner.Common.Properties.Resources.LED_error_red_16x16;
      }
      else if(LedColor == LedColorStyle.Yellow)
      {
        pbLed.Image = Lanrovel.PlcDesigner.Common.Properties.Resources.LED_warning_yellow_16x16;
      }
      else if(LedColor == LedColorStyle.Orange)
      {
        pbLed.Image = Lanrovel.PlcDesigner.Common.Properties.Resources.LED_warning_orange_16x16;
      }
      else if(LedColor == LedColorStyle.Green)
      {
        pbLed.Image = Lanrovel.PlcDesigner.Common.Properties.Resources.LED_on_green_16x16;
      }
      else
      {
        pbLed.Image = Lanrovel.PlcDesigner.Common.Properties.Resources.LED_off_grey_16x16;
      }
    }
    #endregion private methods

    //---------------------------------------------------------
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
    #endregion Component Designer generated code

    //---------------------------------------------------------
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.pbLed = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbLed)).BeginInit();
            this.SuspendLayout();
            // 
            // pbLed
            // 
            this.pbLed.BackColor = System.Drawing.Color.Yellow;
            this.pbLed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbLed.InitialImage = global::Lanrovel.PlcDesigner.Common.Properties.Resources.LED_off_grey_16x16;
            this.pbLed.Location = new System.Drawing.Point(0, 0);
            this.pbLed.Name = "pbLed";
            this.pbLed.Size = new System.Drawing.Size(16, 16);
            this.pbLed.TabIndex = 0;
            this.pbLed.TabStop = false;
            // 
            // LedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbLed);
            this.Name = "LedControl";
            this.Size = new System.Drawing.Size(16, 16);
            ((System.ComponentModel.ISupportInitialize)(this.pbLed)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion Windows Form Designer generated code

  }
}

/*
 * Measures display scaling once by constructing a font-scaled form holding a text box and
 * comparing that text box's size with 100 x 20, then caches the resulting factors for DpiAdapter.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  public sealed class ScalingMeasuringForm : Form
  {    
    private readonly System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox _tbDummyForScaleWithFixedSize100x20Under96dpi;

    /// <summary>Scaling factor determined only once</summary>
    private static SizeF _scalingFactors;

    /// <summary>Flag for scaling factor determined only once</summary>
    private static bool _bScalingFactorsDetermined = false;

    /// <summary>Constructor prepared for singleton usage</summary>
    private ScalingMeasuringForm()
    {
      InitializeComponent();
    }

    /// <summary>Scaling factors</summary>
    public static SizeF ScalingFactors
    {
      get
      {
        // The form is created and disposed only for the measurement, and later calls return the
        // cached factors. The measured ratios are divided by fixed constants. For example, a width
        // of 132 gives 1.32 / 1.32 = 1.0, and a height of 22 gives 1.10 / 1.10 = 1.0.
        if (!_bScalingFactorsDetermined)
        {
          //start measuring - determine only once
          using(var smf = new ScalingMeasuringForm())
          {         
            var scalingFactorWidth = smf._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Width / 100.00f;
            var scalingFactorHeight = smf._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Height / 20.00f;
            _scalingFactors = new SizeF((float)(scalingFactorWidth / 1.32), (float)(scalingFactorHeight / 1.10));            
          }

          _bScalingFactorsDetermined = true;
        }
        return _scalingFactors;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingMeasuringForm));
      this._tbDummyForScaleWithFixedSize100x20Under96dpi = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      resources.ApplyResources(this._tbDummyForScaleWithFixedSize100x20Under96dpi, "_tbDummyForScaleWithFixedSize100x20Under96dpi");
      this._tbDummyForScaleWithFixedSize100x20Under96dpi.Name = "_tbDummyForScaleWithFixedSize100x20Under96dpi";
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tbDummyForScaleWithFixedSize100x20Under96dpi);
      this.Name = "ScalingMeasuringForm";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}

/*
 * Measures how much the window system scales controls at runtime. A hidden form with font-based
 * auto-scaling holds one text box whose size comes from resources. Its actual width and height,
 * divided by 100 and 20, give the scaling factors. They are computed once on first access and
 * cached in static fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Invisible form for determining the needed scaling factors
    /// that change with the OS language OS's font size.
    /// </summary>
    internal sealed class ScalingMeasuringForm : Form
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox _tbDummyForScaleWithFixedSize100x20Under96dpi;

        /// <summary>
        /// Only meaningful once _bScalingFactorsDetermined is true; until then it holds the default
        /// empty size.
        /// </summary>
        private static SizeF _scalingFactors;
        private static Boolean _bScalingFactorsDetermined;

        #endregion

        #region Constructors

        private ScalingMeasuringForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Other methods

        internal static SizeF ScalingFactors
        {
            get
            {
                if (!_bScalingFactorsDetermined)
                {
                    // The form is never shown; it is built only so its text box gets scaled, and
                    // the using block disposes it right after the size is read.
                    using (ScalingMeasuringForm scalingMeasuringForm = new ScalingMeasuringForm())
                    {
                        // Example: a scaled width of 125 gives 1.25, and a scaled height of 25
                        // gives 1.25.
                        float fScalingFactorWidth = (float)scalingMeasuringForm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Width / 100.0f;
                        float fScalingFactorHeight = (float)scalingMeasuringForm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Height / 20.0f;

                        _scalingFactors = new SizeF(fScalingFactorWidth, fScalingFactorHeight);
                    }

                    // Set only after the measurement, so later reads return the cached factors
                    // without creating a form.
                    _bScalingFactorsDetermined = true;
                }

                return _scalingFactors;
            }
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies sizes from resources and sets AutoScaleMode to Font; this font scaling changes
        /// the text box size that ScalingFactors reads.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingMeasuringForm));
            this._tbDummyForScaleWithFixedSize100x20Under96dpi = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _tbDummyForScaleWithFixedSize100x20Under96dpi
            // 
            resources.ApplyResources(this._tbDummyForScaleWithFixedSize100x20Under96dpi, "_tbDummyForScaleWithFixedSize100x20Under96dpi");
            this._tbDummyForScaleWithFixedSize100x20Under96dpi.Name = "_tbDummyForScaleWithFixedSize100x20Under96dpi";
            // 
            // ScalingMeasuringForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tbDummyForScaleWithFixedSize100x20Under96dpi);
            this.Name = "ScalingMeasuringForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

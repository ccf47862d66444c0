using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// This form should be kept in any language that should be supported by visualization.
    /// This form is used as a token for all needed scalings for visualization.
    /// </summary>
    internal sealed class ScalingMeasuringForm : Form
    {
        private IContainer components;

        /// <summary>
        /// This element should retain the same size under DPI value of 96. The element should be in
        /// one of the form's layout containers. This text box is not visible. The locations of all
        /// other elements are anchored or stacked according to the location of this text box.
        /// As the text box size is (if stated mentioned in the designer initializer) retained,
        /// the scaling factors for other controls can be generated now by comparing the layout
        /// container size to the text box size.
        /// </summary>
        private TextBox _tbDummyForScaleWithFixedSize100x20Under96dpi;

        /// <summary>
        /// Scaling factors that remain constant between the language changes.
        /// </summary>
        private static SizeF _scalingFactors;
        /// <summary>
        /// Indicator whether scaling factors were already determined for the scaling measuring form.
        /// </summary>
        private static bool _bScalingFactorsDetermined;

        #region Constructors

        /// <summary>
        /// Creates new instance of the <b>ScalingMeasuringForm</b>.
        /// </summary>
        private ScalingMeasuringForm()
        {
            // The constructor is private, so only ScalingFactors creates instances.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// These are per-axis factors comparing the text box's actual size with its 100x20 size at
        /// 96 dpi. They are measured on first access and cached for the process, so later font, DPI
        /// or language changes do not refresh them.
        /// </summary>
        internal static SizeF ScalingFactors
        {
            get
            {
                if (!_bScalingFactorsDetermined)
                {
                    // The form is only constructed and disposed, never shown. Only the text box
                    // size right after construction is read.
                    using (ScalingMeasuringForm measuringForm = new ScalingMeasuringForm())
                    {
                        // For example, a box sized 150x30 gives factors 1.5 and 1.5, and one sized
                        // 125x20 gives 1.25 and 1.0.
                        float fWidthFactor = 
                            (float)measuringForm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Width / 100;
                        float fHeightFactor =
                            (float)measuringForm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Height / 20;
                        _scalingFactors = new SizeF(fWidthFactor, fHeightFactor);
                    }
                    _bScalingFactorsDetermined = true;
                }
                return _scalingFactors;
            }
        }

        #region Dispose code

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

        #endregion 

        #region Visual studio designer dependent code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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

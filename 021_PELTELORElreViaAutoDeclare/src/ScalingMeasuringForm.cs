using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Provides the scaling factors under the current screen resolution (dpi setting)
	/// by measuring an "1:1 sized" control.
	/// </summary>
	/// <remarks> The rational behind the implementation:
	/// 
	/// A dummy control (e.g. a simple text box) is placed on an empty form. The size of the control
	/// is fixed at design time, and no anchoring is done. Thus, the size (or any other distance) will simply
	/// multiply with the scaling factor at runtime after InitializeComponent().
	/// </remarks>
	internal sealed class ScalingMeasuringForm : Form
	{
		#region UI-Controls

		private System.Windows.Forms.TextBox _tbDummyForScaleWithFixedSize100x20Under96dpi;

		#endregion

		/// <summary>
		/// Private Ctor.
		/// </summary>
		private ScalingMeasuringForm()
		{
			// Applying the designer resources sizes the text box. AutoScaleMode.Font then scales
			// it by the ratio of the current font to the design font.
			this.InitializeComponent();
		}

		private static SizeF _scalingFactors;
		private static bool _bScalingFactorsDetermined = false;

		#region Attribute implementation

		/// <summary>
		/// Get the scaling factors. 
		/// The first call measures the scaling by creating and opening a ScalingMeasuringForm, and disposing it again.
		/// Any subsequent access leads to the cached scaling.
		/// </summary>
		internal static SizeF ScalingFactors
		{
			get
			{
				if (!_bScalingFactorsDetermined)
				{
					using (var scalingForm = new ScalingMeasuringForm())
					{
						// Get the scaling via the width of a textbox whose size is (100 x 20 at 96 dpi) and which does not scale.
						float scaleX = scalingForm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Width / 100f;
						// For example, a 150 x 30 box gives the factors 1.5 and 1.5, and a 100 x
						// 20 box gives 1 and 1.
						float scaleY = scalingForm._tbDummyForScaleWithFixedSize100x20Under96dpi.Size.Height / 20f;
						_scalingFactors = new SizeF(scaleX, scaleY);
					}

					// Set only after a successful measurement, so an exception leaves the flag
					// false and the next access measures again.
					_bScalingFactorsDetermined = true;
				}

				return _scalingFactors;
			}
		}

		#endregion

		#region Forms Designer stuff

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingMeasuringForm));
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

		private System.ComponentModel.IContainer components = null;

		#endregion

		#endregion
	}
}

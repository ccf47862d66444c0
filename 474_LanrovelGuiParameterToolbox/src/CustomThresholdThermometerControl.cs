using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Declared by no part, written from the diagnosis pages that place it: a thermometer whose warning and
	/// maximum marks are the values of two device parameters (the warning threshold and, where the device
	/// has one, the error threshold). The page assigns the parameters; while it is shown, the marks are read
	/// from the device and drawn across the tube.
	/// </summary>
	public class CustomThresholdThermometerControl : ThermometerControl
	{
		private IParameter warningParameter;
		private IParameter maximumParameter;

		/// <summary>Whether the user sets the thresholds here rather than the device parameters; not editable on the pages.</summary>
		public bool IsUserDefinedThreshold { get; set; }

		public ThermometerScaleStyle ThermometerScale { get; set; }

		public decimal? WarningThreshold { get; private set; }

		public decimal? MaximumThreshold { get; private set; }

		public void AssignThresholdParameter(IParameter warningThreshold, IParameter maximumThreshold)
		{
			this.warningParameter = warningThreshold;
			this.maximumParameter = maximumThreshold;
		}

		/// <summary>Reads the threshold parameters' values for the marks.</summary>
		public void SubscribeThresholdParameters()
		{
			var parameterManager = SystemManager.GetService<IParameterManager>();
			this.WarningThreshold = Read(parameterManager, this.warningParameter);
			this.MaximumThreshold = Read(parameterManager, this.maximumParameter);
			this.Invalidate();
		}

		public void UnsubscribeThresholdParameters()
		{
			this.WarningThreshold = null;
			this.MaximumThreshold = null;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int tubeHeight = Math.Max(0, this.Height - this.Font.Height - 4);
			DrawMark(e.Graphics, Pens.Orange, this.WarningThreshold, tubeHeight);
			DrawMark(e.Graphics, Pens.Red, this.MaximumThreshold, tubeHeight);
		}

		private void DrawMark(Graphics graphics, Pen pen, decimal? threshold, int tubeHeight)
		{
			if (threshold.HasValue)
			{
				int y = 2 + tubeHeight - (int)(tubeHeight * Math.Min(100m, Math.Max(0m, threshold.Value)) / 100m);
				graphics.DrawLine(pen, this.Width / 2 - 10, y, this.Width / 2 + 10, y);
			}
		}

		private static decimal? Read(IParameterManager parameterManager, IParameter parameter)
		{
			IParameterResult result = parameter == null || parameterManager == null ? null : parameterManager.Read(parameter);
			return result == null || result.HasError || result.ParameterValue?.Value == null ? (decimal?)null : Convert.ToDecimal(result.ParameterValue.Value);
		}
	}
}

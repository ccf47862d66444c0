namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.FPlot;

	/// <summary>
	/// Implements a fixed scaling scheme.
	/// (Fixed minimum/maximum instead of individual axis scaling)
	/// </summary>
	internal sealed class FixedScaler : IAxisScaler
	{
		/// <summary>Initializes a new instance of the <see cref="FixedScaler"/> class.</summary>
		/// <param name="appearanceSettingsWorkingCopy">The appearance settings working copy.</param>
		internal FixedScaler(IAppearanceSettings appearanceSettingsWorkingCopy)
		{
			_appearanceSettingsWorkingCopy = appearanceSettingsWorkingCopy;
		}

		#region IAxisScaler Members

		/// <summary>Rearrange the axes, recalculate the intervals of the time and value axes. Call <see cref="PlotAxis.SetRange(Interval)"/> to set the calculated ranges.</summary>
		/// <param name="axes">All value and time axes.</param>
		/// <param name="diags">All diagrams.</param>
		/// <remarks><para>
		/// Which axes are time axes can be checked by evaluating the PlotAxis.Type property.
		/// </para></remarks>
		public void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags)
		{
			foreach (PlotAxis axis in axes)
			{
				IAxisSettings2 aS2 = null;
				bool useTickMarkFixedDistance = false;
				if (axis.Type == PlotAxisConfig.EType.TimeAxis)
				{
					axis.SetRange(GetTInterval(axis));
					aS2 = _appearanceSettingsWorkingCopy.TimeAxis as IAxisSettings2;
				}
				else
				{
					// Every value axis gets the same range from the common Y settings, not from
					// its own axis settings.
					axis.SetRange(this.GetYInterval(axis));
					aS2 = _appearanceSettingsWorkingCopy.YAxisCommon as IAxisSettings2;
				}

				// Settings that do not implement IAxisSettings2 carry no tick spacing flag, so the
				// axis falls back to non-fixed spacing; the flag is reset for every axis so none
				// inherits the previous one's value.
				if (aS2 != null)
					useTickMarkFixedDistance = aS2.TickMarkFixedSpacing;
					
				axis.SetUseTickMarkFixedDistance(useTickMarkFixedDistance);
			}
		}
		#endregion

		/// <summary>Gets the interval on time axis.</summary>
		/// <param name="aT">The time axis.</param>
		private Interval GetTInterval(PlotAxis aT)
		{
			IAxisSettings aS = _appearanceSettingsWorkingCopy.TimeAxis;
			Interval i = FPlot.Interval.Identity();

			// Any mode not listed here leaves the identity interval unchanged.
			switch (aS.Mode)
			{
				case EAxisScaleMode.MinMax:
				case EAxisScaleMode.Full:
					// Max keeps the upper bound from dropping below the lower one; MinVal 10 and
					// MaxVal 5 give the interval 10 to 10.
					i = new Interval(aS.MinVal, System.Math.Max(aS.MinVal, aS.MaxVal));
					break;

				case EAxisScaleMode.Range:
					// Range mode always starts at zero; a negative Range is clamped, so Range -3
					// gives 0 to 0.
					i = new Interval(0, System.Math.Max(0, aS.Range));
					break;
			}
			return i;
		}

		/// <summary>Gets the interval on y axis.</summary>
		/// <param name="aY">The value axis.</param>
		private Interval GetYInterval(PlotAxis aY)
		{
			IAxisSettings aS = _appearanceSettingsWorkingCopy.YAxisCommon;
			return new Interval(aS.MinVal, System.Math.Max(aS.MinVal, aS.MaxVal));
		}

		/// <summary>
		/// Appearance- settings working copy
		/// </summary>
		private IAppearanceSettings _appearanceSettingsWorkingCopy;
	}
}

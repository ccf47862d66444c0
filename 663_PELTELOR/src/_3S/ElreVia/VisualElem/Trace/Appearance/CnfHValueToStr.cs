// Written from its caller (CnfH.CnvtAxisSettings, the trace appearance preview's axis configuration): the axis' label
// format, as the axis settings control shows the same values (AxisSettingsControlController.ValueToStr).
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
	internal static partial class CnfH
	{
		/// <summary>The time axis' values as times (in microseconds as long times, else in milliseconds), the value
		/// axis' values as numbers.</summary>
		static ValueToStr GetValueToStr(PlotAxisConfig.EType type, bool bMicroSeconds)
		{
			if (type == PlotAxisConfig.EType.Time)
			{
				if (bMicroSeconds)
					return (dValue, dTickDist) => APEnvironment.TraceConfigurationUtilities.LTimeToStr(dValue, dTickDist);
				return TraceConfigurationUtilitiesWrapper.TimeToStr;
			}
			return (dValue, dTickDist) => APEnvironment.TraceConfigurationUtilities.ValueToStr(dValue, dTickDist);
		}
	}
}

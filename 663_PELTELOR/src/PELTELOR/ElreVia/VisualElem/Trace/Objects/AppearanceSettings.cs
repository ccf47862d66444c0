
/*
 * Groups the appearance of a trace display into three parts: settings for the time axis, for the
 * common Y axis and for the diagram. CreateDefault builds a fully populated instance by asking
 * AxisSettings for the defaults of both axes and DiagramSettings for its own defaults. The public
 * parameterless constructor leaves all three parts null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
	[TypeGuid("{4A4BF179-E738-4478-991D-E96EED876CF5}"), StorageVersion("3.5.1.0")]
	public class AppearanceSettings : GenericObject2, IAppearanceSettings
	{
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("tAxis"), StorageVersion("3.5.1.0")]
		private IAxisSettings _tAxis;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("yAxisCommon"), StorageVersion("3.5.1.0")]
		private IAxisSettings _yAxisCommon;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("diagSettings"), StorageVersion("3.5.1.0")]
		private IDiagramSettings _diagSettings;

		/// <summary>
		/// Leaves all three references null, so each property returns null until its setter assigns
		/// a value.
		/// </summary>
		public AppearanceSettings() { }

		private AppearanceSettings(IAxisSettings tAxis, IAxisSettings yAxisCommon, IDiagramSettings diagSettings)
		{
			this._tAxis = tAxis;
			this._yAxisCommon = yAxisCommon;
			this._diagSettings = diagSettings;
		}

		#region IAppearanceSettings Member

		public IAxisSettings TimeAxis
		{
			set { this._tAxis = value; }
			get { return this._tAxis; }
		}
		public IAxisSettings YAxisCommon
		{
			set { this._yAxisCommon = value; }
			get { return this._yAxisCommon; }
		}
		public IDiagramSettings Diagram
		{
			set { this._diagSettings = value; }
			get { return this._diagSettings; }
		}

		#endregion


		#region static-functions
		internal static IAppearanceSettings CreateDefault()
		{
			// The two axis calls differ only in the EAxis value. That value makes AxisSettings
			// choose 0 to 10000 for the time axis and -12 to 12 for the common Y axis.
			return new AppearanceSettings(AxisSettings.CreateDefault(EAxis.TimeAxis), AxisSettings.CreateDefault(EAxis.YCommon), DiagramSettings.CreateDefault());
		}
		#endregion
	}
}

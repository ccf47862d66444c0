namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Static class holding <see cref="PELTELOR.ElreVia.Utilities.MeasurementTimer"/> members for time measurement in VisualEditor component.
	/// </summary>
	/// <remarks>
	/// See documentation in <see cref="PELTELOR.ElreVia.Utilities.MeasurementTimer"/>.
	/// </remarks>
	public static class MyMeasurement
	{
		/// <summary>
		/// Timer object to measure various partial times.
		/// </summary>
		public static Utilities.MeasurementTimer Timer = new Utilities.MeasurementTimer();
	}
}

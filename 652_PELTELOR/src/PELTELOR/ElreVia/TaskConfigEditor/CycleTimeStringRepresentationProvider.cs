/*
 * Formats a fixed cycle time given in microseconds either as microseconds or as whole
 * milliseconds, with Toggle switching between the two.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal sealed class CycleTimeStringRepresentationProvider : IStringRepresentationProvider
	{
		private readonly long _lCycleTimeMikroseconds;
		private bool _bDisplayMikroseconds;

		internal CycleTimeStringRepresentationProvider(long lCycleTimeMikroseconds, bool bDisplayMikroseconds)
		{
			_lCycleTimeMikroseconds = lCycleTimeMikroseconds;
			_bDisplayMikroseconds = bDisplayMikroseconds;
		}

		internal bool DisplayMikroseconds => _bDisplayMikroseconds;
		/// <summary>
		/// Millisecond text uses integer division, so 1500 gives "1 ms" and 999 gives "0 ms".
		/// </summary>
		public string StringRepresentation => _bDisplayMikroseconds ? string.Format("{0} µs", _lCycleTimeMikroseconds) : string.Format("{0} ms", _lCycleTimeMikroseconds / 1000);
		public void Toggle() { _bDisplayMikroseconds = !_bDisplayMikroseconds; }
	}
}

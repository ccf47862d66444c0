namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Event data is immutable once raised, so every handler sees the same line number and resize
	/// flag.
	/// </summary>
	public class InlineMonitoringEventArgs : System.EventArgs
	{
		private readonly int _nInvalidLine;
		private readonly bool _bNeedWatchBoxSizeChange;

		/// <summary>
		/// The line number is stored as given, without range checks, so handlers must validate it
		/// against the current text.
		/// </summary>
		public InlineMonitoringEventArgs(int nInvalidLine, bool bNeedWatchBoxSizeChange)
		{
			this._nInvalidLine = nInvalidLine;
			this._bNeedWatchBoxSizeChange = bNeedWatchBoxSizeChange;
		}

		/// <summary>
		/// Gets the invalid text line number
		/// </summary>
		public int InvalidLine
		{
			get { return _nInvalidLine; }
		}

		/// <summary>
		/// Gets if the size of Watch Box need be changed
		/// </summary>
		public bool NeedWatchBoxSizeChange
		{
			get { return _bNeedWatchBoxSizeChange; }
		}
	}
}

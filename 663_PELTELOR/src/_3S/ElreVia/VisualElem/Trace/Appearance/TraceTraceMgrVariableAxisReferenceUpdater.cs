/*
 * Two small axis helpers. One is an updater that hands out the variables of the trace packet it
 * was built with and has nothing to commit when the update ends. The other is a plain holder for
 * an axis's scale mode and its min, max and range values.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    sealed class TraceTraceMgrVariableAxisReferenceUpdater : ITraceMgrVariableAxisReferenceUpdater
	{
	    ITraceMgrPacket _traceMgrPacket;
	    
	    internal TraceTraceMgrVariableAxisReferenceUpdater(ITraceMgrPacket traceMgrPacket)
	    {
	        _traceMgrPacket = traceMgrPacket;
	    }

		#region ITraceMgrVariableAxisReferenceUpdater Members

		public ITraceMgrVariable[] BeginUpdate()
		{
			return _traceMgrPacket.Variables;
		}

		/// <summary>
		/// bSomethingChanged is ignored; no write-back step runs for a trace packet.
		/// </summary>
		public void Endpdate(bool bSomethingChanged)
		{
			// do nothing
		}

		#endregion
	}

	/// Holds the "dynamic" settings of an axis: mode, min, max, and range.
	class AxisViewSettings
	{
		public EAxisScaleMode mode;
		public double dTMin, dTMax, dTRange;
		
		public AxisViewSettings(
			EAxisScaleMode m, double dTMin_, double dTMax_, double dTRange_
		) {
			mode = m;
			dTMin = dTMin_;
			dTMax = dTMax_;
			dTRange = dTRange_;
		}

		public AxisViewSettings(AxisViewSettings avs)
			: this(avs.mode, avs.dTMin, avs.dTMax, avs.dTRange)
		{ }
	}
}

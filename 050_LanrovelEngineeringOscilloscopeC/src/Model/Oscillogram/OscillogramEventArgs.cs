/*
 * Event data carrying a single IOscillogram; the private setter keeps it fixed after construction.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
	public class OscillogramEventArgs : EventArgs
	{
		public IOscillogram Oscillogram
		{
			get; private set;
		}

		public OscillogramEventArgs( IOscillogram oscillogram )
		{
			this.Oscillogram = oscillogram;
		}
	}
}

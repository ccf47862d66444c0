/*
 * Event data carrying the chosen SummarizationMethod, DeltaY or RootMeanSquare, set in the
 * constructor and read-only afterwards.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts
{
	public class SummarizationSelectionEventArgs : EventArgs
	{
		public SummarizationMethod SummarizationMethod
		{
			get;
		}

		public SummarizationSelectionEventArgs( SummarizationMethod summarizationMethod )
		{
			this.SummarizationMethod = summarizationMethod;
		}
	}
}

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// The switch that inverts a signal, shown as the check box of its invert bit.
	/// </summary>
	public class InvertBitControl : BitCheckboxControl
	{
		/// <summary>The direction of the signal line the switch sits in.</summary>
		public SignalFlowLayout SignalFlow { get; set; }

		public ButtonLayout AppliedButtonLayout { get; set; }
	}
}

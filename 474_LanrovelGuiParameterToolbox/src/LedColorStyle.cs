namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Colour shown when the LED is on; resources also include grey off and red error images.
	/// </summary>
	public enum LedColorStyle
	{
		Green,
		Yellow,
		Red,
		Orange,
		/// <summary>The c5xx EtherCAT page's name for <see cref="Yellow"/>.</summary>
		Warning = Yellow,
		// The i5xx diagnosis pages' (118) LED for a set value.
		ValueOn = Green,
		/// <summary>Green when on and red when off (the i500 safety diagnosis page's, 307).</summary>
		RedGreenHighLow = 4
	}
}

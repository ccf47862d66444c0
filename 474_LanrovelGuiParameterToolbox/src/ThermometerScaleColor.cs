/*
 * Three scale colours valued 0 to 2, where Black, being 0, is the default value.
 */
namespace Lanrovel.Gui.ParameterToolbox
{
	public enum ThermometerScaleColor
	{
		Black,
		Yellow,
		Red
	}
}

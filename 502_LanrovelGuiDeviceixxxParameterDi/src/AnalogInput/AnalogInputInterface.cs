/*
 * Selects an analog input channel. None is zero and is the default selection.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogInput
{
  public enum AnalogInputInterface
  {
    None,
    AnalogInput1,
    AnalogInput2
  }
}

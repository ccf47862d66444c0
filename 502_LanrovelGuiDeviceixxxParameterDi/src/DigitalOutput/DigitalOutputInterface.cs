/*
 * Output selector in which None is 0, Relay is 3 and DigitalOutput3 is 4.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput
{
  public enum DigitalOutputInterface
  {
    None,
    DigitalOutput1,
    DigitalOutput2,
    Relay,
    DigitalOutput3,
    DigitalOutput4
  }
}

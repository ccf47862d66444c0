/*
 * Carries one device's identity strings and parameter view, which the report maker prints as one
 * section.
 */
using System.Data;

namespace Lanrovel.Gui.PrintParameterList
{
  internal class DeviceData
  {
    public string Type { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public DataView ParameterList { get; set; }
    public string AddressPath { get; set; }
  }
}

/*
 * Lets a service adjust parameter text for printing, with one hook over a device's parameter set
 * and one string hook per printed column.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Interface implemented by services that allow to modify the value of a parameter for printing 
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceParameterPrintFactory
  {
    bool ChangeDevicePrintParameters(IDeviceObject device, IParameterSet paramSet);
    /// <summary>
    /// Each string hook gets the parameter, its data element and the unmodified text in stOriginal,
    /// and returns the text to print.
    /// </summary>
    string Value(IParameter parameter, IDataElement dataElement, string stOriginal);
    string VisibleName(IParameter parameter, IDataElement dataElement, string stOriginal);
    string DefaultValue(IParameter parameter, IDataElement dataElement, string stOriginal);
    string Unit(IParameter parameter, IDataElement dataElement, string stOriginal);
    string Description(IParameter parameter, IDataElement dataElement, string stOriginal);
    string BaseType(IParameter parameter, IDataElement dataElement, string stOriginal);
  }
}

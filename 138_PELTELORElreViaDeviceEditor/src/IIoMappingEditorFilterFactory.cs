/*
 * Describes a named I/O mapping editor filter: whether it is offered for a parameter set, and a
 * test per parameter and data element.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	[ReleasedInterface]
	public interface IIoMappingEditorFilterFactory
	{
    bool ShowFilter(IDeviceObject device, IParameterSet paramSet);
    string FilterName { get; }
    bool FilterChannel(IDeviceObject device, IParameterSet parameterSet, IParameter parameter, IDataElement dataElement);
    bool MatchSubElements { get; }
  }
}

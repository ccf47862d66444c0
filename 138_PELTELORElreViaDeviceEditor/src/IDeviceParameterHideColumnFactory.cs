using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Interface implemented by services that allow to declare an generic editor column as hideable
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceParameterHideColumnFactory
	{
		/// <summary>
		/// Sets bHideColumn to true to hide the given column for the IO provider; the int return is
		/// a status result.
		/// </summary>
		int HideEditorColumn(IIoProvider ioProvider, GenericEditorColumn columnToShow, out bool bHideColumn);
	}
}

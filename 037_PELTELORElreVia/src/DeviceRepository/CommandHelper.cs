using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Commands of the device repository dialog.
	/// </summary>
	internal static class CommandHelper
	{
		/// <summary>
		/// Saves the installed description of the device to a file the user chooses.
		/// </summary>
		internal static void ExportDevDesc(IDeviceIdentification deviceId)
		{
			IRepositorySource source;
			if (APEnvironment.DeviceRepository.GetDevice(deviceId, out source) == null)
			{
				return;
			}
			string stPath = FileSystemRepository.GetPath(source, deviceId);
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = Strings.AllDeviceDescriptionConverter_Filter;
				dialog.FileName = FileSystemRepository.EscapeString(deviceId.Id) + ".xml";
				if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					LongPathFile.Copy(stPath, dialog.FileName, true);
				}
			}
		}
	}
}

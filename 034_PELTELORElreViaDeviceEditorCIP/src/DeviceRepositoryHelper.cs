/*
 * Installs device descriptions from a file. An EDS converter is created and imports the file
 * opened through AuthFile, and each description it yields is written to a memory stream and
 * imported into the first source of the device repository. If the converter cannot be created or
 * the import fails, the error is reported through the message service and the method returns
 * false. Once the import succeeds, it returns true even if single descriptions fail to install.
 */
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	public static class DeviceRepositoryHelper
	{
		public static bool InstallDevice(string stFileName)
		{
			IDeviceDescriptionConverter eneConverter;
			try
			{
				eneConverter = APEnvironment.CreateEdsDeviceDescriptionConverterFactory().Create();
			}
			catch(System.Exception e)
			{
				APEnvironment.MessageService.Error(string.Format("Could not create the Device description converter '{0}': {1}", APEnvironment.EdsDeviceDescriptionConverterFactoryTypeGuid, e.Message), "DeviceDescriptionConverterError");
				return false;
			}
			bool bOk;
			try
			{
				using (var afsDev = AuthFile.OpenRead(stFileName))
				{
					bOk = eneConverter.Import(afsDev, stFileName);
				}
				if (!bOk)
				{
					APEnvironment.MessageService.Error(string.Format("Could not import Device file '{0}'", stFileName), "ImportError");
					return false;
				}
			}
			catch(System.Exception e)
			{
				APEnvironment.MessageService.Error(string.Format("Could not import Device file '{0}': {1}", stFileName, e.Message), "ImportError");
				return false;
			}
			// Descriptions are installed one at a time; an exception on one is swallowed so the
			// remaining ones are still tried.
			for (int i = 0; i < eneConverter.DeviceDescriptionCount; i++)
			{
				try
				{
					MemoryStream stmDesc = new MemoryStream();
					eneConverter.GetDeviceDescription(i, stmDesc);

					// Rewinds the stream that GetDeviceDescription just filled, so ImportDevice
					// reads it from the start.
					stmDesc.Position = 0;
					// The directory holding stFileName is passed along with each description.
					var stImportDirectory = System.IO.Path.GetDirectoryName(stFileName);
					APEnvironment.DeviceRepository.ImportDevice(stmDesc, APEnvironment.DeviceRepository.Sources[0], stImportDirectory);
				}
				catch { }
			}
			return true;
		}
	}
}

using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Model;
using Lanrovel.Engineering.Device9400.Strategies.DeviceFiles;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
	/// <summary>
	/// Provides information and access to the parameters of the device application installed on the device.
	/// </summary>
	internal class DeviceApplicationParameterValues : IDeviceApplicationParameterValues
	{
		private const string ParameterSetFileName = "Par000.psf";

		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		public object Context
		{
			get;
			set;
		}

		/// <summary>
		/// Returns true, if a "binary parameter set file" (*.psf) with user-defined parameter values exists for the given device application.
		/// </summary>
		/// <param name="deviceApplication"></param>
		/// <returns></returns>
		public bool BinaryParameterSetFileExists(IDeviceApplication deviceApplication)
		{
			var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
			// The file name is fixed, so only the parameter set stored as Par000.psf is ever
			// detected.
			var result = builder.FileExists(deviceApplication, ParameterSetFileName, FileType.Undefined);
			return result;
		}

		/// <summary>
		/// Extracts parameter values from the "binary parameter set file" (*.psf) stored in a given device application.
		/// </summary>
		/// <param name="deviceApplication"></param>
		/// <returns></returns>
		public IEnumerable<IParameterValue> GetParameterValuesFromBinaryParameterSetFile(IDeviceApplication deviceApplication)
		{
			ICollection<IParameterValue> result;

			// Opening is not guarded by the existence check above; callers are expected to test
			// BinaryParameterSetFileExists first.
			using (var stream = SystemManager.GetService<IDeviceApplicationBuilder>().OpenFile(deviceApplication, ParameterSetFileName, FileType.Undefined))
			{
				result = new List<IParameterValue>();
				using (var binaryReader = new BinaryReader(stream))
				{
					// Context may not be a device, in which case the reader receives null.
					var values = new PsfFileReader().ReadLesParameterValues(binaryReader, Context as IDevice);
					foreach (var value in values)
					{
						// Null and invalid entries are dropped, so the result may be empty but
						// never contains null.
						if (value != null && value.IsValid)
						{
							result.Add(value);
						}
					}
					binaryReader.Close();
				}
				stream.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns true, if a parameter defined as "not in hardware config group" may nevertheless affect communication.
		/// </summary>
		public bool DownloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined
		{
			// Both flags are always true, so downloads are treated as possibly affecting
			// communication and motor even without a parameter group.
			get { return true; }
		}

		/// <summary>
		/// Returns true, if a parameter defined as "not in hardware config group" may nevertheless affect motor control.
		/// </summary>
		public bool DownloadDataAffectsMotorEvenIfParameterGroupIsUndefined
		{
			get { return true; }
		}

	}
}

/*
 * Picks a function-strategy implementation for a device context from the requested interface type
 * and from the device family the context belongs to. GetFunctionStrategy first runs the two
 * description-based prefix tests and serves the logbook and factory-settings variants for those
 * families. Any other request, or a context failing both tests, falls through to the injected
 * isMatchingDeviceType predicate and its longer chain of type comparisons. Combinations with no
 * branch yield null.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
//DAF using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionExtensions;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;
using System;
using System.ComponentModel.Composition;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
	internal class FunctionStrategyFactory : IFunctionStrategyFactory
	{
		/// <summary>
		/// Supplied by the creator and decides whether a context belongs to this add-in's device
		/// family. It gates the second chain in GetFunctionStrategy and is also passed to the
		/// export extension.
		/// </summary>
		readonly Func<object, bool> isMatchingDeviceType;

		public FunctionStrategyFactory(Func<object, bool> isMatchingDeviceType)
		{
			this.isMatchingDeviceType = isMatchingDeviceType;
			// Resolved once at construction, so the description service must already be registered
			// with SystemManager when the factory is built. Both prefix tests reuse it.
			this.DescriptionManager = SystemManager.GetService<IDescriptionManager>();
		}

		public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
		{
			// Only logbook and factory-settings requests are answered here. For any other
			// TStrategyType, a device passing these tests still reaches the predicate check below
			// and can get the generic strategies if the predicate accepts it.
			if (Is8400Baseline(context) || Is8400Motec(context))
			{
				if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions.ILogbookFunctionExtension))
				{
					// Each request builds a new instance and nothing is cached, so every caller
					// gets its own object with Context set to the passed value.
					return new LogbookFunctionExtension8400Baseline { Context = context } as TStrategyType;
				}

				 if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions.IFactorySettingsFunctionExtension))
				{
					return new FactorySettingsFunctionExtension8400Baseline { Context = context } as TStrategyType;
				}
			}

			if (isMatchingDeviceType(context))
			{
				if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions.ILogbookFunctionExtension))
				{
					return new LogbookFunctionExtension8400 { Context = context } as TStrategyType;
				}
				else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions.IFactorySettingsFunctionExtension))
				{
					return new FactorySettingsFunctionExtension8400 { Context = context } as TStrategyType;
				}
				else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Device.Contracts.FunctionStrategies.IDeviceDescriptionStatusExtension))
				{
					// Here and in the other branches that cast to IDevice, context must be an
					// IDevice, because the explicit cast throws InvalidCastException otherwise.
					// Branches that assign Context directly keep the raw object.
					return new DeviceDescriptionStatusExtension { Device = (IDevice)context } as TStrategyType;
				}
				else if (typeof(TStrategyType) == typeof(Lanrovel.Gui.FunctionExtensions.IExportDataFunctionExtension))
				{
					// The export extension receives the same predicate this factory was built
					// with, so both use one device-family test.
					return new Lanrovel.AddIn.Device8400.FunctionExtensions.Export.ExportDataFunctionExtension(this.isMatchingDeviceType) { Context = context } as TStrategyType;
				}
                else if (typeof(TStrategyType) == typeof(Lanrovel.Gui.FunctionExtensions.IImportDataFunctionExtension))
                {
                    return new ImportDataFunctionExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Motor.Contracts.Services.IMotorCommissioningWithPresetValuesExtension))
				{
                    return new MotorCommissioningWithPresetValuesExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Motor.Contracts.Services.IMotorThermalSensorCommissioningExtension))
				{
                    return new MotorThermalSensorCommissioningExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Encoder.Contracts.Services.IFeedbackCommissioningExtension))
                {
                    return new FeedbackCommissioningExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions.IApplicationFilesTransferExtension))
                {
                    return new ApplicationFilesTransferExtension() { Device = (IDevice)context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Gui.FunctionExtensions.IIdentificationObjectsFunctionExtension))
                {
                    return new IdentificationObjectsDeviceTypeKey() { Context = (IDevice)context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Gui.DataTransfer.IDeviceApplicationUpload))
				{
					return new DeviceApplicationUpload() { Context = (IDevice)context } as TStrategyType;
				}
                else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Device.Contracts.FunctionStrategies.IResetErrorFunctionStrategy))
				{
					return new ResetErrorStrategy() { Context = context } as TStrategyType;
				}
				else if (typeof(TStrategyType) == typeof(Lanrovel.Engineering.Motor.Contracts.Services.IMotorMonitoringExtension))
				{
					return new MotorMonitoringExtension { Context = context } as TStrategyType;
				}
			}
			// Reached when neither family test nor the predicate matched, or when the requested
			// type has no branch. For the class-constrained TStrategyType this is null, so callers
			// must handle a missing strategy.
			return default(TStrategyType);
		}

		IDescriptionManager DescriptionManager { get; }

		/// <summary>
		/// Returns true if this function strategy factory applies for a device of base device type 84AF
		/// </summary>
		bool Is8400Baseline(object context)
		{
			// A non-device context, a device without a description or an empty encoded type each
			// count as not matching.
			IDevice device = context as IDevice;
			if (device == null)
			{
				return false;
			}

			IDeviceDescription description = this.DescriptionManager.GetDescription(device);
			if (description == null)
			{
				return false;
			}

			string deviceType = description.Identity.EncodedType;

			if (string.IsNullOrEmpty(deviceType))
			{
				return false;
			}

			// Case-insensitive ordinal prefix test: "e84afgb" followed by any suffix matches,
			// while a type differing in any of the first seven characters does not.
			return deviceType.StartsWith("E84AFGB", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns true if this function strategy factory applies for a device of object type MOTEC
		/// </summary>
		bool Is8400Motec(object context)
		{
			IDevice device = context as IDevice;
			if (device == null)
			{
				return false;
			}

			IDeviceDescription description = this.DescriptionManager.GetDescription(device);
			if (description == null)
			{
				return false;
			}

			string deviceType = description.Identity.EncodedType;

			if (string.IsNullOrEmpty(deviceType))
			{
				return false;
			}

			// Same checks as Is8400Baseline with a different prefix. Each call fetches the
			// description again, so GetFunctionStrategy can query the description manager twice
			// per request.
			return deviceType.StartsWith("E84DFGV", StringComparison.OrdinalIgnoreCase);
        }
	}
}

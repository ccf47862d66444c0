using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;
using IIdentificationObjectsFunctionExtension = Lanrovel.Gui.FunctionExtensions.IIdentificationObjectsFunctionExtension;

namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions
{
    using AddIn.DeviceI700Base;

    /// <summary>
    /// Creates a strategy only for i700 contexts, so any other device type gets null for every
    /// strategy type.
    /// </summary>
    public class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        private readonly I700EncodedTypeEquator i700EncodedType = new I700EncodedTypeEquator();

        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // This check runs before the type dispatch, so even a supported strategy type yields
            // null for a non-i700 context.
            if (!i700EncodedType.IsI700(context))
                return null;

            // Each branch compares the exact requested interface type, and an unlisted type falls
            // through to null.
            if (typeof(TStrategyType) == typeof(IParameterFileExtension))
                return new ParameterSetTransferExtension { Context = context } as TStrategyType;

#if DEVICEI700_EXTENSIONS
            if (typeof(TStrategyType) == typeof(IFactorySettingsFunctionExtension))
                return new FactorySettingsFunctionExtensioni700 { Context = context } as TStrategyType;
#endif

            if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
                return new IdentificationObjectsCanOpen { Context = context as IDevice } as TStrategyType;

#if DEVICEI700_EXTENSIONS
            if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
                return new ExportErrorTextDataExtension { Context = context as IDevice } as TStrategyType;
#endif

            if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                return new ResetErrorStrategy { Context = context as IDevice } as TStrategyType;

#if DEVICEI700_EXTENSIONS
            if (typeof(TStrategyType) == typeof(IDriveFaultStrategy))
                return new DriveFaultFunctionStrategy { Context = context as IDevice } as TStrategyType;
#endif

            return null;
        }
    }
}

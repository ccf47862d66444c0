namespace Lanrovel.AddIn.Device8200.FunctionExtensions
{
    using System;
    using Engineering;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Engineering.Device.Contracts.FunctionStrategies;
    using Engineering.FunctionExtensionLibrary.IdentificationObjects;
    using Gui.FunctionExtensions;
    using Model.Device;

    /// <summary>
    /// provides instances of function strategies.
    /// </summary>
    internal class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        /// <summary>
        /// An instance of a method that can check a given object for a certain device type.
        /// </summary>
        private readonly Func<object, bool> _isMatchingDeviceType;


        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionStrategyFactory"/> class.
        /// </summary>
        /// <param name="isMatchingDeviceType">An instance of a method that can check a given object for a certain device type.</param>
        public FunctionStrategyFactory(Func<object, bool> isMatchingDeviceType)
        {
            _isMatchingDeviceType = isMatchingDeviceType;
        }


        /// <inheritdoc />
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context)
            where TStrategyType : class, IFunctionStrategy
        {
            // The device check runs before anything else, so a context for another device model
            // gets null for every strategy type.
            if (!_isMatchingDeviceType(context))
            {
                return null;
            }

            // The as cast yields null when the context is not an IDevice; the description strategy
            // then receives a null Device.
            var device = context as IDevice;

            // function strategy for FE update warning
            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
            {
                // The as cast only succeeds because the requested type was matched just above; a
                // mismatch would yield null.
                return new DeviceDescriptionStatusExtension { Device = device } as TStrategyType;
            }

            // function strategy for showing identification objects page
            if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
            {
                return new IdentificationObjectsEkz { Context = context } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
            {
                // Only Context is set here; ResetError takes its device from the call argument
                // instead.
                return new ResetErrorStrategy() { Context = context } as TStrategyType;
            }

            // Any strategy type not listed above is unsupported for this device, signalled by
            // null.
            return null;
        }
    }
}

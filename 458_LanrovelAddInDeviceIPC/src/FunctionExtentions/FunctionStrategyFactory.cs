/*
 * Hands out the add-in's function strategies for a context. When the isMatchingDeviceType
 * predicate accepts the context, a request for ILogbookFunctionExtension, IParameterListExtension
 * or IParameterMenuExtension gets a new instance with Context set, and any other request gets
 * null. Every call builds a fresh object, so each logbook extension owns its own LogReader.
 */
using System;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceIPC.FunctionExtensions;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.ParameterList;

namespace Lanrovel.AddIn.DeviceIPC.FunctionExtentions
{
    internal class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        private readonly Func<object, bool> isMatchingDeviceType;

        public FunctionStrategyFactory(Func<object, bool> isMatchingDeviceType)
        {
            this.isMatchingDeviceType = isMatchingDeviceType;
        }

        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // Checked first, so no strategy is built for a context the predicate rejects.
            if (!isMatchingDeviceType(context))
            {
                return default(TStrategyType);
            }

            // An exact type comparison: asking for a base or derived interface of these falls
            // through to null.
            if (typeof(TStrategyType) == typeof(ILogbookFunctionExtension))
            {
                return new LogbookFunctionExtensionIPC { Context = context } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IParameterListExtension))
            {
                return new ParameterListExtension { Context = context } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
            {
                return new ParameterMenuExtension { Context = context } as TStrategyType;
            }

            return default(TStrategyType);
        }
    }
}

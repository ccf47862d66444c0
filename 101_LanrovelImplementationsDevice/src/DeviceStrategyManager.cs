/*
 * Resolves strategy instances for a device or a device description. The strategy name comes from
 * the interface type or its StrategyAttribute, the implementation names come from the device's
 * LXD, and SystemManager is asked for the first name that yields an instance. Instances are cached
 * per key object and interface type under a lock, so a failed lookup stores nothing and is tried
 * again on the next call. The device overload also writes the device into a writable Device
 * property of the strategy. The two Add methods forward registrars and function strategy factories
 * and return the manager for chaining.
 */
using System;
using System.Collections.Generic;
using DorsaVo;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Device
{
    /// <summary>
    /// Hands out the strategy that the LXD description of a device names for a strategy interface
    /// (its StrategyList, else its AdapterUsing entry); the candidates are the implementations the
    /// registrars registered with <see cref="SystemManager.RegisterStrategyComponent{TStrategy, TImplementation}"/>.
    /// One instance per device (or description) and interface is created and kept.
    /// </summary>
    public class DeviceStrategyManager : IDeviceStrategyManager
    {
        /// <summary>
        /// The outer key is the IDevice or IDeviceDescription object itself, matched by its Equals
        /// and GetHashCode; the inner key is the strategy interface type. This class never removes
        /// entries.
        /// </summary>
        private readonly Dictionary<object, Dictionary<Type, object>> strategies = new Dictionary<object, Dictionary<Type, object>>();

        private ILxdDescriptionManager lxdDescriptionManager;

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set
            {
                this.lxdDescriptionManager = value;
            }
        }

        public T GetStrategy<T>(IDevice device) where T : class
        {
            if (device == null)
            {
                return null;
            }

            // The LXD is passed as a delegate so it is looked up only when no instance is cached
            // yet; a null LxdDescriptionManager yields a null LXD and therefore a null strategy.
            T strategy = this.GetStrategy<T>(device, () => this.LxdDescriptionManager?.GetLxd(device));
            // Device strategies work on the device they were handed out for.
            var deviceProperty = strategy?.GetType().GetProperty("Device", typeof(IDevice));
            // Only a property named Device of type IDevice with a setter is written. This also
            // runs for cached instances, writing the same device again.
            if (deviceProperty != null && deviceProperty.CanWrite)
            {
                deviceProperty.SetValue(strategy, device, null);
            }

            return strategy;
        }

        public T GetStrategy<T>(IDeviceDescription deviceDescription) where T : class
        {
            if (deviceDescription == null)
            {
                return null;
            }

            // The LXD is found by casting the description to IDescription and taking its Device
            // part; strategies obtained this way get no Device property set.
            return this.GetStrategy<T>(deviceDescription, () => this.LxdDescriptionManager?.GetLxd((IDescription)deviceDescription)?.Device);
        }

        public IDeviceStrategyManager AddDeviceStrategies(IDeviceStrategiesRegistrar registrar)
        {
            registrar.RegisterDeviceStrategies();
            return this;
        }

        public IDeviceStrategyManager AddFunctionStrategyFactory(IFunctionStrategyFactory factory)
        {
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(factory);
            return this;
        }

        private T GetStrategy<T>(object key, Func<LXDDevice> getLxd) where T : class
        {
            lock (this.strategies)
            {
                Dictionary<Type, object> strategiesOfKey;
                if (!this.strategies.TryGetValue(key, out strategiesOfKey))
                {
                    // The inner map is created before the strategy is known, so a key whose
                    // creation failed keeps an empty map.
                    this.strategies[key] = strategiesOfKey = new Dictionary<Type, object>();
                }

                object strategy;
                if (!strategiesOfKey.TryGetValue(typeof(T), out strategy))
                {
                    // getLxd runs inside the lock, so LXD lookups and strategy creation are
                    // serialized across all keys; a null result is not stored and is retried on
                    // the next call.
                    strategy = CreateStrategy<T>(getLxd());
                    if (strategy != null)
                    {
                        strategiesOfKey[typeof(T)] = strategy;
                    }
                }

                return (T)strategy;
            }
        }

        /// <summary>
        /// The first implementation name of the description that a registrar registered wins.
        /// </summary>
        private static T CreateStrategy<T>(LXDDevice lxd) where T : class
        {
            if (lxd == null)
            {
                return null;
            }

            // The default name is the interface type name, for example ISTOState. Any
            // StrategyAttribute with a non-null Name replaces it, and with several attributes the
            // last non-null name wins.
            string strategyName = typeof(T).Name;
            foreach (var attribute in typeof(T).GetCustomAttributes(typeof(StrategyAttribute), false))
            {
                strategyName = ((StrategyAttribute)attribute).Name ?? strategyName;
            }

            // StrategyList takes precedence. AdapterUsing is consulted only when StrategyList is
            // absent or returns null for the name, so an empty list from StrategyList does not
            // fall back.
            IList<string> implementationNames = lxd.StrategyList?.GetStrategyImplementationNames(strategyName);
            if (implementationNames == null)
            {
                string serviceImplementation = lxd.AdapterUsing?.GetServiceImplementation(strategyName);
                implementationNames = serviceImplementation == null ? new string[0] : new[] { serviceImplementation };
            }

            foreach (string implementationName in implementationNames)
            {
                // Names for which SystemManager.GetStrategy returns null are skipped; with names A
                // and B where only B yields an instance, B's instance is returned.
                T strategy = SystemManager.GetStrategy<T>(implementationName);
                if (strategy != null)
                {
                    return strategy;
                }
            }

            return null;
        }
    }
}

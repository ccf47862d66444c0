/*
 * Holds per-device data for manual control: the display name, and the axes and movement functions,
 * which are built on first use from the strategy access passed in. GetFunctions, Dispose and
 * StopAllBlocking share the same function array. StopAllBlocking blocks the caller until every
 * active function has reported its release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine.Provider;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Model.Device;
namespace Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine
{
    internal class AxisInformation : IAxisInformation
    {
        public AxisInformation(int number, string name)
        {
            this.Number = number;
            this.DisplayName = name;
        }

        public string DisplayName { get; }

        public int Number { get; }
    }

    internal class DeviceInformation: IDeviceInformation
    {
        private readonly Lazy<IAxisInformation[]> axisData;
        private readonly Lazy<IDeviceFunction[]> movementFunctions;

        public DeviceInformation(IRemoteControl parent, IDevice device, IStrategyAccess strategyAccess, IDeviceDisplayInfoProvider displayProvider)
        {
            Control = parent;
            Device = device;
            DeviceDisplayName = GetDeviceDisplayName(device, displayProvider);
            // Gives an empty array when there is no strategy access or no device; otherwise
            // GetMovements runs once and its result is kept.
            movementFunctions = new(() => strategyAccess != null && Device != null
                                              ? [.. strategyAccess.GetMovements(this)]
                                              : Array.Empty<IDeviceFunction>());
            // Axes are wrapped and sorted by Number, so axes reported as 2, 0, 1 come back as 0,
            // 1, 2.
            axisData = new(()=> strategyAccess.GetAxes(Device).Select(e => new AxisInformation(e.Number, e.Name)).OfType<IAxisInformation>().OrderBy(e => e.Number).ToArray());
        }

        public IRemoteControl Control { get; }
        public IDevice Device { get; }

        public string DeviceDisplayName { get; }

        public void Dispose()
        {
            foreach (var function in this.movementFunctions.Value)
            {
                function.Dispose();
            }
        }

        public IEnumerable<IAxisInformation> GetAxisData()
        {
            return axisData.Value;
        }

        public IEnumerable<IDeviceFunction> GetFunctions()
        { 
            return movementFunctions.Value;
        }

        public void StopAllBlocking()
        {
            // Only functions whose mode is not Off are released; the rest are left alone.
            IDeviceFunction[] functions = [.. this.movementFunctions.Value.Where(e => e.OperationMode != DeviceOperationMode.Off)];

            int counter = functions.Length;
            // Without this return, Wait below would never be signalled, because no callback would
            // run.
            if (counter == 0)
            {
                return;
            }

            var resetEvent = new ManualResetEventSlim(false);

            foreach (IDeviceFunction function in functions)
            {
                // Each completion callback decrements the shared counter atomically. The callback
                // that brings it to zero sets the event; with three functions, that is the third
                // one.
                function.ReleaseAsync(() =>
                {
                    if (Interlocked.Decrement(ref counter) == 0)
                        resetEvent.Set();
                });
            }

            resetEvent.Wait();
        }

        /// <summary>
        /// Prefers the provider's display text. If the provider is missing, throws or returns blank
        /// text, the device's own DisplayName is used, and that may itself be null.
        /// </summary>
        private static string GetDeviceDisplayName(IDevice dev, IDeviceDisplayInfoProvider p)
        {
            string text = "";
            try
            {
                text = p?.GetDeviceDisplayInfo(dev)?.DisplayText;
            }
            catch
            {
                text = dev?.DisplayName;
            }
            finally
            {
                if (string.IsNullOrWhiteSpace(text))
                    text = dev?.DisplayName;
            }

            return text;
        }
    }
}

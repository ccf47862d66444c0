/*
 * Adds speed limits, speed values and unit, live speed changes, electrical current lookup and
 * start to a device function; StartAsync reports success only through its callback, which the view
 * model uses to start timers.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication
{

    using System;

    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

    public interface IFunctionController
        : IDeviceFunction,
          IDisposable
    {

        double MaxSpeed { get; }

        double MinSpeed { get; }

        void GetElectricalCurrentData(Action<ElectricalCurrentInfo> callback);

        string GetSpeedUnit();

        double[] GetSpeedValues();

        void SetSpeed(double speedValue);

        void StartAsync(double speedValue, double electricalCurrent, Action successCallback);

    }

}

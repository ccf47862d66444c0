/*
 * Declares the test-movement strategy for a reversing drive: it extends IManualMovementBase with
 * speed and revolution settings, Run and a next-movement trigger, and SpeedChanged reports running
 * state and speed through SpeedChangedEventArgs.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using System;

    [Strategy]
    public interface ITestMovement : IManualMovementBase, IDeviceStrategy
    {
        /* Events */
        event EventHandler<SpeedChangedEventArgs> SpeedChanged;

        int GetConfiguredSpeed();

        /* Qualities */
        void GetRevolutionBorders(out double min, out double max);

        float GetRevolutions();

        void GetSpeedBorders(out int min, out int max);

        /// <summary>
        /// Returns whether the drive is running and hands back the speed through the out parameter.
        /// </summary>
        bool GetIsRunning(out int speed);

        bool IsSupported();

        /* Commands */
        void Run(int axisNumber, System.Threading.CancellationToken cancelToken);

        void SetConfiguredSpeed(int value);

        void SetRevolutions(float value);

        void TriggerNextMovement();

        void Unsubscribe();
    }
}

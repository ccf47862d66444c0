/*
 * Declares the manual-control strategy for rotation indication: it adds to IManualMovementBase
 * speed limits, selectable speed values and units, reading and setting of electrical current, and
 * a Run that takes the speed directly.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;

    [Strategy]
    public interface IManualControl : IManualMovementBase, IDeviceStrategy
    {
        string ElectricalUnit
        {
            get;
        }

        double MaxSpeed
        {
            get;
        }

        double MinSpeed
        {
            get;
        }

        string SpeedUnit
        {
            get;
        }

        double[] SpeedValues
        {
            get;
        }

        bool SupportsElectricalCurrent
        {
            get;
        }

        /// <summary>
        /// Current is read per axis, while the units and speed limits above have no axis parameter.
        /// </summary>
        double GetElectricalCurrent(int axis);

        double GetElectricalMaxCurrent(int axis);

        ///<summary>
        /// Checks state and starts movement in configured direction and speed when runnable.
        ///</summary>
        void Run(int axisNumber, double speed, System.Threading.CancellationToken cancelToken);

        /// <summary>
        /// Like Run, the setters take a cancellation token, while the getters do not.
        /// </summary>
        void SetCurrent(int axisNumber, double current, System.Threading.CancellationToken cancelToken);

        void SetSpeed(int axisNumber, double current, System.Threading.CancellationToken cancelToken);
    }
}

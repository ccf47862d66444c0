namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using System.Collections.Generic;

    /// <summary>
    /// Immutable once built; Name and Number hold exactly what the constructor received.
    /// </summary>
    public class AxisInfo
    {
        public AxisInfo(string name, int number)
        {
            this.Name = name;

            this.Number = number;
        }

        ///<summary>
        /// Get the axis name
        ///</summary>
        public string Name
        {
            get;
        }

        ///<summary>
        /// Get the axis number
        ///</summary>
        public int Number
        {
            get;
        }
    }

    /// <summary>
    /// Lets callers list a device's axes; the axis numbers it reports are the ones passed as axis
    /// arguments to the movement strategies.
    /// </summary>
    [Strategy]
    public interface IAxisDetector : IDeviceStrategy
    {
        ///<summary>
        /// Get axis information like name and number.
        ///</summary>
        IEnumerable<AxisInfo> Axes
        {
            get;
        }

        ///<summary>
        /// Check if the device has one or multiple axes.
        ///</summary>
        bool HasMultipleAxes
        {
            get;
        }
    }
}

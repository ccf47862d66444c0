namespace Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication
{
    /// <summary>
    /// The electrical current data of an axis that the function controller hands to the view: whether
    /// the strategy supports setting a current, its maximum, unit and the last value set.
    /// </summary>
    public class ElectricalCurrentInfo
    {
        public ElectricalCurrentInfo(bool isSupported, double maxCurrent, string unit, double lastCurrent)
        {
            this.IsSupported = isSupported;
            this.MaxCurrent = maxCurrent;
            this.Unit = unit;
            this.LastCurrent = lastCurrent;
        }

        public bool IsSupported { get; }

        public double MaxCurrent { get; }

        public string Unit { get; }

        public double LastCurrent { get; }
    }
}

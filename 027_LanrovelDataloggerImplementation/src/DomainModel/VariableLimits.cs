namespace Lanrovel.Datalogger.Implementations.Adapters.DomainModel
{
    /// <summary>
    /// The value range of a data type.
    /// </summary>
    public class VariableLimits
    {
        public VariableLimits(double upperLimit, double lowerLimit)
        {
            this.UpperLimit = upperLimit;
            this.LowerLimit = lowerLimit;
        }

        public double UpperLimit { get; private set; }

        public double LowerLimit { get; private set; }
    }
}

namespace Lanrovel.Safety.Model.CipSafety
{
    /// <summary>
    /// Target unique network identifier of a CIP Safety device.
    /// </summary>
    public class TunId
    {
        public string NodeId { get; set; }

        public string SafetyNetworkNumber { get; set; }
    }
}

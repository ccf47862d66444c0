namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    /// <summary>A pair of PC and device connection kinds that one offered connection joins (written from the online page).</summary>
    internal class ValidComboboxCombination
    {
        public ValidComboboxCombination(ConnectionId pcConnectionId, ConnectionId deviceConnectionId)
        {
            this.PcConnectionId = pcConnectionId;
            this.DeviceConnectionId = deviceConnectionId;
        }

        public ConnectionId PcConnectionId { get; }

        public ConnectionId DeviceConnectionId { get; }
    }
}

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// The class to set the operating mode in online service 
    /// </summary>
    internal class ETCopModeCommand
    {
        readonly DeviceEditorEthercat.EtcOpModes _opmode;

        /// <summary>
        /// Immutable request payload; the requested mode cannot change after the command is built.
        /// </summary>
        public ETCopModeCommand(DeviceEditorEthercat.EtcOpModes opmode)
        {
            _opmode = opmode;
        }
        public DeviceEditorEthercat.EtcOpModes OpMode { get { return _opmode; } }
    }
}

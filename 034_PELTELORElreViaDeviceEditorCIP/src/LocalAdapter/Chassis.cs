/*
 * Holds the adapter chassis EDS description, loaded once from the connector when the instance is
 * built.
 */
using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class Chassis
    {
        #region Constructors

        public Chassis(IConnector connector)
        {
            EDSFile = EDSHelper.LoadEDSFile(connector, "Common.File.EDS.Adapter.Chassis");
        }
        #endregion

        public CIPEDSFile EDSFile { get; }
    }
}

/*
 * Topology dialog view: holds its controller, runs scans, shows scan items with the controller
 * station name, locks controls and starts or stops signalling.
 */
namespace _3S.ElreVia.ProfinetIO.Topology
{
    using System.Collections.Generic;
    using _3S.ElreVia.ProfinetIO.Online;

    internal interface ITopologyView
    {
        void UpdateButtons();
        TopoDialogController Controller { get; set; }
        void PerformScan();
        void DisplayData(string controllerStationName, List<TopoScanItem> items);
        void LockControl(bool locked);
        void StopSignal();
        void StartSignal(PNScanInfo scanInfo);
    }
}

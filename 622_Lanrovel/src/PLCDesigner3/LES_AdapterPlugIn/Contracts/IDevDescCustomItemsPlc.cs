/*
 * Exposes two read-write directory path strings and two read-write boolean switches that
 * implementers must store.
 */
namespace Lanrovel.PLCDesigner3.LES_AdapterPlugIn.Contracts {
    public interface IDevDescCustomItemsPlc {
        string TargetDirectory { get; set; }
        string TargetTempDirectory { get; set; }
        bool CreatePlcPrgLibraryList { get; set; }
        bool CreateHwComponentList { get; set; }
    }
}

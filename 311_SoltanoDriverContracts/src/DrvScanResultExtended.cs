/*
 * Holds a scan outcome with one entry per device found, each entry being a set of name/value
 * items. The error constructors leave the collection empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Soltano.Driver.Contracts
{
  public class DrvScanResultExtended : DriverResult
  {
    public ICollection<DrvScanResultPerDevice> ScanResultsPerDevice { get; }

    public DrvScanResultExtended(uint errorCode) : base(errorCode)
    {
      ScanResultsPerDevice = new Collection<DrvScanResultPerDevice>();
    }
    public DrvScanResultExtended(DriverResult res) : base(res)
    {
      ScanResultsPerDevice = new Collection<DrvScanResultPerDevice>();
    }
    /// <summary>
    /// Copies the entries one by one into a new collection, so later changes to the source are not
    /// seen. The result stays successful as set by the base constructor.
    /// </summary>
    public DrvScanResultExtended(IEnumerable<DrvScanResultPerDevice> scanRes)
    {
      ScanResultsPerDevice = new Collection<DrvScanResultPerDevice>();
      foreach (DrvScanResultPerDevice res in scanRes)
      {
        ScanResultsPerDevice.Add(res);
      }
    }

  }
}

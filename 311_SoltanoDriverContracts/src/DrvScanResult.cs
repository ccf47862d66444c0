/*
 * Wraps a scan outcome together with the connection strings found. The error constructors leave
 * the list empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Soltano.Driver.Contracts
{
  public class DrvScanResult : DriverResult
  {
    public Collection<string> Connections { get; }
    public DrvScanResult(IList<string> connections)
    {
      // Collection<T> wraps the given list rather than copying it, so later changes to that list
      // show through.
      Connections = new Collection<string>(connections);
    }

    public DrvScanResult(uint errorCode) : base(errorCode)
    {
      Connections = new Collection<string>();
    }

    public DrvScanResult(DriverResult res) : base(res)
    {
      Connections = new Collection<string>();
    }
  }
}

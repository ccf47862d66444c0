using System.Collections;
using System.Collections.Generic;

namespace Soltano.Driver.Contracts
{
  /// <summary>
  /// Holds free-form name/value data about one scanned device; Items is a public field and can be
  /// replaced.
  /// </summary>
  public class DrvScanResultPerDevice
  {
    /// <summary>
    /// Name/value parameters for device.
    /// E.g. device serial number.
    /// </summary>
    public Dictionary<string, object> Items;

    public DrvScanResultPerDevice ()
    {
      Items = new Dictionary<string, object> ();
    }

    /// <summary>
    /// Lets foreach run over the pairs in Items.
    /// </summary>
    public IEnumerator GetEnumerator ()
    {
      return Items.GetEnumerator ();
    }
  }
}

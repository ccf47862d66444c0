namespace PELTELOR.ElreVia.Ethercat
{
  /// <summary>
  /// Structure of a network adapter for use with the
  /// EtherCAT Master device.
  /// </summary>
  public class NetworkAdapter
  {
    #region Fields
    internal string stName; // Adapter name
    internal string stDescription; // Adapter description / driver name
    internal string stMacAddress; // Mac address
    #endregion

    #region Methods

    /// <summary>
    /// The list and any string conversion show the adapter by its MAC address only.
    /// </summary>
    public override string ToString()
    {
      return stMacAddress;
    }
    #endregion
  }
}

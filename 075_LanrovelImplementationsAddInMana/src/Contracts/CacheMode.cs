namespace Lanrovel.Engineering.AddInManagement.Contracts.Model
{
    /// <summary>
    /// How the host keeps a control of an add-in once it was created.
    /// </summary>
    public enum CacheMode
    {
        None,
        Off,
        KeepAlive,
        PerDevice,
        PerContext,
        OneSessionAndDevice,
    }
}

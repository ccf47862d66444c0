namespace _3S.ElreVia.Safety.Test
{
    /// <summary>
    /// handles the incoming objects
    /// </summary>
    public delegate void IncomingObjectEventHandler(
        object sender, IncomingObjectEventArgs e);
}

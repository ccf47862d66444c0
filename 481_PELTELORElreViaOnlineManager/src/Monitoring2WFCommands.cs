namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// The tags in the WFExpList container of the v2 services Write and Force
    /// are used to give an information if the write/ force should take place
    /// or if the write value should be remembered. This is used if the target
    /// application has to be reloaded after the force/write. Then, after the
    /// reload the application could be put back into the same state as before
    /// the reload took place.
    /// In the WFExpList container the write/ force value has to be tagged with
    /// the corresponding tag. 
    /// </summary>
    internal enum Monitoring2WFCommands : uint
    {
        Write = 0x0,
        Unforce = 0x1,
        UnforceAndRestore = 0x2,
        Force = 0x3,
    }
}

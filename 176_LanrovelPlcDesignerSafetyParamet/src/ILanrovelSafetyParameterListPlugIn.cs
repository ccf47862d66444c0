namespace Lanrovel.PlcDesigner.SafetyParameterList.Contracts
{
    /// <summary>
    /// The system interface under which the host hands out the safety parameter list plug-in
    /// (629 names it in its SystemInterface attribute; no caller uses a member of it).
    /// </summary>
    public interface ILanrovelSafetyParameterListPlugIn
    {
    }
}

#region Using Directives



#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Verify whether the current segment is the last segment or not
    /// </summary>
    /// <param name="id">Current segment id</param>
    /// <returns>true if current segment is last</returns>
    public delegate bool CheckSegment(int id);
}

// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The control mode a click on the scale steps through.
    /// </summary>
    public enum ScaleOption
    {
        idlenofiprocessnofirequest = 0,
        idlenofiprocessfirequestnoforce = 1,
        idlenofiprocessfiforcefirequest = 2,
    }
}

// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui
{
    /// <summary>
    /// How a part of a script label is written.
    /// </summary>
    public enum ScriptType
    {
        None = 0,
        Index = 1,
        Exponent = 2,
        Variable = 3,
        First = 4,
    }
}

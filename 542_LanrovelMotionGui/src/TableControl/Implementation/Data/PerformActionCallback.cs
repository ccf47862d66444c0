// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// The action of a column's cell, called with the identifier of the clicked row (the data
    /// table's row identifier, or the tappet table's track and tappet).
    /// </summary>
    public delegate void PerformActionCallback(object identifier);
}

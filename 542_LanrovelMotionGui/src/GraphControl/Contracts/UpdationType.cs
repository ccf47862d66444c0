// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// What changed in an update of graphical objects.
    /// </summary>
    public enum UpdationType
    {
        NothingChanged = 0,
        FirstUpdate = 1,
        ControlPoint = 2,
        ControlPoints = 3,
        SelectedControlPoint = 4,
        OldNewSelectedControlPoints = 5,

        // The kinds the graph and tappet views (548) tell apart; the control raises none of them yet.
        FinalUpdate = 6,
        ContinuousUpdate = 7,
        SegmentSelectionChanged = 8,
        ObjectSlided = 9,
        Move = 10,
        GraphymicalObjectDragging = 11,
        ControlPointMoved = 12,
        ControlPointMove = 13,
        ControlPointDragging = 14,
        ResizeStart = 15,
        ResizeCompleted = 16,
        ObjectSelectionChanged = 17,
        MoveStart = 18,
        MoveObject = 19,
        MoveEnd = 20,
        GraphymicalObjectReleased = 21,
        GraphymicalObjectClicked = 22,
        ControlPointUnselected = 23,
        ControlPointMoveEnd = 24,
    }
}

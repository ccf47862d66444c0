// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System.Collections.Generic;
    using Contracts;

    /// <summary>
    /// The capability module that holds an element's control points and the selected one.
    /// </summary>
    internal interface IControlPointContainer : IOperatable
    {
        List<ControlPoint> ControlPoints { get; }

        IControlPointLocation SelectedControlPoint { get; }

        bool CanVaryControlPoints { get; set; }

        int? GetRelativeControlPoint(int index);
    }
}

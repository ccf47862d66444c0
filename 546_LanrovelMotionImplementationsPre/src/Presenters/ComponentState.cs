/*
 * Holds one component's identifier together with its left and right position, velocity,
 * acceleration and jerk values as mutable properties; it has no logic of its own, so other code
 * fills and reads it.
 */
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
        public class ComponentState
        {
            public int ComponentId { get; set; }
            public IPoint LeftPosition { get; set; }
            public IPoint RightPosition { get; set; }
            public INumber LeftVelocity { get; set; }
            public INumber RightVelocity { get; set; }
            public INumber LeftAcceleration { get; set; }
            public INumber RightAcceleration { get; set; }
            public INumber LeftJerk { get; set; }
            public INumber RightJerk { get; set; }
        }
}

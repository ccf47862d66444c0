/*
 * Forms the base of a state pattern for curves. Each concrete state decides, in each switch
 * method, which shared state instance to put into the IStateContainer passed in, and it exposes a
 * CurveStatus that identifies it. One instance of each state is created once, in static fields,
 * and every container reuses it, so a state carries no data for a single curve beyond its status.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation.CurveState
{
    /// <summary>
    ///  The abstract class to curve state iplementation
    /// </summary>
    public abstract class CurveState
    {
        #region Fields
        #region Private

        private CurveStatus _status;

        #endregion

        #endregion

        #region Constructors

        protected CurveState()
        {
            // This is the default for any state; a derived constructor, such as the one in
            // CreatingState, assigns its own status after this one runs.
            CurveStatus = CurveStatus.Undefined;
        }

        #endregion

        #region Properties

        #region Public

        public CurveStatus CurveStatus
        {
            get
            {
                return _status;
            }

            // Only derived classes can set this, and they normally do it in their constructor.
            protected set
            {
                _status = value;
            }
        }

        #endregion

        #endregion

        #region Methods
        #region Abstraction

        /// <summary>
        /// Switch state
        /// </summary>
        /// <param name="stateContainer">State container</param>
        public abstract void SwitchToNone(IStateContainer stateContainer);

        /// <summary>
        /// Switch state
        /// </summary>
        /// <param name="stateContainer">State container</param>
        public abstract void SwitchToSelected(IStateContainer stateContainer);

        /// <summary>
        /// Switch state
        /// </summary>
        /// <param name="stateContainer">State container</param>
        public abstract void SwitchToEditing(IStateContainer stateContainer);

        /// <summary>
        /// Switch state
        /// </summary>
        /// <param name="stateContainer">State container</param>
        public abstract void SwitchToStatic(IStateContainer stateContainer);

        /// <summary>
        /// Switch state
        /// </summary>
        /// <param name="stateContainer">State container</param>
        public abstract void SwitchToMoving(IStateContainer stateContainer);

        #endregion

        #endregion

        #region Static fields

        /// <summary>
        /// These shared instances are what the switch methods hand to containers. They are created
        /// once, in the order listed, when the CurveState type is initialised, and they keep no
        /// container reference, so one object serves every curve.
        /// </summary>
        internal static NoneState NoneInstance = new NoneState();
        internal static CreatingState CreatingInstance = new CreatingState();
        internal static EditingState EditingInstance = new EditingState();
        internal static SelectedState SelectedInstance = new SelectedState();
        internal static StaticState StaticInstance = new StaticState();
        internal static MovingState MovingInstance = new MovingState();

        #endregion
    }
}

using Lanrovel.Motion.Gui.GraphControl.Implementation;

namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    /// <summary>
    /// Class containing table data of contactors.
    /// </summary>
    public class ContactorTableData
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ContactorTableData()
        {
            // -1 marks a row not yet tied to a contactor, so every new row starts with no
            // component id until one is assigned.
            CompId = -1;
            IsSelected = false;
            // Each side and the length get their own Value instance, so editing one row never
            // changes another row's values.
            LeftSide = new Value();
            RightSide = new Value();
            Length = new Value();
            // Draw mode starts from 0, the same starting value for every new row.
            DrawMode = new GraphDrawMode(0);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the contactor id.
        /// </summary>
        public int CompId { get; set; }

        /// <summary>
        /// Gets/sets whether this is the currently selected contactor.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets/sets the left side of the contactor.
        /// </summary>
        public Value LeftSide { get; set; }

        /// <summary>
        /// Gets/sets the right side of the contactor.
        /// </summary>
        public Value RightSide { get; set; }

        /// <summary>
        /// Gets/sets the length of the contactor.
        /// </summary>
        public Value Length { get; set; }

        /// <summary>
        /// Gets/sets the draw-mode of the contactor.
        /// </summary>
        public GraphDrawMode DrawMode { get; set; }

        #endregion
    }
}

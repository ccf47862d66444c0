namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using Motion.Gui.GraphControl.Implementation;

    /// <summary>
    /// TableViewData class.
    /// </summary>
    public class TableViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the component id.
        /// </summary>
        public int CompId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// true if this instance is selected; otherwise, false.
        /// </value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the DrawMode.
        /// </summary>
        /// <value>
        /// The DrawMode.
        /// </value>
        public GraphDrawMode DrawMode { get; set; }

        /// <summary>
        /// Gets or sets the start x.
        /// </summary>
        /// <value>
        /// The start x.
        /// </value>
        public Value StartX { get; private set; }

        /// <summary>
        /// Gets or sets the start y.
        /// </summary>
        /// <value>
        /// The start y.
        /// </value>
        public Value StartY { get; private set; }

        /// <summary>
        /// Gets or sets the end x.
        /// </summary>
        /// <value>
        /// The end x.
        /// </value>
        public Value EndX { get; private set; }

        /// <summary>
        /// Gets or sets the end y.
        /// </summary>
        /// <value>
        /// The end y.
        /// </value>
        public Value EndY { get; private set; }

        /// <summary>
        /// Gets or sets the start velocity.
        /// </summary>
        /// <value>
        /// The start velocity.
        /// </value>
        public Value StartVelocity { get; private set; }

        /// <summary>
        /// Gets or sets the start acceleration.
        /// </summary>
        /// <value>
        /// The start acceleration.
        /// </value>
        public Value StartAcceleration { get; private set; }

        /// <summary>
        /// Gets or sets the start jerk.
        /// </summary>
        /// <value>
        /// The start jerk.
        /// </value>
        public Value StartJerk { get; private set; }  

        /// <summary>
        /// Gets or sets the end velocity.
        /// </summary>
        /// <value>
        /// The end velocity.
        /// </value>
        public Value EndVelocity { get; private set; }

        /// <summary>
        /// Gets or sets the end acceleration.
        /// </summary>
        /// <value>
        /// The end acceleration.
        /// </value>
        public Value EndAcceleration { get; private set; }

        /// <summary>
        /// Gets or sets the end jerk.
        /// </summary>
        /// <value>
        /// The end jerk.
        /// </value>
        public Value EndJerk { get; private set; }

        /// <summary>
        /// Gets or sets the y minimum.
        /// </summary>
        /// <value>
        /// The y minimum.
        /// </value>
        public Value YMin { get; private set; }

        /// <summary>
        /// Gets or sets the Y maximum.
        /// </summary>
        /// <value>
        /// The Y maximum.
        /// </value>
        public Value YMax { get; private set; }

        /// <summary>
        /// Gets or sets the v minimum.
        /// </summary>
        /// <value>
        /// The v minimum.
        /// </value>
        public Value VMin { get; private set; }

        /// <summary>
        /// Gets or sets the v maximum.
        /// </summary>
        /// <value>
        /// The v maximum.
        /// </value>
        public Value VMax { get; private set; }

        /// <summary>
        /// Gets or sets the A minimum.
        /// </summary>
        /// <value>
        /// The A minimum.
        /// </value>
        public Value AMin { get; private set; }

        /// <summary>
        /// Gets or sets the A maxiumum.
        /// </summary>
        /// <value>
        /// The A maxiumum.
        /// </value>
        public Value AMax { get; private set; }

        /// <summary>
        /// Gets or sets the J minimum.
        /// </summary>
        /// <value>
        /// The J minimum.
        /// </value>
        public Value JMin { get; private set; }

        /// <summary>
        /// Gets or sets the J maximum.
        /// </summary>
        /// <value>
        /// The J maximum.
        /// </value>
        public Value JMax { get; private set; }  

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TableViewData"/> class.
        /// </summary>
        public TableViewData()
        {
            // The explicit defaults make a new row start unselected, with no draw mode and all
            // cells empty.
            CompId = 0;
            IsSelected = false;
            DrawMode = GraphDrawMode.None;
            // Every Value property has a private setter, so the instances created here are the
            // only ones this row ever holds. None of them is null, and callers change cells by
            // editing Val, ReadOnly and IsApplicable in place rather than swapping objects.
            StartX = new Value();
            StartY = new Value();
            EndX = new Value();
            EndY = new Value();
            // Each property gets its own instance. Sharing one Value between two properties would
            // make an edit to one cell appear in the other.
            StartVelocity = new Value();
            StartAcceleration = new Value();
            StartJerk = new Value();
            EndVelocity = new Value();
            EndAcceleration = new Value();
            EndJerk = new Value();
            // The limit cells start like all the others: empty, writable and not applicable. A
            // limit therefore has no effect until its IsApplicable is set.
            YMin = new Value();
            YMax = new Value();
            VMin = new Value();
            VMax = new Value();
            AMin = new Value();
            AMax = new Value();
            JMin = new Value();
            JMax = new Value();
        }

        #endregion Constructors
    }
}

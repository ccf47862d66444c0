namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    /// <summary>
    /// Value class.
    /// </summary>
    public class Value
    {
        #region Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The string.
        /// </value> 
        public string Val { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is read-only.
        /// </summary>
        public bool ReadOnly { get; set; } 

        /// <summary>
        /// Gets a value indicating whether this instance is applicable.
        /// </summary>
        public bool IsApplicable { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Value"/> class.
        /// </summary>
        public Value()
        {
            // Val starts as an empty string, not null, so code reading a default-built cell can
            // use it without a null check.
            Val = "";
            ReadOnly = false;
            IsApplicable = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Value"/> class.
        /// </summary>
        /// <param name="i">The value.</param>
        public Value(string i)
        {
            // The string is stored as given; a null argument stays null here, unlike the
            // parameterless constructor.
            Val = i;
            // Both constructors leave the cell editable and not applicable.
            ReadOnly = false;
            IsApplicable = false;
        }

        #endregion Constructors
    }
}

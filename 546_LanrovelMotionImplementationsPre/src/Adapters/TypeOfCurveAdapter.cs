namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System.Diagnostics.CodeAnalysis;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    /// <summary>
    /// Implementation of <see cref="CurveAdapter2"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct TypeOfCurveAdapter : CurveAdapter2, IPresenterElement
    {
        /// <summary>
        /// Set only by the constructor; name and validity stay mutable.
        /// </summary>
        private readonly int curveId;
        private string name;
        private bool isValid;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeOfCurveAdapter" /> class.
        /// </summary>
        /// <param name="curveId">The adapter curve id.</param>
        public TypeOfCurveAdapter(int curveId)
            : this()
        {
            this.curveId = curveId;
        }

        /// <summary>
        /// Gets Associated curve id.
        /// </summary>
        /// <value>Curve id.</value>
        public int CurveId
        {
            get { return this.curveId; }
        }

        /// <summary>
        /// Gets or sets type of curve name.
        /// </summary>
        /// <value>The name of the type curve.</value>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether type of curve is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this type of curve is valid; otherwise <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }
    }
}

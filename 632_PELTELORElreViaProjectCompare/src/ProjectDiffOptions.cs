namespace PELTELOR.ElreVia.ProjectCompare {
    /// <summary>
	/// Implementation of the IProjectDiffOptions interface.
	/// </summary>
    internal class ProjectDiffOptions : IProjectDiffOptions2
    {
        /// <summary>
        /// Gets or sets a value indicating whether whitespace differences are ignored.
        /// </summary>
        public bool IgnoreWhitespace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether comment differences are ignored.
        /// </summary>
        public bool IgnoreComments { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether property differences are ignored.
        /// </summary>
        public bool IgnoreProperties { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether renames are collapsed in the
        /// project diff tree control.
        /// </summary>
        public bool CollapseRenames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a message will be shown if the
        /// compared projects are equivalent.
        /// </summary>
        public bool ShowProjectsAreEqualMessage { get; set; }

        /// <summary>
        /// Gets or sets the delegate for the assume equal callback mechanism. If set to null,
        /// the assume equal callback mechanism is not used.
        /// </summary>
        public AssumeEqualDelegate AssumeEqualCallback { get; set; }

        /// <summary>
        /// Gets or sets the delegate for the User callback. If set to null,
        /// the Mark as failure callback mechanism is not used.
        /// </summary>
        public AssumeFailureDelegate MarkAsFailureCallback { get; set; }
        /// <summary>
        /// Whether transient items take part in the comparison; like the other flags it defaults to
        /// false, so transient items are skipped unless a caller sets it.
        /// </summary>
        public bool CompareTransient { get; set; }
        /// <summary>
        /// Whether hidden items take part in the comparison; defaults to false, so hidden items are
        /// left out unless a caller opts in. These two members come from IProjectDiffOptions2
        /// rather than the base options interface.
        /// </summary>
        public bool CompareHidden { get; set; }
    }
}

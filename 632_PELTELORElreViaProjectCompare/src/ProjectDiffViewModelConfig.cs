using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Configuration options to determine how to compare projects
    /// </summary>
    internal class ProjectDiffViewModelConfig
    {
        /// <summary>
        /// Left (original) project
        /// </summary>
        internal ICompareProject LeftProject { get; set; }

        /// <summary>
        /// Right project (to compare against)
        /// </summary>
        internal ICompareProject RightProject { get; set; }

        // Comparison options

        internal bool IgnoreWhitespace { get; set; }

        /// <summary>
        /// Left false by the empty constructor, as are all the options below, so a new config
        /// starts with every option off until the caller sets it.
        /// </summary>
        internal bool IgnoreComments { get; set; }

        internal bool IgnoreProperties { get; set; }

        /// <summary>
        /// Unlike its neighbours this option is not named Ignore, so setting it changes how
        /// differences are presented rather than only filtering them out.
        /// </summary>
        internal bool CollapseRename { get; set; }

        internal bool IgnoreTransient { get; set; }

        /// <summary>
        /// Each option is a plain independent flag, so the options may be combined in any way.
        /// </summary>
        internal bool IgnoreHidden { get; set; }

        /// <summary>
        /// Initializes a new instance of class <see cref="ProjectDiffViewModelConfig"/> using default settings
        /// </summary>
        public ProjectDiffViewModelConfig()
        {
        }

        /// <summary>
        /// Associates a method to be called when this object's changes have been saved.
        /// </summary>
        internal ObjectChangesSavedEventHandler ObjectChangesSaved { get; set; }

        /// <summary>
        /// Called when the user assumes two objects equal.
        /// </summary>
        internal AssumeEqualDelegate AssumeEqualCallback { get; set; }

        /// <summary>
        /// Called when the user considers a pair of objects to not have a complete match.
        /// </summary>
        internal AssumeFailureDelegate MarkAsFailureCallback { get; set; }
    }
}

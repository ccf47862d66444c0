namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System.Collections.Generic;
    using System.ComponentModel;

    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Contains event data information if a project element is removed.
    /// </summary>
    public class RemovingProjectElementsEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes new instance of the <see cref="RemovingProjectElementsEventArgs" /> class.
        /// </summary>
        /// <param name="removingElements">
        /// The removing elements.
        /// </param>
        public RemovingProjectElementsEventArgs(
            IEnumerable<IProjectElement> removingElements)
        {
            // Cancel starts false through the base constructor; any handler that sets Cancel to
            // true is meant to stop the removal, and the raiser has to check it after the handlers
            // run.
            RemovingElements = removingElements;
        }

        /// <summary>
        /// Initializes new instance of the <see cref="RemovingProjectElementsEventArgs" /> class.
        /// </summary>
        /// <param name="cancel">
        /// A value indicating whether the event should be canceled.
        /// </param>
        /// <param name="removingElements">
        /// The removing elements.
        /// </param>
        public RemovingProjectElementsEventArgs(
            bool cancel,
            IEnumerable<IProjectElement> removingElements)
            : base(cancel)
        {
            // This overload passes the starting cancel value to CancelEventArgs; the element list
            // is stored without a null check in both constructors.
            RemovingElements = removingElements;
        }

        /// <summary>
        /// Gets the removing elements.
        /// </summary>
        /// <value>
        /// The removing elements.
        /// </value>
        public IEnumerable<IProjectElement> RemovingElements { get; }
    }
}

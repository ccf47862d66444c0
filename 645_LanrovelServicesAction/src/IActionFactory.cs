using System.Drawing;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Services.Action
{
    /// <summary>
    /// Defines a factory to create action objects requested by applications.
    /// </summary>
    /// <seealso cref="IGenericCompositeAction"/>
    [Service]
    public interface IActionFactory
    {
        /// <summary>
        /// Creates a <see cref="IGenericAction"/> with all properties set to specified values.
        /// </summary>
        /// <param name="name">The action name.</param>
        /// <param name="text">The action text.</param>
        /// <param name="enabled">A value indicating whether the action is enabled.</param>
        /// <param name="visible">A value indicating whether the action is shown.</param>
        /// <param name="image">The action image.</param>
        /// <param name="executionLevel">The action execution level.</param>
        /// <param name="executeImplementation">The method executed by the action.</param>
        /// <returns>A new <see cref="IGenericAction"/>.</returns>
        IGenericAction CreateGenericAction( string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, System.Action<IAction> executeImplementation );
        
        /// <summary>
        /// Creates a <see cref="IGenericAction"/> with specified properties.
        /// </summary>
        /// <param name="name">The action name.</param>
        /// <param name="text">The action text.</param>
        /// <param name="enabled">A value indicating whether the action is enabled.</param>
        /// <param name="visible">A value indicating whether the action is shown.</param>
        /// <param name="tag">The object associated with the action.</param>
        /// <param name="executionLevel">The action execution level.</param>
        /// <param name="executeImplementation">The method executed by the action.</param>
        /// <returns>A new <see cref="IGenericAction"/>.</returns>
        IGenericAction CreateGenericAction( string name, string text, bool enabled, bool visible, object tag, ActionExecutionLevel executionLevel, System.Action<IAction> executeImplementation );
        
        /// <summary>
        /// Creates a <see cref="IGenericAction"/> with specified properties.
        /// </summary>
        /// <param name="name">The action name.</param>
        /// <param name="text">The action text.</param>
        /// <param name="enabled">A value indicating whether the action is enabled.</param>
        /// <param name="visible">A value indicating whether the action is shown.</param>
        /// <param name="image">The action image.</param>
        /// <param name="executionLevel">The action execution level.</param>
        /// <returns>A new <see cref="IGenericAction"/>.</returns>
        IGenericAction CreateGenericAction( string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel );

        /// <summary>
        /// Creates a <see cref="IGenericCompositeAction"/> with specified properties.
        /// </summary>
        /// <param name="name">The action name.</param>
        /// <param name="text">The action text.</param>
        /// <param name="enabled">A value indicating whether the action is enabled.</param>
        /// <param name="visible">A value indicating whether the action is shown.</param>
        /// <param name="image">The action image.</param>
        /// <param name="executionLevel">The action execution level.</param>
        /// <param name="executeImplementation">The method executed by the action.</param>
        /// <returns>A new <see cref="IGenericCompositeAction"/>.</returns>
        IGenericCompositeAction CreateGenericCompositeAction( string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, System.Action<IAction> executeImplementation );

        /// <summary>
        /// Creates a <see cref="IGenericCompositeAction"/> with specified properties.
        /// </summary>
        /// <param name="name">The action name.</param>
        /// <param name="text">The action text.</param>
        /// <param name="enabled">A value indicating whether the action is enabled.</param>
        /// <param name="visible">A value indicating whether the action is shown.</param>
        /// <param name="executionLevel">The action execution level.</param>
        /// <param name="image">The action image.</param>
        /// <returns>A new <see cref="IGenericCompositeAction"/>.</returns>
        IGenericCompositeAction CreateGenericCompositeAction( string name, string text, bool enabled, bool visible, ActionExecutionLevel executionLevel, Image image );
    }
}

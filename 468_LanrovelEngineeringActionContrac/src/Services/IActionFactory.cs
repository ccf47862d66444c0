/*
 * Declares factory methods that build generic and composite actions from a name, text, enabled and
 * visible flags, an execution level, and optionally an image or tag and an execute delegate.
 */
using System.Drawing;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Engineering.Action.Contracts.Services
{
    /// <summary>
    /// Creates user interface actions.
    /// </summary>
    [Service]
    public interface IActionFactory
    {
        IGenericAction CreateGenericAction(string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, System.Action<IAction> executeImplementation);
        IGenericAction CreateGenericAction(string name, string text, bool enabled, bool visible, object tag, ActionExecutionLevel executionLevel, System.Action<IAction> executeImplementation);
        /// <summary>
        /// Takes no execute delegate; IGenericAction lets one be set later through
        /// ExecuteImplementation.
        /// </summary>
        IGenericAction CreateGenericAction(string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel);
        IGenericCompositeAction CreateGenericCompositeAction(string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, System.Action<IAction> executeImplementation);
        /// <summary>
        /// Here the image comes after the execution level, unlike the other overloads.
        /// </summary>
        IGenericCompositeAction CreateGenericCompositeAction(string name, string text, bool enabled, bool visible, ActionExecutionLevel executionLevel, Image image);
    }
}

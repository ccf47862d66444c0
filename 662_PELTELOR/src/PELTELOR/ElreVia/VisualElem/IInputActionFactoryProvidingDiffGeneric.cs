using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface to provide for input actions snippets, which should be considered by GenericCompare (diff / online).
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IInputActionFactoryProvidingDiffGeneric : IInputActionFactory
    {
        /// <summary>
        /// Provides the code snippets as diff generic nodes for prepared instance of input action according to context.
        /// </summary>
        /// <param name="provider"><see cref="IInputActionFromHotkeysDiffSnippetProvider"/> or <see cref="IInputActionFromHotkeysDiffSnippetContext"/> or other instance.</param>
        /// <param name="ctx">The diff generic snippet context.</param>
        /// <param name="action">The input action.</param>
        /// <returns>Diff generic nodes.</returns>
        IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action);
    }
}

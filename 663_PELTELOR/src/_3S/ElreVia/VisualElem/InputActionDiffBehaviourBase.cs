/*
 * Declares how a node can take over the accepting of input action differences: the node exposes an
 * override object, and the override reports whether a single node pair or a whole block can be
 * accepted and then accepts it. Each call receives the snippet provider and the selected pair.
 */
#region Using Directives

#region Visu standard namespaces

using System;
using System.Collections.Generic;

#endregion

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    internal interface IInputActionDiffBehaviourOverrideNode
    {
        IInputActionDiffBehaviourOverride BehaviourOverride { get; }
    }

    internal interface IInputActionDiffBehaviourOverride
    {
        bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericNodePair selection);
        bool AcceptSingle(InputActionsDiffSnippetProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericNodePair selection);
        bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericNodePair selection);
        IEnumerable<KeyValuePair<_3S.ElreVia.ProjectCompare.IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider, _3S.ElreVia.ProjectCompare.IDiffGenericNodePair selection);
    }
    
}

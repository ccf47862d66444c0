using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The node of one input action in the compare of an element's (or a hotkey's) input actions: shows the action's
    /// name; its children are the nodes the action's factory provides (IInputActionFactoryProvidingDiffGeneric). Two
    /// nodes match when their actions are of the same kind. In no part: written from its callers (the input actions'
    /// diff snippet providers, which put it below their sentinel and find it as the parent of a value node).
    /// </summary>
    class InputActionDiffNode : InputActionModifiableDiffNodeBase
    {
        internal InputActionDiffNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction inputAction)
            : base(provider, ctx)
        {
            Debug.Assert(inputAction != null, "inputAction != null");
            InputAction = inputAction;
            foreach (IInputActionFactory factory in APEnvironment.CreateInputActionFactories())
            {
                IInputActionFactoryProvidingDiffGeneric diffFactory = factory as IInputActionFactoryProvidingDiffGeneric;
                IInputAction sample = diffFactory != null ? factory.CreateInputAction() : null;
                if (sample != null && sample.GetType() == inputAction.GetType())
                {
                    foreach (IDiffGenericNode node in diffFactory.ProvideDiffNodes(provider, ctx, inputAction))
                    {
                        AddChild(node);
                    }
                    break;
                }
            }
        }

        /// <summary>The input action the node stands for.</summary>
        internal IInputAction InputAction { get; }

        public override string GetString()
        {
            return GenericInputActionTreeTableViewEditor.GetActionName(InputAction);
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            InputActionDiffNode otherNode = other as InputActionDiffNode;
            return otherNode != null && otherNode.InputAction.GetType() == InputAction.GetType();
        }
    }
}

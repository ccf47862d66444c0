/*
 * Groups actions into one: children are kept in a list filled through Add, Remove and Clear, and
 * executing the composite calls each child's Execute in insertion order before the inherited
 * ExecuteCore runs. The composite counts as executable if it or any of its children has an
 * implementation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Implementations.Action
{
    /// <summary>
    /// An action made of child actions: executing it executes the children first, each under its
    /// own level, then its own implementation, if it has one.
    /// </summary>
    internal class GenericCompositeAction : GenericAction, IGenericCompositeAction
    {
        /// <summary>
        /// Holds the children in insertion order. Add accepts the same action more than once, and
        /// Remove drops only the first equal entry.
        /// </summary>
        private readonly List<IAction> actions = new List<IAction>();

        public GenericCompositeAction(ActionManager actionManager, string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, Action<IAction> executeImplementation)
            : base(actionManager, name, text, enabled, visible, image, executionLevel, executeImplementation)
        {
        }

        public Lanrovel.Engineering.ReadOnlyCollection<IAction> Actions
        {
            get { return new Lanrovel.Engineering.ReadOnlyCollection<IAction>(actions); }
        }

        public override bool IsExecuteDefined
        {
            // An empty composite with no implementation of its own gives false. One child that
            // reports IsExecuteDefined is enough to make it true.
            get { return base.IsExecuteDefined || actions.Exists(action => action.IsExecuteDefined); }
        }

        public void Add(IAction action)
        {
            actions.Add(action);
        }

        public void Remove(IAction action)
        {
            actions.Remove(action);
        }

        public void Clear()
        {
            actions.Clear();
        }

        protected override void ExecuteCore()
        {
            // The loop runs over a snapshot, so a child that adds or removes entries of this list
            // while it executes does not break the enumeration. Such changes apply from the next
            // execution on.
            foreach (var action in actions.ToArray())
            {
                action.Execute();
            }
            base.ExecuteCore();
        }
    }
}

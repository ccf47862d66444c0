/*
 * Supplies the input-box kind of input action to the element editor: its name, description and
 * icon from resources, its configuration control and a new action. It is offered in context only
 * for a non-null element and on explicit selection. For project comparison, ProvideDiffNodes walks
 * one InputBoxInputAction and yields one category node per setting. Each node holds a child that
 * carries the current value and a delegate that writes a merged value back. The explicit variable
 * and the text-output flag are folded into one value by a private marker object, which
 * FormatVariable and AssignVariable translate for display and write-back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{34c88520-f488-4ca7-8382-57b033c01c6f}")]
    public class InputBoxInputActionFactory : IInputActionFactory, IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
    {
        /// <summary>
        /// Overload for the older interface; it treats every request as a context query, so it
        /// returns true exactly when elem is non-null.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return IsAvailable(elem, InputActionCondition.Context, stEvent);
        }

        /// <summary>
        /// No separate large icon exists, so the small one is reused.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            // Looked up from the resource manager on every read, so the text follows the current
            // resource set.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputBoxInput_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputBoxInput_Name"); }
        }

        public Control CreateControl()
        {
            return new InputBoxInputControl();
        }

        public IInputAction CreateInputAction()
        {
            return new InputBoxInputAction();
        }

        public Icon SmallIcon
        {
            get { return InputIcons.InputBoxSmallIcon; }
        }

        public string Category
        {
            // Returns an empty string rather than null as the category.
            get { return string.Empty; }
        }

        /// <summary>
        /// Mouse enter and leave never offer this action, and any condition not listed in the
        /// switch also falls through to false.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            switch (condition)
            {
                case InputActionCondition.Context:
                    return elem != null;

                case InputActionCondition.ExplicitSelection:
                    return true;

                case InputActionCondition.MouseEntered:
                    return false;

                case InputActionCondition.MouseLeft:
                    return false;
            }
            return false;
        }

        #region IInputActionFactory2 Members
        /// <summary>
        /// Must name the same concrete type that CreateInputAction returns, so the two change
        /// together.
        /// </summary>
        public Type GetActionType()
        {
            return typeof(InputBoxInputAction);
        }
        #endregion



        #region IInputActionFactoryProvidingDiffGeneric Members

        /// <summary>
        /// Because this is an iterator, the argument checks run only when the caller starts
        /// enumerating, not at the call itself. Ten category nodes follow in a fixed order: type,
        /// variable, conversion, minimum, maximum, title, password, position type, X and Y, each
        /// with exactly one child.
        /// </summary>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            var localProvider = provider as InputActionsDiffSnippetProviderBase;
            if (localProvider == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
            if (action == null)
                throw new ArgumentNullException("action");
            var iba = action as InputBoxInputAction;
            if (iba == null)
                throw new InvalidOperationException("Instance of InputBoxInputAction expected");

            InputActionCategoryNode node = new InputActionCategoryNode(localProvider, Strings.Type);
            // Each assignment lambda casts the target back to InputBoxInputAction and the value to
            // the property's type, so a value of another type throws InvalidCastException when it
            // is written back.
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.Type,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).Type = (string)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.Variable);
            // When the action uses the text output variable, the marker replaces the explicit
            // name, so a change of that flag shows up as a difference in this single value; the
            // formattable node needs FormatVariable to turn the marker into readable text.
            node.AddChild(new InputActionSimpleValueAssignmentNodeFormattable(localProvider, ctx,
                iba.UseTextOutputVariable ? s_usingTextOutputVariable : iba.ExplicitVariable,
                new InputActionValueAssignment(AssignVariable), new InputActionValueFormat(FormatVariable)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.Conversion);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.ExplicitVariableConversion,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).ExplicitVariableConversion = (string)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.MinValue);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.Min,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).Min = (string)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.MaxValue);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.Max,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).Max = (string)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.DialogTitle);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.DialogTitle,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).DialogTitle = (string)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.Password);
            // Password and dialog position are the only settings here that are not strings, so
            // their lambdas unbox a bool and a DialogPositionSetting instead.
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.PasswordField,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).PasswordField = (bool)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.DiffDialogPositionType);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.DialogPosition,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).DialogPosition = (DialogPositionSetting)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.DiffOpenDialogPositionX);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.PositionX,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).PositionX = (string)value)));

            yield return node;

            node = new InputActionCategoryNode(localProvider, Strings.DiffOpenDialogPositionY);
            node.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, iba.PositionY,
                new InputActionValueAssignment((IInputAction actToModify, object value) => ((InputBoxInputAction)actToModify).PositionY = (string)value)));

            yield return node;
        }

        string FormatVariable(object value)
        {
            // Compares by reference against the marker. For example, the marker yields the
            // localized text-output label, "x" yields "x" and null yields an empty string.
            if (value == s_usingTextOutputVariable)
                return Strings.TextOutputVariable;
            if (value != null)
                return (string)value;
            return string.Empty;
        }

        void AssignVariable(IInputAction actToModify, object value)
        {
            var ita = actToModify as InputBoxInputAction;
            Debug.Assert(ita != null, "action != null");

            // Choosing the marker sets the flag and clears ExplicitVariable. Any other value
            // clears the flag and stores the string, so after this call the flag and the explicit
            // name agree.
            if (value == s_usingTextOutputVariable)
            {
                ita.UseTextOutputVariable = true;
                ita.ExplicitVariable = null;
            }
            else
            {
                ita.UseTextOutputVariable = false;
                ita.ExplicitVariable = (string)value;
            }
        }

        /// <summary>
        /// Plain object used only by identity as a marker; no string value can ever be
        /// reference-equal to it.
        /// </summary>
        private static readonly object s_usingTextOutputVariable = new object();

        #endregion
    }
}

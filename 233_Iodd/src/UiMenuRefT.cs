/*
 * Menu reference that may carry a Condition child. CreateChild creates a ConditionT for that name,
 * and the Condition getter finds it by the same name; other names go to the simpler menu
 * reference's handling.
 */
using System;

namespace Iodd
{
    public class UiMenuRefT : UiMenuRefSimpleT
    {
        public const string ConstMenuRef = "MenuRef";

        /// <summary>
        /// ConditionT is the only accepted child type.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(ConditionT))
            {
                return true;
            }

            return false;
        }

        public UiMenuRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public UiMenuRefT(ElementT parentElement, string name)
            : base(parentElement, name)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "Condition":
                    newElement = new ConditionT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        /// <summary>
        /// Null when no Condition child was read or added.
        /// </summary>
        public ConditionT Condition => GetFirstChildWith("Condition") as ConditionT;
    }
}

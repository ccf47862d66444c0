/*
 * Base for user-interface references to a variable or record item, built on ProcessDataInfoT. It
 * adds a variable id, an access-right attribute and an optional Button child; CreateChild handles
 * Button itself and passes every other name on to ProcessDataInfoT.
 */
using System;

namespace Iodd
{
    /// <summary>
    /// Common base class for UiVariableRef and UiRecordItemRef.
    /// </summary>
    public class UiDataItemRefT : ProcessDataInfoT
    {
        public const string ConstVariableId = "variableId";
        public const string ConstAccessRightRestriction = "accessRightRestriction";

        /// <summary>
        /// Only ButtonT is accepted here; this does not call base.IsAllowedChildType, so it
        /// replaces whatever the base accepts instead of adding to it.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(ButtonT))
            {
                return true;
            }

            return false;
        }

        public UiDataItemRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public UiDataItemRefT(ElementT parentElement, string name)
            : base(parentElement, name)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "Button":
                    newElement = new ButtonT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public string AccessRightRestriction
        {
            get => GetAttributeValue(ConstAccessRightRestriction);
            set => AddAttribute(ConstAccessRightRestriction, value);
        }

        /// <summary>
        /// Null when there is no Button child.
        /// </summary>
        public ButtonT Button => GetFirstChildWith("Button") as ButtonT;

        public string VariableId
        {
            get => GetAttributeValue(ConstVariableId);
            set => AddAttribute(ConstVariableId, value);
        }
    }
}

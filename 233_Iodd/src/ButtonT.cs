/*
 * Represents a button element, holding its button value attribute and two text-reference children:
 * a description and a message for a started action.
 */
namespace Iodd
{
    using System;


    public class ButtonT : ElementT
    {
        public const string ConstButton = "Button";
        public const string ConstButtonValue = "buttonValue";
        public const string ConstDescription = "Description";
        public const string ConstActionStartedMessage = "ActionStartedMessage";

        /// <summary>
        /// Only TextRefT children are accepted.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return (typeOfChild == typeof(TextRefT));
        }

        public ButtonT(ElementT parentElement) : base(parentElement) { }

        /// <summary>
        /// Both known names produce a TextRefT tagged with the element name itself, which the
        /// Description and ActionStartedMessage getters later search by.
        /// </summary>
        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case ConstActionStartedMessage:
                    return new TextRefT(this, childElementName);
                case ConstDescription:
                    return new TextRefT(this, childElementName);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        /// <summary>
        /// Uses the element name held by the instance when set, otherwise Button.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstButton);
            }
        }

        /// <summary>
        /// Kept as raw attribute text; no numeric conversion is done.
        /// </summary>
        public string ButtonValue
        {
            get { return this.GetAttributeValue(ConstButtonValue); }
            set { this.AddAttribute(ConstButtonValue, value); }
        }

        public TextRefT Description
        {
            get { return this.GetFirstChildWith(ConstDescription) as TextRefT; }
        }

        public TextRefT ActionStartedMessage
        {
            get { return this.GetFirstChildWith(ConstActionStartedMessage) as TextRefT; }
        }
        #endregion
    }
}

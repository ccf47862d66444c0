using System;
using System.Collections.Generic;


namespace Iodd
{
    /// <summary>
    /// Represents a Menu.    
    /// 
    /// Attributes:
    ///     id              Unique id of the menu.
    ///     
    /// Elements:
    ///     Name            Name of the menu
    ///     VariableRef     Reference to VariableCollection.Variable
    ///     RecordItemRef   Reference to RecordItemArray
    ///     MenuRef         Reference to another menu
    /// </summary>
    public class MenuT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;Menu>
        /// </summary>
        public const string ConstMenu = "Menu";

        /// <summary>
        /// Constant unique id   
        /// </summary>
        public const string ConstId = "id";

        /// <summary>
        /// Constant for XML element name.
        /// </summary>
        public const string ConstName = "Name";

        /// <summary>
        /// Create a child of type MenuT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Name is stored as TextRefT, so TextRefT must be allowed here for it to be accepted.
            if (typeOfChild == typeof(TextRefT) ||
                typeOfChild == typeof(UiVariableRefT) ||
                typeOfChild == typeof(UiRecordItemRefT) ||
                typeOfChild == typeof(UiMenuRefT))
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of MenuT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public MenuT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            ElementT child;
            switch (childElementName)
            {
                // Name is read as a text reference, keeping the element name so the Name property
                // can find it.
                case ConstName:
                    child = new TextRefT(this, childElementName);
                    break;

                case UiVariableRefT.ConstVariableRef:
                    child = new UiVariableRefT(this);
                    break;

                case UiRecordItemRefT.ConstRecordItemRef:
                   child = new UiRecordItemRefT(this);
                   break;

                // MenuRef lets a menu point at another menu, so menus can nest.
                case UiMenuRefT.ConstMenuRef:
                   child = new UiMenuRefT(this);
                   break;

                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }


        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                if (_elementName != null) return _elementName;

                return ConstMenu;
            }
        }

        /// <summary>
        /// The unique id of the menu.
        /// </summary>
        public string Id
        {
            // Returns null when the id attribute is missing.
            get { return GetAttributeValue(ConstId); }
            set { AddAttribute(ConstId, value); }
        }

        /// <summary>
        /// Name of menu
        /// </summary>
        public TextRefT Name => GetFirstChildWith(ConstName) as TextRefT;


        /// <summary>
        /// List of all Variables in the Menu
        /// </summary>
        public IEnumerable<UiVariableRefT> VariableRefItems => GetChildren<UiVariableRefT>(null);

        /// <summary>
        /// List of all RecordItems in the Menu
        /// </summary>
        public IEnumerable<UiRecordItemRefT> RecordItemRefItems => GetChildren<UiRecordItemRefT>(null);

        /// <summary>
        /// List of all References to Menus in the Menu
        /// </summary>
        public IEnumerable<UiMenuRefT> MenuRefItems => GetChildren<UiMenuRefT>(null);

    }
}

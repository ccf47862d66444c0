using System;
using System.Collections.Generic;


namespace Iodd
{
    /// <summary>
    /// Represents a MenuCollection.    
    /// 
    /// Elements:
    ///    MenuT[]         Array of menu elements.
    ///
    /// </summary>
    public class MenuCollectionT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;MenuCollection>
        /// </summary>
        public const string ConstMenuCollection = "MenuCollection";

        /// <summary>
        /// Create a child of type MenuCollectionT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only menus are accepted as children; the base uses this check to decide what may be
            // added.
            if (typeOfChild == typeof(MenuT))
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of MenuCollectionT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public MenuCollectionT(ElementT parentElement) : base(parentElement)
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
                // Each Menu child is bound to this collection as its parent at creation.
                case MenuT.ConstMenu:
                    child = new MenuT(this);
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
                // A constructor-given name takes priority over the default.
                if (_elementName != null) return _elementName;

                // Default element name for this collection.
                return ConstMenuCollection;
            }
        }

        /// <summary>
        /// Return all menus in the menu collection
        /// </summary>
        public IEnumerable<MenuT> MenuItems => GetChildren<MenuT>(null);
    }
}

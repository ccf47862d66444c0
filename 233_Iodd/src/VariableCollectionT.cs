/*
 * Collection of a device's variables: standard variable references, a direct parameter overlay and
 * full variable definitions. CreateChild maps each of these names to its type. The getters read
 * them back, the overlay by name and the other two by type.
 */
using System;
using System.Collections.Generic;

namespace Iodd
{
    public class VariableCollectionT : ElementT
    {
        public const string ConstVariableCollection = "VariableCollection";
        public const string ConstDirectParameterOverlay = "DirectParameterOverlay";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Accepts the three types CreateChild creates; AbstractVariableT is the type used for
            // the overlay.
            if (typeOfChild == typeof(StdVariableRefT) ||
                typeOfChild == typeof(AbstractVariableT) ||
                typeOfChild == typeof(VariableT))
            {
                return true;
            }

            return false;
        }

        public VariableCollectionT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "StdVariableRef":
                    newElement = new StdVariableRefT(this);
                    break;
                case ConstDirectParameterOverlay:
                    // The overlay is an AbstractVariableT named DirectParameterOverlay, so the
                    // getter below finds it by that name rather than by type.
                    newElement = new AbstractVariableT(this, ConstDirectParameterOverlay);
                    break;
                case "Variable":
                    newElement = new VariableT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstVariableCollection;

        public IEnumerable<StdVariableRefT> StdVariableRefItems => GetChildren<StdVariableRefT>();

        /// <summary>
        /// Null when the collection has no overlay child.
        /// </summary>
        public AbstractVariableT DirectParameterOverlay => GetFirstChildWith(ConstDirectParameterOverlay) as AbstractVariableT;

        public IEnumerable<VariableT> VariableItems => GetChildren<VariableT>();
    }
}

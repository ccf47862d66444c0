/*
 * Collection of unit definitions: CreateChild creates each Unit child as UnitT while reading, and
 * UnitItems lists them.
 */
using System;
using System.Collections.Generic;

namespace Iodd
{
    public class UnitCollectionT : ElementT
    {
        public const string ConstUnitCollection = "UnitCollection";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // UnitT is the only accepted child type.
            return typeOfChild == typeof(UnitT);
        }

        public UnitCollectionT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "Unit":
                    newElement = new UnitT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstUnitCollection;

        /// <summary>
        /// Passes the element name Unit as well as the type UnitT to GetChildren.
        /// </summary>
        public IEnumerable<UnitT> UnitItems => GetChildren<UnitT>("Unit");
    }
}

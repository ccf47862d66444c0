/*
 * Groups datatype definitions: each Datatype child element becomes a DatatypeT through
 * CreateChild, and DatatypeItems enumerates those children.
 */
namespace Iodd
{
    using System;
    using System.Collections.Generic;

    public class DatatypeCollectionT : ElementT
    {
        public const string ConstDatatypeCollection = "DatatypeCollection";

        /// <summary>
        /// Only DatatypeT children are accepted.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(DatatypeT))
            {
                return true;
            }
            return false;
        }

        public DatatypeCollectionT(ElementT parentElement) : base(parentElement) { }

        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case "Datatype":
                    return new DatatypeT(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }
        #region Properties
        /// <summary>
        /// Falls back to DatatypeCollection when no element name is held.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDatatypeCollection);
            }
        }


        /// <summary>
        /// Yields the DatatypeT children that CreateChild built.
        /// </summary>
        public IEnumerable<DatatypeT> DatatypeItems
        {
            get { return this.GetChildren<DatatypeT>(); }
        }
        #endregion

    }
}

/*
 * Represents a reference to a datatype by its id, held in the datatypeId attribute.
 */
namespace Iodd
{
    using System;

    public class DatatypeRefT : ElementT
    {
        public const string ConstDatatypeRef = "DatatypeRef";
        public const string ConstDatatypeId = "datatypeId";

        public DatatypeRefT(ElementT parentElement) : base(parentElement) { }

        #region Properties
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDatatypeRef);
            }
        }

        /// <summary>
        /// Only the id text is kept; resolving it to a DatatypeT, for example one in a
        /// DatatypeCollectionT, is not done here.
        /// </summary>
        public String DatatypeId
        {
            get { return this.GetAttributeValue(ConstDatatypeId); }
            set { this.AddAttribute(ConstDatatypeId, value); }
        }
        #endregion
    }
}

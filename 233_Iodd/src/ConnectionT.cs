/*
 * Represents a connection element whose only data is its connection symbol attribute, with the
 * element name defaulting to Connection.
 */
namespace Iodd
{
    public class ConnectionT : ElementT
    {
        public const string ConstConnection = "Connection";
        public const string ConstConnectionSymbol = "connectionSymbol";

        public ConnectionT(ElementT parentElement) : base(parentElement) { }

        #region Properties
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstConnection);
            }
        }

        /// <summary>
        /// Returned as stored text, with no lookup of the symbol.
        /// </summary>
        public string ConnectionSymbol
        {
            get { return this.GetAttributeValue(ConstConnectionSymbol); }
            set { this.AddAttribute(ConstConnectionSymbol, value); }
        }
        #endregion
    }
}

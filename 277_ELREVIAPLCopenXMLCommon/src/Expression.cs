using System;
using System.Collections.Generic;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Textual expression used instead of connections
    /// </summary>
    public class Expression : IConnectionsOrExpression
    {
        private string _stExpression;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stExpression">Expression text, must not be null</param>
        public Expression(string stExpression)
        {
            if (stExpression == null)
                throw new ArgumentNullException("stExpression");

            _stExpression = stExpression;
        }

        /// <summary>
        /// An expression has no input connections
        /// </summary>
        /// <returns>null</returns>
        public IList<Connection> GetInputConnections()
        {
            return null;
        }

        /// <summary>
        /// Text of the expression
        /// </summary>
        public string ExpressionText
        {
            get { return _stExpression; }
        }

        /// <summary>
        /// Write expression
        /// </summary>
        /// <param name="writer">Where to write</param>
        public void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Always true after the constructor check, so the expression element is always
            // written.
            if (_stExpression != null)
                writer.WriteElementString("expression", _stExpression);
        }
    }
}

namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a Motor&gt;Feedback element
    /// in a drive commissioning data file.
    /// </summary>
    public class Feedback : Element
    {
        /// <summary>
        /// The name of the
        /// Motor&gt;Feedback element.
        /// </summary>
        public const string ConstFeedback = "Feedback";

        /// <summary>
        /// The name of the Type attribute in the
        /// Motor&gt;Feedback element.
        /// </summary>
        public const string ConstType = "Type";

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal Feedback(Element parentElement)
            : base(parentElement)
        {
            /* this instance has been initialized */
        }

        #endregion

        #region == protected methods =======================================

        #endregion

        #region == public methods ==========================================

        #endregion

        #region == public properties =======================================

        /// <summary>
        /// Retrieves/Sets the xml element name of this element.
        /// <para>
        /// If the element name is null the return value will be
        /// the <see cref="Element.ConstElement">
        /// standard element name</see>
        /// of a
        /// <see cref="Element"/>.
        /// </para>
        /// </summary>
        public override string ElementName
        {
            get
            {
                // The default applies only to elements created in code whose name was never set.
                return _elementName ?? ConstFeedback;
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Type attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Type
        {
            get
            {
                // Null when the attribute is absent; the value is passed through without parsing.
                return GetAttributeValue(ConstType);
            }
            set
            {
                // Replaces any earlier value under the same attribute name.
                AddAttribute(ConstType, value);
            }
        }

        #endregion
    }

}

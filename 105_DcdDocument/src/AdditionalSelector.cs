namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// an InverterType&gt;AdditionalSelector element
    /// in a drive commissioning data file.
    /// </summary>
    public class AdditionalSelector : Element
    {
        /// <summary>
        /// The name of the
        /// InverterType&gt;AdditionalSelector
        /// element.
        /// </summary>
        public const string ConstAdditionalSelector = "AdditionalSelector";

        /// <summary>
        /// The name of the Name
        /// attribute in the
        /// InverterType&gt;AdditionalSelector
        /// element.
        /// </summary>
        public const string ConstName = "Name";

        /// <summary>
        /// The name of the Value
        /// attribute in the
        /// InverterType&gt;AdditionalSelector
        /// element.
        /// </summary>
        public const string ConstValue = "Value";

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal AdditionalSelector(Element parentElement)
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
                // A null name comes from construction through the typed constructor; a name read
                // from the file replaces it, so the getter returns what was parsed.
                return _elementName ?? ConstAdditionalSelector;
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Name attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Name
        {
            get
            {
                // Returns null when the attribute is absent, never an empty string, so callers
                // that call Equals on the result must check for null first.
                return GetAttributeValue(ConstName);
            }
            set
            {
                // AddAttribute replaces an existing value, so setting the same name twice keeps
                // only the last value and never duplicates the attribute.
                AddAttribute(ConstName, value);
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Value attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Value
        {
            get
            {
                // Null when the file has no Value attribute; a present but empty attribute returns
                // an empty string instead.
                return GetAttributeValue(ConstValue);
            }
            set
            {
                // Setting null stores a null value under the key; HasAttribute then reports false
                // while AttributeNames still lists the key.
                AddAttribute(ConstValue, value);
            }
        }

        #endregion
    }

}

namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a Settings&gt;DeviceName element
    /// in a drive commissioning data file.
    /// </summary>
    public class DeviceName : Element
    {
        /// <summary>
        /// The name of the Settings&gt;DeviceName element.
        /// </summary>
        public const string ConstDeviceName = "DeviceName";

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal DeviceName(Element parentElement)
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
                // Falls back to the constant only when no name was read or set.
                return _elementName ?? ConstDeviceName;
            }
        }

        /// <summary>
        /// Retrieves or sets the text value of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Name
        {
            get
            {
                // CDATA takes precedence, so an element that holds both returns the CDATA part.
                return CDATA ?? Text;
            }
            set
            {
                // Text is cleared first so the element holds only the CDATA afterwards and writes
                // just one text node.
                Text = null;
                CDATA = value;
            }
        }

        #endregion
    }

}

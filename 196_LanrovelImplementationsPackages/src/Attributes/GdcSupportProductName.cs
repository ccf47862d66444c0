namespace Lanrovel.Implementations.Packages.Attributes
{
    /// <summary>
    /// This class represents a product name, which is used to support the GDC for exclude or include
    /// </summary>
    class GdcSupportProductName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GdcSupportProductName" /> class.
        /// </summary>
        /// <param name="mode">The mode, that represents the function while using the product name.</param>
        /// <param name="productName">The product name.</param>
        public GdcSupportProductName(Mode mode, string productName)
        {
            // Filled from the Include or Exclude children of the GDCSupport element. The product
            // name is the element's non-empty inner text.
            Mode = mode;
            ProductName = productName;
        }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        public Mode Mode { get; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName { get; }
    }
}

namespace Lanrovel.Setup.Frame.Gui.Content.ProductTitle {
    /// <summary>
    /// Defines a mockup for the 
    /// <see cref="ProductTitleViewModel" />
    /// to be used when developing the UI in Blend.
    /// </summary>
    public class ProductTitleViewModelMockup : ProductTitleViewModel {
        
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProductTitleViewModelMockup" />
        /// class.
        /// </summary>
        public ProductTitleViewModelMockup() : base(null, null, null){
        }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public override string ProductName => "Product to be installed";

        /// <summary>
        /// Gets the version.
        /// </summary>
        public override string ProductVersionLong => "1.20.3.34567";

        /// <summary>
        /// Gets the short version.
        /// </summary>
        public override string ProductVersionShort => "1.20";


        /// <summary>
        /// Gets a value indicating whether the welcome button should be shown
        /// </summary>
        public override bool ShowWelcomeMessage => true;
    }
}

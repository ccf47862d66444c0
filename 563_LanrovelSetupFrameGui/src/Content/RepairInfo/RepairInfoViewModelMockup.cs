namespace Lanrovel.Setup.Frame.Gui.Content.RepairInfo
{
    /// <summary>A mockup class for the <see cref="RepairInfoViewModel"/>.</summary>
    internal class RepairInfoViewModelMockup : RepairInfoViewModel
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RepairInfoViewModelMockup"/> class.</summary>
        public RepairInfoViewModelMockup() : base(null, null)
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets the product.</summary>
        /// <value>The product.</value>
        public override string Product => "Product 2.4.5.666.7.8";
        #endregion Properties
    }
}

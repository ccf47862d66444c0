namespace Lanrovel.Motion.Implementations.View
{
    /// <summary>
    /// Combobox Item
    /// </summary>
    public class ComboboxItem
    {
        /// <summary>
        /// Gets or sets the Text Property
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets  the Value Property
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Overridden ToString method
        /// </summary>
        /// <returns>Text Property</returns>
        public override string ToString()
        {
            // The combo box displays this, so Text is the item's visible label while Value holds
            // the data.
            return this.Text;
        }
    }
}

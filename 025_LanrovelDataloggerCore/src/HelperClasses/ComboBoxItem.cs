namespace Lanrovel.Datalogger.Core.HelperClasses
{
    /// <summary>
    /// An entry of a combo box: the value it stands for and the text it shows.
    /// </summary>
    public class ComboBoxItem
    {
        public ComboBoxItem(object value, string displayValue)
        {
            this.Value = value;
            this.DisplayValue = displayValue;
        }

        public object Value { get; private set; }

        public string DisplayValue { get; private set; }

        public override string ToString()
        {
            return this.DisplayValue;
        }
    }
}
